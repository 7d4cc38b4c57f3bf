/*
 * One reward cell. Initialize starts an async icon load, fills the name and count texts, places
 * the node at m_itemInitPositionX and marks the cell as moving. MoveItem tweens the node's local x
 * to 0 over m_moveSpeed seconds and clears the moving flag once the tween stops playing. The
 * owning dialog reads IsMoving to block taps until every cell has finished its slide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using DG.Tweening;
using Reward;

namespace General
{
	public class DialogRewardItem : MonoBehaviour
	{
		[Tooltip("アイテムアイコン")]
		[SerializeField] private GameObject m_ItemIcon;
		[Tooltip("報酬名")]
		[SerializeField] private Text m_ItemName;
		[Tooltip("報酬個数")]
		[SerializeField] private Text m_ItemNum;
		[Tooltip("ノード")]
		[SerializeField] private GameObject m_Node;

		private bool m_IsMoving;

		[Tooltip("移動スピード(秒)")]
		[SerializeField] private float m_moveSpeed = 0.5f;

		[Tooltip("報酬アイテムオブジェクト初期位置")]
		[SerializeField] private float m_itemInitPositionX = 2000.0f;

		private static readonly string TEXT_REWARD_PACK="×{0}";
		private static readonly string TEXT_REWARD_RP="{0}";

	    public bool IsMoving
	    {
			get { return m_IsMoving;  }
	    }
		public IEnumerator Initialize(RewardInfo.ItemInfo i_itemInfo)
	    {
			Observable.FromCoroutine(() => PackPrefabLoader.LoadAsyncItemIcon(i_itemInfo, packObj =>
			{
				m_ItemIcon.CreateAddChild(packObj, false);
			})).Subscribe().AddTo(this);

			m_ItemName.text = i_itemInfo.name;
			// RP items show the bare count and all other types prefix it with ×, so a count of 3
			// reads "3" or "×3".
			string itemNumText = (i_itemInfo.itemType == RewardInfo.eItemType.RP) ? TEXT_REWARD_RP : TEXT_REWARD_PACK;
			m_ItemNum.text = string.Format(itemNumText, i_itemInfo.count);

			// アイテムオブジェクトの位置を初期化
			m_Node.transform.SetLocalX(m_itemInitPositionX);

			// The cell counts as moving from creation, so taps stay blocked until MoveItem
			// completes.
			m_IsMoving = true;
			yield break;
	    }

		public IEnumerator MoveItem()
		{
	        m_IsMoving = true;
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(m_Node.transform.DOLocalMoveX(0.0f, m_moveSpeed));
			// Polled each frame. IsMoving turns false only after the sequence stops playing.
			while(mySequence.IsPlaying())
			{ yield return null; }
	        m_IsMoving = false;
	        yield break;
		}
	}
}
