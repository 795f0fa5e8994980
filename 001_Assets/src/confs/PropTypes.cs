/*
 * Loads the property-type table, with an id, a description and a combat factor per row. Load
 * clears the static dic and arr and asks ConfFact for the text, and OnLoaded parses it. OnLoaded
 * decrypts, splits and unescapes each line, fills both collections, and then calls
 * ConfFact.OnConfLoaded.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PropTypes
{
	/// <summary>
    /// ID
    /// </summary>
	public int id;
	/// <summary>
    /// 描述
    /// </summary>
	public string desc;
	/// <summary>
    /// 战力参数
    /// </summary>
	public double combatParam;


    public static Dictionary<int, PropTypes> dic = new Dictionary<int, PropTypes>();
    public static List<PropTypes> arr = new List<PropTypes>();

    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("PropTypes.dk", OnLoaded);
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
                sps = DesUtil.Decrypt(line).Split(',');
                // A row is dropped when its last column starts with "1".
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            PropTypes newData = new PropTypes();
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				// The description is stored as is, untrimmed, with any escaped commas already
				// turned back into commas.
				newData.desc=sps[1];
				// InvariantCulture makes "1.5" parse as 1.5 whatever the device locale is. An
				// empty column gives 0.0.
				newData.combatParam=Convert.ToDouble( sps[2]==string.Empty?"0":sps[2].Trim() , System.Globalization.CultureInfo.InvariantCulture);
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
