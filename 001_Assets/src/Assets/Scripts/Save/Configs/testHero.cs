/*
 * Loads an id-only table from an encrypted, one-row-per-line text file through ConfFact, storing
 * each row in the static arr list and the id-keyed dic, then calls ConfFact.OnConfLoaded.
 * PostInitDic refills dic from arr and needs dic empty first.
 */
using System;
	[System.Serializable]
	public class testHero {
		
		public static System.Collections.Generic.Dictionary<int, testHero> dic = new System.Collections.Generic.Dictionary<int, testHero> ();
		public static System.Collections.Generic.List<testHero> arr  = new System.Collections.Generic.List<testHero>();
		
		public int id;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("testHero.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(testHero one in arr){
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
					testHero one = new testHero();
					
					// An empty first field gives id 0. Two rows with the same id make dic.Add
					// throw, and the catch then skips ConfFact.OnConfLoaded.
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
