/*
 * Loads BattleSceneConfig.dk into dic by id and arr in file order. Each row holds an id, desc, the
 * scenes, sceneBgs1-3 and scenefg1-3 int lists, the sceneBgs1-3MoveSpd float lists and
 * battleCenterOffset. Load clears both collections and passes OnLoaded to ConfFact.ReqConf.
 * OnLoaded runs each line through DesUtil.Decrypt, splits it on commas, restores escaped commas,
 * parses every cell and ends with ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BattleSceneConfig
{
    public int id;
    public string desc;
    public int[] scenes;
    public int[] sceneBgs1;
    public int[] sceneBgs2;
    public int[] sceneBgs3;
    public float[] sceneBgs1MoveSpd;
    public float[] sceneBgs2MoveSpd;
    public float[] sceneBgs3MoveSpd;
    public int[] scenefg1;
    public int[] scenefg2;
    public int[] scenefg3;
    public int battleCenterOffset;
    
    public static Dictionary<int,  BattleSceneConfig> dic = new Dictionary<int,  BattleSceneConfig>();
    public static List<BattleSceneConfig> arr = new List<BattleSceneConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BattleSceneConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BattleSceneConfig c in arr)
        {
            // Throws ArgumentException on the first id already in dic; since OnLoaded adds to dic
            // as well, dic must lack these ids before this runs.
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

                BattleSceneConfig c = new BattleSceneConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.desc = cells[1]; 
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				c.scenes = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					// Empty elements are skipped, leaving the slot at the array default 0, so
					// "3,,4" gives [3, 0, 4], the same length as the cell's item count.
					if(temp[j] == string.Empty)
						continue;
					c.scenes[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[3] == string.Empty)
					temp = new string[0];
				else
					temp = cells[3].Split(new char[]{','});
				c.sceneBgs1 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.sceneBgs1[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[4] == string.Empty)
					temp = new string[0];
				else
					temp = cells[4].Split(new char[]{','});
				c.sceneBgs2 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.sceneBgs2[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[5] == string.Empty)
					temp = new string[0];
				else
					temp = cells[5].Split(new char[]{','});
				c.sceneBgs3 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.sceneBgs3[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[6] == string.Empty)
					temp = new string[0];
				else
					temp = cells[6].Split(new char[]{','});
				c.sceneBgs1MoveSpd = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					// Speeds parse with the invariant culture, so "0.5" is read as one half on any
					// device locale rather than by local decimal rules.
					c.sceneBgs1MoveSpd[j] = Convert.ToSingle(temp[j].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				}
				if (cells[7] == string.Empty)
					temp = new string[0];
				else
					temp = cells[7].Split(new char[]{','});
				c.sceneBgs2MoveSpd = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.sceneBgs2MoveSpd[j] = Convert.ToSingle(temp[j].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				}
				if (cells[8] == string.Empty)
					temp = new string[0];
				else
					temp = cells[8].Split(new char[]{','});
				c.sceneBgs3MoveSpd = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.sceneBgs3MoveSpd[j] = Convert.ToSingle(temp[j].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				}
				if (cells[9] == string.Empty)
					temp = new string[0];
				else
					temp = cells[9].Split(new char[]{','});
				c.scenefg1 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.scenefg1[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[10] == string.Empty)
					temp = new string[0];
				else
					temp = cells[10].Split(new char[]{','});
				c.scenefg2 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.scenefg2[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[11] == string.Empty)
					temp = new string[0];
				else
					temp = cells[11].Split(new char[]{','});
				c.scenefg3 = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.scenefg3[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				// This is the last column read; a row with fewer than 13 cells throws
				// IndexOutOfRangeException, which the catch below logs, stopping the load.
				c.battleCenterOffset = Convert.ToInt32((cells[12]==string.Empty)?"0":cells[12].Trim()); 
                
                // dic gets each row as soon as it is parsed, so a duplicate id throws here after
                // earlier rows are already stored, and OnConfLoaded is skipped.
                dic.Add(c.id, c);
                BattleSceneConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            // Failures are only logged; the method returns normally, keeping whatever rows were
            // stored before the failing one.
            Logger.LogException(e);
        }
    }
}
