/*
 * Loads BuffAttriFuncConfig.dk rows of an id, a propType and two doubles, propBaseValue and
 * propGrownValue, into dic by id and arr in file order. Load clears both and passes OnLoaded to
 * ConfFact.ReqConf; OnLoaded parses each kept line and then calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BuffAttriFuncConfig
{
    public int id;
    public int propType;
    public double propBaseValue;
    public double propGrownValue;
    
    public static Dictionary<int,  BuffAttriFuncConfig> dic = new Dictionary<int,  BuffAttriFuncConfig>();
    public static List<BuffAttriFuncConfig> arr = new List<BuffAttriFuncConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BuffAttriFuncConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BuffAttriFuncConfig c in arr)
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

                BuffAttriFuncConfig c = new BuffAttriFuncConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.propType = Convert.ToInt32((cells[1]==string.Empty)?"0":cells[1].Trim()); 
				// Both values are doubles parsed with the invariant culture, so "0.05" reads as
				// 0.05 whatever the device locale, and an empty cell becomes 0.
				c.propBaseValue = Convert.ToDouble((cells[2]==string.Empty)?"0":cells[2].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				c.propGrownValue = Convert.ToDouble((cells[3]==string.Empty)?"0":cells[3].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
                
                // A repeated id throws here; rows parsed before it stay in dic and arr, and
                // ConfFact.OnConfLoaded is skipped.
                dic.Add(c.id, c);
                BuffAttriFuncConfig.arr.Add(c);
            }
            // Runs once per fully parsed file, after the last row has been stored in both
            // collections.
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
