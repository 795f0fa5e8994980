/*
 * Loads BeHitConfig.dk into dic by id and arr in file order, each row holding beHitTypeId, the
 * resAniIds and anchorType int lists and beHitSeName. Load clears both collections and passes
 * OnLoaded to ConfFact.ReqConf; OnLoaded parses every kept line, then calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BeHitConfig
{
    public int id;
    public int beHitTypeId;
    public int[] resAniIds;
    public int[] anchorType;
    public string beHitSeName;
    
    public static Dictionary<int,  BeHitConfig> dic = new Dictionary<int,  BeHitConfig>();
    public static List<BeHitConfig> arr = new List<BeHitConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BeHitConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BeHitConfig c in arr)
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

                // A trailing cell starting with "1", such as "1" or "12", marks a row to leave
                // out; it is neither parsed nor stored.
                if (cells.Length > 0 && cells[cells.Length - 1].StartsWith("1"))
                    continue;
                
                for (int j = 0; j < cells.Length; ++j)
                {
                    cells[j] = cells[j].Replace(@"\u2c", ",");
                }

                BeHitConfig c = new BeHitConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.beHitTypeId = Convert.ToInt32((cells[1]==string.Empty)?"0":cells[1].Trim()); 
				if (cells[2] == string.Empty)
					temp = new string[0];
				else
					temp = cells[2].Split(new char[]{','});
				// resAniIds and anchorType are each sized from their own cell, so their lengths
				// can differ; nothing here compares them.
				c.resAniIds = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.resAniIds[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				if (cells[3] == string.Empty)
					temp = new string[0];
				else
					temp = cells[3].Split(new char[]{','});
				c.anchorType = new int[temp.Length];
				for (int j = 0; j < temp.Length; ++j)
				{
					if(temp[j] == string.Empty)
						continue;
					c.anchorType[j] = Convert.ToInt32(temp[j].Trim()); 
				}
				// beHitSeName is taken as the raw cell, untrimmed; an empty cell stores an empty
				// string rather than null.
				c.beHitSeName = cells[4]; 
                
                dic.Add(c.id, c);
                BeHitConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
