using System;
using System.Collections.Generic;

[Serializable]
public class ShopConfig
{
	/// <summary>
    /// 商店ID
    /// </summary>
	public int id;
	/// <summary>
    /// 名称
    /// </summary>
	public string name;
	/// <summary>
    /// vip开放权限
    /// </summary>
	public int lvRequired;
	/// <summary>
    /// 开启类型
    /// </summary>
	public int openType;
	/// <summary>
    /// 开启概率
    /// </summary>
	public double openProbability;
	/// <summary>
    /// 自动刷新时间点
    /// </summary>
	public int[] autoResetTime;
	/// <summary>
    /// 手动刷新金额
    /// </summary>
	public int resetPrice;
	/// <summary>
    /// vip召唤权限
    /// </summary>
	public int summonVipRequired;
	/// <summary>
    /// 召唤价格
    /// </summary>
	public int summonPrice;
	/// <summary>
    /// 商品ID
    /// </summary>
	public int[] shopGoodsIDs;
	/// <summary>
    /// 商品个数
    /// </summary>
	public int[] shopGoodsCount;


    public static Dictionary<int, ShopConfig> dic = new Dictionary<int, ShopConfig>();
    public static List<ShopConfig> arr = new List<ShopConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ShopConfig.dk", OnLoaded);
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
            string[] words = null;
            string[] lines = text.Split('\n');
            for (int i=0; i < lines.Length; ++i)
            {
                line = lines[i];
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A row is skipped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            ShopConfig newData = new ShopConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.name=sps[1];
				newData.lvRequired=Convert.ToInt32( sps[2]==string.Empty?"0":sps[2].Trim() );
				newData.openType=Convert.ToInt32( sps[3]==string.Empty?"0":sps[3].Trim() );
				// openProbability is parsed with InvariantCulture, so "0.25" is a quarter on every
				// locale, and an empty column gives 0.
				newData.openProbability=Convert.ToDouble( sps[4]==string.Empty?"0":sps[4].Trim(), System.Globalization.CultureInfo.InvariantCulture );
				if(sps[5] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[5].Split(',');
				}
				newData.autoResetTime = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.autoResetTime[index]=Convert.ToInt32( words[index].Trim() );
				}
				// Columns 6 to 8 read an empty value as 0.
				newData.resetPrice=Convert.ToInt32( sps[6]==string.Empty?"0":sps[6].Trim() );
				newData.summonVipRequired=Convert.ToInt32( sps[7]==string.Empty?"0":sps[7].Trim() );
				newData.summonPrice=Convert.ToInt32( sps[8]==string.Empty?"0":sps[8].Trim() );
				// shopGoodsIDs and shopGoodsCount are split separately and paired by index. Their
				// lengths are not compared, so code that reads both should not assume they match.
				if(sps[9] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[9].Split(',');
				}
				newData.shopGoodsIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.shopGoodsIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[10] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[10].Split(',');
				}
				newData.shopGoodsCount = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.shopGoodsCount[index]=Convert.ToInt32( words[index].Trim() );
				}
				// A repeated shop id throws, and the catch stops the load.
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        Logger.LogException(ex);
        }
    }
}
