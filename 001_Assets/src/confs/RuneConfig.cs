/*
 * Loads the rune table: name, description, icon, type, grade and a boosted property, plus three
 * integer lists for value, slot cost and breakdown yield. Load clears the static dic and arr and
 * asks ConfFact for the text. OnLoaded decrypts each line, splits and unescapes it, and parses the
 * scalars and lists. Each row goes into dic by id and into arr in order, and then
 * ConfFact.OnConfLoaded is called.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RuneConfig
{
	/// <summary>
    /// 符文ID
    /// </summary>
	public int id;
	/// <summary>
    /// 符文名称
    /// </summary>
	public string name;
	/// <summary>
    /// 备注
    /// </summary>
	public string desc;
	/// <summary>
    /// 头像资源
    /// </summary>
	public string icon;
	/// <summary>
    /// 符文类型
    /// </summary>
	public int type;
	/// <summary>
    /// 符文组合（1-3）
    /// </summary>
	public int grade;
	/// <summary>
    /// 加成属性
    /// </summary>
	public int propID;
	/// <summary>
    /// 加成数值
    /// </summary>
	public int[] propValue;
	/// <summary>
    /// 开槽符能消耗
    /// </summary>
	public int[] energyRequired;
	/// <summary>
    /// 分解符能
    /// </summary>
	public int[] energyDecomposed;


    public static Dictionary<int, RuneConfig> dic = new Dictionary<int, RuneConfig>();
    public static List<RuneConfig> arr = new List<RuneConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("RuneConfig.dk", OnLoaded);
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
                // A row is left out when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            RuneConfig newData = new RuneConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				// name, desc and icon are copied untrimmed from columns 1 to 3.
				newData.name=sps[1];
				newData.desc=sps[2];
				newData.icon=sps[3];
				newData.type=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				newData.grade=Convert.ToInt32( sps[5]==string.Empty?"0":sps[5].Trim() );
				// Columns 4 to 6 read an empty value as 0.
				newData.propID=Convert.ToInt32( sps[6]==string.Empty?"0":sps[6].Trim() );
				// propValue, energyRequired and energyDecomposed each come from their own column.
				// An empty column gives an empty array, and an empty item gives 0 in its slot.
				if(sps[7] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[7].Split(',');
				}
				newData.propValue = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.propValue[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[8] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[8].Split(',');
				}
				newData.energyRequired = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.energyRequired[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[9] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[9].Split(',');
				}
				// Nothing checks that these three arrays have the same length.
				newData.energyDecomposed = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.energyDecomposed[index]=Convert.ToInt32( words[index].Trim() );
				}
				// A repeated rune id throws, and loading stops with the earlier rows kept.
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
