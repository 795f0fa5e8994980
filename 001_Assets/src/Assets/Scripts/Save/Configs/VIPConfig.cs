/*
 * Builds the VIP level table from an encrypted, one-row-per-line text file into the static arr
 * list and the id-keyed dic. Load clears both and registers OnLoaded with ConfFact.ReqConf.
 * OnLoaded decrypts each non-empty line, parses twelve comma-separated fields per row, adds the
 * row to both collections and finally calls ConfFact.OnConfLoaded. PostInitDic adds arr into dic
 * again, which needs dic empty beforehand, since a repeated id makes Dictionary.Add throw.
 */
using System;
	[System.Serializable]
	public class VIPConfig {
		
		public static System.Collections.Generic.Dictionary<int, VIPConfig> dic = new System.Collections.Generic.Dictionary<int, VIPConfig> ();
		public static System.Collections.Generic.List<VIPConfig> arr  = new System.Collections.Generic.List<VIPConfig>();
		
		public int id;
		public string desc;
		public int expRequired;
		public int vigorCount;
		public int coinCount;
		public int raidCount;
		public int arenaCount;
		public int pveReset1Count;
		public int pveReset2Count;
		public bool arenaResetable;
		public bool oneClickRaidTen;
		public bool oneClickEnchant;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("VIPConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(VIPConfig one in arr){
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
					// A row that is not skipped here needs twelve fields. A shorter row throws
					// IndexOutOfRangeException, which the catch below handles, ending the load
					// with the rows parsed so far.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					VIPConfig one = new VIPConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					// desc is kept untrimmed and may be empty, unlike the numeric fields.
					one.desc = fields[ 1 ];
					one.expRequired = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					one.vigorCount = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					one.coinCount = System.Convert.ToInt32(fields[ 4 ]==string.Empty?"0":fields[ 4 ].Trim());
					one.raidCount = System.Convert.ToInt32(fields[ 5 ]==string.Empty?"0":fields[ 5 ].Trim());
					one.arenaCount = System.Convert.ToInt32(fields[ 6 ]==string.Empty?"0":fields[ 6 ].Trim());
					one.pveReset1Count = System.Convert.ToInt32(fields[ 7 ]==string.Empty?"0":fields[ 7 ].Trim());
					one.pveReset2Count = System.Convert.ToInt32(fields[ 8 ]==string.Empty?"0":fields[ 8 ].Trim());
					// A flag is true only for text that trims to exactly "1", so "true" or "2"
					// reads as false.
					one.arenaResetable = (fields[ 9 ]==string.Empty?false:fields[ 9 ].Trim()=="1");
					one.oneClickRaidTen = (fields[ 10 ]==string.Empty?false:fields[ 10 ].Trim()=="1");
					one.oneClickEnchant = (fields[ 11 ]==string.Empty?false:fields[ 11 ].Trim()=="1");
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
