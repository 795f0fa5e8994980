//manual 技能目标选择器字典

using System;
	/// <summary>
	/// Loads target selector rows from TargetSelectorConfig.dk into static arr and dic, keyed by
	/// id. Load clears both tables and passes OnLoaded to ConfFact.ReqConf. OnLoaded runs each
	/// non-empty line through DesUtil.Decrypt, reads seven integer columns and adds the row to both
	/// tables. It then signals ConfFact.OnConfLoaded.
	/// </summary>
	[System.Serializable]
	public class TargetSelectorConfig {
		
		public static System.Collections.Generic.Dictionary<int, TargetSelectorConfig> dic = new System.Collections.Generic.Dictionary<int, TargetSelectorConfig> ();
		public static System.Collections.Generic.List<TargetSelectorConfig> arr  = new System.Collections.Generic.List<TargetSelectorConfig>();
		
		public int id;
		public int attackDis;
		public int attackTargetType;
		public int targetSelectPriority;
		public int AOEType;
		public int AOERange;
		public int AOEMaxCount;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TargetSelectorConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TargetSelectorConfig one in arr){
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
					TargetSelectorConfig one = new TargetSelectorConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					// All six value columns follow the same rule: trimmed, empty read as 0, and
					// anything that is not a whole number in int range throws and ends the load.
					one.attackDis = System.Convert.ToInt32(fields[ 1 ]==string.Empty?"0":fields[ 1 ].Trim());
					one.attackTargetType = System.Convert.ToInt32(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim());
					one.targetSelectPriority = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					one.AOEType = System.Convert.ToInt32(fields[ 4 ]==string.Empty?"0":fields[ 4 ].Trim());
					one.AOERange = System.Convert.ToInt32(fields[ 5 ]==string.Empty?"0":fields[ 5 ].Trim());
					// Column 6 is the last one read, so a kept row with fewer than seven columns
					// throws IndexOutOfRangeException inside the try.
					one.AOEMaxCount = System.Convert.ToInt32(fields[ 6 ]==string.Empty?"0":fields[ 6 ].Trim());
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
