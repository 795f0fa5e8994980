//manual 属性类型

using System;
	/// <summary>
	/// Reads StatTypes.dk into static tables that map an integer id to a name. Load clears arr and
	/// dic and passes OnLoaded to ConfFact.ReqConf. OnLoaded splits each line returned by
	/// DesUtil.Decrypt, stores one row per kept line and calls ConfFact.OnConfLoaded when all rows
	/// are in.
	/// </summary>
	[System.Serializable]
	public class StatTypes {
		
		public static System.Collections.Generic.Dictionary<int, StatTypes> dic = new System.Collections.Generic.Dictionary<int, StatTypes> ();
		public static System.Collections.Generic.List<StatTypes> arr  = new System.Collections.Generic.List<StatTypes>();
		
		public int id;
		public string name;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("StatTypes.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(StatTypes one in arr){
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
					// Only zero-length lines, such as the one after a trailing newline, are
					// skipped here.
					if(line.Length<=0){
						continue;
					}
					fields = DesUtil.Decrypt(line).Split(',');	
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					StatTypes one = new StatTypes();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.name = fields[ 1 ];
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
