/*
 * Loads BonusConfig.dk into dic and arr, each row carrying four int lists: awardIDs with
 * awardCounts and itemIDs with itemCounts. Load clears both collections and passes OnLoaded to
 * ConfFact.ReqConf. OnLoaded parses every line, stores each row in dic by id and in arr in file
 * order, then calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BonusConfig
{
    public int id;
    public int[] awardIDs;
    public int[] awardCounts;
    public int[] itemIDs;
    public int[] itemCounts;
    
    public static Dictionary<int,  BonusConfig> dic = new Dictionary<int,  BonusConfig>();
    public static List<BonusConfig> arr = new List<BonusConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BonusConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BonusConfig c in arr)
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
            string[] temp;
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

                BonusConfig c = new BonusConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				if (cells[1] == string.Empty)
					temp = new string[0];
				else
					temp = cells[1].Split(new char[]{','});
				c.awardIDs = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					// A blank element between commas leaves 0 at that index, so "4,,6" gives [4,
					// 0, 6].
					if(temp[j] == string.Empty)
						continue;
					c.awardIDs[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				c.awardCounts = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.awardCounts[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[3] == string.Empty)
					temp = new string[0];
				else
					temp = cells[3].Split(new char[]{','});
				c.itemIDs = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.itemIDs[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[4] == string.Empty)
					temp = new string[0];
				else
					temp = cells[4].Split(new char[]{','});
				c.itemCounts = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.itemCounts[j] = Convert.ToInt32(temp[j].Trim()); 
				}
                
                // dic and arr are filled in the same step, so arr order matches file order and dic
                // holds the same objects by id.
                dic.Add(c.id, c);
                BonusConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            // Any parse or duplicate-id error ends the load here: the remaining lines are not read
            // and ConfFact.OnConfLoaded is not called.
            Logger.LogException(e);
        }
    }
}
