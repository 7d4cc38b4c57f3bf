/*
 * Fills the terminal's card-collection statistics panel from the player's inventory and the static
 * card catalogue. Initialize reduces the owned cards to one entry per card ID and builds the list
 * of non-promo catalogue cards. It then writes owned-versus-catalogue counts to the total row, to
 * generated per-version rows and to the fixed rarity, category and color rows, and finally calls
 * UpdateGoldCardInfo. UpdateGoldCardInfo loads the inventory again, keeps one gold-frame entry per
 * card ID, and writes gold card and gold ticket counts. Both methods fill their serialized row
 * lists by position, so the inspector order of those lists must match the order of the enum lists
 * built here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alralin.Modules;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Types;
using General;
using DG.Tweening;

namespace Terminal
{
	/// <summary>
	/// [DB]カード集計
	/// </summary>
	public class PlayerFileItemDB : TerminalSubBase
	{
		#region Members

		/// <summary>取得済みカード</summary>
		[SerializeField, Tooltip("取得済みカード")]
		private ItemDBItem m_Total;

		/// <summary>レアリティ別集計</summary>
		[Tooltip("レアリティ別集計"), SerializeField]
		private List<ItemDBItem> m_Rarity;

		/// <summary>カードタイプ別集計</summary>
		[Tooltip("カードタイプ別集計"), SerializeField]
		private List<ItemDBItem> m_CardType;

		/// <summary>属性別集計</summary>
		[SerializeField, Tooltip("属性別集計")]
		private List<ItemDBItem> m_Element;

		/// <summary>ゴールドフレームカード取得数</summary>
		[SerializeField, Tooltip("ゴールドフレームカード取得数")]
		private List<ItemDBItem> m_GFCard;

		/// <summary>ゴールドフレームチケット所持数</summary>
		[SerializeField, Tooltip("ゴールドフレームチケット所持数")]
		private List<ItemDBItem> m_GFTicket;

		/// <summary>バージョン別集計用の親</summary>
		[Tooltip("バージョン別集計用の親"), SerializeField]
		private GameObject m_VersionLayout;

		/// <summary>バージョン別集計用のプレハブ</summary>
		[Tooltip("バージョン別集計用のプレハブ"), SerializeField]
		private GameObject m_VersionPrefab;

		/// <summary>バージョン別集計</summary>
		private List<ItemDBItem> m_Version = new List<ItemDBItem>();

		#endregion // Members

		#region Methods

		// Use this for initialization
		private void Start ()
		{
		}

		/// <summary>
		/// Every owned count below is taken from the deduplicated dictionary, so entries that share
		/// a CardId count only once.
		/// </summary>
		public override void Initialize()
		{
			// 静的データマネージャ
			var staticData = StaticDataManager.Instance;
			// ユーザデータマネ?ジャ
			var userData = UserDataManager.Instance;
			// インベントリを取得する
			var inventory = userData.Inventory;
			// ユーザが所持するカードを取得
			var userAllCards = inventory.LoadAllCards();
			// 同カードがあれば一つにまとめる
			var removedkey = new List<int>(); 
			// メインマージ単位
			foreach (int key in new List<int> (userAllCards.Keys)) {
				// The key snapshot still holds keys already removed as duplicates, so they must be
				// skipped. Without this, the lookup on the next line would index a removed key.
				if (removedkey.IndexOf (key) != -1) {
					continue;
				}
				// When no other entry shares the CardId, FirstOrDefault yields a default pair
				// whose Value is null, which the check below tests. With keys A, B and C sharing
				// one ID, A removes B, B is skipped, and C removes A, which leaves only C.
				var cardinfo = userAllCards.FirstOrDefault (c => c.Key != key && c.Value.CardId == userAllCards [key].CardId);
				// カードID一致する情報があればマージしてダブリ削除
				if (cardinfo.Value != null) {
					removedkey.Add (cardinfo.Key);
					userAllCards.Remove (cardinfo.Key);
				}
			}
			// カードリスト
			var allCards = staticData.GetCardIds (GameDataManager.GetStaticCardDefaultFilter(), true).ToList();
			var validCards = new List<ICard> ();
			var validCardVersion = new List<CardDischargeVersion>();
			var validCardCount = 0;
			allCards.ForEach (cardId => {
				var card = staticData.GetCard(cardId);
				// Versions are gathered before the PR skip, so PR can appear in this list. It is
				// filtered out when the rows are built and gets its own row at the end.
				if (! validCardVersion.Contains(card.DischargeVer))
				{
					validCardVersion.Add(card.DischargeVer);
				}
				// 無効IDはスキップ
				if (card.DischargeVer == CardDischargeVersion.PR) {
					return;
				}
				validCards.Add (card);
				validCardCount++;
			});
			// バージョン並び替え
			validCardVersion.Sort(delegate (CardDischargeVersion a, CardDischargeVersion b ){
				// Sorts ascending by the enum's underlying value; for example, values 3 and 1 end
				// up in the order 1, 3.
				return (int)a - (int)b;
			});
			// カード合計
			var playerTotal = userAllCards.Where(dic => dic.Value.CardData.DischargeVer != CardDischargeVersion.PR ).Count();
			m_Total.SetCount(playerTotal, validCardCount);
			m_Total.SetPercent(playerTotal, validCardCount);

			// バージョン別化
			validCardVersion.ForEach (version => {
				if(version != CardDischargeVersion.PR)
				{
					// One row is instantiated under m_VersionLayout for each non-PR version found
					// in the catalogue, in the sorted order.
					var multi = m_VersionLayout.CreateAddChild(m_VersionPrefab, true).GetComponent<ItemDBItem>();
					multi.SetTitle( BaseCardInfoDB.VersionToLongString(version) );
					var per = validCards.Where( card => card.DischargeVer == version ).Count();
					var value = userAllCards.Where( dic => dic.Value.CardData.DischargeVer == version ).Count();
					multi.SetCount(value, per);
					multi.SetPercent(value, per);
					m_Version.Add (multi);
				}
			});
			// プロモを最下層に表示するため特別に処理する
			var version_pr = CardDischargeVersion.PR;
			// The promo row is created after the loop so that it sits last. It shows only an owned
			// count because promo cards have no catalogue total, and its percent is given zeros.
			var multi_pr = m_VersionLayout.CreateAddChild(m_VersionPrefab, true).GetComponent<ItemDBItem>();
			multi_pr.SetTitle (BaseCardInfoDB.VersionToLongString(version_pr));
			var value_pr = userAllCards.Where( dic => dic.Value.CardData.DischargeVer == version_pr ).Count();
			multi_pr.SetCount(value_pr);
			multi_pr.SetCountOffset(0.0f, -20.0f);
			multi_pr.SetPercent(0, 0);
			m_Version.Add (multi_pr);
			// レアリティ別
			var listRarity = new List<CardRarity> ();
			listRarity.Add (CardRarity.C);
			listRarity.Add (CardRarity.UC);
			listRarity.Add (CardRarity.R);
			listRarity.Add (CardRarity.VR);
			listRarity.Add (CardRarity.SR);
			// i indexes m_Rarity in step with listRarity, so m_Rarity needs at least five rows
			// ordered C, UC, R, VR, SR.
			int i = 0;
			listRarity.ForEach (rarity => {
				int per = validCards.Where (card => card.Rarity == rarity).Count ();
				int value = userAllCards.Where (dic => dic.Value.CardData.Rarity == rarity).Count ();
				m_Rarity [i].SetCount (value, per);
				m_Rarity [i].SetPercent (value, per);
				++i;
			});
			// カードタイプ別
			var listType = new List<CardCategory> ();
			listType.Add (CardCategory.Monster);
			listType.Add (CardCategory.EvoMonster);
			listType.Add (CardCategory.Trigger);
			listType.Add (CardCategory.Intercept);
			i = 0;
			listType.ForEach (category => {
				int per = validCards.Where (card => card.Category == category).Count ();
				// Owned PR cards are excluded so that the numerator comes from the same pool as
				// validCards.
				int value = userAllCards.Where (dic => 
					dic.Value.CardData.Category == category
					&& dic.Value.CardData.DischargeVer != CardDischargeVersion.PR
				).Count ();
				m_CardType [i].SetCount (value, per);
				m_CardType [i].SetPercent (value, per);
				++i;
			});
			// 属性別
			var listColor = new List<CardColor> ();
			listColor.Add (CardColor.Red);
			listColor.Add (CardColor.Yellow);
			listColor.Add (CardColor.Blue);
			listColor.Add (CardColor.Green);
			listColor.Add (CardColor.Colorless);
			// m_Element needs five rows in the order Red, Yellow, Blue, Green, Colorless.
			i = 0;
			listColor.ForEach (color => {
				int per = validCards.Where (card => card.Color == color).Count ();
				int value = userAllCards.Where (dic => 
					dic.Value.CardData.Color == color
					&& dic.Value.CardData.DischargeVer != CardDischargeVersion.PR
				).Count ();
				m_Element [i].SetCount (value, per);
				m_Element [i].SetPercent (value, per);
				++i;
			});
			// ゴールドカード情報
			UpdateGoldCardInfo();
		} // function

		/// <summary>
		/// Loads the inventory itself, so it can be called alone to refresh the gold rows without
		/// rerunning Initialize.
		/// </summary>
		public void UpdateGoldCardInfo()
		{
			// ユーザデータマネ?ジャ
			var userData = UserDataManager.Instance;
			// インベントリを取得する
			var inventory = userData.Inventory;
			// ユーザが所持するカードを取得
			var userAllCards = inventory.LoadAllCards();
			// Keys are copied first because changing the collection while enumerating it directly
			// is not allowed.
			var key_list = new List<int>(userAllCards.Keys);
			foreach (int key in key_list)
			{
				// With the key fixed, this finds the entry only if it is not gold, so gold entries
				// stay in place.
				var cardinfo = userAllCards.FirstOrDefault (cardInfo => cardInfo.Key == key && cardInfo.Value.IsGold == false );
				// ゴールドフレームでないカードを除外
				if (cardinfo.Value != null) {
					userAllCards.Remove (cardinfo.Key);
				}
			}

			var cardIdList = new List<int> ();
			var removedKeyList = new List<int> ();
			// Keeps the first entry met for each CardId and collects the later ones, removing them
			// only after the loop has ended.
			foreach (var dic in userAllCards) {
				if (cardIdList.IndexOf (dic.Value.CardId) != -1) {
					removedKeyList.Add(dic.Key);
				}
				else{
					cardIdList.Add(dic.Value.CardId);
				}
			}
			foreach (int removedKey in removedKeyList) {
				userAllCards.Remove (removedKey);
			}

			// 配置する位置
			int i = 0;
			// ゴールドフレーム取得枚数
			var gf_card_total = userAllCards.Where(dic => dic.Value.IsGold == true ).Count ();
			// Index 0 gets the gold total and indices 1 to 6 get C, UC, R, VR, SR and PR, so
			// m_GFCard needs seven rows. Only gold entries remain at this point, so the IsGold
			// checks hold for every entry.
			m_GFCard [i++].SetCount (gf_card_total);
			// gフレームカードのレアリティ別
			var listRarity = new List<CardRarity> ();
			listRarity.Add (CardRarity.C);
			listRarity.Add (CardRarity.UC);
			listRarity.Add (CardRarity.R);
			listRarity.Add (CardRarity.VR);
			listRarity.Add (CardRarity.SR);
			listRarity.Add (CardRarity.PR);
			listRarity.ForEach(rarity => {
				var value = userAllCards.Where (dic => dic.Value.IsGold == true && dic.Value.CardData.Rarity == rarity).Count ();
				m_GFCard [i++].SetCount (value);
			});

			// ゴールドフレームチケット所持数
			i = 0;
			// Each entry's Value is summed into m_GFTicket[0] and then written one per row from
			// index 1 in enumeration order. m_GFTicket therefore needs one more row than there are
			// entries.
			var user_tramsure = userData.Items.Gold;
			{
				// トータルを表示する
				int total = 0;
				user_tramsure.ForEach(item => {
					total += item.Value;
				});
				m_GFTicket [i++].SetCount (total);
			}
			// ゴールドフレームチケットのトレジャーランク別
			user_tramsure.ForEach(item => {
				m_GFTicket [i++].SetCount(item.Value);
			});
		}

		#endregion // Methods
	} // class
} // namespace
