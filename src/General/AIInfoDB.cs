/*
 * Builds and caches CPU behaviour tables, one per AI script name, from JSON text assets. GetInfo
 * is the entry point: on a cache miss it calls Load, which reads the asset and turns each entry of
 * its "_datalist" array into a command object. Load sorts those objects into five lists by their
 * "タイミング" value and stores them together as one AIData. The five Get…Type helpers map each entry's
 * "コマンド" string to the enum for its list. The static dictionary is the only shared state, and
 * nothing here replaces or removes an entry once it is added.
 */
using System.Collections;
using System.Collections.Generic;
using Battle.Server;
using UnityEngine;

namespace General
{
	public class AIInfoDB
	{
		/// <summary>
		/// Cache keyed by script name and filled only by Load, so each script is parsed at most
		/// once per run when its load succeeds.
		/// </summary>
		private static Dictionary<string, AIData> m_DataList = new Dictionary<string, AIData>();

		/// <summary>
		/// データ取得
		/// </summary>
		/// <param name="scriptName">Script name.</param>
		public static AIData GetInfo(string scriptName)
		{
			// Load is only reached for names not yet cached, which keeps the Add at the end of
			// Load from meeting a duplicate key. The indexer below then finds the entry Load
			// stored, unless Load threw.
			if (!m_DataList.ContainsKey (scriptName)) 
			{
				Load (scriptName);
			}
			return m_DataList [scriptName];
		}

		/// <summary>
		/// Enumerates the cached AIData in dictionary order. Scripts appear only after GetInfo has
		/// loaded them, and when nothing is cached it yields a single null rather than an empty
		/// sequence.
		/// </summary>
		public static IEnumerable<AIData> DataList()
		{
			if (m_DataList.Count == 0) 
			{
				yield return null;
			}

			foreach( KeyValuePair<string, AIData> info in m_DataList)
			{
				yield return info.Value;
			}
		}

		private static void Load(string scriptName)
		{
			// The asset path is the script name under Texts/CPU. If no asset is there,
			// Resources.Load returns null and reading text throws, so nothing is cached for that
			// name.
			TextAsset csv = Resources.Load<TextAsset>("Texts/CPU/" + scriptName);	// AIスクリプトを読み込み

			string str = csv.text;														// TextAssetをstringに変換
			SimpleJSON.JSONNode obj = SimpleJSON.JSONNode.Parse(str);					// パース

			// いただいたデータを一気に取る
			SimpleJSON.JSONNode jsonArray = obj["_datalist"];							// （）内の文字列で読み込む場所を指定

			// One list per timing category. Within its own list, each entry keeps the order it has
			// in the JSON array.
			List<CPUCommandAction> aActionAI = new List<CPUCommandAction>();
			List<CPUCommandBlock> aBlockAI = new List<CPUCommandBlock>();
			List<CPUCommandTargetSelect> aTargetAI = new List<CPUCommandTargetSelect>();
			List<CPUCommandIntercept> aInterceptAI = new List<CPUCommandIntercept>();
			List<CPUCommandHandAdjust> aHandAI = new List<CPUCommandHandAdjust>();

			for( int i = 0; i < jsonArray.Count; i++)									// つけた目印を1つずつ開く
			{
				SimpleJSON.JSONNode json = jsonArray[i];
				// Every entry supplies a count and a numeric parameter, whatever its timing, and
				// both go unchanged to the command constructor.
				int num = json["実行回数"].AsInt;
				int id = json["Param"].AsInt;

				// The eighteen values are read as nine 下/上 pairs and passed by position, so their
				// order must match the CPUCommandConditions constructor.
				CPUCommandConditions conditions = new CPUCommandConditions (
					json["ラウンド下"].AsInt,
					json["ラウンド上"].AsInt,
					json["自LP下"].AsInt,
					json["自LP上"].AsInt,
					json["自ユニ下"].AsInt,
					json["自ユニ上"].AsInt,
					json["自手札下"].AsInt,
					json["自手札上"].AsInt,
					json["自トリ下"].AsInt,
					json["自トリ上"].AsInt,
					json["相手LP下"].AsInt,
					json["相手LP上"].AsInt,
					json["相手ユニ下"].AsInt,
					json["相手ユニ上"].AsInt,
					json["相手手札下"].AsInt,
					json["相手手札上"].AsInt,
					json["相手トリ下"].AsInt,
					json["相手トリ上"].AsInt
				);


				// The timing string picks both the list and the helper that interprets コマンド. An
				// entry with any other timing is logged and dropped, so it appears in none of the
				// lists.
				switch ((string)json["タイミング"]) 
				{
					case "操作":			// ドロー、配置、進化、アタック、ジョーカー
					{
						aActionAI.Add(new CPUCommandAction (GetActionType (json ["コマンド"]), num, id, conditions));
					}
					break;
					case "ブロック":		// しない、BPで、指定ユニット
					{
						aBlockAI.Add(new CPUCommandBlock(GetBlockType (json ["コマンド"]), num, id, conditions));
					}
					break;
					case "ターゲット選択":		// ユニット同士のBP差
					{
						aTargetAI.Add(new CPUCommandTargetSelect(GetTargetSelectType (json ["コマンド"]), num, id, conditions));
					}
					break;
					case "インターセプト使用選択":		// しない、指定カードが使ってきたら、
					{
						aInterceptAI.Add(new CPUCommandIntercept(GetIntercpetType (json ["コマンド"]), num, id, conditions));
					}
					break;
					case "手札整理":
					{
						aHandAI.Add(new CPUCommandHandAdjust(GetHandAdjustType (json ["コマンド"]), num, id, conditions));
					}
					break;
					default:
						Debug.Log ("定義されていない");
					break;
				}
			}

			AIData newData = new AIData(aActionAI,aBlockAI,aTargetAI,aInterceptAI,aHandAI);

			// The entry is stored only after the whole array has been parsed, so an exception
			// partway through leaves nothing cached for this name.
			m_DataList.Add (scriptName, newData);
		}

		/// <summary>
		/// Maps an action command name to its enum value. An unknown name is logged together with
		/// the name itself and falls back to JokerUse, so a misspelt name yields a JokerUse command
		/// rather than an error.
		/// </summary>
		private static CPUCommandDefine.Action GetActionType(string name)
		{
			switch (name) {
			case "召喚_指定カード":
				{
					return CPUCommandDefine.Action.SummonsId;
				}

			case "召喚_高CPから":
				{
					return CPUCommandDefine.Action.SummonsCpHigh;
				}

			case "召喚_低CPから":
				{
					return CPUCommandDefine.Action.SummonsCpLow;
				}

			case "召喚_高BPから":
				{
					return CPUCommandDefine.Action.SummonsBpHigh;
				}

			case "召喚_低BPから":
				{
					return CPUCommandDefine.Action.SummonsBpLow;
				}

			case "召喚_全て":
				{
					return CPUCommandDefine.Action.SummonsAll;
				}

			case "進化_指定カード":
				{
					return CPUCommandDefine.Action.EvolveId;
				}

			case "進化_高CPから":
				{
					return CPUCommandDefine.Action.EvolveCpHigh;
				}

			case "進化_低CPから":
				{
					return CPUCommandDefine.Action.EvolveCpLow;
				}
				
			case "進化_高BPを生贄":
				{
					return CPUCommandDefine.Action.EvolveToHighBp;
				}

			case "進化_低BPを生贄":
				{
					return CPUCommandDefine.Action.EvolveToLowBp;
				}

			case "トリガーセット_指定カード":
				{
					return CPUCommandDefine.Action.TriggerZoneSetId;
				}

			case "トリガーセット_コスト軽減_色指定無し":
				{
					return CPUCommandDefine.Action.TriggerZoneSetCostDown;
				}

			case "トリガーセット_コスト軽減_色指定有り":
				{
					return CPUCommandDefine.Action.TriggerZoneSetCostDownColor;
				}

			case "トリガーセット_トリガーカード":
				{
					return CPUCommandDefine.Action.TriggerZoneSetTrigger;
				}

			case "トリガーセット_インターセプト色指定無し":
				{
					return CPUCommandDefine.Action.TriggerZoneSetIntercept;
				}

			case "トリガーセット_インターセプト色指定有り":
				{
					return CPUCommandDefine.Action.TriggerZoneSetInterceptColor;
				}

			case "トリガーセット_トリガーかインターセプト":
				{
					return CPUCommandDefine.Action.TriggerZoneSetTriggerOrIntercept;
				}

			case "トリガーセット_全て":
				{
					return CPUCommandDefine.Action.TriggerZoneSetAll;
				}

			case "攻撃_指定カード":
				{
					return CPUCommandDefine.Action.AttackId;
				}

			case "攻撃_汎用":
				{
					return CPUCommandDefine.Action.AttackCommon;
				}

			case "攻撃_全て":
				{
					return CPUCommandDefine.Action.AttackAll;
				}
					
			case "オーバーライド_指定カード":
				{
					return CPUCommandDefine.Action.OverrideId;
				}

			case "オーバーライド_Lv3未満全て":
				{
					return CPUCommandDefine.Action.OverrideUnderLv3All;
				}

			case "ジョーカー_使用":
				{
					return CPUCommandDefine.Action.JokerUse;
				}
					

			default:
				Debug.Log("定義されていない:"+name);
				break;
			}
			return CPUCommandDefine.Action.JokerUse;
		}

		/// <summary>
		/// Unknown names are logged without the name and fall back to None, the same value as
		/// "しない".
		/// </summary>
		private static CPUCommandDefine.Block GetBlockType(string name)
		{
			switch (name) {
			case "しない":
				{
					return CPUCommandDefine.Block.None;
				}

			case "指定カード":
				{
					return CPUCommandDefine.Block.Id;
				}

			case "BP勝利時":
				{
					return CPUCommandDefine.Block.BpWin;
				}

			case "BP相打ち以上":
				{
					return CPUCommandDefine.Block.BpWinOrDraw;
				}

			case "高BP":
				{
					return CPUCommandDefine.Block.BpHigh;
				}

			case "低BP":
				{
					return CPUCommandDefine.Block.BpLow;
				}
					
			default:
				Debug.Log ("定義されていない");
				break;
			}
			return CPUCommandDefine.Block.None;
		}

		/// <summary>
		/// Falls back to BpLow for unknown names, the same result as the "BPが低いユニット" case.
		/// </summary>
		private static CPUCommandDefine.TargetSelect GetTargetSelectType(string name)
		{
			switch (name) {
			case "BPが高いユニット":
				{
					return CPUCommandDefine.TargetSelect.BpHigh;
				}
					
			case "BPが低いユニット":
				{
					return CPUCommandDefine.TargetSelect.BpLow;
				}

			default:
				Debug.Log ("定義されていない");
				break;
			}
			return CPUCommandDefine.TargetSelect.BpLow;
		}

		/// <summary>
		/// Unknown names fall back to None, the same value as the "使用しない" case.
		/// </summary>
		private static CPUCommandDefine.Intercpet GetIntercpetType(string name)
		{
			switch (name) {
			case "使用しない":
				{
					return CPUCommandDefine.Intercpet.None;
				}

			case "指定カード":
				{
					return CPUCommandDefine.Intercpet.Id;
				}

			case "何でも":
				{
					return CPUCommandDefine.Intercpet.Use;
				}
					
			default:
				Debug.Log ("定義されていない");
				break;
			}
			return CPUCommandDefine.Intercpet.None;
		}

		/// <summary>
		/// Nine names are recognised; anything else is logged and treated as None.
		/// </summary>
		private static CPUCommandDefine.HandAdjust GetHandAdjustType(string name)
		{
			switch (name) {
			case "何もしない":
				{
					return CPUCommandDefine.HandAdjust.None;
				}

			case "ユニットカード":
				{
					return CPUCommandDefine.HandAdjust.Unit;
				}

			case "進化カード":
				{
					return CPUCommandDefine.HandAdjust.EvoMonster;
				}

			case "ユニットor進化":
				{
					return CPUCommandDefine.HandAdjust.Monster;
				}

			case "トリガーカード":
				{
					return CPUCommandDefine.HandAdjust.Trigger;
				}

			case "インターセプト":
				{
					return CPUCommandDefine.HandAdjust.Intercept;
				}

			case "トリガーorインターセプト":
				{
					return CPUCommandDefine.HandAdjust.Tactics;
				}

			case "古い順":
				{
					return CPUCommandDefine.HandAdjust.Old;
				}

			case "新しい順":
				{
					return CPUCommandDefine.HandAdjust.New;
				}

			default:
				Debug.Log ("定義されていない");
				break;
			}
			return CPUCommandDefine.HandAdjust.None;
		}
	}
}
