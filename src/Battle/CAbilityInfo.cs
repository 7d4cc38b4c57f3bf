/*
 * Plain serializable data holders describing one ability: when it triggers, which extra conditions
 * must hold, which targets it picks and which two effects it applies. AbilityInfo composes one
 * activation CCond, three additional CCond entries and two CEfficacy entries, all created by its
 * constructor so none starts null. The named Param getters read fixed slots of the parameter
 * arrays and keep no state of their own.
 */
using Battle.Server.Ability;

namespace Battle
{
	/// <summary>
	/// 発動条件情報
	/// </summary>
	[System.Serializable]
	public class CCond
	{
		public CCond()
		{
			CondType = Ability_Condition.NotPass;
			// Three slots back ParamX, ParamY and ParamZ; assigning a shorter array through the
			// setter makes those getters throw IndexOutOfRangeException.
			CondParams = new int[3];
		}


		/// <summary>
		/// 発動条件
		/// </summary>
		public Ability_Condition CondType
		{
			get; set;
		}

		/// <summary>
		/// 発動条件パラメータ
		/// </summary>
		public int[] CondParams
		{
			get; set;
		}

		public int ParamX
		{
			get { return this.CondParams[0]; }
		}

		public int ParamY
		{
			get { return this.CondParams[1]; }
		}

		public int ParamZ
		{
			get { return this.CondParams[2]; }
		}
	}



	/// <summary>
	/// 効果情報
	/// </summary>
	[System.Serializable]
	public class CEfficacy
	{
		public CEfficacy()
		{
			EfficacyType = Ability_Efficacy.NoEffect;
			// Five slots: ParamX to ParamZ read indexes 0 to 2, ParamA and ParamB read 3 and 4; a
			// shorter assigned array makes the higher getters throw.
			EfficacyParams = new int[5];
		}

		/// <summary>
		/// 効果付与処理タイプ
		/// </summary>
		public Ability_Efficacy EfficacyType
		{
			get; set;
		}

		/// <summary>
		/// 効果パラメータ
		/// </summary>
		public int[] EfficacyParams
		{
			get; set;
		}

		public int ParamX
		{
			get { return this.EfficacyParams[0]; }
		}

		public int ParamY
		{
			get { return this.EfficacyParams[1]; }
		}
		
		public int ParamZ
		{
			get { return this.EfficacyParams[2]; }
		}

		public int ParamA
		{
			get { return this.EfficacyParams[3]; }
		}

		public int ParamB
		{
			get { return this.EfficacyParams[4]; }
		}
	}



	/// <summary>
	/// アビリティ情報
	/// </summary>
	[System.Serializable]
	public class AbilityInfo
	{
		public AbilityInfo()
		{
			this.Id  = 0;
			this.Name = string.Empty;
			this.DispName = string.Empty;
			this.EfficacyText = string.Empty;
			this.FieldEfficacy = Ability_FieldEffectType.None;
			this.ActivateTiming = Ability_Timing.Dummy;
			// Two entries, each holding the enum's zero value until filled in.
			this.DisappearTimings = new Ability_EffectSpan[2];
			this.ActivateCondition = new CCond();
			this.AddConds = new CCond[3];
			// Each slot gets its own CCond so callers can write parameters without null checks and
			// without the slots sharing one instance.
			for(int i=0; i<3; ++i)
			{
				AddConds[i] = new CCond();
			}
			// TargetParams and TargetParams2 are sized to five but have no named getters; Target
			// and Target2 are not set here and keep the enum's zero value.
			this.TargetParams = new int[5];
			this.TargetParams2 = new int[5];
			this.Efficacy = new CEfficacy();
			this.Efficacy2 = new CEfficacy();
		}


		/// <summary>
		/// アビリティID
		/// </summary>
		public int Id
		{
			get; set;
		}

		/// <summary>
		/// アビリティ名
		/// </summary>
		public string Name
		{
			get; set;
		}

		/// <summary>
		/// アビリテ効果の表示名
		/// </summary>
		public string DispName
		{
			get; set;
		}

		/// <summary>
		/// 効果テキスト
		/// </summary>
		public string EfficacyText
		{
			get; set;
		}

		/// <summary>
		/// フィールドへの効果タイプ
		/// </summary>
		public Ability_FieldEffectType FieldEfficacy
		{
			get; set ;
		}

		/// <summary>
		/// 発動タイミング
		/// </summary>
		public Ability_Timing ActivateTiming
		{
			get; set;
		}

		/// <summary>
		/// 効果消失時期
		/// </summary>
		public Ability_EffectSpan[] DisappearTimings
		{
			get; set;
		}

		/// <summary>
		/// 発動条件
		/// </summary>
		public CCond ActivateCondition
		{
			get; set;
		}

		/// <summary>
		/// 発動に必要な状態の条件
		/// </summary>
		public CCond[] AddConds
		{
			get; set;
		}

		/// <summary>
		/// 対象
		/// </summary>
		public Ability_Target Target
		{
			get; set;
		}

		/// <summary>
		/// 対象パラメータ
		/// </summary>
		public int[] TargetParams
		{
			get; set;
		}

		/// <summary>
		/// 対象
		/// </summary>
		public Ability_Target Target2
		{
			get; set;
		}

		/// <summary>
		/// 対象パラメータ
		/// </summary>
		public int[] TargetParams2
		{
			get; set;
		}

		/// <summary>
		/// 効果付与処理タイプ
		/// </summary>
		public CEfficacy Efficacy
		{
			get; set;
		}

		public CEfficacy Efficacy2
		{
			get; set;
		}
	}
}
