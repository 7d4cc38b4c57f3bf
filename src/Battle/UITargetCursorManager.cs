/*
 * Shows the guidance cursors for a card the player is considering: a cursor that tracks the hand
 * card, markers on the units it can evolve and the hand cards it can override, the first empty
 * trigger-zone slot and the trigger area, the cemetery button, and the drive area. Init finds the
 * fixed targets and clones each single cursor, inactive, under the front layer; evolve and
 * override markers are cloned lazily, one per list index. Each Set…Cursor checks its own
 * conditions before activating its cursor, and Hide turns all of them off again.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
	public class UITargetCursorManager : SingletonMonoBehaviour<UITargetCursorManager>
	{
		GameObject m_RootObject;

		GameObject m_CemeteryButton;
		GameObject m_TriggerArea;
		GameObject m_DriveArea;
		GameObject m_DriveAreaMax;

		GameObject m_CardCursor;
		/// <summary>
		/// Hand card that the card cursor follows. SetCardSelectCursor sets it, and ObjectActivate
		/// also uses it as the sync target, so SetCardSelectCursor must run before any cursor
		/// carrying a SyncRectTransform is shown.
		/// </summary>
		Transform m_CardCursorTarget;

		GameObject m_TriggerZoneCursor;
		GameObject m_TriggerZoneAreaCursor;
		GameObject m_CemeteryCursor;
		GameObject m_DriveAreaCursor;
		GameObject m_DriveAreaMaxCursor;

		/// <summary>
		/// Indexed in parallel with a card's EvolutionList and OverrideList; entries are reused
		/// from card to card, and new ones are added only when a longer list appears.
		/// </summary>
		List<GameObject> m_EvolveTargets = new List<GameObject>();
		List<GameObject> m_OverrideTargets = new List<GameObject>();

		static readonly string ObjPath_CemeteryButton = "Self/SelfHandWindowView/Large/HandWindow/ShowCemeteryWindowButton";
		static readonly string ObjPath_TriggerArea = "Self/TriggerZones/TriggerZoneLarge";

		protected override void Init()
		{
			m_RootObject = BattleObjects.Get(EObject.LayerFront);

			// Both targets are found by fixed hierarchy paths under the Players object, so
			// renaming or moving those children breaks Init.
			m_CemeteryButton = BattleObjects.Get<Transform>(EObject.Players).FindChild(ObjPath_CemeteryButton).gameObject;
			m_TriggerArea = BattleObjects.Get<Transform>(EObject.Players).FindChild(ObjPath_TriggerArea).gameObject;
			m_CardCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_CardCursor));
			m_TriggerZoneCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_TriggerZoneCursor));
			m_TriggerZoneAreaCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_TriggerZoneAreaCursor));
			m_CemeteryCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_CemeteryCursor));
			m_DriveArea = BattleObjects.Get(EObject.LayerBack);
			m_DriveAreaMax = BattleObjects.Get(EObject.LayerFront);
			m_DriveAreaCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_DriveArea));
			m_DriveAreaMaxCursor = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_DriveAreaMax));
		}

		void Update()
		{
			// Moves the card cursor onto its hand card every frame while it is shown, so it stays
			// there if the card moves after the cursor is placed.
			if (m_CardCursor.activeSelf && m_CardCursorTarget != null)
			{
				m_CardCursor.transform.position = m_CardCursorTarget.position;
			}
		}

		GameObject ObjectInstantiate(GameObject prefab)
		{
			GameObject obj = UnityEx.CreateAddChild(m_RootObject, prefab, false);
			obj.SetActive(false);
			obj.transform.SetScale(1f, 1f, 1f);
			return obj;
		}

		GameObject GetPrefab(BattleResource.ERes type)
		{
			return ResourceManager<BattleResource.ERes, GameObject>.Get(type);
		}

		void ObjectActivate(GameObject parent, GameObject obj)
		{
			// With a parent, the cursor is moved under it and its scale is reset to 1; with none,
			// it stays where it is in the hierarchy.
			if (parent != null)
			{
				obj.transform.SetParent(parent.transform);
				obj.transform.SetScale(1f, 1f, 1f);
			}
			SyncRectTransform sync = obj.GetComponent<SyncRectTransform>();
			if (sync != null)
			{
				sync.SetTarget(m_CardCursorTarget.GetComponent<RectTransform>());
			}
			obj.SetActive(true);
		}

		void ObjectActivate(GameObject parent, GameObject obj, Vector3 pos)
		{
			this.ObjectActivate(parent, obj);
			obj.transform.position = pos;
		}

		/// <summary>
		/// SetCardSelectCursor runs first because it sets m_CardCursorTarget, which later
		/// activations use for SyncRectTransform. The drive-area cursor is added only for Monster
		/// cards while the player's field holds fewer than 5 units; at 4 units it is shown, at 5 it
		/// is not.
		/// </summary>
		public void SetAllCursor(CardInfo cardInfo)
		{
			SetCardSelectCursor(cardInfo);
			SetEvolveCursor(cardInfo);
			SetOverrideCursor(cardInfo);
			SetTriggerZoneCursor(cardInfo);
			SetTriggerZoneAreaCursor(cardInfo);
			SetCemeteryCursor(cardInfo);
			if (cardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Monster && 
			    SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.UnitCount < 5)
			{
				SetDriveAreaCursor(cardInfo);
			}
		}

		public void SetCardSelectCursor(CardInfo cardInfo)
		{
			PlayerController player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
			HandCardController handCardController = player.Hands.GetCardFromCardIndex(cardInfo.Index);
			m_CardCursorTarget = handCardController.transform;
			ObjectActivate(null, m_CardCursor, m_CardCursorTarget.position);
		}

		public void SetEvolveCursor(CardInfo cardInfo)
		{
			PlayerController player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
			for (int count = cardInfo.EvolutionList.Count, i = 0; i < count; i++)
			{
				if (m_EvolveTargets.Count <= i)
				{
					m_EvolveTargets.Add(ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_EvolveCursor)));
				}
				// A cursor destroyed since its creation compares equal to null under Unity's
				// overloaded ==, so it is recreated in the same slot.
				if (m_EvolveTargets[i] == null)
				{
					m_EvolveTargets[i] = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_EvolveCursor));
				}
				Unit unit = player.Field.GetUnitControllerFromIndex(cardInfo.EvolutionList[i]);
				// Units that the function lock does not allow to be operated get no cursor, and
				// their slot is left as it was.
				if (!SingletonMonoBehaviour<FunctionLockController>.Instance.IsUnitOperation(player.Field.GetUnitIndexFromUnit(unit)))
				{
					continue;
				}
				ObjectActivate(null, m_EvolveTargets[i], unit.ViewController.CanvasUIController.transform.position);
			}
		}

		public void SetOverrideCursor(CardInfo cardInfo)
		{
			for (int count = cardInfo.OverrideList.Count, i = 0; i < count; i++)
			{
				if (m_OverrideTargets.Count <= i)
				{
					m_OverrideTargets.Add(ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_OverrideTarget)));
				}
				if (m_OverrideTargets[i].gameObject == null)
				{
					m_OverrideTargets[i] = null;
					m_OverrideTargets[i] = ObjectInstantiate(GetPrefab(BattleResource.ERes.UI_OverrideTarget));
				}
				PlayerController player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;
				HandCardController handCardController = player.Hands.GetCardFromCardIndex(cardInfo.OverrideList[i]);
				OverrideController overrideController = handCardController.GetComponent<OverrideController>();
				if (overrideController.IsLock)
				{
					continue;
				}
				// Locked override targets were skipped above; this cursor is parented to the hand
				// card, so it moves with that card.
				ObjectActivate(handCardController.gameObject, m_OverrideTargets[i], handCardController.transform.position);
			}
		}

		public void SetTriggerZoneCursor(CardInfo cardInfo)
		{
			// Both trigger cursors need a card that can be set in the trigger zone, the
			// trigger-zone function unlocked and an empty slot; !obj is true for a null or
			// destroyed object.
			if (!cardInfo.IsTriggerZoneSet)
			{
				return;
			}
			if (!SingletonMonoBehaviour<FunctionLockController>.Instance.TriggerZone)
			{
				return;
			}
			GameObject obj = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.TriggerZoneFirstEmptyButton();
			if (!obj)
			{
				return;
			}
			ObjectActivate(obj, m_TriggerZoneCursor, obj.transform.position);
		}

		public void SetTriggerZoneAreaCursor(CardInfo cardInfo)
		{
			if (!cardInfo.IsTriggerZoneSet)
			{
				return;
			}
			if (!SingletonMonoBehaviour<FunctionLockController>.Instance.TriggerZone)
			{
				return;
			}
			GameObject obj = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.TriggerZoneFirstEmptyButton();
			if (!obj)
			{
				return;
			}
			// Same checks as SetTriggerZoneCursor, but this cursor marks the whole trigger area
			// rather than the empty slot.
			ObjectActivate(m_TriggerArea, m_TriggerZoneAreaCursor, m_TriggerArea.transform.position);
		}

		public void SetCemeteryCursor(CardInfo cardInfo)
		{
			if (!SingletonMonoBehaviour<FunctionLockController>.Instance.CemeteryButton)
			{
				return;
			}
			ObjectActivate(m_CemeteryButton, m_CemeteryCursor, m_CemeteryButton.transform.position);
		}

		public void SetDriveAreaCursor(CardInfo cardInfo)
		{
			if (!cardInfo.IsSummons)
			{
				return;
			}
			if (!SingletonMonoBehaviour<FunctionLockController>.Instance.HandSummons)
			{
				return;
			}
			// No position is passed, so after reparenting the cursor keeps its world position.
			ObjectActivate(m_DriveArea, m_DriveAreaCursor);
		}

		/// <summary>
		/// SetAllCursor does not call this, and it checks only the summon lock, not the card.
		/// </summary>
		public void SetDriveAreaMaxCursor(CardInfo cardInfo)
		{
			if (!SingletonMonoBehaviour<FunctionLockController>.Instance.HandSummons)
			{
				return;
			}
			ObjectActivate(m_DriveAreaMax, m_DriveAreaMaxCursor);
		}

		public void Hide()
		{
			m_CardCursor.SetActive(false);
			m_TriggerZoneCursor.SetActive(false);
			m_TriggerZoneAreaCursor.SetActive(false);
			m_CemeteryCursor.SetActive(false);
			m_DriveAreaCursor.SetActive(false);
			m_DriveAreaMaxCursor.SetActive(false);
			// Lazily created markers may have been destroyed, so null entries are skipped; the
			// single cursors are not checked for null.
			foreach (var go in m_EvolveTargets)
			{
				if (go != null)
				{
					go.SetActive(false);
				}
			}
			foreach (var go in m_OverrideTargets)
			{
				if (go != null)
				{
					go.SetActive(false);
				}
			}
		}
	}
}
