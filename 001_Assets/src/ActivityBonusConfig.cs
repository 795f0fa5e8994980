/*
 * Loads the ActivityBonusConfig.dk table into a static id-keyed Dictionary and a List. Load resets
 * both and hands OnLoaded to ConfFact.ReqConf. OnLoaded decrypts and parses each row, then reports
 * completion through ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ActivityBonusConfig
{
    public int id;
    
    public static Dictionary<int,  ActivityBonusConfig> dic = new Dictionary<int,  ActivityBonusConfig>();
    public static List<ActivityBonusConfig> arr = new List<ActivityBonusConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ActivityBonusConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Rebuilds the lookup from arr, and succeeds only while dic holds none of arr's ids, because
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    public static void PostInitDic()
    {
        foreach (ActivityBonusConfig c in arr)
        {
            dic.Add(c.id, c);
        }
    }
    static void OnLoaded(string text)
    {
        try
        {
            string line = null;
            string[] cells;
            // This local arr hides the static list, which is why rows are added through
            // ActivityBonusConfig.arr below.
            string[] arr = text.Split(new char[]{'\n'});
            for (int i = 0; i < arr.Length; ++i)
            {
                line = arr[i];
                if(line.Length<=0)
                    continue;
                cells = DesUtil.Decrypt(line).Split(new char[]{','});

                if (cells.Length > 0 && cells[cells.Length - 1].StartsWith("1"))
                    continue;
                
                for (int j = 0; j < cells.Length; ++j)
                {
                    cells[j] = cells[j].Replace(@"\u2c", ",");
                }

                ActivityBonusConfig c = new ActivityBonusConfig();
				// An empty id cell becomes 0.
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
                
                dic.Add(c.id, c);
                ActivityBonusConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
