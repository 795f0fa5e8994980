//manual 技能配置表

using System;
	/// <summary>
	/// Builds the skill table from SkillConfig.dk: Load clears the static arr and dic and passes
	/// OnLoaded to ConfFact.ReqConf. OnLoaded runs each non-empty line through DesUtil.Decrypt and
	/// reads 28 comma columns, restoring escaped commas first. It converts them into ints, doubles,
	/// floats, a bool and several number arrays, then stores the row in both tables.
	/// ConfFact.OnConfLoaded is called only after every line has parsed; any exception is logged
	/// and leaves the rows read so far in place.
	/// </summary>
	[System.Serializable]
	public class SkillConfig {
		
		public static System.Collections.Generic.Dictionary<int, SkillConfig> dic = new System.Collections.Generic.Dictionary<int, SkillConfig> ();
		public static System.Collections.Generic.List<SkillConfig> arr  = new System.Collections.Generic.List<SkillConfig>();
		
		public int id;
		public string name;
		public string desc;
		public int[] descImpls;
		public string icon;
		public bool noUpgrade;
		public int lvHeroLimit;
		public string skillAniName;
		public int skillTriggerCount;
		public string skillLoopAniName;
		public int fromFramePlay;
		public int[] impSkillIds;
		public int skillPropType;
		public int skillType;
		public int targetSelectorId;
		public double initCD;
		public double cdTimeLength;
		public int priority;
		public double preAttackTime;
		public double atferAttackTime;
		public int triggerCondtion;
		public int[] triggerCountLimit;
		public string skillSeName;
		public string skillTriggerSeName;
		public int[] effectResAniIds;
		public float[] effectPos;
		public float[] effectDelayTime;
		public float[] effectDestroyTimeLength;
		
		
		public static void Load(){
			dic.Clear();
			arr.Clear();
			
			ConfFact.ReqConf("SkillConfig.dk",OnLoaded);
		}
		
		/// <summary>
		/// Re-keys every row of arr into dic by id; it expects dic not to hold those ids yet,
		/// because Dictionary.Add throws on a key already present.
		/// </summary>
		public static void PostInitDic(){
			foreach(SkillConfig one in arr){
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
					// A row whose last column starts with "1" is left out of both tables.
					if( fields.Length>0 && fields[ fields.Length-1 ].StartsWith("1") ) continue;
					//还原\u2c
					for(int j=0;j<fields.Length;j++){
						fields[j] = fields[j].Replace("\\u2c",",");
					}
					SkillConfig one = new SkillConfig();
					
					// An empty id column gives id 0. A non-numeric value throws FormatException
					// and one past int range throws OverflowException; either ends the whole load
					// in the catch below.
					one.id = System.Convert.ToInt32(fields[0]==string.Empty?"0":fields[0].Trim());
					one.name = fields[ 1 ];
					one.desc = fields[ 2 ];
					string[] _descImpls;	
					if(fields[3] == string.Empty){
						_descImpls = new string[0];
					}else{
						_descImpls = fields[3].Split(',');
					}
					one.descImpls = new int[_descImpls.Length];
					for(int j=0;j< _descImpls.Length;j++){
						if(_descImpls[j]==string.Empty) continue;
						one.descImpls[ j ] = System.Convert.ToInt32(_descImpls[j].Trim());
					}
					one.icon = fields[ 4 ];
					// Only a trimmed "1" gives true; empty, "0", "2" or "true" all give false.
					one.noUpgrade = (fields[ 5 ]==string.Empty?false:fields[ 5 ].Trim()=="1");
					one.lvHeroLimit = System.Convert.ToInt32(fields[ 6 ]==string.Empty?"0":fields[ 6 ].Trim());
					// String columns such as the animation and sound names are stored as given,
					// without Trim.
					one.skillAniName = fields[ 7 ];
					one.skillTriggerCount = System.Convert.ToInt32(fields[ 8 ]==string.Empty?"0":fields[ 8 ].Trim());
					one.skillLoopAniName = fields[ 9 ];
					one.fromFramePlay = System.Convert.ToInt32(fields[ 10 ]==string.Empty?"0":fields[ 10 ].Trim());
					string[] _impSkillIds;	
					if(fields[11] == string.Empty){
						_impSkillIds = new string[0];
					}else{
						_impSkillIds = fields[11].Split(',');
					}
					one.impSkillIds = new int[_impSkillIds.Length];
					for(int j=0;j< _impSkillIds.Length;j++){
						if(_impSkillIds[j]==string.Empty) continue;
						one.impSkillIds[ j ] = System.Convert.ToInt32(_impSkillIds[j].Trim());
					}
					one.skillPropType = System.Convert.ToInt32(fields[ 12 ]==string.Empty?"0":fields[ 12 ].Trim());
					one.skillType = System.Convert.ToInt32(fields[ 13 ]==string.Empty?"0":fields[ 13 ].Trim());
					one.targetSelectorId = System.Convert.ToInt32(fields[ 14 ]==string.Empty?"0":fields[ 14 ].Trim());
					// Decimals are read with the invariant culture, so "1.5" means 1.5 whatever
					// the device locale; an empty column becomes 0.
					one.initCD = System.Convert.ToDouble(fields[ 15 ]==string.Empty?"0":fields[ 15 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.cdTimeLength = System.Convert.ToDouble(fields[ 16 ]==string.Empty?"0":fields[ 16 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.priority = System.Convert.ToInt32(fields[ 17 ]==string.Empty?"0":fields[ 17 ].Trim());
					one.preAttackTime = System.Convert.ToDouble(fields[ 18 ]==string.Empty?"0":fields[ 18 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.atferAttackTime = System.Convert.ToDouble(fields[ 19 ]==string.Empty?"0":fields[ 19 ].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					one.triggerCondtion = System.Convert.ToInt32(fields[ 20 ]==string.Empty?"0":fields[ 20 ].Trim());
					string[] _triggerCountLimit;	
					if(fields[21] == string.Empty){
						_triggerCountLimit = new string[0];
					}else{
						_triggerCountLimit = fields[21].Split(',');
					}
					one.triggerCountLimit = new int[_triggerCountLimit.Length];
					// Empty pieces are skipped and keep the default 0, so "3,,5" yields {3, 0, 5}
					// rather than a shorter array.
					for(int j=0;j< _triggerCountLimit.Length;j++){
						if(_triggerCountLimit[j]==string.Empty) continue;
						one.triggerCountLimit[ j ] = System.Convert.ToInt32(_triggerCountLimit[j].Trim());
					}
					one.skillSeName = fields[ 22 ];
					one.skillTriggerSeName = fields[ 23 ];
					string[] _effectResAniIds;	
					if(fields[24] == string.Empty){
						_effectResAniIds = new string[0];
					}else{
						_effectResAniIds = fields[24].Split(',');
					}
					one.effectResAniIds = new int[_effectResAniIds.Length];
					for(int j=0;j< _effectResAniIds.Length;j++){
						if(_effectResAniIds[j]==string.Empty) continue;
						one.effectResAniIds[ j ] = System.Convert.ToInt32(_effectResAniIds[j].Trim());
					}
					string[] _effectPos;	
					if(fields[25] == string.Empty){
						_effectPos = new string[0];
					}else{
						_effectPos = fields[25].Split(',');
					}
					one.effectPos = new float[_effectPos.Length];
					for(int j=0;j< _effectPos.Length;j++){
						if(_effectPos[j]==string.Empty) continue;
						// Floats follow the same invariant-culture rule as the double columns,
						// e.g. "0.5,1.25" gives {0.5f, 1.25f}.
						one.effectPos[ j ] = System.Convert.ToSingle(_effectPos[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					string[] _effectDelayTime;	
					if(fields[26] == string.Empty){
						_effectDelayTime = new string[0];
					}else{
						_effectDelayTime = fields[26].Split(',');
					}
					one.effectDelayTime = new float[_effectDelayTime.Length];
					for(int j=0;j< _effectDelayTime.Length;j++){
						if(_effectDelayTime[j]==string.Empty) continue;
						one.effectDelayTime[ j ] = System.Convert.ToSingle(_effectDelayTime[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					string[] _effectDestroyTimeLength;	
					if(fields[27] == string.Empty){
						_effectDestroyTimeLength = new string[0];
					}else{
						_effectDestroyTimeLength = fields[27].Split(',');
					}
					one.effectDestroyTimeLength = new float[_effectDestroyTimeLength.Length];
					for(int j=0;j< _effectDestroyTimeLength.Length;j++){
						if(_effectDestroyTimeLength[j]==string.Empty) continue;
						one.effectDestroyTimeLength[ j ] = System.Convert.ToSingle(_effectDestroyTimeLength[j].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					}
					
					// dic.Add runs before arr.Add, so a duplicate id throws before the row reaches
					// arr; earlier rows stay in both tables and OnConfLoaded is not called.
					dic.Add(one.id,one);
					arr.Add(one);
				}
				ConfFact.OnConfLoaded();
			}catch(Exception e){
				// The exception is only logged, not rethrown, so callers see partly filled tables
				// and no completion signal.
				Logger.LogException(e);
			}
		}
	}
