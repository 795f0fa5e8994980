//manual 商店刷新配置表

using System;
	/// <summary>
	/// Loads shop reset rows from the ShopResetConfig.dk text into two static tables: arr keeps
	/// rows in file order and dic maps each id to its row. Load empties both tables and passes
	/// OnLoaded to ConfFact.ReqConf as the callback. OnLoaded runs every non-empty line through
	/// DesUtil.Decrypt, splits it on commas and builds one object per row. It calls
	/// ConfFact.OnConfLoaded after the last row.
	/// </summary>
	[System.Serializable]
	public class ShopResetConfig {
		
		public static System.Collections.Generic.Dictionary<int, ShopResetConfig> dic = new System.Collections.Generic.Dictionary<int, ShopResetConfig> ();
		public static System.Collections.Generic.List<ShopResetConfig> arr  = new System.Collections.Generic.List<ShopResetConfig>();
		
		public int id;
		public string desc;
		public int awardTypes;
		public int[] resetPrices;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("ShopResetConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(ShopResetConfig one in arr){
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
					// A row whose last column begins with "1" is skipped before any parsing, so it
					// never reaches dic or arr.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					ShopResetConfig one = new ShopResetConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.desc = fields[1];
					one.awardTypes = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					string[] _resetPrices;	
					if(fields[3] == string.Empty){
						_resetPrices = new string[0];
					}else{
						_resetPrices = fields[3].Split(',');
					}
					one.resetPrices = new int[_resetPrices.Length];
					for(int j=0;j< _resetPrices.Length;j++){
						if(_resetPrices[j]==string.Empty) continue;
						one.resetPrices[ j ] = System.Convert.ToInt32(_resetPrices[j].Trim());
					}
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
