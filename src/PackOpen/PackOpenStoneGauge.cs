/*
 * Drives the bonus stone gauge. SetStone lights the first N locators at once, while AddStone
 * lights the next locator, waits for its animation, and only then advances StoneNum. When StoneNum
 * reaches BONUS_GAUGE_STONE_MAX, all stones play their exit animation, the count wraps to zero,
 * IsCollected is set, and every locator is hidden once stone 0's animation ends. Callers learn of
 * completion only through the callback, so the next AddStone should wait for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using UniRx;

namespace PackOpen
{
	public class PackOpenStoneGauge : MonoBehaviour
	{
		[Tooltip("石のプレハブ")][SerializeField] private GameObject m_ItemPrefab; //石のプレハブ.
		[Tooltip("親")][SerializeField] private GameObject m_Content; //親
		[Tooltip("石のロケーター")][SerializeField] private List<GameObject> m_LocatorList; //石のロケーター

        //プロパティ
		public GameObject Content { get { return m_Content; } }
		public GameObject ItemPrefab { get { return m_ItemPrefab; } }

		/// <summary>
		/// Index of the next empty locator; it stays between 0 and BONUS_GAUGE_STONE_MAX-1 between
		/// calls.
		/// </summary>
		public int StoneNum {get; set;}
		/// <summary>
		/// Set true only when AddStone fills the gauge; SetStone clears it.
		/// </summary>
		public bool IsCollected {get; set;} //!< 開封分でゲージが溜まり切ったか.

		void Start () {
		}

        /// <summary>
        /// 初期化.
        /// </summary>
		public void Initialize() {
		}

        /// <summary>
        /// 石を追加.
        /// </summary>
		public void AddStone(UnityAction i_action)
		{
			SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kStoneSet);

			// Captured before the asynchronous wait so the callback can tell whether this was the
			// first stone in the gauge.
			int prevStoneNum = StoneNum;
			m_LocatorList[StoneNum].SetActive(true);
			var stoneObj = m_LocatorList[StoneNum].transform.Find("BonusStone").gameObject;
			if(stoneObj)
			{
				var currentStoneAnim = stoneObj.SafeGetComponent<Animator>();
				// The wait is bound to this component through AddTo, so it is disposed if the
				// gauge is destroyed, and i_action then never runs.
				Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(currentStoneAnim, () => {
					StoneNum++;
					//ゲージ満タンならエフェクト再生
					if(StoneNum >= PackOpenDefine.BONUS_GAUGE_STONE_MAX)
					{
						SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kStoneComplete);
						//前回まで石を表示していたものを止める
						for (int i = 0; i < PackOpenDefine.BONUS_GAUGE_STONE_MAX; i++)
						{
							var stone = m_LocatorList[i].transform.Find("BonusStone").gameObject;
							if(stone)
							{
								var anim = stone.SafeGetComponent<Animator>();
								if(anim)
								{
									anim.Play("bonus_stone_out");
								}
							}
						}
						StoneNum = 0;
						IsCollected = true;

						//終わりの石を動かす
						bool hasNextAnim = false;
						// Only stone 0's animator is awaited, standing in for the exit animations
						// of all stones.
						var lastStoneObj = m_LocatorList[0].transform.Find("BonusStone").gameObject;
						if(lastStoneObj)
						{
							var stoneAnim = lastStoneObj.SafeGetComponent<Animator>();
							if(stoneAnim)
							{
								hasNextAnim = true;
								Observable.FromCoroutine(() => PackOpenUtility.WaitAnimation(stoneAnim, () => {
									ResetStone();
									if (i_action != null)
									{
										i_action();
									}
								})).Subscribe().AddTo(this);
							}
						}
						// With no animator to wait on, the reset and callback run at once so the
						// caller is not left waiting.
						if (!hasNextAnim)
						{
							ResetStone();
							if (i_action != null)
							{
								i_action();
							}
						}
					}
					else
					{
						//ゲージアニメーションを同じ位置にして上書き
						if(prevStoneNum != 0){
							var stone = m_LocatorList[0].transform.Find("BonusStone").gameObject;
							if(stone)
							{
								var anim = stone.SafeGetComponent<Animator>();
								if(anim)
								{
									var info = anim.GetCurrentAnimatorStateInfo(0);//現在のアニメーション情報を取得
									// Starts the new stone's loop at the same phase as stone 0 so
									// the stones pulse in step; for example, a normalizedTime of
									// 3.25 gives 0.25.
									var currentFrame = info.normalizedTime % 1f;
									currentStoneAnim.Play("bonus_stone_loop", 0, currentFrame);
									Debug.Log("SetStoneFrame : " + currentFrame);
								}
							}
						}else{
							// The first stone has no other stone to sync with, so its loop starts
							// from the beginning.
							currentStoneAnim.Play("bonus_stone_loop");
						}
						if (i_action != null)
						{
							i_action();
						}
					}
				})).Subscribe().AddTo(this);
			}
		}

		/// <summary>
		/// 石を一括追加.
		/// </summary>
		public void SetStone(int i_stoneNum)
		{
			// A full or larger count is ignored and leaves the gauge unchanged.
			if(i_stoneNum >= PackOpenDefine.BONUS_GAUGE_STONE_MAX){ return; }
			StoneNum = i_stoneNum;
			IsCollected = false;
			for (int i = 0; i < PackOpenDefine.BONUS_GAUGE_STONE_MAX; i++)
			{
				// For example, i_stoneNum 3 activates locators 0-2 and hides 3-9, while the loop
				// animation is restarted on all ten.
				m_LocatorList[i].SetActive(i < StoneNum);
				var stone = m_LocatorList[i].transform.Find("BonusStone").gameObject;
				if(stone)
				{
					var anim = stone.SafeGetComponent<Animator>();
					if(anim)
					{
						anim.Play("bonus_stone_loop");
					}
				}
			}
		}

		void ResetStone()
		{
			m_LocatorList.ForEach(obj => obj.SetActive(false));
		}

        /// <summary>
        /// 次の石ロケーターを取得
        /// </summary>
        public Transform GetNextStoneLocator()
        {
			// Valid only while StoneNum is below the locator count.
			return m_LocatorList[StoneNum].transform;
        }
	}
}
