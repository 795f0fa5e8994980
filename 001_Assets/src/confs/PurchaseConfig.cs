/*
 * Loads the purchase price table, one row of integer prices per type id. Load clears the static
 * dic and arr, then asks ConfFact to fetch the text and hand it to OnLoaded. OnLoaded decrypts
 * each line and splits it into nine columns. It stores each parsed row by id and in file order,
 * and then calls ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PurchaseConfig
{
	/// <summary>
    /// 类型ID
    /// </summary>
	public int id;
	/// <summary>
    /// 元宝乘数
    /// </summary>
	public int goldFinger;
	/// <summary>
    /// 体力价格
    /// </summary>
	public int energyPrice;
	/// <summary>
    /// 技能点价格
    /// </summary>
	public int skillPointPrice;
	/// <summary>
    /// 秘境搜索价格
    /// </summary>
	public int raidCountPrice;
	/// <summary>
    /// 重置英雄难度价格
    /// </summary>
	public int resetAdvancedPve;
	/// <summary>
    /// 竞技场挑战次数价格
    /// </summary>
	public int pvpCountPrice;
	/// <summary>
    /// 重置竞技场冷却CD价格
    /// </summary>
	public int resetPvpCd;
	/// <summary>
    /// 全服BOSS鼓舞消费
    /// </summary>
	public int bossBoost;


    public static Dictionary<int, PurchaseConfig> dic = new Dictionary<int, PurchaseConfig>();
    public static List<PurchaseConfig> arr = new List<PurchaseConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        // The table text comes back through OnLoaded, so dic and arr stay empty until that
        // callback has run.
        ConfFact.ReqConf("PurchaseConfig.dk", OnLoaded);
    }

    public static void PostInitDic()
    {
        foreach (var conf in arr)
        {
            dic.Add(conf.id, conf);
        }
    }

    static void OnLoaded(string text)
    {
        try 
        {
            string line = null;
            string[] sps = null;
            string[] words = text.Split('\n');
            for (int i=0; i < words.Length; ++i)
            {
                line = words[i];
                if (line.Length <= 0) continue;
                // Each line is decrypted on its own, so one encrypted line holds exactly one row.
                sps = DesUtil.Decrypt(line).Split(',');
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            PurchaseConfig newData = new PurchaseConfig();
				// The columns map in order onto id, goldFinger, energyPrice and the other prices
				// up to bossBoost. An empty column becomes 0. A row with fewer than nine columns
				// throws IndexOutOfRangeException, and the catch below handles it.
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.goldFinger=Convert.ToInt32( sps[1]==string.Empty?"0":sps[1].Trim() );
				newData.energyPrice=Convert.ToInt32( sps[2]==string.Empty?"0":sps[2].Trim() );
				newData.skillPointPrice=Convert.ToInt32( sps[3]==string.Empty?"0":sps[3].Trim() );
				newData.raidCountPrice=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				newData.resetAdvancedPve=Convert.ToInt32( sps[5]==string.Empty?"0":sps[5].Trim() );
				newData.pvpCountPrice=Convert.ToInt32( sps[6]==string.Empty?"0":sps[6].Trim() );
				newData.resetPvpCd=Convert.ToInt32( sps[7]==string.Empty?"0":sps[7].Trim() );
				newData.bossBoost=Convert.ToInt32( sps[8]==string.Empty?"0":sps[8].Trim() );
				// A repeated id makes Add throw, which ends the load with only the earlier rows
				// kept.
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        // Once an exception is caught, ConfFact.OnConfLoaded is not called for this table.
	        Logger.LogException(ex);
        }
    }
}
