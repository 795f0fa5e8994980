//manual 系统时间表格

using System;
	/// <summary>
	/// Loads the system time table SysTimeConfig.dk into static arr and dic; each row holds an id
	/// and three integer time values. Load clears the tables and passes OnLoaded to
	/// ConfFact.ReqConf. OnLoaded parses every kept line and calls ConfFact.OnConfLoaded at the
	/// end.
	/// </summary>
	[System.Serializable]
	public class SysTimeConfig {
		
		public static System.Collections.Generic.Dictionary<int, SysTimeConfig> dic = new System.Collections.Generic.Dictionary<int, SysTimeConfig> ();
		public static System.Collections.Generic.List<SysTimeConfig> arr  = new System.Collections.Generic.List<SysTimeConfig>();
		
		public int id;
		public int vigorTime;
		public int spTime;
		public int arenaTime;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("SysTimeConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(SysTimeConfig one in arr){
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
					// Rows whose last column starts with "1" are skipped.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					SysTimeConfig one = new SysTimeConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					// Each time column is trimmed and read as an int; an empty column gives 0, and
					// a decimal such as "1.5" throws and stops the load.
					one.vigorTime = System.Convert.ToInt32(fields[ 1 ]==string.Empty?"0":fields[ 1 ].Trim());
					one.spTime = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					one.arenaTime = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
