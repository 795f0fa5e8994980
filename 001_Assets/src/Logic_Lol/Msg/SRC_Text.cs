/*
 * Holds static user-facing message strings; SysConf.SaveConf shows TEXT_UPMGR7 when writing config
 * fails and uses TEXT_UPMGR2 as that dialog's button label.
 */
using System.Security.Cryptography;

public class SRC_Text
{
    public static string TEXT_UPMGR1 = "检测到更新，点击确定去下载安装！";
    public static string TEXT_UPMGR2 = "好 的";
    public static string TEXT_UPMGR3 = "获取版本信息失败，请检查网络！";
    public static string TEXT_UPMGR4 = "更新失败，请检查磁盘是否已满！";
    public static string TEXT_UPMGR5 = "正在下载更新";
    public static string TEXT_UPMGR6 = "正在安装更新";
    public static string TEXT_UPMGR7 = "磁盘读写异常！请尝试重启游戏或者重启手机！";
}
