/*
 * Loads rows into a static dictionary by id and a list in file order. Load empties both and asks
 * ConfFact for the file with OnLoaded as the callback. OnLoaded decrypts each line with DesUtil,
 * splits it into columns, restores escaped commas, builds one PVEConfig per row into both tables,
 * then calls ConfFact.OnConfLoaded. The tables stay empty until OnLoaded has run.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PVEConfig
{
	public int id;
	public string name;
	public string desc;
	public string icon;
	public int pveGroupID;
	public int[] prePveID;
	public int lvRequred;
	public int vigorCost;
	public int dailyLimit;
	public int sceneId;
	public int teamID;
	public bool isAppraisal;
	public bool repeatable;
	public int[] wave1;
	public int[] wave2;
	public int[] wave3;
	public int[] hintItemIDs;
	public int[] tutorialIDs;
	public int endBattleTutorialID;
	public int[] bonusIDs;
	public int[] bonusCounts;


    /// <summary>
    /// Keyed by id; holds the same objects as arr.
    /// </summary>
    public static Dictionary<int, PVEConfig> dic = new Dictionary<int, PVEConfig>();
    public static List<PVEConfig> arr = new List<PVEConfig>();

    /// <summary>
    /// Clearing before the request keeps a reload from hitting duplicate keys in OnLoaded's
    /// dic.Add.
    /// </summary>
    public static void Load()
    {
        dic.Clear();
        arr.Clear();
        ConfFact.ReqConf("PVEConfig.dk", OnLoaded);
    }

    /// <summary>
    /// Dictionary.Add throws on an id already present, and OnLoaded fills dic itself, so call this
    /// only when dic lacks the ids in arr.
    /// </summary>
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
            // Null text throws at this Split and lands in the catch, so nothing loads and
            // OnConfLoaded is not called.
            string[] lines = text.Split('\n');
            for (int i=0; i < lines.Length; ++i)
            {
                line = lines[i];
                if (line.Length <= 0) continue;
                sps = DesUtil.Decrypt(line).Split(',');
                // A row whose last column, whatever its index, starts with "1" is skipped.
                if (sps.Length > 0 && sps[sps.Length - 1].StartsWith("1")) continue;
                for (int j = 0; j < sps.Length; ++j)
                {
                    sps[j] = sps[j].Replace("\\u2c", ",");
                }
            
            PVEConfig newData = new PVEConfig();
				// An empty column reads as 0, but the check uses the untrimmed text, so a column
				// of only spaces trims to "" and Convert.ToInt32 throws. Any throw, including one
				// from a row with fewer than 21 columns, ends the whole load in the catch.
				newData.id=Convert.ToInt32( sps[0]==string.Empty?"0":sps[0].Trim() );
				newData.name=sps[1];
				newData.desc=sps[2];
				newData.icon=sps[3];
				newData.pveGroupID=Convert.ToInt32( sps[4]==string.Empty?"0":sps[4].Trim() );
				if(sps[5] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[5].Split(',');
				}
				newData.prePveID = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					// An empty list item leaves 0 in its slot without shortening the array: "3,,5"
					// gives [3, 0, 5].
					if(words[index] == string.Empty) continue;
					newData.prePveID[index]=Convert.ToInt32( words[index].Trim() );
				}
				newData.lvRequred=Convert.ToInt32( sps[6]==string.Empty?"0":sps[6].Trim() );
				newData.vigorCost=Convert.ToInt32( sps[7]==string.Empty?"0":sps[7].Trim() );
				newData.dailyLimit=Convert.ToInt32( sps[8]==string.Empty?"0":sps[8].Trim() );
				newData.sceneId=Convert.ToInt32( sps[9]==string.Empty?"0":sps[9].Trim() );
				newData.teamID=Convert.ToInt32( sps[10]==string.Empty?"0":sps[10].Trim() );
				// True only for a trimmed "1"; "true", "2" or an empty column all give false.
				string isAppraisalStr  =  (sps[11]== string.Empty ? "0" : sps[11].Trim() =="1"?"1":"0"); 
				newData.isAppraisal = isAppraisalStr=="1"?true:false;
				
				string repeatableStr  =  (sps[12]== string.Empty ? "0" : sps[12].Trim() =="1"?"1":"0"); 
				newData.repeatable = repeatableStr=="1"?true:false;
				
				if(sps[13] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[13].Split(',');
				}
				newData.wave1 = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.wave1[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[14] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[14].Split(',');
				}
				newData.wave2 = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.wave2[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[15] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[15].Split(',');
				}
				newData.wave3 = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.wave3[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[16] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[16].Split(',');
				}
				newData.hintItemIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.hintItemIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[17] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[17].Split(',');
				}
				newData.tutorialIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.tutorialIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				newData.endBattleTutorialID=Convert.ToInt32( sps[18]==string.Empty?"0":sps[18].Trim() );
				if(sps[19] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[19].Split(',');
				}
				newData.bonusIDs = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.bonusIDs[index]=Convert.ToInt32( words[index].Trim() );
				}
				if(sps[20] == string.Empty)
				{
					words = new string[0];
				}
				else
				{
					words = sps[20].Split(',');
				}
				newData.bonusCounts = new int[words.Length];
				for(int index=0; index < words.Length ; ++index)
				{
					if(words[index] == string.Empty) continue;
					newData.bonusCounts[index]=Convert.ToInt32( words[index].Trim() );
				}
				// Dictionary.Add throws on a repeated id and ends the load there; that row lands
				// in neither table, while earlier rows stay.
				dic.Add(newData.id, newData);
				arr.Add(newData);
			}
			// Reached only if every row parsed, so OnConfLoaded is not called after any exception.
			ConfFact.OnConfLoaded();
        } catch(Exception ex)
        {
	        Logger.LogException(ex);
        }
    }
}
