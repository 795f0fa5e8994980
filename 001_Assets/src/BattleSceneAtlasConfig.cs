/*
 * Loads BattleSceneAtlasConfig.dk into dic (keyed by id) and arr (file order), each row pairing an
 * id with a bundle name and a sprite name. Load clears both and hands OnLoaded to
 * ConfFact.ReqConf; OnLoaded parses all lines and then calls ConfFact.OnConfLoaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityFramework.Resource;

[System.Serializable]
public class BattleSceneAtlasConfig
{
    public int id;
    public string bundleName;
    public string spriteName;
    
    public static Dictionary<int,  BattleSceneAtlasConfig> dic = new Dictionary<int,  BattleSceneAtlasConfig>();
    public static List<BattleSceneAtlasConfig> arr = new List<BattleSceneAtlasConfig>();
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("BattleSceneAtlasConfig.dk", OnLoaded);
    }
    public static void PostInitDic()
    {
        foreach (BattleSceneAtlasConfig c in arr)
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

                // The skip test reads the last cell, which is cells[2] itself when a row has
                // exactly three cells, so a spriteName starting with "1" would then drop the row.
                if (cells.Length > 0 && cells[cells.Length - 1].StartsWith("1"))
                    continue;
                
                for (int j = 0; j < cells.Length; ++j)
                {
                    cells[j] = cells[j].Replace(@"\u2c", ",");
                }

                BattleSceneAtlasConfig c = new BattleSceneAtlasConfig();
				c.id = Convert.ToInt32((cells[0]==string.Empty)?"0":cells[0].Trim()); 
				c.bundleName = cells[1]; 
				c.spriteName = cells[2]; 
                
                // A repeated id makes dic.Add throw; rows already added stay in dic and arr, and
                // OnConfLoaded is not called.
                dic.Add(c.id, c);
                BattleSceneAtlasConfig.arr.Add(c);
            }
            ConfFact.OnConfLoaded();
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }
}
