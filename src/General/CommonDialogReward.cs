/*
 * Shows a reward list in pages of at most three items and moves through the pages on each tap.
 * SetInfo stores the list, and Open builds the first page with SetItem and sets
 * OnAnimationRewardItem as the open action. Each tap is ignored while any shown item is still
 * sliding. Otherwise SetItem builds the next page and the items slide in, and when no items remain
 * the tap closes the dialog. m_currentIndex and m_itemListSize are shared by these steps and go
 * back to zero only in Reset, which Close runs, so a reused dialog must be closed before SetInfo
 * is called again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace General
{
	public class CommonDialogReward : CommonDialogBase
	{
		[Tooltip("タップボタン")]
		[SerializeField] private Button m_TapButton;
		[Tooltip("報酬アイテムのプレハブ")]
		[SerializeField] private GameObject m_ItemPrefab;
		[Tooltip("レイアウトリスト")]
		[SerializeField] private GameObject m_LayoutList;

		/// <summary>
		/// Page size. SetItem creates at most this many cells per call.
		/// </summary>
		private static readonly int DISP_REWARD_ITEM_NUM = 3;

		private int m_itemListSize;
		private int m_currentIndex;
		private List<Reward.RewardInfo.ItemInfo> m_rewardItemList;

		public GameObject LayoutList
		{ get { return m_LayoutList; } }
		
		public GameObject RewardItem
		{ get { return m_ItemPrefab; } }

		private void Start()
		{
			m_TapButton.OnClickAsObservable().Subscribe(_ => OnTap()).AddTo(this);
		}

		public void SetInfo(string i_title, List<Reward.RewardInfo.ItemInfo> i_rewardItemList)
		{
			SetTitle(i_title);

			// The list object passed by the previous call is emptied in place before the new one
			// replaces it. m_currentIndex is not touched here.
			if(m_rewardItemList != null)
			{
				m_rewardItemList.Clear();
			}
			m_rewardItemList = i_rewardItemList;
			m_itemListSize = m_rewardItemList.Count;
		}

		private bool SetItem()
		{
			// Returns false once every item has been shown. OnTap treats false as the signal to
			// close.
			if(m_itemListSize <= m_currentIndex)
			{
				return false;
			}

			// 子要素を破棄
			foreach(Transform child in LayoutList.transform)
			{
					GameObject.Destroy(child.gameObject);
			}

			int l_indexMax;
			l_indexMax = m_currentIndex + DISP_REWARD_ITEM_NUM;
			// The page end is clamped to the list size. With 7 items the pages cover indices 0-2,
			// 3-5 and then 6 (9 is clamped to 7), and the fourth call returns false.
			if(m_itemListSize <= l_indexMax)
			{
				l_indexMax = m_itemListSize;
			}
			for(int i=m_currentIndex; i<l_indexMax; i++)
			{
				DialogRewardItem l_rewardCell = UnityEx.CreateAddChild(LayoutList, RewardItem, true).SafeGetComponent<DialogRewardItem>();
				Observable.FromCoroutine(() => l_rewardCell.Initialize(m_rewardItemList[i])).Subscribe().AddTo(this);
				// Each cell starts hidden. OnAnimationRewardItem activates it just before its
				// slide-in starts.
				l_rewardCell.gameObject.SetActive(false);
				// Advances per created cell, so the next call starts right after the last item
				// shown.
				m_currentIndex++;
			}
			return true;
		}

		private void OnTap()
		{
			//アイコン移動中はタップ処理しない
			if(IsMovingItem())
				return;

			// SetItem must run before the animation so that the new page's cells exist under
			// LayoutList.
			if(SetItem())
				OnAnimationRewardItem();
			else
				Close();
		}

		private void OnAnimationRewardItem()
		{
			foreach(Transform child in LayoutList.transform)
			{
				Transform l_childCopy = child;
				l_childCopy.gameObject.SetActive(true);
				Observable.FromCoroutine(() => l_childCopy.SafeGetComponent<DialogRewardItem>().MoveItem()).Subscribe().AddTo(this);
			}
		}

		//現在のレイアムが動いているか
		public bool IsMovingItem()
		{
			// Returns true if any cell reports IsMoving. Initialize sets that flag, so a new cell
			// blocks taps until its MoveItem finishes.
			foreach(Transform child in LayoutList.transform)
			{
				if(!child.SafeGetComponent<DialogRewardItem>().IsMoving)
					continue;

				return true;
			}

			return false;
		}

		public bool IsNextMovingItem()
		{
			// True while some items have not yet been placed on a page.
			if(m_itemListSize <= m_currentIndex)
			{
				return false;
			}

			return true;
		}

		//-----------------------------------------------
		//public methods
		//-----------------------------------------------
		public override void Open()
		{
			SingletonMonoBehaviour<CommonDialogManager>.Instance.SetCamea();
			
			// Builds the first page before base.Open, so the cells exist when the open action
			// runs.
			SetItem();

			m_ActionOpen = OnAnimationRewardItem;

			base.Open();
		}

		public void Close()
		{
			// Reset runs first, so the list and cells are cleared before the out animation starts.
			Reset();

			if(m_Animator != null)
			{
				m_Animator.Play(CommonDialogDefine.WINDOW_OUT_ANIMATION_REWARD);
				// CloseFinish runs only after the window animation coroutine ends. Without an
				// Animator, the window is scaled from one to zero instead.
				StartCoroutine( WaitForWindowAnimation(CloseFinish) );
			}
			else
			{
				StartCoroutine( WindowAnimation(
					Vector3.one,
					Vector3.zero,
					CommonDialogDefine.WINDOW_ANIMATION_TIME,
					CloseFinish			// 後に実行
				) );
			}
		}

		public void SetAction(UnityEngine.Events.UnityAction i_open, UnityEngine.Events.UnityAction i_close)
		{
			// Only the close callback is stored.
			m_ActionClose = i_close;
		}

		//-----------------------------------------------
		//private methods
		//-----------------------------------------------
		private void Reset()
		{
			// Returns the dialog to its empty state, so the next SetInfo and Open start at the
			// first item.
			m_currentIndex = 0;
			m_itemListSize = 0;
			if(m_rewardItemList != null)
			{
				m_rewardItemList.Clear();
			}
			m_rewardItemList = null;

			// 子要素を破棄
			foreach(Transform child in LayoutList.transform)
			{
					GameObject.Destroy(child.gameObject);
			}
		}
	}
}
