/*
 * Loads the trajectory table into two static collections: Load empties them and asks ConfFact for
 * TrajectoryConfig.dk, and OnLoaded, the callback, turns each text line into one instance added to
 * dic under its id and to arr in file order. ConfFact.OnConfLoaded is reached only if every line
 * parses. A thrown exception is logged instead and ends the pass, keeping the rows read so far.
 */
using System;
	[System.Serializable]
	public class TrajectoryConfig {
		
		public static System.Collections.Generic.Dictionary<int, TrajectoryConfig> dic = new System.Collections.Generic.Dictionary<int, TrajectoryConfig> ();
		public static System.Collections.Generic.List<TrajectoryConfig> arr  = new System.Collections.Generic.List<TrajectoryConfig>();
		
		public int id;
		public int trajectoryTypeId;
		public float trajectorySpeed;
		public bool rotation;
		public float acc;
		public float delayTime;
		public int useTargetPos;
		public float[] targetPosOffset;
		public float[] beginPosOffset;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TrajectoryConfig.dk",OnLoaded);
		}
		
		public static void PostInitDic(){
			foreach(TrajectoryConfig one in arr){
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
					// A row whose last column starts with "1" is skipped. For example, a last
					// column of "1" or "10" drops the row, while "0" or "" keeps it.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					TrajectoryConfig one = new TrajectoryConfig();
					
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.trajectoryTypeId = System.Convert.ToInt32(fields[ 1 ]==string.Empty?"0":fields[ 1 ].Trim());
					one.trajectorySpeed = System.Convert.ToSingle(fields[ 2 ]==string.Empty?"0":fields[ 2 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					// Only a column that trims to exactly "1" gives true; "0", "" or "true" give
					// false.
					one.rotation = (fields[ 3 ]==string.Empty?false:fields[ 3 ].Trim()=="1");
					one.acc = System.Convert.ToSingle(fields[ 4 ]==string.Empty?"0":fields[ 4 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.delayTime = System.Convert.ToSingle(fields[ 5 ]==string.Empty?"0":fields[ 5 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.useTargetPos = System.Convert.ToInt32(fields[ 6 ]==string.Empty?"0":fields[ 6 ].Trim());
					string[] _targetPosOffset;	
					if(fields[7] == string.Empty){
						_targetPosOffset = new string[0];
					}else{
						_targetPosOffset = fields[7].Split(',');
					}
					one.targetPosOffset = new float[_targetPosOffset.Length];
					for(int j=0;j< _targetPosOffset.Length;j++){
						if(_targetPosOffset[j]==string.Empty) continue;
						one.targetPosOffset[ j ] = System.Convert.ToSingle(_targetPosOffset[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					string[] _beginPosOffset;	
					if(fields[8] == string.Empty){
						_beginPosOffset = new string[0];
					}else{
						_beginPosOffset = fields[8].Split(',');
					}
					one.beginPosOffset = new float[_beginPosOffset.Length];
					for(int j=0;j< _beginPosOffset.Length;j++){
						if(_beginPosOffset[j]==string.Empty) continue;
						one.beginPosOffset[ j ] = System.Convert.ToSingle(_beginPosOffset[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					
					// Add throws on a repeated id before arr.Add runs, so that row goes into
					// neither collection and parsing stops there.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
