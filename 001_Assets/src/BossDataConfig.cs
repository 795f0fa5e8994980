/*
 * Loads BossDataConfig.dk into dic by id and arr in file order. Each row carries monsterID, a
 * startTime list, several integer timings and costs, boostPerLv, the parallel propIDs, baseProps
 * and propPerLvs lists, the killBonusIDs and killBonusValues lists, attack and revive values, and
 * showHeros. Load clears both collections and passes OnLoaded to ConfFact.ReqConf. OnLoaded parses
 * every kept line and then calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BossDataConfig
{
    public int id;
    public int monsterID;
    public int[] startTime;
    public int bossTime;
    public int boostTime;
    public int reviveTime;
    public int boostCoinCost;
    public int reviveGoldCost;
    public double boostPerLv;
    public int[] propIDs;
    public float[] baseProps;
    public float[] propPerLvs;
    public int[] killBonusIDs;
    public int[] killBonusValues;
    public int phyAttack;
    public int magicAttack;
    public int hpRevive;
    public int epRevive;
    public int[] showHeros;
    
    public static Dictionary<int,  BossDataConfig> dic = new Dictionary<int,  BossDataConfig>();
    public static List<BossDataConfig> arr = new List<BossDataConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BossDataConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BossDataConfig c in arr)
        {
            // Add throws on an id already present, and OnLoaded already adds every row to dic, so
            // this succeeds only after dic has been cleared.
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

                // When a row has exactly 19 cells the cell tested is showHeros itself, so a
                // showHeros list starting with 1 also drops the row.
                if (cells.Length > 0 && cells[cells.Length - 1].StartsWith("1"))
                    continue;
                
                for (int j = 0; j < cells.Length; ++j)
                {
                    cells[j] = cells[j].Replace(@"\u2c", ",");
                }

                BossDataConfig c = new BossDataConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.monsterID = Convert.ToInt32((cells[1]==string.Empty)?"0":cells[1].Trim()); 
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				// An empty cell leaves startTime as a zero-length array, not null.
				c.startTime = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.startTime[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				c.bossTime = Convert.ToInt32((cells[3]==string.Empty)?"0":cells[3].Trim()); 
				c.boostTime = Convert.ToInt32((cells[4]==string.Empty)?"0":cells[4].Trim()); 
				c.reviveTime = Convert.ToInt32((cells[5]==string.Empty)?"0":cells[5].Trim()); 
				c.boostCoinCost = Convert.ToInt32((cells[6]==string.Empty)?"0":cells[6].Trim()); 
				c.reviveGoldCost = Convert.ToInt32((cells[7]==string.Empty)?"0":cells[7].Trim()); 
				// boostPerLv is a double parsed with the invariant culture, and an empty cell goes
				// through the "0" fallback, giving 0.0.
				c.boostPerLv = Convert.ToDouble((cells[8]==string.Empty)?"0":cells[8].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				if (cells[9] == string.Empty)
					temp = new string[0];
				else
					temp = cells[9].Split(new char[]{','});
				c.propIDs = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.propIDs[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[10] == string.Empty)
					temp = new string[0];
				else
					temp = cells[10].Split(new char[]{','});
				c.baseProps = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					// Each float element parses with the invariant culture; a malformed element
					// such as "1.2.3" throws FormatException and aborts the load.
					c.baseProps[j] = Convert.ToSingle(temp[j].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				}
				if (cells[11] == string.Empty)
					temp = new string[0];
				else
					temp = cells[11].Split(new char[]{','});
				c.propPerLvs = new float[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.propPerLvs[j] = Convert.ToSingle(temp[j].Trim(), System.Globalization.CultureInfo.InvariantCulture); 
				}
				if (cells[12] == string.Empty)
					temp = new string[0];
				else
					temp = cells[12].Split(new char[]{','});
				c.killBonusIDs = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.killBonusIDs[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[13] == string.Empty)
					temp = new string[0];
				else
					temp = cells[13].Split(new char[]{','});
				c.killBonusValues = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.killBonusValues[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				c.phyAttack = Convert.ToInt32((cells[14]==string.Empty)?"0":cells[14].Trim()); 
				c.magicAttack = Convert.ToInt32((cells[15]==string.Empty)?"0":cells[15].Trim()); 
				c.hpRevive = Convert.ToInt32((cells[16]==string.Empty)?"0":cells[16].Trim()); 
				c.epRevive = Convert.ToInt32((cells[17]==string.Empty)?"0":cells[17].Trim()); 
				// cells[18] is the last column read, so rows shorter than 19 cells throw
				// IndexOutOfRangeException here or earlier.
				if (cells[18] == string.Empty)
					temp = new string[0];
				else
					temp = cells[18].Split(new char[]{','});
				c.showHeros = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.showHeros[j] = Convert.ToInt32(temp[j].Trim()); 
				}
                
                // A duplicate id throws at this Add, leaving the earlier rows in dic and arr and
                // skipping OnConfLoaded.
                dic.Add(c.id, c);
                BossDataConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so the caller sees no exception and the table stays
            // partly filled.
            Logger.LogException(e);
        }
    }
}
