/*
 * Reads BattleJumpTextConfig.dk the same way as the other tables. Load clears dic and arr and
 * requests the file through ConfFact.ReqConf. OnLoaded turns each kept line into an object holding
 * an id, a text and an index, storing it in dic by id and in arr in file order before calling
 * ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BattleJumpTextConfig
{
    public int id;
    public string desc;
    public int texIdx;
    
    public static Dictionary<int,  BattleJumpTextConfig> dic = new Dictionary<int,  BattleJumpTextConfig>();
    public static List<BattleJumpTextConfig> arr = new List<BattleJumpTextConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BattleJumpTextConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BattleJumpTextConfig c in arr)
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

                BattleJumpTextConfig c = new BattleJumpTextConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.desc = cells[1]; 
				c.texIdx = Convert.ToInt32((cells[2]==string.Empty)?"0":cells[2].Trim()); 
                
                dic.Add(c.id, c);
                BattleJumpTextConfig.arr.Add(c);
            }
            // Reached only when every line parsed; any exception skips this call and is logged
            // instead.
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
