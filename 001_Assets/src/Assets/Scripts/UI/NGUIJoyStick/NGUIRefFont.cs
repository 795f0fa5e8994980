using UnityEngine;

/// <summary>
/// 标记: 界面加载时(UIMgr.AttachUIObj), 此对象上的UILabel/UIPopupList的字体换成NGUIRoot的公共字体
/// </summary>
[AddComponentMenu("NGUI_EX/NGUI Ref Font")]
public class NGUIRefFont : MonoBehaviour
{
}
