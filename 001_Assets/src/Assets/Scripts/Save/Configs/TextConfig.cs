//manual 文本配置表

using System;
	/// <summary>
	/// Reads TextConfig.dk into static tables keyed by id, each row holding a desc and a value
	/// string. Load clears arr and dic and passes OnLoaded to ConfFact.ReqConf. OnLoaded stores
	/// every kept line and then calls ConfFact.OnConfLoaded.
	/// </summary>
	[System.Serializable]
	public class TextConfig {
		
		public static System.Collections.Generic.Dictionary<int, TextConfig> dic = new System.Collections.Generic.Dictionary<int, TextConfig> ();
		public static System.Collections.Generic.List<TextConfig> arr  = new System.Collections.Generic.List<TextConfig>();
		
		public int id;
		public string desc;
		public string value;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TextConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TextConfig one in arr){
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
					TextConfig one = new TextConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.desc = fields[ 1 ];
					one.value = fields[ 2 ];
					
					// A repeated id throws here; the catch logs it and stops before OnConfLoaded.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
