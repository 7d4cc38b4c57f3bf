/*
 * Plays the battle's short UI effects (card and joker draws, hand breaks, CP gain and use, LP
 * damage and cure, trigger and cost-down markers, library exclusion) from pools of reusable
 * instances. Init resolves the front layer as the default parent, loads each prefab and pre-builds
 * inactive instances. Each Set…, Use… or Break… call then borrows the first pooled instance whose
 * animation has ended, or instantiates a new one, and places it. Pools only grow: instances are
 * reused but never destroyed here. OnHide deactivates every pooled instance and is also run once
 * from Start.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// The single instance is reached through the SingletonMonoBehaviour base; the prefab fields
	/// and pool lists below come in matching pairs, one pair per effect kind.
	/// </summary>
	public class UIEffectManager : SingletonMonoBehaviour<UIEffectManager>
	{
		GameObject m_PrefabCardDrawEffect;
		GameObject m_PrefabJokerDrawEffect;
		GameObject m_PrefabHandBreak;
		GameObject m_PrefabCpGetEffect;
		GameObject m_PrefabCpUseEffect;
		GameObject m_PrefabCpGetLargeEffect;
		GameObject m_PrefabCpUseLargeEffect;
		GameObject m_PrefabLPDamageEffect;
		GameObject m_PrefabLPCureEffect;
		GameObject m_PrefabSetTrigger;
		GameObject m_PrefabUseTrigger;
		GameObject m_PrefabSetCostDown;
		GameObject m_PrefabUseCostDown;
		GameObject m_PrefabSetTriggerOpponent;
		GameObject m_PrefabBreakTriggerSelf;
		GameObject m_PrefabBreakTriggerOpponent;
		GameObject m_PrefabExclusionLibrary;

		/// <summary>
		/// Default parent for new instances and for card effects given no root; it must be set
		/// before any instance is created, since ObjectInstantiate falls back to it.
		/// </summary>
		GameObject m_RootObject;

		/// <summary>
		/// Card-style pools hold CardDrawEffectController components and the AnimationSpan pools
		/// below serve the point effects; each entry is the component of a pooled instance, and its
		/// GameObject is reached through it.
		/// </summary>
		List<CardDrawEffectController> m_CardDrawEffects = new List<CardDrawEffectController>();
		List<CardDrawEffectController> m_JokerDrawEffects = new List<CardDrawEffectController>();
		List<CardDrawEffectController> m_HandBreakEffects = new List<CardDrawEffectController>();
		List<AnimationSpan> m_CpGetEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_CpUseEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_CpGetLargeEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_CpUseLargeEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_LPDamageEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_LPCureEffects = new List<AnimationSpan>();
		List<AnimationSpan> m_SetTriggers = new List<AnimationSpan>();
		List<AnimationSpan> m_UseTriggers = new List<AnimationSpan>();
		List<AnimationSpan> m_SetCostDowns = new List<AnimationSpan>();
		List<AnimationSpan> m_UseCostDowns = new List<AnimationSpan>();
		List<AnimationSpan> m_SetTriggerOpponents = new List<AnimationSpan>();
		List<AnimationSpan> m_BreakTriggerSelfs = new List<AnimationSpan>();
		List<AnimationSpan> m_BreakTriggerOpponents = new List<AnimationSpan>();
		List<AnimationSpan> m_ExclusionLibrarys = new List<AnimationSpan>();

		protected override void Init()
		{
			// Order matters: FirstEffectCreate needs this root, and LoadPrefab must fill the
			// prefab fields before instances are cloned from them.
			m_RootObject = BattleObjects.Get(EObject.LayerFront);

			LoadPrefab();

			FirstEffectCreate();
		}

		void Start()
		{
			TouchPointer pointer = FindObjectOfType<TouchPointer>();
			if (pointer != null)
			{
				// Aligns the touch pointer's z with the menu layer; this is skipped when the scene
				// has no TouchPointer.
				pointer.PositionZ = BattleObjects.Get(EObject.LayerMenu).transform.position.z;
			}

			OnHide();
		}

		void LoadPrefab()
		{
			m_PrefabCardDrawEffect = GetPrefab(BattleResource.ERes.UIEffect_CardDraw);
			m_PrefabJokerDrawEffect = GetPrefab(BattleResource.ERes.UIEffect_JokerDraw);
			m_PrefabHandBreak = GetPrefab(BattleResource.ERes.UIEffect_HandBreak);
			m_PrefabCpGetEffect = GetPrefab(BattleResource.ERes.UIEffect_CpGet);
			m_PrefabCpUseEffect = GetPrefab(BattleResource.ERes.UIEffect_CpUse);
			m_PrefabCpGetLargeEffect = GetPrefab(BattleResource.ERes.UIEffect_CpGetLarge);
			m_PrefabCpUseLargeEffect = GetPrefab(BattleResource.ERes.UIEffect_CpUseLarge);
			m_PrefabLPDamageEffect = GetPrefab(BattleResource.ERes.UIEffect_LPDamage);
			m_PrefabLPCureEffect = GetPrefab(BattleResource.ERes.UIEffect_LPCure);
			m_PrefabSetTrigger = GetPrefab(BattleResource.ERes.UIEffect_SetTrigger);
			m_PrefabUseTrigger = GetPrefab(BattleResource.ERes.UIEffect_UseTrigger);
			m_PrefabSetCostDown = GetPrefab(BattleResource.ERes.UIEffect_SetCostDown);
			m_PrefabUseCostDown = GetPrefab(BattleResource.ERes.UIEffect_UseCostDown);
			m_PrefabSetTriggerOpponent = GetPrefab(BattleResource.ERes.UIEffect_SetTriggerOpponent);
			m_PrefabBreakTriggerSelf = GetPrefab(BattleResource.ERes.UIEffect_BreakTriggerSelf);
			m_PrefabBreakTriggerOpponent = GetPrefab(BattleResource.ERes.UIEffect_BreakTriggerOpponent);
			m_PrefabExclusionLibrary = GetPrefab(BattleResource.ERes.UIEffect_ExclusionLibrary);
		}

		/// <summary>
		/// Pre-builds each pool with the given count of inactive instances so early requests need
		/// no instantiation; the counts are only starting sizes, because a request grows a pool
		/// when all its instances are busy. The exclusion-library pool is not pre-built and gets
		/// its first instance on its first request.
		/// </summary>
		void FirstEffectCreate()
		{
			FirstCreateCard(m_CardDrawEffects, m_PrefabCardDrawEffect, 3);
			FirstCreateCard(m_JokerDrawEffects, m_PrefabJokerDrawEffect, 1);
			FirstCreateCard(m_HandBreakEffects, m_PrefabHandBreak, 2);
			FirstCreateCommon(m_CpGetEffects, m_PrefabCpGetEffect, 7);
			FirstCreateCommon(m_CpUseEffects, m_PrefabCpUseEffect, 7);
			FirstCreateCommon(m_CpGetLargeEffects, m_PrefabCpGetLargeEffect, 7);
			FirstCreateCommon(m_CpUseLargeEffects, m_PrefabCpUseLargeEffect, 7);
			FirstCreateCommon(m_LPDamageEffects, m_PrefabLPDamageEffect, 1);
			FirstCreateCommon(m_LPCureEffects, m_PrefabLPCureEffect, 1);
			FirstCreateCommon(m_SetTriggers, m_PrefabSetTrigger, 1);
			FirstCreateCommon(m_UseTriggers, m_PrefabUseTrigger, 1);
			FirstCreateCommon(m_SetCostDowns, m_PrefabSetCostDown, 1);
			FirstCreateCommon(m_UseCostDowns, m_PrefabUseCostDown, 1);
			FirstCreateCommon(m_SetTriggerOpponents, m_PrefabSetTriggerOpponent, 1);
			FirstCreateCommon(m_BreakTriggerSelfs, m_PrefabBreakTriggerSelf, 1);
			FirstCreateCommon(m_BreakTriggerOpponents, m_PrefabBreakTriggerOpponent, 1);
		}

		GameObject GetPrefab(BattleResource.ERes type)
		{
			return ResourceManager<BattleResource.ERes, GameObject>.Get(type);
		}

		/// <summary>
		/// Instances are deactivated right after creation so they stay hidden until a request
		/// activates them.
		/// </summary>
		void FirstCreateCard(List<CardDrawEffectController> list, GameObject prefab, int num)
		{
			for (int i = 0; i < num; i++)
			{
				GameObject obj = ObjectInstantiate(m_RootObject, prefab);
				obj.SetActive(false);
				CardDrawEffectController controller = obj.GetComponent<CardDrawEffectController>();
				list.Add(controller);
			}
		}

		void FirstCreateCommon(List<AnimationSpan> list, GameObject prefab, int num)
		{
			for (int i = 0; i < num; i++)
			{
				GameObject obj = ObjectInstantiate(m_RootObject, prefab);
				obj.SetActive(false);
				AnimationSpan controller = obj.GetComponent<AnimationSpan>();
				list.Add(controller);
			}
		}

		public void OnHide()
		{
			HideList(m_CardDrawEffects);
			HideList(m_JokerDrawEffects);
			HideList(m_HandBreakEffects);
			HideList(m_CpGetEffects);
			HideList(m_CpUseEffects);
			HideList(m_CpGetLargeEffects);
			HideList(m_CpUseLargeEffects);
			HideList(m_LPDamageEffects);
			HideList(m_LPCureEffects);
			HideList(m_SetTriggers);
			HideList(m_UseTriggers);
			HideList(m_SetCostDowns);
			HideList(m_UseCostDowns);
			HideList(m_SetTriggerOpponents);
			HideList(m_BreakTriggerSelfs);
			HideList(m_BreakTriggerOpponents);
			HideList(m_ExclusionLibrarys);
		}

		/// <summary>
		/// Generic over Component so both pool types share it; it only deactivates, leaving every
		/// instance in its list for reuse.
		/// </summary>
		void HideList<T>(List<T> list) where T : Component
		{
			for (int i = 0; i < list.Count; i++)
			{
				list[i].gameObject.SetActive(false);
			}
		}

		GameObject ObjectInstantiate(GameObject root, GameObject prefab)
		{
			// A null root falls back to m_RootObject; the card-effect path relies on this when it
			// grows a pool.
			GameObject obj = UnityEx.CreateAddChild(root == null ? m_RootObject : root, prefab, false);
			return obj;
		}

		/// <summary>
		/// hand and cardView are handed to the controller's Activate; root, when given, becomes the
		/// effect's parent instead of the front layer.
		/// </summary>
		public void SetCardDrawEffect(HandCardController hand, Vector3 pos, float scale, UnityEngine.Events.UnityAction cardView = null,UnityEngine.Events.UnityAction end = null, Transform root = null)
		{
			CommonCardEffect(hand,m_CardDrawEffects, m_PrefabCardDrawEffect, pos, scale, cardView, end, root);
		}

		public void SetJokerDrawEffect(HandCardController hand, Vector3 pos, float scale, UnityEngine.Events.UnityAction cardView = null,UnityEngine.Events.UnityAction end = null, Transform root = null)
		{
			CommonCardEffect(hand, m_JokerDrawEffects, m_PrefabJokerDrawEffect, pos, scale, cardView, end, root);
		}

		/// <summary>
		/// Hand breaks pass no hand card and always end up parented to the front layer root.
		/// </summary>
		public void SetHandBreakEffect(Vector3 pos, float scale, UnityEngine.Events.UnityAction cardView,UnityEngine.Events.UnityAction end)
		{
			CommonCardEffect(null,m_HandBreakEffects, m_PrefabHandBreak, pos, scale, cardView, end, null);
		}

		/// <summary>
		/// Pool lookup is a linear scan taking the first controller whose IsEnd() is true; if none
		/// is free, a new instance is cloned from the prefab under the default root and appended.
		/// For example, a fourth card draw while all three pre-built controllers are still playing
		/// leaves the pool at four.
		/// </summary>
		void CommonCardEffect(HandCardController hand,List<CardDrawEffectController> list, GameObject prefab, Vector3 pos, float scale, UnityEngine.Events.UnityAction view,UnityEngine.Events.UnityAction end, Transform root)
		{
			CardDrawEffectController controller = null;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].IsEnd())
				{
					controller = list[i];
					break;
				}
			}
			if (controller == null)
			{
				GameObject obj = ObjectInstantiate(null, prefab);
				controller = obj.GetComponent<CardDrawEffectController>();
				list.Add(controller);
			}
			// Activation comes before placement, and the position is a world position; the
			// one-argument SetParent keeps that world position when the object moves under root or
			// the front layer.
			controller.Activate(hand, view,end);
			controller.transform.position = pos;
			controller.transform.SetScale(scale, scale, 1f);
			controller.transform.SetParent(root != null ? root : m_RootObject.transform);
		}

		public void SetCpGetEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_CpGetEffects, m_PrefabCpGetEffect, root, pos, end);
		}

		public void SetCpUseEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			// This and the two large CP effects use the prefab's own x scale for x and y: a prefab
			// with localScale.x 0.5 gives an instance scaled (0.5, 0.5, 1). The other effects use
			// 1 unless the caller passes a scale, as the trigger-break effects do.
			CommonEffect(m_CpUseEffects, m_PrefabCpUseEffect, root, pos, end, m_PrefabCpUseEffect.transform.localScale.x);
		}

		public void SetCpGetLargeEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_CpGetLargeEffects, m_PrefabCpGetLargeEffect, root, pos, end, m_PrefabCpGetLargeEffect.transform.localScale.x);
		}

		public void SetCpUseLargeEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_CpUseLargeEffects, m_PrefabCpUseLargeEffect, root, pos, end, m_PrefabCpUseLargeEffect.transform.localScale.x);
		}

		public void SetLpDamageEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_LPDamageEffects, m_PrefabLPDamageEffect, root, pos, end);
		}

		public void SetLpCureEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_LPCureEffects, m_PrefabLPCureEffect, root, pos, end);
		}

		public void SetTriggerEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_SetTriggers, m_PrefabSetTrigger, root, pos, end);
		}

		public void UseTriggerEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_UseTriggers, m_PrefabUseTrigger, root, pos, end);
		}

		public void SetCostDownEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_SetCostDowns, m_PrefabSetCostDown, root, pos, end);
		}

		public void UseCostDownEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_UseCostDowns, m_PrefabUseCostDown, root, pos, end);
		}

		public void SetTriggerOpponentEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_SetTriggerOpponents, m_PrefabSetTriggerOpponent, root, pos, end);
		}

		public void BreakTriggerSelfEffect(GameObject root, Vector3 pos,float scale, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_BreakTriggerSelfs, m_PrefabBreakTriggerSelf, root, pos, end, scale);
		}

		public void BreakTriggerOpponentEffect(GameObject root, Vector3 pos,float scale, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_BreakTriggerOpponents, m_PrefabBreakTriggerOpponent, root, pos, end, scale);
		}

		public void ExclusionLibraryEffect(GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end = null)
		{
			CommonEffect(m_ExclusionLibrarys, m_PrefabExclusionLibrary, root, pos, end);
		}

		/// <summary>
		/// Unlike the card path, root must be non-null here, because the chosen instance is always
		/// reparented to root.transform; a reused instance may therefore move from one root to
		/// another between plays.
		/// </summary>
		void CommonEffect(List<AnimationSpan> list, GameObject prefab, GameObject root, Vector3 pos, UnityEngine.Events.UnityAction end, float scale = 1f)
		{
			AnimationSpan effect = null;
			int num = list.Count;
			// The first AnimationSpan whose IsEnd() is true is reused; otherwise a new one is
			// created under root and appended.
			for (int i = 0; i < num; i++)
			{
				if (list[i].IsEnd())
				{
					effect = list[i];
					break;
				}
			}
			if (effect == null)
			{
				GameObject obj = ObjectInstantiate(root, prefab);
				effect = obj.GetComponent<AnimationSpan>();
				list.Add(effect);
			}
			// Reparenting comes first, so the effect is already under root when Activate runs and
			// when its world position and scale are set.
			effect.transform.SetParent(root.transform);
			effect.Activate(end);
			effect.transform.position = pos;
			effect.transform.SetScale(scale, scale, 1f);
		}
	}
}
