//manual 战队

using System;
	/// <summary>
	/// Loads team rows from TeamConfig.dk into static arr and dic. Load clears both and passes
	/// OnLoaded to ConfFact.ReqConf. OnLoaded fills one TeamConfig from six columns of each line
	/// returned by DesUtil.Decrypt and calls ConfFact.OnConfLoaded after the last row.
	/// </summary>
	[System.Serializable]
	public class TeamConfig {
		
		public static System.Collections.Generic.Dictionary<int, TeamConfig> dic = new System.Collections.Generic.Dictionary<int, TeamConfig> ();
		public static System.Collections.Generic.List<TeamConfig> arr  = new System.Collections.Generic.List<TeamConfig>();
		
		public int id;
		public string desc;
		public int limitType;
		public int limitParam;
		public bool dailyReset;
		public string text;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TeamConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TeamConfig one in arr){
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
					// Rows whose final column starts with "1" are skipped.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					TeamConfig one = new TeamConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.desc = fields[ 1 ];
					one.limitType = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					one.limitParam = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					// dailyReset is true only when the trimmed column equals "1"; an empty column
					// or "0" gives false.
					one.dailyReset = (fields[ 4 ]==string.Empty?false:fields[ 4 ].Trim()=="1");
					one.text = fields[ 5 ];
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
