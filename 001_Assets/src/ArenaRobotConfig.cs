/*
 * Reads ArenaRobotConfig.dk rows, each an id, a name and an integer list, into the static dic and
 * arr. Load resets both and asks ConfFact.ReqConf to call OnLoaded with the file text. OnLoaded
 * ends by calling ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ArenaRobotConfig
{
    public int id;
    public string name;
    public int[] robots;
    
    public static Dictionary<int,  ArenaRobotConfig> dic = new Dictionary<int,  ArenaRobotConfig>();
    public static List<ArenaRobotConfig> arr = new List<ArenaRobotConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ArenaRobotConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (ArenaRobotConfig c in arr)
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

                ArenaRobotConfig c = new ArenaRobotConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				// The name is taken as is, with no Trim and no empty-check, unlike the numeric
				// cells.
				c.name = cells[1]; 
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				c.robots = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.robots[j] = Convert.ToInt32(temp[j].Trim()); 
				}
                
                // A repeated id throws here, and the catch below then logs it. The remaining rows
                // and OnConfLoaded are not reached.
                dic.Add(c.id, c);
                ArenaRobotConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
