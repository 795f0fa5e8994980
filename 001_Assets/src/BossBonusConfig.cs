/*
 * Loads BossBonusConfig.dk rows of six integers (id, rank, minGold, maxGold, runeFrag, coin) into
 * dic by id and arr in file order. Load clears both and registers OnLoaded with ConfFact.ReqConf;
 * OnLoaded parses each kept line and finally calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BossBonusConfig
{
    public int id;
    public int rank;
    public int minGold;
    public int maxGold;
    public int runeFrag;
    public int coin;
    
    public static Dictionary<int,  BossBonusConfig> dic = new Dictionary<int,  BossBonusConfig>();
    public static List<BossBonusConfig> arr = new List<BossBonusConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BossBonusConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BossBonusConfig c in arr)
        {
            // Fails with ArgumentException on the first id dic already holds; OnLoaded fills dic
            // too, so dic must be emptied beforehand.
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

                BossBonusConfig c = new BossBonusConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.rank = Convert.ToInt32((cells[1]==string.Empty)?"0":cells[1].Trim()); 
				// minGold and maxGold are stored as given with no ordering check between them, and
				// an empty cell becomes 0.
				c.minGold = Convert.ToInt32((cells[2]==string.Empty)?"0":cells[2].Trim()); 
				c.maxGold = Convert.ToInt32((cells[3]==string.Empty)?"0":cells[3].Trim()); 
				c.runeFrag = Convert.ToInt32((cells[4]==string.Empty)?"0":cells[4].Trim()); 
				c.coin = Convert.ToInt32((cells[5]==string.Empty)?"0":cells[5].Trim()); 
                
                dic.Add(c.id, c);
                // The class name is needed because the local arr of file lines hides the static
                // list.
                BossBonusConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
