/*
 * Loads the tutorial-step table into a static dic keyed by id and a static arr in file order. Load
 * empties both and asks ConfFact for TutorialItemConfig.dk, and OnLoaded, the callback, builds one
 * instance per text line. ConfFact.OnConfLoaded runs only after the last line parses. An
 * exception, such as a bad number or a row with fewer than 15 columns, is logged instead and keeps
 * the rows read before it.
 */
using System;
	[System.Serializable]
	public class TutorialItemConfig {
		
		public static System.Collections.Generic.Dictionary<int, TutorialItemConfig> dic = new System.Collections.Generic.Dictionary<int, TutorialItemConfig> ();
		public static System.Collections.Generic.List<TutorialItemConfig> arr  = new System.Collections.Generic.List<TutorialItemConfig>();
		
		public int id;
		public int triggerType;
		public string[] triggerPara;
		public int actionType;
		public string[] actionPara;
		public string displayClass;
		public string[] displayPara;
		public int frameID;
		public int preTutorialItemID;
		public bool bLockScreen;
		public bool closeAnyClick;
		public bool notRemove;
		public string tip;
		public float[] tipOffset;
		public int tipAnimDir;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("TutorialItemConfig.dk",OnLoaded);
		}
		
		/// <summary>
		/// Add throws ArgumentException for an id that dic already holds, so dic must lack every id
		/// in arr when this runs.
		/// </summary>
		public static void PostInitDic(){
			foreach(TutorialItemConfig one in arr){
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
					// Rows whose last column starts with "1" (for example "1" or "12") are left
					// out.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					TutorialItemConfig one = new TutorialItemConfig();
					
					// Columns are read by position, 0 to 14. An empty numeric column gives 0 or
					// false, and a boolean is true only for a trimmed "1".
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.triggerType = System.Convert.ToInt32(fields[ 1 ]==string.Empty?"0":fields[ 1 ].Trim());
					string[] _triggerPara;	
					if(fields[2] == string.Empty){
						_triggerPara = new string[0];
					}else{
						_triggerPara = fields[2].Split(',');
					}
					one.triggerPara = new string[_triggerPara.Length];
					for(int j=0;j< _triggerPara.Length;j++){
						if(_triggerPara[j]==string.Empty) continue;
						one.triggerPara[ j ] = _triggerPara[j];
					}
					one.actionType = System.Convert.ToInt32(fields[ 3 ]==string.Empty?"0":fields[ 3 ].Trim());
					string[] _actionPara;	
					if(fields[4] == string.Empty){
						_actionPara = new string[0];
					}else{
						_actionPara = fields[4].Split(',');
					}
					one.actionPara = new string[_actionPara.Length];
					for(int j=0;j< _actionPara.Length;j++){
						if(_actionPara[j]==string.Empty) continue;
						one.actionPara[ j ] = _actionPara[j];
					}
					// displayClass and tip are taken as they stand, without Trim, and an empty
					// column stays "".
					one.displayClass = fields[ 5 ];
					string[] _displayPara;	
					if(fields[6] == string.Empty){
						_displayPara = new string[0];
					}else{
						_displayPara = fields[6].Split(',');
					}
					one.displayPara = new string[_displayPara.Length];
					for(int j=0;j< _displayPara.Length;j++){
						if(_displayPara[j]==string.Empty) continue;
						one.displayPara[ j ] = _displayPara[j];
					}
					one.frameID = System.Convert.ToInt32(fields[ 7 ]==string.Empty?"0":fields[ 7 ].Trim());
					one.preTutorialItemID = System.Convert.ToInt32(fields[ 8 ]==string.Empty?"0":fields[ 8 ].Trim());
					one.bLockScreen = (fields[ 9 ]==string.Empty?false:fields[ 9 ].Trim()=="1");
					one.closeAnyClick = (fields[ 10 ]==string.Empty?false:fields[ 10 ].Trim()=="1");
					one.notRemove = (fields[ 11 ]==string.Empty?false:fields[ 11 ].Trim()=="1");
					one.tip = fields[ 12 ];
					string[] _tipOffset;	
					if(fields[13] == string.Empty){
						_tipOffset = new string[0];
					}else{
						_tipOffset = fields[13].Split(',');
					}
					one.tipOffset = new float[_tipOffset.Length];
					for(int j=0;j< _tipOffset.Length;j++){
						if(_tipOffset[j]==string.Empty) continue;
						one.tipOffset[ j ] = System.Convert.ToSingle(_tipOffset[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					one.tipAnimDir = System.Convert.ToInt32(fields[ 14 ]==string.Empty?"0":fields[ 14 ].Trim());
					
					// A repeated id makes dic.Add throw, which ends the pass with this row in
					// neither collection.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				Logger.LogException(e);
			}
		}
	}
