/*
 * Loads the random-name table, whose rows each hold an id, a first name and a last name. Load
 * resets the static dic and arr and requests the text from ConfFact. OnLoaded then decrypts and
 * splits each line, stores the rows, and calls ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RandNameConfig
{
	/// <summary>
    /// ID
    /// </summary>
	public int id;
	/// <summary>
    /// 名
    /// </summary>
	public string firstName;
	/// <summary>
    /// 姓
    /// </summary>
	public string lastName;


    public static Dictionary<int, RandNameConfig> dic = new Dictionary<int, RandNameConfig>();
    public static List<RandNameConfig> arr = new List<RandNameConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("RandNameConfig.dk", OnLoaded);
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
            string[] words = text.Split('\n');
            for (int i=0; i < words.Length; ++i)
            {
                line = words[i];
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A row is skipped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            RandNameConfig newData = new RandNameConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.firstName=sps[1];
				newData.lastName=sps[2];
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
