/*
 * Loads the animation resource table. Each row pairs lists of resource names and resource types
 * with an animation name, a play mode, a duration and a camera layer. Load clears the static dic
 * and arr and requests the text through ConfFact. OnLoaded decrypts and parses each line, adds the
 * result to both collections, and then calls ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResAniConfig
{
	/// <summary>
    /// ID
    /// </summary>
	public int id;
	/// <summary>
    /// 模型和动画组合
    /// </summary>
	public string[] aniResName;
	/// <summary>
    /// 动作名字
    /// </summary>
	public string aniName;
	/// <summary>
    /// 模型类型 0  模型  1 贴图  2  场景
    /// </summary>
	public int[] aniResType;
	/// <summary>
    /// 模型和动画组合
    /// </summary>
	public int wrapMode;
	/// <summary>
    /// 播放时间
    /// </summary>
	public double playTime;
	/// <summary>
    /// 暂未使用
    /// </summary>
	public bool noParent;
	/// <summary>
    /// 反序Z180度
    /// </summary>
	public bool rotationZ180;
	/// <summary>
    /// 相机层级
    /// </summary>
	public int cameraLayer;


    public static Dictionary<int, ResAniConfig> dic = new Dictionary<int, ResAniConfig>();
    public static List<ResAniConfig> arr = new List<ResAniConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ResAniConfig.dk", OnLoaded);
    }

    public static void PostInitDic()
    {
        foreach (var conf in arr)
        {
            dic.Add(conf.id, conf);
        }
    }

    static void OnLoaded(string text)
    {
        try 
        {
            string line = null;
            string[] sps = null;
            string[] words = null;
            string[] lines = text.Split('\n');
            for (int i=0; i < lines.Length; ++i)
            {
                line = lines[i];
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A row whose last column starts with "1" is skipped before it is parsed.
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            ResAniConfig newData = new ResAniConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				if(sps[1] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[1].Split(',');
				}
				// For this string list an empty item, as in "a,,b", leaves null in its slot, not
				// an empty string.
				newData.aniResName = new string[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.aniResName[index]=words[index];
				}
				newData.aniName=sps[2];
				if(sps[3] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[3].Split(',');
				}
				// aniResType is split separately from aniResName, so the code does not force the
				// two arrays to the same length.
				newData.aniResType = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.aniResType[index]=Convert.ToInt32( words[index].Trim() );
				}
				newData.wrapMode=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				// playTime is parsed with InvariantCulture, so "0.5" means one half on any locale.
				newData.playTime=Convert.ToDouble( sps[5]==string.Empty?"0":sps[5].Trim() , System.Globalization.CultureInfo.InvariantCulture);
				// Only a column that trims to "1" gives true. "0", "true", "yes" and an empty
				// column all give false.
				string noParentStr  =  (sps[6]== string.Empty ? "0" : sps[6].Trim() =="1"?"1":"0"); 
				newData.noParent = noParentStr=="1"?true:false;
				
                string rotationZ180Str  =  (sps[7]== string.Empty ? "0" : sps[7].Trim() =="1"?"1":"0"); 
				newData.rotationZ180 = rotationZ180Str=="1"?true:false;
				
				// Column 8 must exist, or the index throws and the catch ends the load.
				newData.cameraLayer=Convert.ToInt32( sps[8]==string.Empty?"0":sps[8].Trim() );
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        Logger.LogException(ex);
        }
    }
}
