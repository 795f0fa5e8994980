//manual 技能升级消耗配置表

using System;
	/// <summary>
	/// Loads SkillUpCostConfig.dk into static tables of id-to-cost rows. Load clears arr and dic
	/// and passes OnLoaded to ConfFact.ReqConf. OnLoaded reads two integer columns from each line
	/// returned by DesUtil.Decrypt, stores the row in both tables, then calls
	/// ConfFact.OnConfLoaded.
	/// </summary>
	[System.Serializable]
	public class SkillUpCostConfig {
		
		public static System.Collections.Generic.Dictionary<int, SkillUpCostConfig> dic = new System.Collections.Generic.Dictionary<int, SkillUpCostConfig> ();
		public static System.Collections.Generic.List<SkillUpCostConfig> arr  = new System.Collections.Generic.List<SkillUpCostConfig>();
		
		public int id;
		public int cost;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("SkillUpCostConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(SkillUpCostConfig one in arr){
				dic.Add(one.id,one);
			}
		}

		/**
		 * 按行读取资源 一行一条
		 */
		static void OnLoaded(string text){
			try{
				string line = null;
				string[] fields = null;				
				
				string[] lines = text.Split('\n');
				for(int i=0;i<lines.Length;i++){
					line = lines[i];
					if(line.Length<=0){
						continue;
					}
					fields = DesUtil.Decrypt(line).Split(',');	
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					SkillUpCostConfig one = new SkillUpCostConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					// An empty cost column becomes 0, and surrounding spaces are trimmed, so "
					// 150" reads as 150.
					one.cost = System.Convert.ToInt32(fields[ 1 ]==string.Empty?"0":fields[ 1 ].Trim());
					
					// A second row with the same id makes dic.Add throw, which stops the load in
					// the catch.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
