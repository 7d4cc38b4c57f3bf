/*
 * Builds, once, a map from each EObject value to a scene GameObject found by name, so other battle
 * code fetches shared objects through the static Get methods instead of searching the scene each
 * time. ObjectPaths gives each enum value a root object name and a child path under it; Init walks
 * the table in enum order, finds each root with UnityEx.FindObject and each child with
 * Transform.FindChild, and stores what it finds. Get runs Init first if it has not yet run, then
 * reads the map; Get<T> adds a component lookup on the found object.
 */
namespace Battle
{
	using UnityEngine;
	using System.Collections.Generic;

	/// <summary>
	/// Battleのシーン上のオブジェクトを管理するクラス.
	/// 複数箇所からFindObjectすることを防ぐ
	/// </summary>
	public class BattleObjects : SingletonMonoBehaviour<BattleObjects>
	{
		/// <summary>
		/// キャンバス
		/// </summary>
		private static readonly string Path_Canvas = "Canvas";
		/// <summary>
		/// Root object names; the first column of ObjectPaths holds one of these or an empty
		/// string.
		/// </summary>
		private static readonly string Path_3DUICanvas = "3DUICanvas";
		private static readonly string Path_Field = "Field";

		/// <summary>
		/// Direct children of the Canvas root; the table prefixes them onto deeper paths.
		/// </summary>
		private static readonly string Path_LayerBack = "LayerBack";
		private static readonly string Path_LayerMiddle = "LayerMiddle";
		private static readonly string Path_LayerFront = "LayerFront";
		private static readonly string Path_LayerWindow = "LayerWindow";
		private static readonly string Path_LayerTop = "LayerTop";
		private static readonly string Path_LayerScreen = "LayerScreen";
		private static readonly string Path_LayerMenu = "LayerMenu";

		/// <summary>
		/// Guards Init so the table is walked at most once; set only after the whole loop has run.
		/// </summary>
		private bool m_IsInit = false;

		/// <summary>
		/// Row i belongs to the EObject whose integer value is i, so rows must stay in exactly the
		/// enum's order up to EObject.Num; inserting an enum member without its row shifts every
		/// later lookup. Column 0 is the root name, or empty when column 1 itself names a root
		/// object; column 1 is a slash-separated path under that root. For example, the
		/// AbilityInfoWindow row finds Canvas, then its descendant LayerWindow/AbilityInfo.
		/// </summary>
		private static readonly string[,] ObjectPaths =
		{
			{ string.Empty,	Path_Canvas },																	//EObject.Canvas
			{ string.Empty,	Path_3DUICanvas },																//EObject.Canvas_UI3D
			{ Path_Canvas, Path_LayerBack },																//EObject.Canvas_Back
			{ Path_Canvas, Path_LayerMiddle },																//EObject.Canvas_Middle
			{ Path_Canvas, Path_LayerFront },																//EObject.Canvas_Front
			{ Path_Canvas, Path_LayerWindow },																//EObject.Canvas_Window
			{ Path_Canvas, Path_LayerTop },																//EObject.Canvas_Top
			{ Path_Canvas, Path_LayerScreen },																//EObject.Canvas_Screen
			{ Path_Canvas, Path_LayerMenu },																//EObject.Canvas_Menu
			{ Path_3DUICanvas, "BPInfoRoot" },											//EObject.BPInfoRoot
			{ Path_Canvas, Path_LayerBack + "/SelfHandWindowSwitchController" },			//EObject.SelfHand_Switch
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP" },							//EObject.CPUI_Zone
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_01" },				//EObject.CPUI_Zone_01
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_02" },				//EObject.CPUI_Zone_02
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_01/ShowCemeteryWindowButton" },	//EObject.IndicatorsCemeteryButtonOpponent
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_02/ShowCemeteryWindowButton" },	//EObject.IndicatorsCemeteryButtonSelf
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_01/LibraryCount" },	//EObject.CountUiDeckOpponent
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_02/LibraryCount" },	//EObject.CountUiDeckSelf
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_01/JokerGauge" },		//EObject.CPUI_01_Joker
			{ Path_Canvas, Path_LayerMiddle + "/Indicators/CP/CP_zone_02/JokerGauge" },		//EObject.CPUI_02_Joker
			{ Path_Canvas, Path_LayerMiddle + "/TurnEndChecker" },															//EObject.TurnEndChecker
			{ Path_Canvas, Path_LayerMiddle + "/AutoAttack" },								//EObject.AutoAttackUIView
			{ Path_Canvas, Path_LayerMiddle + "/CommonUI" },								//EObject.QueueUI
			{ Path_Canvas, Path_LayerMiddle + "/CommonUI/BtnSettings" },					//EObject.BtnSettings
			{ Path_Canvas, Path_LayerFront + "/Players" },									//EObject.Players
			{ Path_Canvas, Path_LayerFront + "/Players/Self" },								//EObject.PlayerSelf
			{ Path_Canvas, Path_LayerFront + "/Players/Opponent" },							//EObject.PlayerOpponent
			{ Path_Canvas, Path_LayerFront + "/Players/Self/SelfHandWindowView/Large/HandWindow/ShowCemeteryWindowButton" },	//EObject.ButtonShowCemeteryWindowHand
			{ Path_Canvas, Path_LayerFront + "/Players/Self/SelfHandWindowView/Large/HandWindow/LibraryCount" },				//EObject.LibraryCountUIHand
			{ Path_Canvas, Path_LayerFront + "/Players/Self/SelfHandWindowView/Normal/HandWindow" },						//EObject.SelfHandWindowViewNormal
			{ Path_Canvas, Path_LayerFront + "/Players/Self/SelfHandWindowView/Large/HandWindow" },							//EObject.SelfHandWindowViewLarge
			{ Path_Canvas, Path_LayerFront + "/Players/Opponent/OpponentHandWindowView/Cp02" },								//EObject.Opponent_CP_Zone_02_View
			{ Path_Canvas, Path_LayerFront + "/Players/Self/TriggerZones/TriggerZoneLarge" },								//EObject.TriggerZoneLarge
			{ Path_Canvas, Path_LayerFront + "/Players/Self/TriggerZoneBlanks/Normal" },									//EObject.TriggerZoneBlankNormal
			{ Path_Canvas, Path_LayerFront + "/Players/Self/TriggerZoneBlanks/Normal/TriggerZoneHandler" },					//EObject.TriggerZoneHandlerNormal
			{ Path_Canvas, Path_LayerFront + "/Players/Self/HandWindowNormalToLarge" },										//EObject.HandWindowNormalToLarge
			{ Path_Canvas, Path_LayerFront + "/effect_Override" },															//EObject.EffectOverride
			{ Path_Canvas, Path_LayerFront + "/SystemStatusButton" },														//EObject.SystemStatusButton
			{ Path_Canvas, Path_LayerWindow + "/StartMask" },								//EObject.StartMask
			{ Path_Canvas, Path_LayerWindow + "/Mulligan" },								//EObject.Mulligan
			{ Path_Canvas, Path_LayerWindow + "/ChooseWindow" },							//EObject.ChooseWindow
			{ Path_Canvas, Path_LayerWindow + "/ChooseHandWindow" },						//EObject.ChooseHandWindow
			{ Path_Canvas, Path_LayerWindow + "/BlockCommand" },							//EObject.DetailWindow
			{ Path_Canvas, Path_LayerWindow + "/AbilityInfo" },								//EObject.AbilityInfoWindow
			{ Path_Canvas, Path_LayerWindow + "/InterceptSelect" },							//EObject.InterceptSelect
			{ Path_Canvas, Path_LayerWindow + "/TargetCommand" },							//EObject.TargetCommand
			{ Path_Canvas, Path_LayerWindow + "/EvolveUI" },								//EObject.EvolveUI
			{ Path_Canvas, Path_LayerWindow + "/NGHint" },									//EObject.NGHint
			{ Path_Canvas, Path_LayerWindow + "/SystemStatus" },							//EObject.SystemStatus
			{ Path_Canvas, Path_LayerTop + "/CemeteryWindow" },								//EObject.CemeteryWindow
			{ Path_Canvas, Path_LayerTop + "/CemeteryWindow/CemeteryWindow_Timer" },		//EObject.TimerCemeteryWindow
			{ Path_Canvas, Path_LayerTop + "/CemeteryWindow/Self/CemeteryWindow" },			//EObject.CemeteryWindowSelf
			{ Path_Canvas, Path_LayerTop + "/CemeteryWindow/Opponent/CemeteryWindow" },		//EObject.CemeteryWindowOpponent
			{ Path_Canvas, Path_LayerTop + "/CardDetail_Battle" },							//EObject.CardDetailBattle
			{ Path_Canvas, Path_LayerTop + "/CardDetail_Timer" },							//EObject.CardDetailTimer
			{ Path_Canvas, Path_LayerScreen + "/BattleEntryWindow" },						//EObject.BattleEntryWindow
			{ Path_Canvas, Path_LayerScreen + "/ResultSetup" },								//EObject.ResultSetup
			{ Path_Canvas, Path_LayerScreen + "/Result" },									//EObject.Result
			{ Path_Canvas, Path_LayerScreen + "/TurnChange" },								//EObject.TurnChange
			{ Path_Canvas, Path_LayerMenu + "/WaitingResponse" },							//EObject.WaitingResponse
			{ Path_Canvas, Path_LayerMenu + "/DialogWindow" },								//EObject.DialogWindow
			{ Path_3DUICanvas, "DriveField" },												//EObject.DriveField
			{ Path_3DUICanvas, "UnitUI" },													//EObject.UnitUI
			{ Path_3DUICanvas, "AttackLine" },												//EObject.AttackLine
			{ string.Empty, Path_Field },													//EObject.Field
			{ Path_Field, "SelfField" },													//EObject.FieldSelf
			{ Path_Field, "OpponentField" },												//EObject.FieldOpponent
			{ Path_Field, "SelfField/CharacterIcon" },										//EObject.CharacterIconSelf
			{ Path_Field, "OpponentField/CharacterIcon" },									//EObject.CharacterIconOpponent
			{ Path_Field, "SpEffectController" },											//EObject.FieldEffectSpecial
			{ Path_Field, "Unit_fromCard" },												//EObject.Unit_fromCard
			{ Path_Field, "kdm_eff_summon_comon_01" },										//EObject.UnitSummonEffect_Comn
			{ Path_Field, "JokerMovie" },													//EObject.JokerMovie
			{ Path_Field, "EffectRoot" },													//EObject.EffectRoot
			{ string.Empty, "MainCamera" },													//EObject.MainCamera
			{ string.Empty, "BloomCamera" },												//EObject.BloomCamera
			{ string.Empty, "BattleStartRoot" },											//EObject.BattleStartRoot
			{ string.Empty, "BackGround" },													//EObject.BackGround
			{ string.Empty, "BattleManager" },												//EObject.BattleManager
			{ string.Empty, "BattleResources" },											//EObject.BattleResources
			{ string.Empty, "CharaVoiceGenerator" },										//EObject.CharaVoiceGenerator
			{ string.Empty, "UnitVoiceGenerator" },											//EObject.UnitVoiceGenerator
		};

		/// <summary>
		/// Override of the base singleton's Init hook; also called from _Get, and the m_IsInit
		/// check makes repeated calls do nothing.
		/// </summary>
		protected override void Init()
		{
			if (!m_IsInit)
			{
				// Walks every EObject from Canvas up to but not including the Num sentinel, using
				// each value as the table row index.
				for (EObject idx = EObject.Num, i = EObject.Canvas; i < idx; ++i)
				{
					// Root-level entries are stored straight from UnityEx.FindObject with no null
					// check, unlike the child entries below.
					if (ObjectPaths[(int)i, 0] == string.Empty)
					{
						m_Objects.Add(i, UnityEx.FindObject(ObjectPaths[(int)i, 1]));
					}
					else
					{
						GameObject parent = UnityEx.FindObject(ObjectPaths[(int)i, 0]);
						// A missing root, or a missing child below, leaves that EObject out of the
						// map, so a later Get for it throws KeyNotFoundException from the
						// dictionary indexer rather than returning null.
						if (parent == null)
						{
							continue;
						}

						// FindChild accepts a slash path, so entries such as
						// LayerMiddle/Indicators/CP reach nested children in one call.
						Transform obj = parent.transform.FindChild(ObjectPaths[(int)i, 1]);
						if (obj == null)
						{
							// Only a missing child is logged; a missing root is skipped silently
							// at the check above.
							Debug.Log(parent.name + " の子に " + ObjectPaths[(int)i, 1] + "が見つからない");
							continue;
						}
						m_Objects.Add(i, obj.gameObject);
					}
				}

				m_IsInit = true;
			}
		}

		/// <summary>
		/// Filled only by Init; an entry can be absent for a type whose root or child was missing.
		/// </summary>
		private Dictionary<EObject, GameObject> m_Objects = new Dictionary<EObject, GameObject>();

		/// <summary>
		/// Static entry point that forwards to the singleton instance, so callers need no reference
		/// to BattleObjects.
		/// </summary>
		public static GameObject Get(EObject type)
		{
			return SingletonMonoBehaviour<BattleObjects>.Instance._Get(type);
		}

		public static T Get<T>(EObject type) where T : Component
		{
			return SingletonMonoBehaviour<BattleObjects>.Instance._Get<T>(type);
		}

		/// <summary>
		/// シーン上にあるオブジェクトを取得する.
		/// 必ず初期化している前提
		/// </summary>
		/// <param name="type">オブジェクトタイプ.</param>
		/// <returns>指定したオブジェクト.</returns>
		private GameObject _Get(EObject type)
		{
			// Lets Get work even when called before the singleton's own Init has run.
			if (!m_IsInit)
			{
				this.Init();
			}

			return m_Objects[type];
		}

		/// <summary>
		/// Returns null when the stored object is null; otherwise looks the component up on it with
		/// SafeGetComponent. A type missing from the map still throws here, through _Get.
		/// </summary>
		private T _Get<T>(EObject type) where T : Component
		{
			GameObject obj = this._Get(type);
			if (obj != null)
			{
				return m_Objects[type].SafeGetComponent<T>();
			}
			return null;
		}
	}
}
