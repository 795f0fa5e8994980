/*
 * Loads the robot table, where each row gives a hero with its level, grade, star, equipment list
 * and skill lists. Load empties the static dic and arr and hands OnLoaded to ConfFact.ReqConf.
 * OnLoaded decrypts each line, splits it on commas and restores escaped commas. It then parses the
 * scalar columns and the three lists, stores the row, and finally calls ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RobotConfig
{
	/// <summary>
    /// 科学系数ID
    /// </summary>
	public int id;
	/// <summary>
    /// 备注
    /// </summary>
	public string desc;
	/// <summary>
    /// 英雄ID
    /// </summary>
	public int heroID;
	/// <summary>
    /// 级别
    /// </summary>
	public int level;
	/// <summary>
    /// 阶段
    /// </summary>
	public int grade;
	/// <summary>
    /// 星级
    /// </summary>
	public int star;
	/// <summary>
    /// 装备
    /// </summary>
	public int[] equips;
	/// <summary>
    /// 技能ID
    /// </summary>
	public int[] skillIDs;
	/// <summary>
    /// 技能级别
    /// </summary>
	public int[] skillLvs;


    public static Dictionary<int, RobotConfig> dic = new Dictionary<int, RobotConfig>();
    public static List<RobotConfig> arr = new List<RobotConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("RobotConfig.dk", OnLoaded);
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
                // A row is dropped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            RobotConfig newData = new RobotConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.desc=sps[1];
				// Columns 2 to 5 are integers, and an empty column becomes 0.
				newData.heroID=Convert.ToInt32( sps[2]==string.Empty?"0":sps[2].Trim() );
				newData.level=Convert.ToInt32( sps[3]==string.Empty?"0":sps[3].Trim() );
				newData.grade=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				newData.star=Convert.ToInt32( sps[5]==string.Empty?"0":sps[5].Trim() );
				// The shared words buffer is reassigned for each list column, so every array gets
				// its own item count.
				if(sps[6] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[6].Split(',');
				}
				newData.equips = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.equips[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[7] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[7].Split(',');
				}
				newData.skillIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.skillIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[8] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[8].Split(',');
				}
				newData.skillLvs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.skillLvs[index]=Convert.ToInt32( words[index].Trim() );
				}
				// A repeated id throws here, and the catch stops all later rows.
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
