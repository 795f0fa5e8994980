/*
 * Parses ArenaConfig.dk into static id-keyed storage. Load clears dic and arr and registers
 * OnLoaded with ConfFact.ReqConf. OnLoaded turns each decrypted line into an ArenaConfig with
 * three integer lists, then signals ConfFact.OnConfLoaded once every row is in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ArenaConfig
{
    public int id;
    public int[] robotIDs;
    public int[] rankRanges;
    public int[] rankBonus;
    
    public static Dictionary<int,  ArenaConfig> dic = new Dictionary<int,  ArenaConfig>();
    public static List<ArenaConfig> arr = new List<ArenaConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ArenaConfig.dk", OnLoaded);
    }
    /// <summary>
    /// Indexes arr into dic. Dictionary.Add throws if an id is already there, so dic must not
    /// already hold these rows.
    /// </summary>
    public static void PostInitDic()
    {
        foreach (ArenaConfig c in arr)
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

                ArenaConfig c = new ArenaConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				// An empty cell yields a zero-length array, not a one-element array holding 0.
				if (cells[1] == string.Empty)
					temp = new string[0];
				else
					temp = cells[1].Split(new char[]{','});
				c.robotIDs = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					// Empty items keep the default 0 at their index, so "4,,9" gives [4, 0, 9].
					if(temp[j] == string.Empty)
						continue;
					c.robotIDs[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				c.rankRanges = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.rankRanges[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[3] == string.Empty)
					temp = new string[0];
				else
					temp = cells[3].Split(new char[]{','});
				c.rankBonus = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.rankBonus[j] = Convert.ToInt32(temp[j].Trim()); 
				}
                
                dic.Add(c.id, c);
                ArenaConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
