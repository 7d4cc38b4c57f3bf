/*
 * Runs the bonus-card dialog of pack opening. SetInfo builds one CardListItem per bonus item under
 * the layout list; OpenFinishProcess waits until every card reports IsFinished from its image
 * load, then OpenFinish2 plays each card's in and rare animations and waits for all of them. If
 * any card is dust, it shows those cards' plates, registers skip handlers on the controller and
 * opens the shared ConvertPointWindow, adding the cards' RP to the controller's m_PresentRP.
 * Otherwise, or once that window closes, it turns on closing by an outside tap and card taps that
 * open the bonus detail.
 */
namespace PackOpen
{
	using General;
	using System;
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.Events;
	using UnityEngine.UI;

	/// <summary>
	/// ボーナスダイアログクラス
	/// </summary>
	public class PackBonusDialog : CommonDialogBase
	{
#region << Member >>
		/// <summary>
		/// 説明文
		/// </summary>
		[Tooltip("説明")]
		[SerializeField]
		private Text m_Description = default;

		/// <summary>
		/// アイテム表示用のプレハブ
		/// </summary>
		[Tooltip("報酬アイテムのプレハブ")]
		[SerializeField]
		private GameObject m_ItemPrefab = default;

		/// <summary>
		/// BonusItem Prefab
		/// </summary>
		public GameObject BonusItem { get { return m_ItemPrefab; } }

		/// <summary>
		/// レイアウトリスト
		/// </summary>
		[Tooltip("レイアウトリスト")]
		[SerializeField]
		private GameObject m_LayoutList = default;

		/// <summary>
		/// BonusListLayout
		/// </summary>
		public GameObject LayoutList { get { return m_LayoutList; } }

		/// <summary>
		/// カードリスト
		/// </summary>
		private List<CardListItem> m_CardList = new List<CardListItem>();

		/// <summary>
		/// カードリスト
		/// </summary>
		public List<CardListItem> CardList { get { return m_CardList; } }

#endregion

		/// <summary>
		/// Start is called before the first frame update.
		/// </summary>
		private void Start()
		{
			// nothing.
		}

		/// <summary>
		/// 開く
		/// </summary>
		public override void Open()
		{
			// No outside-tap action is set while the effects play; OpenFinish2 or the convert
			// window's close callback sets Close later.
			this.SetActionOutsideWindowTap(null);
			m_IsEnableLastSibling = false;
			base.Open();
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close()
		{
			if (m_Animator != null)
			{
				// m_Animator comes from the base dialog; CloseFinish runs once the out animation
				// ends.
				m_Animator.Play("bonus_get_out");
				StartCoroutine(PackOpenUtility.WaitAnimation(m_Animator, CloseFinish));
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 情報の変更
		/// </summary>
		public void SetInfo(string i_title, string i_description, List<ObtainItemData> i_itemList)
		{
			// たいとる
           	SetTitle(i_title);
	
			if (m_Description)
			{
                m_Description.text = i_description;
			}
			// 前回の情報の削除
			foreach (Transform trans in this.LayoutList.transform)
			{
				// Removes every cell from an earlier SetInfo; Unity destroys them at the end of
				// the frame, so they are still children during this call.
				Destroy(trans.gameObject);
			}

			int index = 0;
			m_CardList.Clear();
			i_itemList.ForEach((bonus) =>
			{
				CardListItem cell = UnityEx.SafeGetComponent<CardListItem>(UnityEx.CreateAddChild(LayoutList, this.BonusItem, true));
				m_CardList.Add(cell);
				// index is captured by the lambda, so each cell takes its number when its
				// Initialize coroutine starts, counting 0, 1, 2 in that order; true marks the
				// cells as bonus cards.
				Observable.FromCoroutine(() => cell.Initialize(bonus, index++, true)).Subscribe().AddTo(this);
			});

			// Turns on every cell created here.
			this.SetActiveAllCards(true);
		}

		/// <summary>
		/// 開いた後の処理
		/// </summary>
		public void OpenFinishProcess()
		{
			// The first wait finishes when every card's LoadCardImage has set IsFinished; only
			// then do the animations start.
			Observable.FromCoroutine(() => WaitCardInitialize()).Subscribe((Unit _) =>
			{
				Observable.FromCoroutine(() => OpenFinish2()).Subscribe().AddTo(this);
			}).AddTo(this);
		}

		/// <summary>
		/// Opens the finish2.
		/// </summary>
		/// <returns>The finish.</returns>
		public IEnumerator OpenFinish2()
		{
			// 更新されてるから念の為
			PackOpenController controller = SingletonMonoBehaviour<PackOpenController>.Instance;
			
			// カードを綺麗に並べて演出開始
			m_CardList.ForEach((cardInfo) =>
			{
				// Each card plays its in animation and then chains into the rare animation, so
				// IsFinished stays false until both are done.
				cardInfo.PlayOpenEffectIn(cardInfo.PlayOpenEffectRare, /*isBonus=*/true);
			});

			// カード演出の終了を待つ
			while (!IsFinishedOpenEffect())
			{
				yield return null;
			}
            if (IsConvertCard())
            {
                // SKIPの処理
                controller.SetSkipPhaseEvent(controller.SkipBonusConvertRP, true, true);
				// プレートの表示
				ConvertPlate();
				// プレート表示時間を少し設けてから, 次の画面で落とす.
                Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
                {
                    controller.RemoveSkipPhaseEvent();
                    OpenConvertWindow();
                }).AddTo(this);
			}
			else
			{
				// With no dust card, the dialog can now be closed by an outside tap, and card taps
				// open the bonus detail.
				SetActionOutsideWindowTap(Close);
				m_CardList.ForEach((cardInfo) =>
				{
					cardInfo.IsEnabledTouch = true; // 外タップで閉じるまでカード接触可能に設定.
					cardInfo.IsCardList = false;
				});
			}
			yield break;
		}

		/// <summary>
		/// 開いた後の処理
		/// </summary>
		public IEnumerator OpenFinish()
		{
			// 更新されてるから念の為
			PackOpenController controller = SingletonMonoBehaviour<PackOpenController>.Instance;
			
			// カードを綺麗に並べて演出開始
			m_CardList.ForEach((cardInfo) =>
			{
				// Same flow as OpenFinish2, but it waits inside the coroutine and does not turn on
				// card taps.
				cardInfo.PlayOpenEffectIn(cardInfo.PlayOpenEffectRare, /*isBonus=*/true);
			});

			// カード演出の終了を待つ
			while (!IsFinishedOpenEffect())
			{
				yield return null;
			}
            if (IsConvertCard())
            {
                // SKIPの処理
                controller.SetSkipPhaseEvent(controller.SkipBonusConvertRP, true, true);
				// プレートの表示
				ConvertPlate();
				// 1秒待つ.
				yield return PackOpenUtility.WaitTime(1.0f, null);

                ConvertPointWindow convertWindow = controller.ConvertWindow;
                int convertRP = GetConvertTotalRP();
                convertWindow.SetInfo(controller.m_PresentRP, controller.m_PresentRP + convertRP);
                controller.m_PresentRP += convertRP;
                convertWindow.SetAction(() =>
                {
                    // SKIPの処理
                    controller.SetSkipPhaseEvent(controller.SkipBonusConvertWindow, true, true);
                    Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
                    {
                        controller.RemoveSkipPhaseEvent();
                        convertWindow.Close();
                    }).AddTo(this);
                },
                () =>
                {

                });
				convertWindow.Open();
				// A plain value yielded from a Unity coroutine resumes it on a later frame.
				yield return !convertWindow.IsClosed();
			}
			SetActionOutsideWindowTap(Close);
			yield break;
		}
		public void OpenConvertWindow()
		{
                // Used after the plates have been on screen for one second.
                PackOpenController controller = SingletonMonoBehaviour<PackOpenController>.Instance;

                ConvertPointWindow convertWindow = controller.ConvertWindow;
                // Sums the RP of every card, whether or not it is dust. For example, with
                // m_PresentRP at 100 and cards worth 30 and 20, the window shows 100 and 150, and
                // m_PresentRP becomes 150.
                int convertRP = GetConvertTotalRP();
                convertWindow.SetInfo(controller.m_PresentRP, controller.m_PresentRP + convertRP);
                controller.m_PresentRP += convertRP;
                // SetInfo clears the window's callbacks, so this call must come after it.
                convertWindow.SetAction(() =>
                {
                    // SKIPの処理
                    controller.SetSkipPhaseEvent(controller.SkipBonusConvertWindow, true, true);
                    // Once the window has opened, it stays for one second with the skip handler
                    // registered, then closes.
                    Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(_ =>
                    {
                        controller.RemoveSkipPhaseEvent();
                        convertWindow.Close();
                    }).AddTo(this);
                },
                () =>
                {
					// After the window closes, the dialog can be closed by an outside tap and
					// cards can be tapped for the bonus detail.
					SetActionOutsideWindowTap(Close);
					m_CardList.ForEach((cardInfo) =>
							{
							cardInfo.IsEnabledTouch = true; // 外タップで閉じるまでカード接触可能に設定.
							cardInfo.IsCardList = false;
							});
                });
                convertWindow.Open();
		}

		/// <summary>
		/// すべてを表示する
		/// </summary>
		public void SetActiveAllCards(bool isActive)
		{
			m_CardList.ForEach((cardInfo) =>
			{
				cardInfo.gameObject.SetActive(isActive);
			});
		}

		/// <summary>
		/// カードの初期化
		/// </summary>
		public IEnumerator WaitCardInitialize()
		{
			// Waits on the same flag as the animations; right after SetInfo, it turns true when
			// each card's images have loaded.
			while (!IsFinishedOpenEffect())
			{
				yield return null;
			}
		}		

		/// <summary>
		/// カードの演出終了を取得
		/// </summary>
		public bool IsFinishedOpenEffect()
		{
			// An empty list counts as finished.
			foreach (CardListItem cardInfo in m_CardList)
			{
				if (!cardInfo.IsFinished)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// カードを変換する予定のプレートを表示
		/// </summary>
		public void ConvertPlate()
		{
			m_CardList.ForEach((cardInfo) =>
			{
				// Only dust cards show a plate.
				if (cardInfo.IsDust())
				{
					cardInfo.OpenOverPlate();
				}
			});
		}

		/// <summary>
		/// カードのプレート演出終了を取得
		/// </summary>
		public bool IsFinishConvertPlate()
		{
			// Non-dust cards never show a plate, so this returns true only when the list is empty
			// or every card is dust and has shown its plate.
			bool isFinished = true;
			foreach (CardListItem cardInfo in m_CardList)
			{
				if (!cardInfo.IsFinishedPlate)
				{
					isFinished = false;
					break;
				}
			}
			return isFinished;
		}

		/// <summary>
		/// カードの変換が行われたかどうか
		/// </summary>
		public bool IsConvertCard()
		{
			bool check = true;
			// True if at least one card is dust.
			CardListItem found = m_CardList.Find(cardInfo => cardInfo.IsDust() == check);
			return (found != null) ? true : false;
		}

		/// <summary>
		/// 変換するRP
		/// </summary>
		public int GetConvertTotalRP()
		{
			int totalRP = 0;
			m_CardList.ForEach((cardInfo) =>
			{
				totalRP += cardInfo.GetConvertRP();
			});
			return totalRP;
		}

		/// <summary>
		/// 演出のSKIP
		/// </summary>
		public void SkipOpenEffect()
		{

		}

		/// <summary>
		/// カード変換のSKIP
		/// </summary>
		public void SkipConvertRP()
		{

		}

		/// <summary>
		/// カード変換画面
		/// </summary>
		public void SkipConvertWindow()
		{
			// フェードと同時に強制オフなので何もしない.
		}
	}
}
