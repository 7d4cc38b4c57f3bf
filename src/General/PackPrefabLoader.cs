/*
 * Builds prefab paths for reward icons, pack banners and card effect overlays, and loads them
 * through PrefabLoadManager.SetPrafab, handing the loaded GameObject to an action the caller
 * supplies. Every public method funnels into LoadItem, so each must run as a coroutine, yielded or
 * started, for the action to fire. When no path applies (a null item, an unhandled item type or an
 * unhandled card category), the path stays empty and the action is never called.
 */
using System.Collections;
using Card = Alralin.Modules.StaticData.Types.CardCategory;
using System;
using Reward;
using UnityEngine;
using System.Collections.Generic;

namespace General
{
	public static class PackPrefabLoader
	{
		static readonly string DIRECTORY_PACK = "Prefabs/Pack/";
		static readonly string DIRECTORY_REWARD = "Prefabs/Reward/";
		static readonly string ICON_NAME_RP = "pack_image_RP";

		/// <summary>
		/// {0:00} pads the id to at least two digits: 3 gives banner_pack_03, 12 gives
		/// banner_pack_12, and 123 stays banner_pack_123.
		/// </summary>
		static readonly string ICON_NAME_PACK = "banner_pack_{0:00}";
		/// <summary>
		/// Same format as ICON_NAME_PACK, so a gold frame with a given icon id resolves to the same
		/// prefab as a pack with that id.
		/// </summary>
		static readonly string ICON_NAME_GOLD_FRAME = "banner_pack_{0:00}";
		static readonly string ICON_NAME_STARTER = "pack_image_StarterDeck";

		#region エフェクト用
		static readonly string DIR_CARD_EFFECT		= "Prefabs/General/Card/Effect/";
		static readonly string NAME_FOIL			= "CardAttachEffect_Foil";
		static readonly string NAME_GOLD_UNIT		= "CardAttachEffect_Gold_unit";
		static readonly string NAME_GOLD_TRIGGER	= "CardAttachEffect_Gold_Trigger";
		static readonly string NAME_GOLD_INTERCEPT	= "CardAttachEffect_Gold_Intercept";
		#endregion

		#region 報酬画面のアイコン生成処理
		/// <summary>
		/// 報酬画面用のアイテム非同期処理生成
		/// </summary>
		/// <returns>The async item icon.</returns>
		/// <param name="i_ItemInfo">アイテム情報クラス</param>
		/// <param name="i_Action">読み込みが終わった時に、実行する処理</param>
		public static IEnumerator LoadAsyncItemIcon(RewardInfo.ItemInfo i_ItemInfo, Action<GameObject> i_Action)
		{
			if(i_ItemInfo == null) 
			{
				yield break;
			}
			// Yielding the inner coroutine makes this one wait until the load and the action have
			// both finished.
			yield return LoadAsyncItemIcon(i_ItemInfo.itemType, i_ItemInfo.iconId, i_Action);
		}

		/// <summary>
		/// 報酬画面用のアイテム非同期処理生成
		/// </summary>
		/// <returns>The async item icon.</returns>
		/// <param name="i_ItemType">報酬アイテムタイプ</param>
		/// <param name="i_IconId">報酬アイテムのアイコンID</param>
		/// <param name="i_Action">読み込みが終わった時に、実行する処理</param>
		public static IEnumerator LoadAsyncItemIcon(RewardInfo.eItemType i_ItemType, int i_IconId, Action<GameObject> i_Action)
		{
			string prefabPath = GetPrefabPath(i_ItemType, i_IconId);
			yield return LoadItem(prefabPath, i_Action);
		}

		/// <summary>
		/// 報酬アイコンのプレファブパスを取得する
		/// </summary>
		/// <returns>プレファブパス（該当なしは空文字）</returns>
		/// <param name="i_ItemType">アイテムタイプ</param>
		/// <param name="i_IconId">アイテムのアイコンID</param>
		private static string GetPrefabPath(RewardInfo.eItemType i_ItemType, int i_IconId)
		{
			string path = string.Empty;
			switch(i_ItemType)
			{
			case RewardInfo.eItemType.RP:
				path = DIRECTORY_REWARD + ICON_NAME_RP;
				break;
			case RewardInfo.eItemType.CARD_PACK:
				// LoadAsyncPack also lands here, with CARD_PACK and its icon id.
				path = DIRECTORY_PACK + string.Format(ICON_NAME_PACK, i_IconId);
				break;
			case RewardInfo.eItemType.GOLD_FRAME:
				path = DIRECTORY_PACK + string.Format(ICON_NAME_GOLD_FRAME, i_IconId);
				break;
			case RewardInfo.eItemType.STARTER_DECK:
				path = DIRECTORY_REWARD + ICON_NAME_STARTER;
				break;
			}
			return path;
		}
		#endregion

		static IEnumerator LoadItem (string i_PrefabPath, Action<GameObject> i_Action) {
			// An empty path ends the coroutine before any load, so i_Action is not called at all.
			if(i_PrefabPath == string.Empty)	yield break;
			GameObject prefab = null;
			// The load reports through a callback, and prefab is captured so it can be handed on
			// after the yield. If that callback never runs, i_Action receives null.
			yield return PrefabLoadManager.Instance.SetPrafab(i_PrefabPath, (GameObject response) =>
			                                                  {
				prefab = response;
			});
			i_Action(prefab);
		}

		/// <summary>
		/// パック画像の非同期読込処理
		/// </summary>
		/// <returns>The async pack.</returns>
		/// <param name="i_IconId">アイコンID</param>
		/// <param name="i_Action">読込完了時に実行する処理</param>
		public static IEnumerator LoadAsyncPack (int i_IconId, Action<GameObject> i_Action) {
			yield return LoadAsyncItemIcon(RewardInfo.eItemType.CARD_PACK, i_IconId, i_Action);
		}

		/// <summary>
		/// ホロのプレファブを読み込む
		/// </summary>
		/// <returns>The async trigger foil.</returns>
		public static IEnumerator LoadAsyncFoil (Action<GameObject> i_Action) {
			string prefabPath = DIR_CARD_EFFECT + NAME_FOIL;
			yield return LoadItem(prefabPath, i_Action);
		}

		/// <summary>
		/// ゴールド演出用プレファブを読み込む
		/// </summary>
		/// <returns>The async gold frame.</returns>
		/// <param name="i_Action">Action.</param>
		public static IEnumerator LoadAsyncGoldFrame (Card i_Category, Action<GameObject> i_Action) {
			string prefabPath = string.Empty;
			switch (i_Category) {
			// Monster and EvoMonster share the unit effect. Any other category leaves the path
			// empty, so nothing loads and no action runs.
			case Card.Monster:
			case Card.EvoMonster:
				prefabPath = DIR_CARD_EFFECT + NAME_GOLD_UNIT;
				break;
			case Card.Trigger:
				prefabPath = DIR_CARD_EFFECT + NAME_GOLD_TRIGGER;
				break;
			case Card.Intercept:
				prefabPath = DIR_CARD_EFFECT + NAME_GOLD_INTERCEPT;
				break;
			}
			yield return LoadItem(prefabPath, i_Action);
		}
	}
}
