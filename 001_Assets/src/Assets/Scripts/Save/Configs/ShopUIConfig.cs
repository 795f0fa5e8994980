//manual 商店UI表格

using System;
	/// <summary>
	/// Reads the shop UI table ShopUIConfig.dk into the static arr, in row order, and dic, keyed by
	/// id. Load clears both before passing OnLoaded to ConfFact.ReqConf, so a repeat load starts
	/// from empty tables. OnLoaded turns each comma-split line from DesUtil.Decrypt into one
	/// ShopUIConfig and calls ConfFact.OnConfLoaded once all lines are done.
	/// </summary>
	[System.Serializable]
	public class ShopUIConfig {
		
		public static System.Collections.Generic.Dictionary<int, ShopUIConfig> dic = new System.Collections.Generic.Dictionary<int, ShopUIConfig> ();
		public static System.Collections.Generic.List<ShopUIConfig> arr  = new System.Collections.Generic.List<ShopUIConfig>();
		
		public int id;
		public string desc;
		public string title;
		public string titleBg;
		public string charName;
		public string charNameLeft;
		public string charNameRight;
		public int[] talk;
		public string goldIcon;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("ShopUIConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(ShopUIConfig one in arr){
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
					ShopUIConfig one = new ShopUIConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.desc = fields[1];
					one.title = fields[ 2 ];
					one.titleBg = fields[ 3 ];
					one.charName = fields[ 4 ];
					one.charNameLeft = fields[ 5 ];
					one.charNameRight = fields[ 6 ];
					string[] _talk;	
					if(fields[7] == string.Empty){
						_talk = new string[0];
					}else{
						_talk = fields[7].Split(',');
					}
					one.talk = new int[_talk.Length];
					for(int j=0;j< _talk.Length;j++){
						if(_talk[j]==string.Empty) continue;
						one.talk[ j ] = System.Convert.ToInt32(_talk[j].Trim());
					}
					// Column 8 is the last one read, so each kept row needs at least nine columns;
					// a shorter row throws, is logged, and ends the load without OnConfLoaded.
					one.goldIcon = fields[ 8 ];
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
