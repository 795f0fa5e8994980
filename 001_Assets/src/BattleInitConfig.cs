/*
 * Holds the battle setup table read from BattleInitConfig.dk and parses it into static
 * collections. Load clears dic and arr, then hands OnLoaded to ConfFact.ReqConf. OnLoaded receives
 * the file text and runs each non-empty line through DesUtil.Decrypt. It splits the line into
 * cells and builds one object per row, storing it in dic by id and in arr in file order.
 * ConfFact.OnConfLoaded is called only after every line parses, and PostInitDic rebuilds dic from
 * arr.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityFramework.Resource;

[System.Serializable]
public class BattleInitConfig
{
    public int id;
    public float[] offsetX;
    public float[] offsetY;
    public int pubCD;
    public int moveSpd;
    public int moveOutSpd;
    public int moveQSSSpd;
    public int timeLimit;
    public int maxEP;
    public int monsterMaxEP;
    public int attEP;
    public int beatEP;
    public int killEP;
    public int[] unitEffects;
    public int moveCamPos;
    public int stopCamPos;
    public int fadeOutPos;
    
    public static Dictionary<int,  BattleInitConfig> dic = new Dictionary<int,  BattleInitConfig>();
    public static List<BattleInitConfig> arr = new List<BattleInitConfig>();
    public static void Load()
    {
        // Clearing first lets a repeated Load replace the table; without it dic.Add would throw on
        // ids already loaded.
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BattleInitConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BattleInitConfig c in arr)
        {
            // Add throws on an id already in dic, and OnLoaded already fills dic, so this works
            // only when dic lacks these ids.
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
            // This local array hides the static arr, which is why rows are added through
            // BattleInitConfig.arr.Add below.
            string[] arr = text.Split(new char[]{'\n'});
            for (int i = 0; i < arr.Length; ++i)
            {
                line = arr[i];
                if(line.Length<=0)
                    continue;
                cells = DesUtil.Decrypt(line).Split(new char[]{','});

                // A last cell beginning with "1" drops the row: "1" skips it, while "0" or an
                // empty last cell keeps it.
                if (cells.Length > 0 && cells[cells.Length - 1].StartsWith("1"))
                    continue;
                
                for (int j = 0; j < cells.Length; ++j)
                {
                    cells[j] = cells[j].Replace(@"\u2c", ",");
                }

                BattleInitConfig c = new BattleInitConfig();
				// An empty cell yields 0, while a non-numeric one throws and ends the whole load
				// in the catch below.
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				if (cells[1] == string.Empty)
					temp = new string[0];
				else
					temp = cells[1].Split(new char[]{','});
				c.offsetX = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.offsetX[j] = Convert.ToSingle(temp[j].Trim(), CultureInfo.InvariantCulture); 
				}
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				c.offsetY = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.offsetY[j] = Convert.ToSingle(temp[j].Trim(), CultureInfo.InvariantCulture); 
				}
				c.pubCD = Convert.ToInt32((cells[3]==string.Empty)?"0":cells[3].Trim()); 
				c.moveSpd = Convert.ToInt32((cells[4]==string.Empty)?"0":cells[4].Trim()); 
				c.moveOutSpd = Convert.ToInt32((cells[5]==string.Empty)?"0":cells[5].Trim()); 
				c.moveQSSSpd = Convert.ToInt32((cells[6]==string.Empty)?"0":cells[6].Trim()); 
				c.timeLimit = Convert.ToInt32((cells[7]==string.Empty)?"0":cells[7].Trim()); 
				c.maxEP = Convert.ToInt32((cells[8]==string.Empty)?"0":cells[8].Trim()); 
				c.monsterMaxEP = Convert.ToInt32((cells[9]==string.Empty)?"0":cells[9].Trim()); 
				c.attEP = Convert.ToInt32((cells[10]==string.Empty)?"0":cells[10].Trim()); 
				c.beatEP = Convert.ToInt32((cells[11]==string.Empty)?"0":cells[11].Trim()); 
				c.killEP = Convert.ToInt32((cells[12]==string.Empty)?"0":cells[12].Trim()); 
				if (cells[13] == string.Empty)
					temp = new string[0];
				else
					temp = cells[13].Split(new char[]{','});
				c.unitEffects = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.unitEffects[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				c.moveCamPos = Convert.ToInt32((cells[14]==string.Empty)?"0":cells[14].Trim()); 
				c.stopCamPos = Convert.ToInt32((cells[15]==string.Empty)?"0":cells[15].Trim()); 
				c.fadeOutPos = Convert.ToInt32((cells[16]==string.Empty)?"0":cells[16].Trim()); 
                
                dic.Add(c.id, c);
                BattleInitConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
