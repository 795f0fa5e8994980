/*
 * Reads the award-type table (id and smallIcon per row) from AwardTypes.dk into a static dic by id
 * and a static arr in file order. OnConfLoaded is called only if every line parses; otherwise the
 * exception is logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class AwardTypes
{
    public int id;
    public string smallIcon;
    
    public static Dictionary<int,  AwardTypes> dic = new Dictionary<int,  AwardTypes>();
    public static List<AwardTypes> arr = new List<AwardTypes>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("AwardTypes.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (AwardTypes c in arr)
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
            // This local arr hides the static list of the same name, which is why the add further
            // down names AwardTypes.arr explicitly.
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

                AwardTypes c = new AwardTypes();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.smallIcon = cells[1]; 
                
                dic.Add(c.id, c);
                AwardTypes.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
