//manual 任务

using System;
	/// <summary>
	/// Builds the task table from TaskConfig.dk: Load clears the static arr and dic and passes
	/// OnLoaded to ConfFact.ReqConf. OnLoaded runs each non-empty line through DesUtil.Decrypt and
	/// reads 18 comma columns, restoring escaped commas first. It parses integers, six integer
	/// lists and plain strings into one TaskConfig per row and stores it in both tables.
	/// ConfFact.OnConfLoaded is reached only after every line parses; any exception is logged and
	/// stops the load.
	/// </summary>
	[System.Serializable]
	public class TaskConfig {
		
		public static System.Collections.Generic.Dictionary<int, TaskConfig> dic = new System.Collections.Generic.Dictionary<int, TaskConfig> ();
		public static System.Collections.Generic.List<TaskConfig> arr  = new System.Collections.Generic.List<TaskConfig>();
		
		public int id;
		public string name;
		public string desc;
		public int type;
		public string icon;
		public int lvRequired;
		public int[] vipLvRequired;
		public int[] preTaskID;
		public int condition;
		public int conditionParam1;
		public int conditionParam2;
		public int[] bonusIDs;
		public int[] bonusCounts;
		public int[] itemIDs;
		public int[] itemCounts;
		public string startTime;
		public string endTime;
		public int refUI;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			// Clearing before the request means a reload starts from empty tables, so re-read ids
			// do not collide in dic.
			ConfFact.ReqConf("TaskConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TaskConfig one in arr){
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
					TaskConfig one = new TaskConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.name = fields[ 1 ];
					one.desc = fields[ 2 ];
					one.type = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					one.icon = fields[ 4 ];
					one.lvRequired = System.Convert.ToInt32(fields[ 5 ]==string.Empty?"0":fields[ 5 ].Trim());
					string[] _vipLvRequired;	
					if(fields[6] == string.Empty){
						_vipLvRequired = new string[0];
					}else{
						_vipLvRequired = fields[6].Split(',');
					}
					one.vipLvRequired = new int[_vipLvRequired.Length];
					for(int j=0;j< _vipLvRequired.Length;j++){
						if(_vipLvRequired[j]==string.Empty) continue;
						one.vipLvRequired[ j ] = System.Convert.ToInt32(_vipLvRequired[j].Trim());
					}
					string[] _preTaskID;	
					if(fields[7] == string.Empty){
						_preTaskID = new string[0];
					}else{
						_preTaskID = fields[7].Split(',');
					}
					one.preTaskID = new int[_preTaskID.Length];
					for(int j=0;j< _preTaskID.Length;j++){
						if(_preTaskID[j]==string.Empty) continue;
						one.preTaskID[ j ] = System.Convert.ToInt32(_preTaskID[j].Trim());
					}
					// condition and its two params are read as plain ints, with empty columns
					// giving 0.
					one.condition = System.Convert.ToInt32(fields[ 8 ]==string.Empty?"0":fields[ 8 ].Trim());
					one.conditionParam1 = System.Convert.ToInt32(fields[ 9 ]==string.Empty?"0":fields[ 9 ].Trim());
					one.conditionParam2 = System.Convert.ToInt32(fields[ 10 ]==string.Empty?"0":fields[ 10 ].Trim());
					string[] _bonusIDs;	
					if(fields[11] == string.Empty){
						_bonusIDs = new string[0];
					}else{
						_bonusIDs = fields[11].Split(',');
					}
					// bonusIDs and bonusCounts come from separate columns and are parsed
					// independently, so each array's length follows its own column.
					one.bonusIDs = new int[_bonusIDs.Length];
					for(int j=0;j< _bonusIDs.Length;j++){
						if(_bonusIDs[j]==string.Empty) continue;
						one.bonusIDs[ j ] = System.Convert.ToInt32(_bonusIDs[j].Trim());
					}
					string[] _bonusCounts;	
					if(fields[12] == string.Empty){
						_bonusCounts = new string[0];
					}else{
						_bonusCounts = fields[12].Split(',');
					}
					one.bonusCounts = new int[_bonusCounts.Length];
					for(int j=0;j< _bonusCounts.Length;j++){
						if(_bonusCounts[j]==string.Empty) continue;
						one.bonusCounts[ j ] = System.Convert.ToInt32(_bonusCounts[j].Trim());
					}
					string[] _itemIDs;	
					if(fields[13] == string.Empty){
						_itemIDs = new string[0];
					}else{
						_itemIDs = fields[13].Split(',');
					}
					one.itemIDs = new int[_itemIDs.Length];
					// As in the other lists, an empty piece keeps the default 0: "7,,9" gives {7,
					// 0, 9}.
					for(int j=0;j< _itemIDs.Length;j++){
						if(_itemIDs[j]==string.Empty) continue;
						one.itemIDs[ j ] = System.Convert.ToInt32(_itemIDs[j].Trim());
					}
					string[] _itemCounts;	
					if(fields[14] == string.Empty){
						_itemCounts = new string[0];
					}else{
						_itemCounts = fields[14].Split(',');
					}
					one.itemCounts = new int[_itemCounts.Length];
					for(int j=0;j< _itemCounts.Length;j++){
						if(_itemCounts[j]==string.Empty) continue;
						one.itemCounts[ j ] = System.Convert.ToInt32(_itemCounts[j].Trim());
					}
					// startTime and endTime are stored as raw strings, neither trimmed nor parsed
					// as dates.
					one.startTime = fields[ 15 ];
					one.endTime = fields[ 16 ];
					// refUI reads column 17, so each kept row needs at least 18 columns; a shorter
					// row throws IndexOutOfRangeException.
					one.refUI = System.Convert.ToInt32(fields[ 17 ]==string.Empty?"0":fields[ 17 ].Trim());
					
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				// The exception is logged only: rows parsed before the failure stay in arr and
				// dic, and OnConfLoaded is skipped.
				Logger.LogException(e);
			}
		}
	}
