/*
 * Builds an immutable joker record from one JSON object of the joker list, implementing IJoker
 * with read-only properties whose private fields are set only in the constructor. Numeric fields
 * come from AsInt or AsFloat on named keys, and the color goes through CardHelpers.ParseColor. The
 * two level tables are copied into read-only collections. A few fields get fixed values instead of
 * being read from the data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

using SimpleJSON;

namespace Alralin.Modules.Data.Mock
{
	/// <summary>
	/// This is a data object.
	/// It holds ability data.
	/// </summary>
	public class MockAgentAbility : IJoker
	{
		#region Properties

		private int jokerId;
		public int JokerId
		{ get { return jokerId; } }

		private int customId;
		public int CustomId
		{ get { return customId; } }

		private int cost;
		public int Cost
		{ get { return cost; } }

		private CardColor color;
		public CardColor Color
		{ get { return color; } }
		
		private int abilityId;
		public int AbilityId
		{ get { return abilityId; } }

		private float gaugeUpMaxVal;
		public float GaugeUpMaxVal
		{ get { return gaugeUpMaxVal; } }

		private float gaugeUpInterval;
		public float GaugeUpInterval
		{ get { return gaugeUpInterval; } }

		private float gaugeUpMaxTime;
		public float GaugeUpMaxTime
		{ get { return gaugeUpMaxTime; } }

		private float gaugeUpFixVal;
		public float GaugeUpFixVal
		{ get { return gaugeUpFixVal; } }

		private float gaugeUpLifeDmgVal;
		public float GaugeUpLifeDmgVal
		{ get { return gaugeUpLifeDmgVal; } }

		private string cardTexture;
		public string CardTexture
		{ get { return cardTexture; } }
		
		private string afb;
		public string Afb
		{ get { return afb; } }

		private string script;
		public string Script
		{ get { return script; } }

		private string voice;
		public string Voice
		{ get { return voice; } }
		
		private int achievementVal1;
		public int AchievementVal1
		{ get { return achievementVal1; } }
		
		private int achievementVal2;
		public int AchievementVal2
		{ get { return achievementVal2; } }

		private int rp;
		public int Rp
		{ get { return rp; } }

		/// <summary>
		/// Per-level rates, always ten of them; exposed as a read-only collection so callers cannot
		/// change the list behind it.
		/// </summary>
		private ReadOnlyCollection<float> gaugeUpLvRate;
		public ReadOnlyCollection<float> GaugeUpLvRate
		{ get { return gaugeUpLvRate; } }

		/// <summary>
		/// One value per element of the data's level array, so its length follows the data rather
		/// than being fixed like the rate list.
		/// </summary>
		private ReadOnlyCollection<int> lvUpExperiencePoint;
		public ReadOnlyCollection<int> LvUpExperiencePoint
		{ get { return lvUpExperiencePoint; } }

		private string name;
		public string Name
		{ get { return name; } }

		private string battleText;
		public string BattleText
		{ get { return battleText; } }
		
		private string customText;
		public string CustomText
		{ get { return customText; } }
		
		private string charaEffectText;
		public string CharaEffectText
		{ get { return charaEffectText; } }
		
		private string achievementText1;
		public string AchievementText1
		{ get { return achievementText1; } }
		#endregion

		#region Constructors

		/// <summary>
		/// Reads every field from data in one pass; MockAgentAbilities.Load catches any exception
		/// thrown here and skips that entry.
		/// </summary>
		public MockAgentAbility(JSONNode data)
		{
			jokerId = data["JokerID"].AsInt;
			customId = data["CustomID"].AsInt;
			cost = data["CP"].AsInt;
			
			color = CardHelpers.ParseColor(data["属性"]);
			abilityId = data["DBAbilityID"].AsInt;

			gaugeUpMaxVal = data["ゲージ最大上昇値"].AsFloat;
			gaugeUpInterval = data["ゲージ上昇の間隔"].AsFloat;
			gaugeUpMaxTime = data["ゲージ最大上昇時間"].AsFloat;
			gaugeUpFixVal = data["ゲージ固定上昇値"].AsFloat;
			gaugeUpLifeDmgVal = data["ライフダメ上昇値"].AsFloat;

			cardTexture = data["カードテクスチャファイル名"];
			afb = data["afbファイル名"];
			script = data["スクリプトファイル名"];
			voice = data["ボイスバンクラベル名"];
			// The achievement values and Rp are not taken from the JSON: they are fixed at 0 here,
			// and achievementText1 is set to an empty string at the end of the constructor.
			achievementVal1 = 0;
			achievementVal2 = 0;
			rp = 0;
			// The rate list always gets exactly ten entries, taken from indices 0 through 9 of the
			// same array key.
			List<float> tempGaugeUpLvRate = new List<float>();
			tempGaugeUpLvRate.Add(data["Lv係数"][0].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][1].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][2].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][3].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][4].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][5].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][6].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][7].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][8].AsFloat);
			tempGaugeUpLvRate.Add(data["Lv係数"][9].AsFloat);
			gaugeUpLvRate = tempGaugeUpLvRate.AsReadOnly();

			List<int> tempLvUpExperiencePoint = new List<int>();
			// Each array item is cast to JSONData by the foreach, so an element of another node
			// type throws InvalidCastException, which aborts this constructor; an empty array
			// gives an empty list.
			foreach(JSONData item in data["Lv"].AsArray)
			{
				tempLvUpExperiencePoint.Add(item.AsInt);
			}
			lvUpExperiencePoint = tempLvUpExperiencePoint.AsReadOnly();
			name = data["名前1"];
			battleText = data["バトル用テキスト"];
			customText = data["カスタマイズ用テキスト"];
			charaEffectText = data["キャラ選択用効果テキスト"];
			achievementText1 = string.Empty;
		}

		#endregion
	}
}
