/*
 * Builds the tutorial table from an encrypted, one-row-per-line text file and keeps it in two
 * static collections. Load empties arr and dic and hands OnLoaded to ConfFact.ReqConf. OnLoaded
 * decrypts and parses each row into both collections, then signals ConfFact.OnConfLoaded.
 * PostInitDic refills dic from arr, so dic must be empty first, because Dictionary.Add throws on
 * an id that is already present.
 */
using System;
	[System.Serializable]
	public class TutorialConfig {
		
		public static System.Collections.Generic.Dictionary<int, TutorialConfig> dic = new System.Collections.Generic.Dictionary<int, TutorialConfig> ();
		public static System.Collections.Generic.List<TutorialConfig> arr  = new System.Collections.Generic.List<TutorialConfig>();
		
		public int id;
		public bool bBattle;
		public int triggerLvMin;
		public int triggerLvMax;
		public int preTutorialID;
		public int[] items;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TutorialConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TutorialConfig one in arr){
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
					TutorialConfig one = new TutorialConfig();
					
					// An empty field reads as 0. Non-numeric text makes Convert.ToInt32 throw, and
					// the catch then logs it without calling ConfFact.OnConfLoaded.
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.bBattle = (fields[ 1 ]==string.Empty?false:fields[ 1 ].Trim()=="1");
					one.triggerLvMin = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					one.triggerLvMax = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					one.preTutorialID = System.Convert.ToInt32(fields[ 4 ]==string.Empty?"0":fields[ 4 ].Trim());
					string[] _items;	
					if(fields[5] == string.Empty){
						_items = new string[0];
					}else{
						_items = fields[5].Split(',');
					}
					one.items = new int[_items.Length];
					for(int j=0;j< _items.Length;j++){
						if(_items[j]==string.Empty) continue;
						one.items[ j ] = System.Convert.ToInt32(_items[j].Trim());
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
