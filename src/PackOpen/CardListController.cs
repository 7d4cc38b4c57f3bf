/*
 * Builds and drives a grid of card items for a pack opening. Initialize destroys the layout
 * object's children, creates one CardListItem per ObtainItemData, starts each item's own
 * initialization coroutine with its position index, and sets the grid's constraint count to 1 for
 * up to four cards, otherwise 2. The other methods forward calls to every item in m_CardList or
 * pick one by index: open effects, dust conversion and RP totals, stone bonus lookup, touch
 * control and reset. m_CardList is filled only by Initialize, so these calls act on nothing before
 * it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PackOpen
{
	/// <summary>
	///
	/// カードリスト
	///
	/// </summary>
	public class CardListController : MonoBehaviour
	{
		/// <summary>リストアイテムのプレハブ</summary>
		[SerializeField, Tooltip("リストアイテムのプレハブ")]
		GameObject m_ItemPrefab = null;
		/// <summary>レイアウトリスト</summary>
		[SerializeField, Tooltip("レイアウトリスト")]
		GameObject m_LayoutList = null;

		public GameObject ItemPrefab { get { return m_ItemPrefab; } }
		public GameObject LayoutList { get { return m_LayoutList; } }

		/// <summary>カード配当ボタンデータリスト</summary>
		private List<CardListItem> m_CardList = new List<CardListItem>();

		// Use this for initialization
		void Start()
		{
		}

		#region  public メソッド

		/// <summary>
		/// 初期処理
		/// </summary>
		/// <param name="cardDataList"></param>
		/// <returns></returns>
		public IEnumerator Initialize(List<ObtainItemData> cardDataList)
		{
			// 配置リストのオブジェクトを削除
			foreach (Transform tf in LayoutList.transform)
			{
				// Destroy is deferred to the end of the frame, so the old children stay in the
				// hierarchy for now; m_CardList is cleared separately so it never refers to them.
				Destroy(tf.gameObject);
			}

			// The counter is incremented inside the coroutine factory, which runs when Subscribe
			// is called, so items get 0, 1, 2 in list order.
			int index = 0;
			m_CardList.Clear();
			cardDataList.ForEach(item =>
			{
				// プレハブからボタン作成
				var cell = LayoutList.CreateAddChild(ItemPrefab).SafeGetComponent<CardListItem>();
				m_CardList.Add(cell);
				// Initialize does not wait for these coroutines; AddTo ties them to this
				// component's lifetime.
				Observable.FromCoroutine(() => cell.Initialize(item, index++))
				.Subscribe().AddTo(this);
			});

			// E.g. 4 cards give 1 and 5 cards give 2.
			LayoutList.GetComponent<GridLayoutGroup>().constraintCount = (m_CardList.Count <= 4) ? 1 : 2;

			this.gameObject.SetActive(true);
			yield break;
		}

		public void SetInfo(List<ObtainItemData> cardDataList) { }

		/// <summary>
		/// すべてのカードを表示/非表示
		/// </summary>
		/// <param name="isActive"></param>
		public void SetActiveAllCards(bool isActive)
		{
			m_CardList.ForEach(cardInfo =>
			{
				cardInfo.gameObject.SetActive(isActive);
			});
		}

		/// <summary>
		/// カードのオープンエフェクト開始
		/// </summary>
		/// <param name="i_rareIndex"></param>
		public void PlayOpenEffect(int i_rareIndex, bool isNext = false)
		{
			int index = 0;
			m_CardList.ForEach(cardInfo =>
			{
				if (isNext)
				{
					// A card gets the rare effect when it sits at i_rareIndex, when i_rareIndex is
					// negative (every card), or when it shares a CardId with the card at
					// i_rareIndex, e.g. index 2 with cards 0 and 2 sharing an ID makes both rare;
					// the range check guards that lookup.
					if (i_rareIndex == index || i_rareIndex < 0 || (i_rareIndex >= 0 && i_rareIndex < m_CardList.Count && cardInfo.ItemData.CardInfo.CardId == m_CardList[i_rareIndex].ItemData.CardInfo.CardId))
					{
						cardInfo.PlayOpenEffectIn(cardInfo.PlayOpenEffectRare);
					}
					else
					{
						cardInfo.PlayOpenEffectIn(cardInfo.PlayOpenEffectNormal);
					}
					index++;
				}
				else
				{
					// Without isNext, every card gets no follow-up effect and the counter is
					// unused.
					cardInfo.PlayOpenEffectIn(null);
				}
			});
		}

		public void PlayOutEffect(int i_rareIndex)
		{
			int index = 0;
			m_CardList.ForEach(cardInfo =>
			{
				// Only the exact index is rare here; a negative or out-of-range index makes every
				// card normal.
				if (i_rareIndex == index)
				{
					cardInfo.PlayOpenEffectRare();
				}
				else
				{
					cardInfo.PlayOpenEffectNormal();
				}
				index++;
			});

		}

		/// <summary>
		/// カードが完全にオープンするまで待機
		/// </summary>
		/// <returns></returns>
		public IEnumerator WaitCardInitialize()
		{
			// Polls once per frame; an empty list ends at once, since IsFinishedOpenEffect then
			// returns true.
			while (!IsFinishedOpenEffect())
			{
				yield return null;
			}
		}

		/// <summary>
		/// オープンエフェクト完了しているか
		/// </summary>
		/// <returns></returns>
		public bool IsFinishedOpenEffect()
		{
			foreach (var cardInfo in m_CardList)
			{
				if (cardInfo.IsFinished == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 指定のカードを取得する
		/// </summary>
		/// <param name="i_index"></param>
		/// <returns></returns>
		public CardListItem GetSelectCard(int i_index)
		{
			// A negative or out-of-range index walks past every card and returns null.
			int index = 0;
			foreach (CardListItem card in m_CardList)
			{
				if (i_index == index++)
				{
					return card;
				}
			}
			return null;
		}

		/// <summary>
		/// レアカードの座標を取得する
		/// </summary>
		/// <param name="i_rareIndex"></param>
		/// <returns></returns>
		public Vector3 GetRareCardPos(int i_rareIndex)
		{
			var card = GetSelectCard(i_rareIndex);
			// Local position inside the layout object, or Vector3.zero when the index has no card.
			return (card == null) ? Vector3.zero : card.transform.localPosition;
		}

		/// <summary>
		/// レアカードの表示・非表示
		/// </summary>
		/// <param name="i_rareIndex"></param>
		/// <param name="isVisible"></param>
		public void SetVisibleRareCard(int i_rareIndex, bool isVisible)
		{
			var card = GetSelectCard(i_rareIndex);
			if (card != null)
			{
				card.gameObject.SetActive(isVisible);
			}
		}

		/// <summary>
		/// カードを破棄状態でめくるかを確認する
		/// </summary>
		public void ConvertPlate()
		{
			m_CardList.ForEach(cardInfo =>
			{
				if (cardInfo.IsDust())
				{
					cardInfo.OpenOverPlate();
				}
			});
		}

		/// <summary>
		/// 変換したカードが含まれているか
		/// </summary>
		/// <returns></returns>
		public bool IsConvertCard()
		{
			var item = m_CardList.Find(cardInfo => cardInfo.IsDust() == true);
			return (item != null) ? true : false;
		}

		/// <summary>
		/// カードの変換RPを取得する
		/// </summary>
		/// <returns></returns>
		public int GetConvertTotalRP()
		{
			int totalRP = 0;
			m_CardList.ForEach(cardInfo =>
			{
				// Sums GetConvertRP over every card, not only those for which IsDust is true.
				totalRP += cardInfo.GetConvertRP();
			});
			return totalRP;
		}

		/// <summary>
		/// ストーンが含まれているカードを取得する
		/// </summary>
		/// <returns></returns>
		public CardListItem GetIncludedStoneCard()
		{
			// Returns the first matching card in list order, or null.
			var item = m_CardList.Find(cardInfo => cardInfo.IsIncludedStone());
			return item;
		}

		/// <summary>
		/// ストーンボーナスが含まれているか
		/// </summary>
		/// <returns></returns>
		public bool IsIncludedStone()
		{
			return (GetIncludedStoneCard() != null) ? true : false;
		}

		/// <summary>
		/// ストーンゲット
		/// </summary>
		/// <param name="i_action"></param>
		public void StartStoneGet(Transform i_locator, UnityAction i_action)
		{
			var card = GetIncludedStoneCard();
			// Used without a null check, so callers need IsIncludedStone to be true first.
			card.StartStoneBonus(i_locator, i_action);
		}

		/// <summary>
		/// ストーンゲットの終了
		/// </summary>
		/// <param name="i_action"></param>
		public void FinishStoneGet(UnityAction i_action)
		{
		}

		/// <summary>
		///
		/// リセット
		///
		/// </summary>
		public void Reset()
		{
			// Unity also calls a MonoBehaviour's Reset in the editor when the component is added
			// or reset.
			m_CardList.ForEach(cardInfo =>
			{
				cardInfo.Reset();
			});
		}

		/// <summary>
		/// カードのタッチを制御する
		/// </summary>
		/// <param name="isEnabled"></param>
		public void SetEnableTouch(bool isEnabled)
		{
			m_CardList.ForEach(cardInfo =>
			{
				cardInfo.IsEnabledTouch = isEnabled;
				// IsCardList is set to true on every call, whatever isEnabled is.
				cardInfo.IsCardList = true;
			});
		}

		public void SkipProcess()
		{
			m_CardList.ForEach(cardInfo =>
			{
				cardInfo.StopOpenEffect();
			});
		}

		#endregion
	}
}
