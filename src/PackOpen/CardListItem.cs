/*
 * Drives one card cell of the pack-opening screen. Initialize fills in the name, rarity badge,
 * stone slots and NEW mark, then starts LoadCardImage, which loads the card art plus a gold frame,
 * foil or rarity effect and sets IsFinished once all three pieces report done. The PlayOpenEffect
 * methods run the card's animator and set IsFinished again when the animation ends, so callers
 * poll that one flag first for loading and then for each animation. Stones shown by the effects
 * are used up from the last active slot by MoveStone and MoveFinish, and OnClickCard sends taps to
 * the controller's card detail or bonus detail depending on IsCardList.
 */
namespace PackOpen
{
	using DG.Tweening;
	using General;
	using System.Collections;
	using UniRx;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// カードリストアイテム
	/// </summary>
	public class CardListItem : MonoBehaviour
	{
		/// <summary>
		/// カード画像
		/// </summary>
		[SerializeField, Tooltip("アイテムアイコン")]
		private Image m_ItemIcon = default;

		/// <summary>
		/// カード画像のファイル名
		/// </summary>
		private string m_FileName = string.Empty;

		/// <summary>
		/// ストーン
		/// </summary>
		[SerializeField, Tooltip("ストーン")]
		private System.Collections.Generic.List<GameObject> m_Stone = default;

		/// <summary>
		/// NEWアイコン
		/// </summary>
		[Tooltip("NEWアイコン"), SerializeField]
		private GameObject m_New = default;

		/// <summary>
		/// レアリティ
		/// </summary>
		[Tooltip("レアリティ"), SerializeField]
		private UnityEngine.UI.Image m_Rarity = default;

		/// <summary>
		/// カード名
		/// </summary>
		[Tooltip("カード名"), SerializeField]
		private UnityEngine.UI.Text m_CardName = default;

		/// <summary>
		/// 所持上限プレート
		/// </summary>
		[SerializeField, Tooltip("所持上限プレート")]
		private GameObject m_OverPlate = default;

		/// <summary>
		/// 所持上限テキスト
		/// </summary>
		[SerializeField, Tooltip("所持上限テキスト")]
		private SimpleNumberViewer m_OverNumber = default;

		/// <summary>
		/// ストーンのプレハブ
		/// </summary>
		[SerializeField, Tooltip("ストーンのプレハブ")]
		private GameObject m_StonePrefab = default;

		/// <summary>
		/// アニメーター
		/// </summary>
		[SerializeField, Tooltip("自身のアニメーター")]
		private Animator m_Animator = default;

		/// <summary>
		/// カードの親
		/// </summary>
		[SerializeField, Tooltip("カードの親")]
		private GameObject m_CardBase = default;

		/// <summary>
		/// Parent of the card's effects; Initialize scales it by 1.4 together with m_CardBase when
		/// the card is a bonus card.
		/// </summary>
		[Tooltip("エフェクトの親"), SerializeField]
		private GameObject m_EffectBase = default;

		/// <summary>
		/// Instantiated under this card by PlayOpenEffectIn in bonus mode, as the first sibling.
		/// </summary>
		[Tooltip("エフェクトデータ"), SerializeField]
		private GameObject m_EffectPrefab = default;

		[SerializeField, Tooltip("フォイルデータ")]
		private GameObject m_FoilPrefab = default;

		/// <summary>
		/// Added under the card icon by LoadCardImage when the card has no foil and its rarity is
		/// R; the VR and SR fields below work the same way for their rarities.
		/// </summary>
		[Tooltip("エフェクト：R"), SerializeField]
		private GameObject m_CardEffectR = default;

		[Tooltip("エフェクト：VR"), SerializeField]
		private GameObject m_CardEffectVR = default;

		[Tooltip("エフェクト：SR"), SerializeField]
		private GameObject m_CardEffectSR = default;

		/// <summary>
		/// インデックス
		/// </summary>
		private int m_Index;

		/// <summary>
		/// カードリストを管理しているフラグ
		/// </summary>
		public bool IsCardList { get; set; }

		/// <summary>
		/// カードデータ
		/// </summary>
		private ObtainItemData m_ItemData;

		/// <summary>
		/// カードデータ
		/// </summary>
		public ObtainItemData ItemData { get { return m_ItemData; } }

		/// <summary>
		/// 判定用のフラグ
		/// </summary>
		private bool m_IsFinished;

		/// <summary>
		/// 演出終了通知
		/// </summary>
		public bool IsFinished { get { return m_IsFinished; } }
		/// <summary>
		/// 変換演出終了通知
		/// </summary>
		private bool m_IsFinishedPlate;

		/// <summary>
		/// flag for Finish processing of PlateEffect
		/// </summary>
		public bool IsFinishedPlate { get { return m_IsFinishedPlate; } }

		/// <summary>
		/// Access control flag
		/// </summary>
		/// <value><c>true</c> if this instance is enabled touch; otherwise, <c>false</c>.</value>
		public bool IsEnabledTouch { get; set; }

		/// <summary>
		/// 解放処理用
		/// </summary>
		private System.IDisposable m_Disposable;

		/// <summary>
		/// ロード処理
		/// </summary>
		private System.IDisposable DisposableLoadCardImage { get; set; }

		/// <summary>
		/// Start is called before the first frame update.
		/// </summary>
		private void Start()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="i_itemData">Item data.</param>
		/// <param name="i_index">Index.</param>
		public IEnumerator Initialize(ObtainItemData i_itemData, int i_index, bool isBonus = false)
		{
			// Every step below reads i_itemData, so it must not be null; CardInfo may be null,
			// which skips the file name, the rarity badge and the image loads.
			m_ItemIcon.gameObject.SetActive(true);

			if(isBonus)
			{
				// Bonus cells are drawn 1.4 times larger in x and y, with z left at 1.
				m_CardBase.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f);
				m_EffectBase.transform.localScale = new Vector3(1.4f, 1.4f, 1.0f);
			}
			// 画像ロード
			if (i_itemData.CardInfo != null)
			{
				// The file name, rarity and card image are set up only when CardInfo is present.
				m_FileName = string.Format("card_{0}", i_itemData.CardInfo.CardData.TextureFileName);
			}

			// レアリティ
			if (i_itemData.CardInfo != null)
			{
				int rarity = (int)i_itemData.CardInfo.CardData.Rarity;
				m_Rarity.gameObject.SetActive(true);
				string spriteName = string.Format(PackOpenDefine.SPRITE_NAME_RARITY, rarity);
				// The sprite arrives asynchronously, and the subscription is tied to this
				// component so it ends when the component is destroyed.
				DeckEdit.DeckEditHelper.LoadSpriteAsObservable(
					PackOpenDefine.TEXTURE_ATLAS_PATH_PACKOPEN
					, spriteName
				)
				.Subscribe(
					(sprite) =>
					{
						m_Rarity.sprite = sprite;
					}
				)
				.AddTo(this)
				;
			}

			// カード名
			m_CardName.text = i_itemData.Name;

			// ストーンリセット
			m_Stone.ForEach(
				(obj) =>
				{
					// Each slot is hidden first; the effect methods show only the first StoneNum
					// slots again later.
					obj.SetActive(false);
				});

			// StoneNum must not exceed the number of entries in m_Stone, or the index below
			// throws.
			for (int i = 0; i < i_itemData.StoneNum; i++)
			{
				UnityEx.CreateAddChild(m_Stone[i], m_StonePrefab, true);
			}

			// NEW
			m_New.SetActive(i_itemData.IsNew);

			// 上限
			m_OverPlate.SetActive(false);
			m_OverNumber.OnValueChange(0);
			m_OverNumber.gameObject.SetActive(false);

			// Stored before LoadCardImage, which reads m_ItemData.
			m_ItemData = i_itemData;

			// The frame poll in LoadCardImage first runs on a later frame, so clearing
			// m_IsFinished just below happens before any load can set it to true.
			this.LoadCardImage();

			m_IsFinished = false;
			m_IsFinishedPlate = false;
			IsEnabledTouch = false;

			// Drops the reference to any earlier animation wait, so StopOpenEffect has nothing to
			// dispose until an effect starts.
			m_Disposable = null;

			m_Index = i_index;

			IsCardList = true;

			// The cell starts hidden; its owner turns it on when it should appear.
			this.gameObject.SetActive(false);

			yield break;
		}

		/// <summary>
		/// 演出
		/// </summary>
		public void PlayOpenEffectIn(UnityAction i_next, bool isBonus = false)
		{
			m_IsFinished = false;
			// Each PlayOpenEffect method sets IsFinished to false, plays one entry of
			// ANIM_NAME_CARD and sets the flag to true when the animation ends; this one uses
			// entry 0.
			m_Animator.Play(PackOpenDefine.ANIM_NAME_CARD[0]);

			if(isBonus)
			{
				GameObject obj = UnityEx.CreateAddChild(this.gameObject, m_EffectPrefab, true);
				// As the first sibling, the effect is drawn behind the card's other children.
				obj.transform.SetAsFirstSibling();
			}

			m_Disposable =
				Observable.FromCoroutine(
						() => PackOpenUtility.WaitAnimation(m_Animator,
						() =>
						{
							// The flag is set before i_next runs. PackBonusDialog passes
							// PlayOpenEffectRare here, which at once sets it back to false and
							// replaces m_Disposable, so pollers see true only after the rare
							// animation too.
							m_IsFinished = true;
							if (i_next != null)
							{
								i_next();
							}
						})).Subscribe(_ => { }).AddTo(this);
		}

		/// <summary>
		/// 演出
		/// </summary>
		public void PlayOpenEffectNormal()
		{
			m_IsFinished = false;

			m_Animator.Play(PackOpenDefine.ANIM_NAME_CARD[1]);
			// Shows each owned stone and starts its loop animation if the slot holds an Animator;
			// m_ItemData must already be set by Initialize.
			for (int i = 0; i < m_ItemData.StoneNum; i++)
			{
				m_Stone[i].SetActive(true);
				Animator stoneAnim = m_Stone[i].GetComponentInChildren<Animator>();
				if(stoneAnim)
				{
					stoneAnim.Play("bonus_stone_loop");
				}
			}
			m_Disposable =
				Observable.FromCoroutine(
						() => PackOpenUtility.WaitAnimation(m_Animator, () =>
						{
							m_IsFinished = true;
						})).Subscribe(_ => { }).AddTo(this);
		}

		/// <summary>
		/// 演出
		/// </summary>
		public void PlayOpenEffectRare()
		{
			m_IsFinished = false;
			// Plays the rare-open sound before starting animation entry 2.
			SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kRareOpen);
			m_Animator.Play(PackOpenDefine.ANIM_NAME_CARD[2]);
			for (int i = 0; i < m_ItemData.StoneNum; i++)
			{
				m_Stone[i].SetActive(true);
				Animator stoneAnim = m_Stone[i].GetComponentInChildren<Animator>();
				if(stoneAnim)
				{
					stoneAnim.Play("bonus_stone_loop");
				}
			}
			m_Disposable =
				Observable.FromCoroutine(
						() => PackOpenUtility.WaitAnimation(m_Animator, () =>
						{
							m_IsFinished = true;
						})).Subscribe(_ => { }).AddTo(this);
		}

		/// <summary>
		/// 演出終了
		/// </summary>
		public void StopOpenEffect()
		{
			m_IsFinished = false;
			if (m_Disposable != null)
			{
				// Cancels the pending animation wait so its callback can no longer set the flag or
				// call a next step.
				m_Disposable.Dispose();
				m_Disposable = null;
			}
			// Jumps animation entry 1 to normalized time 1 on layer 0, which shows its end pose at
			// once.
			m_Animator.Play(PackOpenDefine.ANIM_NAME_CARD[1], 0, 1);

			for (int i = 0; i < m_ItemData.StoneNum; i++)
			{
				m_Stone[i].SetActive(true);
				Animator stoneAnim = m_Stone[i].GetComponentInChildren<Animator>();
				if(stoneAnim)
				{
					stoneAnim.Play("bonus_stone_loop");
				}
			}

			// Unlike the play methods, this finishes at once.
			m_IsFinished = true;
		}

		/// <summary>
		/// カード画像ロード
		/// </summary>
		private void LoadCardImage()
		{
			// One flag per piece: card art, gold frame and effect; when all three are true, the
			// card counts as loaded.
			bool isCardImage = false;
			bool isGoldFrame = false;
			bool isCardEffect = false;

			if (this.DisposableLoadCardImage != null)
			{
				// Disposing the previous poll stops an earlier load from setting IsFinished for
				// data that has since been replaced.
				this.DisposableLoadCardImage.Dispose();
			}

			// Checks the three flags once per frame; Take(1) ends the poll after the first frame
			// on which all three are true.
			this.DisposableLoadCardImage = Observable.IntervalFrame(1)
				.Where((_) => (isCardImage && isGoldFrame && isCardEffect))
				.Take(1)
				.Subscribe((Unit) => {
					m_IsFinished = true;
				})
				.AddTo(this);
			if (m_ItemData.CardInfo == null)
			{
				// Without CardInfo there is nothing to load, so all three flags are set and the
				// next poll sets IsFinished.
				isCardImage = true;
				isGoldFrame = true;
				isCardEffect = true;
				return;
			}
			// card image
			DeckEdit.AsyncLoadLimitControll cardLimitController = DeckEdit.AsyncLoadLimitControll.GetOrNewComponent(
				SingletonMonoBehaviour<PackOpenController>.Instance.gameObject);
			// The request goes through a loader component on the PackOpenController object; its
			// callback sets the icon sprite and the art flag.
			cardLimitController.LoadAsyncRequest(
				m_ItemData.CardInfo.CardData,
				(sprite, id) =>
				{
					m_ItemIcon.sprite = sprite;
					isCardImage = true;
				},General.CardTextureLoader.TEXTURE_TYPE.NORMAL);

			// frame image
			if (m_ItemData.CardInfo.IsGoldEnabled)
			{				
				Observable.FromCoroutine
					(
						() => PackPrefabLoader.LoadAsyncGoldFrame(m_ItemData.CardInfo.CardData.Category, goldObj =>
						{
							// The frame flag is set as soon as the frame arrives; the effect flag
							// waits for the foil load or the rarity effect below.
							isGoldFrame = true;
							// Added before any foil or effect, so those later children are drawn
							// on top of the frame.
							UnityEx.CreateAddChild(m_ItemIcon.gameObject, goldObj, false);

							if( m_ItemData.CardInfo.IsFoil )
							{
								Observable.FromCoroutine
								(
									() => PackPrefabLoader.LoadAsyncFoil( foilObj =>
									{
										isCardEffect = true;
										UnityEx.CreateAddChild(m_ItemIcon.gameObject, foilObj, false);
									})
								).Subscribe().AddTo(this);
							}
							else
							{
								// Rarities other than SR, VR and R get no effect object, but the
								// effect flag is still set.
								if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.SR)
								{
									UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectSR, false);
								}
								else if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.VR)
								{
									UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectVR, false);
								}
								else if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.R)
								{
									UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectR, false);
								}
								isCardEffect = true;
							}
						})
					)
					.Subscribe().AddTo(this);
			}
			else
			{
				// 非ゴールドの場合ゴールド画像はないよ.

				isGoldFrame = true;
				if( m_ItemData.CardInfo.IsFoil )
				{
					Observable.FromCoroutine
					(
						() => PackPrefabLoader.LoadAsyncFoil( foilObj =>
						{
							UnityEx.CreateAddChild(m_ItemIcon.gameObject, foilObj, false);
							isCardEffect = true;
						})
					).Subscribe().AddTo(this);
				}
				else
				{
					if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.SR)
					{
						UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectSR, false);
					}
					else if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.VR)
					{
						UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectVR, false);
					}
					else if(m_ItemData.CardInfo.CardData.Rarity == Alralin.Modules.StaticData.Types.CardRarity.R)
					{
						UnityEx.CreateAddChild(m_ItemIcon.gameObject, m_CardEffectR, false);
					}
					isCardEffect = true;
				}
			}
		}

		/// <summary>
		/// 変換プラクページ表示
		/// </summary>
		public void OpenOverPlate()
		{
			// Both changes happen in one call, so IsFinishedPlate is already true when this method
			// returns.
			m_IsFinishedPlate = false;
			m_OverPlate.SetActive(true);
			m_OverNumber.gameObject.SetActive(true);
			// The plate shows the RP that this card converts into.
			m_OverNumber.OnValueChange(m_ItemData.RP);
			m_IsFinishedPlate = true;
		}

		/// <summary>
		/// プラクページを隠す
		/// </summary>
		public void CloseOverPlate()
		{
			m_OverPlate.SetActive(false);
		}

		/// <summary>
		/// 超過しているか
		/// </summary>
		public bool IsDust()
		{
			return m_ItemData.IsDust;
		}

		/// <summary>
		/// 変換RP取得
		/// </summary>
		public int GetConvertRP()
		{
			return m_ItemData.RP;
		}

		/// <summary>
		/// 所持しているストーンを返す
		/// </summary>
		/// <returns></returns>
		public GameObject GetIncludedStone()
		{
			// Returns the last active slot, or null if none is active; slots become active only
			// through the effect methods or StopOpenEffect. With StoneNum 2, slots 0 and 1 are
			// active, so the first move takes slot 1 and the next takes slot 0.
			return m_Stone.FindLast(obj => { bool check = true; return obj.activeSelf == check; });
		}

		/// <summary>
		/// ストーンを所持しているか
		/// </summary>
		/// <returns></returns>
		public bool IsIncludedStone()
		{
			GameObject stone = GetIncludedStone();
			return (stone != null) ? true : false;
		}

		/// <summary>
		/// 移動開始
		/// </summary>
		public void StartStoneBonus(Transform i_target, UnityAction i_action)
		{
			// The coroutine runs on this component, so it stops if this object is turned off
			// before the move ends.
			StartCoroutine(MoveStone(i_target, i_action));
		}

		/// <summary>
		/// ストーン移動
		/// </summary>
		private IEnumerator MoveStone(Transform i_target, UnityAction i_action)
		{
			Debug.Log("MoveStone Start !!");

			// 移動するストーンを取得
			GameObject stone = GetIncludedStone();
			// An active stone is required here; with none, stone is null and the tween call below
			// throws.
			SingletonMonoBehaviour<SEManager<PackOpenSEManager.CueId>>.Instance.Play(PackOpenSEManager.CueId.kStoneMove);
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(stone.transform.DOMove(i_target.transform.position, PackOpenDefine.STONE_MOVE_TIME));
			// Checked once per frame until the tween has run for STONE_MOVE_TIME.
			while (mySequence.IsPlaying())
			{
				yield return null;
			}

			// 移動完了
			MoveFinish();
			if (i_action != null)
			{
				i_action();
			}
			yield break;
		}

		/// <summary>
		/// ストーンの移動完了
		/// </summary>
		public void MoveFinish()
		{
			GameObject stone = GetIncludedStone();
			stone.SetActive(false);
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public void Reset()
		{

		}

#region << Button Events >>

		/// <summary>
		/// カードのタップ
		/// </summary>
		public void OnClickCard()
		{
			// Taps are ignored until a dialog turns touch on after its effects end.
			if (!IsEnabledTouch)
			{
				return;
			}

			// Initialize sets IsCardList to true; PackBonusDialog sets it to false so its cards
			// open the bonus detail at m_Index.
			if (IsCardList)
			{
				SingletonMonoBehaviour<PackOpenController>.Instance.OpenCardDetail(m_Index);
			}
			else
			{
				SingletonMonoBehaviour<PackOpenController>.Instance.OpenBonusCardDetail(m_Index);
			}
		}

#endregion
	}
}
