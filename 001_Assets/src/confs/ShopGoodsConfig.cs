using System;
using System.Collections.Generic;

[Serializable]
public class ShopGoodsConfig
{
	/// <summary>
    /// 商品ID
    /// </summary>
	public int id;
	/// <summary>
    /// 备注
    /// </summary>
	public string desc;
	/// <summary>
    /// 物品ID
    /// </summary>
	public int[] itemIDs;
	/// <summary>
    /// 物品数量
    /// </summary>
	public int[] itemCounts;
	/// <summary>
    /// 权重
    /// </summary>
	public int[] itemIDsWeights;
	/// <summary>
    /// 货币类型
    /// </summary>
	public int[] awardTypesIDs;
	/// <summary>
    /// 购买价格
    /// </summary>
	public int[] priceValues;


    public static Dictionary<int, ShopGoodsConfig> dic = new Dictionary<int, ShopGoodsConfig>();
    public static List<ShopGoodsConfig> arr = new List<ShopGoodsConfig>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("ShopGoodsConfig.dk", OnLoaded);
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
                // A row is dropped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            ShopGoodsConfig newData = new ShopGoodsConfig();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.desc=sps[1];
				if(sps[2] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[2].Split(',');
				}
				newData.itemIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.itemIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[3] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[3].Split(',');
				}
				newData.itemCounts = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.itemCounts[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[4] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[4].Split(',');
				}
				// itemIDsWeights lines up with itemIDs only by index, and the loader never checks
				// the lengths.
				newData.itemIDsWeights = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.itemIDsWeights[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[5] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[5].Split(',');
				}
				// awardTypesIDs and priceValues form a second index-paired set. An empty item in
				// either one leaves 0 in that slot.
				newData.awardTypesIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.awardTypesIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[6] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[6].Split(',');
				}
				newData.priceValues = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.priceValues[index]=Convert.ToInt32( words[index].Trim() );
				}
				// A repeated id throws here, and the whole load stops with the earlier rows kept.
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        // Errors are only logged, so ConfFact.OnConfLoaded is never called for a table that
	        // failed to load.
	        Logger.LogException(ex);
        }
    }
}
