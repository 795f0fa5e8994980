//manual 任务条件

using System;
	/// <summary>
	/// Reads TaskConditions.dk into static tables of id and description. Load clears arr and dic
	/// and passes OnLoaded to ConfFact.ReqConf. OnLoaded splits and stores each kept line, then
	/// calls ConfFact.OnConfLoaded.
	/// </summary>
	[System.Serializable]
	public class TaskConditions {
		
		public static System.Collections.Generic.Dictionary<int, TaskConditions> dic = new System.Collections.Generic.Dictionary<int, TaskConditions> ();
		public static System.Collections.Generic.List<TaskConditions> arr  = new System.Collections.Generic.List<TaskConditions>();
		
		public int id;
		public string desc;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TaskConditions.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TaskConditions one in arr){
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
					TaskConditions one = new TaskConditions();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.desc = fields[ 1 ];
					
					// A duplicate id throws here and ends the load before OnConfLoaded.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
