/*
 * Supplies a JokerCustomInfo for a joker id and custom id. By default it converts the
 * StaticDataManager entry into a new record on every call. After SetIsLocal(true), it searches a
 * list parsed from a bundled JSON resource instead. That list is static, is filled on the first
 * local lookup and is reused by later calls.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using SimpleJSON;
using UnityEngine;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Data.interfaces;

namespace General
{
		class JokerCardInfoDB
		{
				/// <summary>
				/// Starts false, so lookups use StaticDataManager until SetIsLocal(true) is called.
				/// </summary>
				static bool m_IsLocal = false;

				public static void SetIsLocal (bool isLocal)
				{
						m_IsLocal = isLocal;
				}

				
				#region static data
				
				static List<JokerCustomInfo> dataList = new List<JokerCustomInfo> ();
				static Dictionary<string, int> dic = null;
				static StaticDataManager _staticManager = null;
				/// <summary>
				/// Caches StaticDataManager.Instance on first access, and later reads reuse the
				/// cached reference.
				/// </summary>
				static StaticDataManager StaticManager {
						get {
								if (_staticManager == null) {
										_staticManager = StaticDataManager.Instance;
								}
								return _staticManager;
						}
				}
				#endregion

				
				#region public method
				
				public static void DebugLoad ()
				{
						// If the resource is absent or is not a TextAsset, asset is null and
						// reading .text throws.
						var asset = Resources.Load ("Texts/Dummy/JokerInfoDB") as TextAsset;
						var jsonText = asset.text;
						DebugLoad (jsonText);
				}

				public static JokerCustomInfo GetCustomInfo (int jokerId, int customId)
				{
						// The non-local path caches nothing, so each call builds a fresh record
						// from the static data.
						if (!m_IsLocal) {
								return ConvertJokerCustomInfo (StaticManager.GetJoker (jokerId, customId));
						}

						// An empty list triggers a parse of the resource. If the file holds zero
						// entries, every local call parses it again.
						if (dataList.Count == 0) { //for debug local
								DebugLoad ();
						}
						// Single throws unless exactly one entry matches both ids. For example,
						// two rows with JokerID 3 and CustomID 1 make GetCustomInfo(3, 1) throw,
						// and so does having no such row.
						return dataList.Where (info => info.JokerID == jokerId).Single (info => info.CustomID == customId);
				}

				/// <summary>
				/// Copies the IJoker fields one by one and always sets Category to Joker. Both
				/// AbilityID and DBAbilityID receive data.AbilityId.
				/// </summary>
				private static JokerCustomInfo ConvertJokerCustomInfo (IJoker data)
				{
						JokerCustomInfo info = new JokerCustomInfo ();
						info.JokerID = data.JokerId;
						info.CustomID = data.CustomId;
						info.DBAbilityID = data.AbilityId;
						info.Category = CardCategory.Joker;
						info.Element = data.Color;
						info.Cost = data.Cost;
						info.JokerName = data.Name;
						// Takes the name from a second static-data lookup, the ability record for
						// AbilityId.
						info.AbilityName = StaticManager.GetAbility (data.AbilityId).Name;
						info.BattleCaption = data.BattleText;
						info.CustomCaption = data.CustomText;
						info.CharaSelectCaption = data.CharaEffectText;
						info.AbilityID = data.AbilityId;
						info.JokerGaugeUpMaxVal = data.GaugeUpMaxVal;
						info.JokerGaugeUpInterval = data.GaugeUpInterval;
						info.JokerGaugeUpMaxTime = data.GaugeUpMaxTime;
						info.JokerGaugeUpFixVal = data.GaugeUpFixVal;
						info.JokerGaugeUpLifeDmgVal = data.GaugeUpLifeDmgVal;
						info.TextureFileName = data.CardTexture;

						// Appends the elements in order onto the new info's lists rather than
						// assigning the source lists.
						int count = data.GaugeUpLvRate.Count;
						for (int i = 0; i < count; ++i) {
								info.JokerGaugeUpLvRate.Add (data.GaugeUpLvRate [i]);
						}

						count = data.LvUpExperiencePoint.Count;
						for (int i = 0; i < count; ++i) {
								info.JokerLvUpExperiencePoint.Add (data.LvUpExperiencePoint [i]);
						}

						return info;
				}

				#endregion

				#region private method

				/// <summary>
				/// Clearing the list first means a repeated parse replaces the entries instead of
				/// duplicating them. Each element of the "_jokerlist" array becomes one record.
				/// </summary>
				private static void DebugLoad (string jsonText)
				{
						dataList.Clear ();

            JSONNode jsonNode = JSONNode.Parse(jsonText);

						JSONNode data = jsonNode ["_jokerlist"];
						for (int i = 0; i < data.Count; ++i) {
								JSONNode list = data [i];

								JokerCustomInfo info = new JokerCustomInfo () {
										// int
										JokerID = list ["JokerID"].AsInt,
										CustomID = list ["CustomID"].AsInt,
										DBAbilityID = list ["DBAbilityID"].AsInt,
										Category = CardCategory.Joker,
										Element = StringToElement ((string)list ["属性"]),
										Cost = list ["CP"].AsInt,
										// string
										JokerName = (string)list ["名前1"],
										AbilityName = (string)list ["能力名"],
										BattleCaption = (string)list ["バトル用テキスト"],
										CustomCaption = (string)list ["カスタマイズ用テキスト"],
										CharaSelectCaption = (string)list ["キャラ選択用効果テキスト"],
										// int
										AbilityID = list ["能力"].AsInt,
										// float
										JokerGaugeUpMaxVal = list ["ゲージ最大上昇値"].AsFloat,
										JokerGaugeUpInterval = list ["ゲージ上昇の間隔"].AsFloat,
										JokerGaugeUpMaxTime = list ["ゲージ最大上昇時間"].AsFloat,
										JokerGaugeUpFixVal = list ["ゲージ固定上昇値"].AsFloat,
										JokerGaugeUpLifeDmgVal = list ["ライフダメ上昇値"].AsFloat,
										TextureFileName = (string)list ["カードテクスチャファイル名"],
								};				

								// Reads exactly ten level coefficients, at indices 0 through 9, in
								// order.
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [0].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [1].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [2].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [3].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [4].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [5].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [6].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [7].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [8].AsFloat);
								info.JokerGaugeUpLvRate.Add (list ["Lv係数"] [9].AsFloat);

								// Unlike the coefficients, the "Lv" array may have any length, and
								// every child is appended as an int in order.
								JSONArray array = list ["Lv"].AsArray;
								foreach (JSONData child in array) {	//List<int>
										info.JokerLvUpExperiencePoint.Add (child.AsInt);
								}

								dataList.Add (info);
						}
				}

				/// <summary>
				/// Maps each of six fixed strings to a CardColor. Any other value, including null,
				/// reaches default and throws InvalidOperationException.
				/// </summary>
				private static CardColor StringToElement (string str)
				{
						switch (str) {
						case "ダミー":
								return CardColor.Dummy;
						case "赤":
								return CardColor.Red;
						case "黄":
								return CardColor.Yellow;
						case "青":
								return CardColor.Blue;
						case "緑":
								return CardColor.Green;
						case "無色":
								return CardColor.Colorless;
						default:
								break;
						}
						throw new System.InvalidOperationException ();
				}

				#endregion
		}
}
