/*
 * Builds the battle screen's card detail panel, its turn timer and special-effect icons, the card
 * draw effect, and the cemetery views. A caller such as a cemetery card tap calls
 * CardDetailController.Open, which sets itself up on first use, fills every field from the card's
 * static data, then plays the In animation and opens the timer. Close plays the Out animation, and
 * Update hides the panel once that animation ends and returns it to Wait. CemeteryController keeps
 * one CemeteryInfo, pushes it to its window and reports the count through onNumChange to the count
 * viewers. CemeteryViewController lets the local player drop a dragged hand card on the cemetery
 * during their own turn.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Alralin;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using General;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Events.Custom;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Battle.Server;
namespace Battle
{
	/// <summary>
	/// Runs a three-state cycle: Wait (hidden), In (shown), Out (closing animation). Child lookups
	/// happen lazily in Init on the first Open, so Close and Hide must tolerate an uninitialised
	/// panel.
	/// </summary>
	public class CardDetailController : MonoBehaviour
	{
		/// <summary>
		/// While the lock is true, Close returns early and the panel stays in the In state.
		/// </summary>
		public void SetIsCloseLock(bool value)
		{
			m_IsCloseLock = value;
		}
		/// <summary>
		/// Polls only in the Out state; once the layer-0 Out animation has finished, the panel
		/// hides and returns to Wait, so the next Open replays the In animation.
		/// </summary>
		private void Update()
		{
			if (m_State == CardDetailController.State.Out && this.m_Anim.IsAnimationEnd(0))
			{
				this.Hide();
				this.m_State = CardDetailController.State.Wait;
			}
		}
		/// <summary>
		/// Resolves each widget once by its fixed path under this transform, so the paths in the
		/// static fields must match the prefab hierarchy.
		/// </summary>
		private void Init()
		{
			this.m_IsInit = true;
			string objPathActis = CardDetailController.ObjPath_Actis;
			this.m_Actis = base.transform.FindChild(objPathActis).SafeGetComponent<CardDetailActis>();
			string objPathIllust = CardDetailController.ObjPath_Illust;
			this.m_CardImage = base.transform.FindChild(objPathIllust).GetComponent<BattleCardImage>();
			string objPathCardName = CardDetailController.ObjPath_CardName;
			this.m_CardName = base.transform.FindChild(objPathCardName).GetComponent<Text>();
			string objPathCPElement = CardDetailController.ObjPath_CPElement;
			this.m_CpElement = base.transform.FindChild(objPathCPElement).GetComponent<Image>();
			string objPathCPNum = CardDetailController.ObjPath_CPNum;
			this.m_CpNum = base.transform.FindChild(objPathCPNum).GetComponent<SimpleNumberViewer>();
			string objPathCategory = CardDetailController.ObjPath_Category;
			this.m_Category = base.transform.FindChild(objPathCategory).GetComponent<Image>();
			string objPathDOB = CardDetailController.ObjPath_DOB;
			this.m_DOB = base.transform.FindChild(objPathDOB).GetComponent<Text>();
			string objPathDOBbase = CardDetailController.ObjPath_DOBbase;
			this.m_DOBBase = base.transform.FindChild(objPathDOBbase).gameObject;
			string objPathRarity = CardDetailController.ObjPath_Rarity;
			this.m_Rarity = base.transform.FindChild(objPathRarity).GetComponent<Image>();
			string objPathFamily = CardDetailController.ObjPath_Family;
			this.m_Family = base.transform.FindChild(objPathFamily).GetComponent<Image>();
			string objPathVer = CardDetailController.ObjPath_Ver;
			this.m_Version = base.transform.FindChild(objPathVer).GetComponent<Image>();
			string objPathScroll = CardDetailController.ObjPath_Scroll;
			this.m_Scroll = base.transform.FindChild(objPathScroll).GetComponent<NestedScrollRect>();
			string objPathDescription = CardDetailController.ObjPath_Description;
			this.m_Description = base.transform.FindChild(objPathDescription).GetComponent<Text>();
			string objPathSpEffectList = CardDetailController.ObjPath_SpEffectList;
			this.m_SpEffectRoot = base.transform.FindChild(objPathSpEffectList).gameObject;
			string objPathSpEffectBaseIcon = CardDetailController.ObjPath_SpEffectBaseIcon;
			this.m_SpEffectIconBase = base.transform.FindChild(objPathSpEffectBaseIcon).gameObject;
			// Three BP slots, one per entry of ObjPath_Bp; m_Bp and m_BpDigits are filled in step,
			// so index i refers to the same slot in both lists.
			for (int i = 0; i < 3; i++)
			{
				string path = CardDetailController.ObjPath_Bp[i];
				RectTransform component = base.transform.FindChild(path).GetComponent<RectTransform>();
				this.m_Bp.Add(component);
				this.m_BpDigits.Add(component.FindChild("Digit").GetComponent<SimpleNumberViewer>());
			}
			this.m_Anim = base.GetComponent<Animator>();
			// The timer is a separate object taken from the BattleObjects registry, not a child of
			// this panel.
			this.m_Timer = BattleObjects.Get<CardDetailTimerController>(EObject.CardDetailTimer);
			this.m_State = CardDetailController.State.Wait;
		}
		/// <summary>
		/// Returns without doing anything while the operation lock or the function lock forbids the
		/// detail view. Every call refreshes all fields, but the animation and timer restart only
		/// when the panel is not already In, so opening card B over card A just swaps the contents.
		/// Opening during Out sets the state back to In, which keeps Update from hiding the panel.
		/// </summary>
		public void Open(CardInfo cardInfo, int lv, UnitInfo unitInfo = null)
		{
			if (OperationControllerBase.Instance.IsCardDetailLock())
			{
				return;
			}
			if (!FunctionLockController.Instance.CardDetail)
			{
				return;
			}
			if (!this.m_IsInit)
			{
				this.Init();
			}
			SEManager<CommonSEManager.CueId>.Instance.Play(CommonSEManager.CueId.kDialogOpen, null);
			base.gameObject.SetActive(true);
			// The illustration uses the full CardInfo; every other field reads the static ICard
			// data.
			ICard baseCardInfo = cardInfo.BaseCardInfo;
			this.SetIllust(cardInfo);
			this.SetName(baseCardInfo);
			this.SetCp(baseCardInfo);
			this.SetCategory(baseCardInfo);
			this.SetDOB(baseCardInfo);
			this.SetRarity(baseCardInfo);
			this.SetFamiliy(baseCardInfo);
			this.SetVersion(baseCardInfo);
			this.SetDescription(baseCardInfo);
			this.SetBp(baseCardInfo, lv);
			this.SetSpEffect(baseCardInfo, unitInfo);
			if (this.m_State != CardDetailController.State.In)
			{
				this.m_State = CardDetailController.State.In;
				this.m_Anim.Play(CardDetailController.AnimHash_In);
				this.m_Timer.Open();
			}
		}
		/// <summary>
		/// Ignored before Init, when the panel is not In (already closing or hidden), or while the
		/// close lock is set.
		/// </summary>
		public void Close()
		{
			if (!this.m_IsInit)
			{
				return;
			}
			if (this.m_State != CardDetailController.State.In)
			{
				return;
			}
			if (this.m_IsCloseLock)
			{
				return;
			}
			this.m_State = CardDetailController.State.Out;
			this.m_Anim.Play(CardDetailController.AnimHash_Out);
			this.m_Timer.Close();
		}
		/// <summary>
		/// Deactivates the panel together with the Actis window and the timer; Update calls it when
		/// the Out animation ends.
		/// </summary>
		public void Hide()
		{
			base.gameObject.SetActive(false);
			this.m_Actis.Hide();
			this.m_Timer.Hide();
		}
		public bool IsOpen()
		{
			return this.m_State == CardDetailController.State.In;
		}
		private void SetIllust(CardInfo info)
		{
			this.m_CardImage.Initialize(info);
		}
		private void SetName(ICard info)
		{
			this.m_CardName.text = info.Name;
		}
		/// <summary>
		/// Trigger cards show no CP, so both the element icon and the number are hidden; other
		/// categories show the colour icon and the cost.
		/// </summary>
		private void SetCp(ICard info)
		{
			if (info.Category == CardCategory.Trigger)
			{
				this.m_CpElement.gameObject.SetActive(false);
				this.m_CpNum.gameObject.SetActive(false);
			}
			else
			{
				this.m_CpElement.gameObject.SetActive(true);
				this.m_CpNum.gameObject.SetActive(true);
				this.m_CpElement.sprite = AtlasSpritesManager.Instance.GetDetailElement(info.Color);
				this.m_CpNum.OnValueChange(info.Cost);
			}
		}
		private void SetCategory(ICard info)
		{
			this.m_Category.sprite = AtlasSpritesManager.Instance.GetDetailCategory(info.Category);
		}
		/// <summary>
		/// Joker cards hide both the DOB text and its base; other cards show GetCardOp for the card
		/// id as text.
		/// </summary>
		private void SetDOB(ICard info)
		{
			this.m_DOB.gameObject.SetActive(info.Category != CardCategory.Joker);
			this.m_DOBBase.gameObject.SetActive(info.Category != CardCategory.Joker);
			if (info.Category != CardCategory.Joker)
			{
				this.m_DOB.text = GeneralSystemDataManager.Instance.GetCardOp(info.CardId).ToString();
			}
		}
		private void SetRarity(ICard info)
		{
			if (info.Category != CardCategory.Joker)
			{
				this.m_Rarity.gameObject.SetActive(true);
				this.m_Rarity.sprite = AtlasSpritesManager.Instance.GetDetailRarity(info.Rarity);
			}
			else
			{
				this.m_Rarity.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// Only Monster and EvoMonster cards show a family icon, taken from the card's Race.
		/// </summary>
		private void SetFamiliy(ICard info)
		{
			if (info.Category == CardCategory.Monster || info.Category == CardCategory.EvoMonster)
			{
				this.m_Family.gameObject.SetActive(true);
				this.m_Family.sprite = AtlasSpritesManager.Instance.GetDetailFamily(info.Race);
			}
			else
			{
				this.m_Family.gameObject.SetActive(false);
			}
		}
		private void SetVersion(ICard info)
		{
			if (info.Category != CardCategory.Joker)
			{
				this.m_Version.gameObject.SetActive(true);
				this.m_Version.sprite = AtlasSpritesManager.Instance.GetDetailVersion((int)info.DischargeVer);
			}
			else
			{
				this.m_Version.gameObject.SetActive(false);
			}
		}
		private void SetDescription(ICard info)
		{
			// Resets the description scroll to the top so a newly opened card does not keep the
			// previous scroll offset.
			this.m_Scroll.content.anchoredPosition = Vector2.zero;
			this.m_Description.text = info.Text;
		}
		/// <summary>
		/// lv is 1-based: the current-level marker appears on slot lv - 1, so lv = 2 marks the
		/// middle slot, and an lv outside 1 to 3 marks none. Reads BattlePoint[0] to [2], so
		/// non-hidden cards need three values.
		/// </summary>
		private void SetBp(ICard info, int lv)
		{
			if (info.Category == CardCategory.Monster || info.Category == CardCategory.EvoMonster)
			{
				for (int i = 0; i < 3; i++)
				{
					this.m_Bp[i].gameObject.SetActive(true);
					this.m_BpDigits[i].OnValueChange(info.BattlePoint[i]);
					this.m_Bp[i].transform.FindChild(CardDetailController.ObjPath_BpCurrent).gameObject.SetActive(lv - 1 == i);
				}
			}
			else
			{
				for (int j = 0; j < 3; j++)
				{
					this.m_Bp[j].gameObject.SetActive(false);
				}
			}
		}
		/// <summary>
		/// Without unit info the whole icon row is hidden. Otherwise labels are de-duplicated in
		/// first-seen order, reduced to buff and debuff labels, and Dummy is appended for a field
		/// ability. Example: effects A, B, A, C where C is neither buff nor debuff become A, B, and
		/// with a field ability A, B, Dummy.
		/// </summary>
		private void SetSpEffect(ICard info, UnitInfo unitInfo)
		{
			if (unitInfo == null)
			{
				this.m_SpEffectRoot.SetActive(false);
				return;
			}
			this.m_SpEffectRoot.SetActive(true);
			List<ServerUnitLabelDefine.SpEffectLabel> item = new List<ServerUnitLabelDefine.SpEffectLabel>();
			for (int i = 0; i < unitInfo.SpEffects.Count; i++)
			{
				bool flag = false;
				foreach (ServerUnitLabelDefine.SpEffectLabel spEffectLabel in item)
				{
					if (spEffectLabel == unitInfo.SpEffects[i].Label)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					item.Add(unitInfo.SpEffects[i].Label);
				}
			}
			// Filtering runs after de-duplication, and Dummy is added after this, so the filter
			// never removes it.
			item.RemoveAll((ServerUnitLabelDefine.SpEffectLabel label) => !ServerUnitLabelDefine.BufEffects.Contains(label) && !ServerUnitLabelDefine.DeBufEffects.Contains(label));
			if (unitInfo.IsHaveFieldAbility())
			{
				item.Add(ServerUnitLabelDefine.SpEffectLabel.Dummy);
			}
			int num = 0;
			// num is declared outside the loop so that after the loop it equals item.Count and
			// marks the first unused pooled icon.
			for (num = 0; num < item.Count; num++)
			{
				CardDetailSpIcon cardDetailSpIcon = null;
				if (num >= this.m_SpEffectIcons.Count)
				{
					// The pool only grows: a new icon is created from the template under the root
					// and wired to open and close the Actis window for its label.
					cardDetailSpIcon = this.m_SpEffectRoot.CreateAddChild(this.m_SpEffectIconBase, false).GetComponent<CardDetailSpIcon>();
					cardDetailSpIcon.Init(new UnityAction<ServerUnitLabelDefine.SpEffectLabel, RectTransform>(this.m_Actis.Open), new UnityAction(this.m_Actis.Close));
					this.m_SpEffectIcons.Add(cardDetailSpIcon);
				}
				else
				{
					cardDetailSpIcon = this.m_SpEffectIcons[num];
				}
				cardDetailSpIcon.SetActive(true);
				cardDetailSpIcon.Setup(item[num]);
			}
			// Pooled icons beyond this card's label count are hidden rather than destroyed, so
			// later opens can reuse them.
			if (num < this.m_SpEffectIcons.Count)
			{
				for (int j = num; j < this.m_SpEffectIcons.Count; j++)
				{
					this.m_SpEffectIcons[j].SetActive(false);
				}
			}
		}
		/// <summary>
		/// Icon pool kept across opens; it is indexed in the same order as the displayed labels.
		/// </summary>
		private List<CardDetailSpIcon> m_SpEffectIcons = new List<CardDetailSpIcon>();
		private List<RectTransform> m_Bp = new List<RectTransform>();
		private List<SimpleNumberViewer> m_BpDigits = new List<SimpleNumberViewer>();
		private static readonly string ObjPath_Actis = "ActisWindow_Long";
		private CardDetailActis m_Actis;
		private static readonly string ObjPath_Illust = "Card_Illust";
		private BattleCardImage m_CardImage;
		private static readonly string ObjPath_CardName = "Text_CardName";
		private Text m_CardName;
		private static readonly string ObjPath_CPElement = "Card_CP_Icon";
		private Image m_CpElement;
		private static readonly string ObjPath_CPNum = "Digit_Card_CP";
		private SimpleNumberViewer m_CpNum;
		private static readonly string ObjPath_Category = "Card_Category";
		private Image m_Category;
		private static readonly string ObjPath_DOB = "Text_DOB";
		private static readonly string ObjPath_DOBbase = "CardDetail_Base/DOB_Base";
		private Text m_DOB;
		private GameObject m_DOBBase;
		private static readonly string ObjPath_Rarity = "Card_Rarity";
		private Image m_Rarity;
		private static readonly string ObjPath_Family = "Card_Family";
		private Image m_Family;
		private static readonly string ObjPath_Ver = "Card_Ver";
		private Image m_Version;
		private static readonly string ObjPath_Scroll = "Scrl_Description";
		private NestedScrollRect m_Scroll;
		private static readonly string ObjPath_Description = "Scrl_Description/Content/Txt";
		private Text m_Description;
		private static readonly string ObjPath_SpEffectList = "Scrl_BattleIcon/Content";
		private GameObject m_SpEffectRoot;
		private static readonly string ObjPath_SpEffectBaseIcon = "Scrl_BattleIcon/Content/BattleIconBase";
		private GameObject m_SpEffectIconBase;
		private static readonly string[] ObjPath_Bp = new string[]
		{
			"Card_BPLevel_1",
			"Card_BPLevel_2",
			"Card_BPLevel_3"
		};
		private static readonly string ObjPath_BpCurrent = "BPLevel_Base_Current";
		private CardDetailTimerController m_Timer;
		/// <summary>
		/// Holds the enum default Wait until Init sets it explicitly.
		/// </summary>
		private CardDetailController.State m_State;
		private Animator m_Anim;
		private static readonly int AnimHash_In = Animator.StringToHash("CardDetail_Battle_In");
		private static readonly int AnimHash_Out = Animator.StringToHash("CardDetail_Battle_Out");
		private bool m_IsCloseLock;
		private bool m_IsInit;
		private enum State
		{
			Wait,
			In,
			Out
		}
	}
	/// <summary>
	/// The icon reports a press through the tap callback with its label and rect, then watches for
	/// the release itself, because it handles only pointer-down events. Init must run before Setup,
	/// since Setup uses the image and cursor found in Init.
	/// </summary>
	public class CardDetailSpIcon : MonoBehaviour, IPointerDownHandler, IEventSystemHandler
	{
		public void Init(UnityAction<ServerUnitLabelDefine.SpEffectLabel, RectTransform> tapCallBack, UnityAction releaseCallBack)
		{
			this.onTaped = tapCallBack;
			this.onReleased = releaseCallBack;
			this.m_Image = base.transform.SafeGetComponent<Image>();
			this.m_Rect = base.transform.SafeGetComponent<RectTransform>();
			string objPathCursor = CardDetailSpIcon.ObjPath_Cursor;
			this.m_SelectCursor = base.transform.FindChild(objPathCursor).gameObject;
		}
		public void Setup(ServerUnitLabelDefine.SpEffectLabel label)
		{
			this.m_Label = label;
			this.m_Image.sprite = AtlasSpritesManager.Instance.GetDetailSpEffect(label);
			this.m_SelectCursor.SetActive(false);
		}
		/// <summary>
		/// The release is found by polling the left mouse button, so it fires wherever the pointer
		/// is let go, not only over this icon.
		/// </summary>
		private void Update()
		{
			if (this.m_IsOnPress && Input.GetMouseButtonUp(0))
			{
				this.OnRelease();
			}
		}
		public void SetActive(bool isActive)
		{
			base.gameObject.SetActive(isActive);
		}
		/// <summary>
		/// Shows the selection cursor and marks the press, so Update can report the matching
		/// release.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			if (this.onTaped != null)
			{
				this.onTaped(this.m_Label, this.m_Rect);
			}
			this.m_SelectCursor.SetActive(true);
			this.m_IsOnPress = true;
		}
		public void OnRelease()
		{
			if (this.onReleased != null)
			{
				this.onReleased();
			}
			this.m_SelectCursor.SetActive(false);
			this.m_IsOnPress = false;
		}
		private UnityAction<ServerUnitLabelDefine.SpEffectLabel, RectTransform> onTaped;
		private UnityAction onReleased;
		private ServerUnitLabelDefine.SpEffectLabel m_Label;
		private Image m_Image;
		private RectTransform m_Rect;
		private static readonly string ObjPath_Cursor = "Cursor_BattleIcon";
		private GameObject m_SelectCursor;
		private bool m_IsOnPress;
	}
	/// <summary>
	/// Shows the round, the side whose turn it is and the remaining turn time while the card detail
	/// panel is open; CardDetailController drives Open, Close and Hide.
	/// </summary>
	public class CardDetailTimerController : MonoBehaviour
	{
		private void Init()
		{
			this.m_IsInit = true;
			string objPathRound = CardDetailTimerController.ObjPath_Round;
			this.m_RoundUI = base.transform.FindChild(objPathRound).GetComponent<RoundUI>();
			string objPathTimer = CardDetailTimerController.ObjPath_Timer;
			this.m_Timer = base.transform.FindChild(objPathTimer).GetComponent<SimpleNumberViewer>();
			string objPathBase = CardDetailTimerController.ObjPath_Base;
			this.m_BaseSprite = base.transform.FindChild(objPathBase).GetComponent<Image>();
			this.m_BaseAnim = base.GetComponent<Animator>();
			string objPathTimerLimit = CardDetailTimerController.ObjPath_TimerLimit;
			this.m_TimerAnim = base.transform.FindChild(objPathTimerLimit).GetComponent<Animator>();
		}
		/// <summary>
		/// Updates the centisecond display every frame while active. The hurry-up animation starts
		/// only when the previous frame read at least HurryUpTime seconds and this frame reads
		/// less, so it plays once per crossing rather than every frame.
		/// </summary>
		private void Update()
		{
			if (base.gameObject.activeSelf)
			{
				int remainingSecond = UITurnEndChecker.Instance.RemainingSecond;
				if (this.m_PrevTime >= UITurnEndChecker.HurryUpTime && remainingSecond < UITurnEndChecker.HurryUpTime)
				{
					this.m_TimerAnim.Play(CardDetailTimerController.AnimHash_Timer_HurryUp);
				}
				this.m_Timer.OnValueChange(UITurnEndChecker.Instance.RemainingCentiSecond);
				this.m_PrevTime = remainingSecond;
			}
		}
		/// <summary>
		/// Chooses between the hurry-up and idle animations at open, because Update only reacts to
		/// a crossing and would miss a time that is already below the threshold.
		/// </summary>
		public void Open()
		{
			if (!this.m_IsInit)
			{
				this.Init();
			}
			base.gameObject.SetActive(true);
			this.m_RoundUI.SetRound(BattleContext.Instance.Progress.Round);
			this.SetBaseColor(BattleContext.Instance.Progress.Turn);
			this.m_BaseAnim.Play(CardDetailTimerController.AnimHash_Base_In);
			this.m_Timer.OnValueChange(UITurnEndChecker.Instance.RemainingCentiSecond);
			this.m_PrevTime = UITurnEndChecker.Instance.RemainingSecond;
			if (this.m_PrevTime < UITurnEndChecker.HurryUpTime)
			{
				this.m_TimerAnim.Play(CardDetailTimerController.AnimHash_Timer_HurryUp);
			}
			else
			{
				this.m_TimerAnim.Play(CardDetailTimerController.AnimHash_Timer_Idle);
			}
		}
		/// <summary>
		/// Only plays the Out animation; the object stays active until Hide is called.
		/// </summary>
		public void Close()
		{
			if (!this.m_IsInit)
			{
				return;
			}
			this.m_BaseAnim.Play(CardDetailTimerController.AnimHash_Base_Out);
		}
		public void Hide()
		{
			base.gameObject.SetActive(false);
		}
		/// <summary>
		/// The turn value indexes TurnSpriteName, which has two entries, so only turn values 0 and
		/// 1 map to a sprite.
		/// </summary>
		public void SetBaseColor(Turn turn)
		{
			this.m_BaseSprite.sprite = AtlasSpritesManager.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, CardDetailTimerController.TurnSpriteName[(int)turn]);
		}
		private RoundUI m_RoundUI;
		private static readonly string ObjPath_Round = "Round_Count";
		private SimpleNumberViewer m_Timer;
		private static readonly string ObjPath_Timer = "Timer";
		private Image m_BaseSprite;
		private static readonly string ObjPath_Base = "Base";
		private Animator m_BaseAnim;
		private Animator m_TimerAnim;
		private static readonly string ObjPath_TimerLimit = "TimerLimit";
		private bool m_IsInit;
		private static readonly int AnimHash_Base_In = Animator.StringToHash("CardDetail_Timer_In");
		private static readonly int AnimHash_Base_Out = Animator.StringToHash("CardDetail_Timer_Out");
		private static readonly int AnimHash_Timer_Idle = Animator.StringToHash("CardDetail_TimerLimit");
		private static readonly int AnimHash_Timer_HurryUp = Animator.StringToHash("CardDetail_TimerLimit_HurryUp");
		/// <summary>
		/// Remaining whole seconds seen on the previous frame, used to detect the hurry-up
		/// crossing.
		/// </summary>
		private int m_PrevTime;
		private static readonly string[] TurnSpriteName = new string[]
		{
			"timer_cardditale_first",
			"timer_cardditale_second"
		};
	}
	/// <summary>
	/// Plays the draw animation. When the layer-0 animation ends, or the object is disabled while
	/// still running, it deactivates itself and calls onEnd once.
	/// </summary>
	internal class CardDrawEffectController : MonoBehaviour
	{
		/// <summary>
		/// Starting active means the first Update already watches the animation for its end.
		/// </summary>
		private void Awake()
		{
			this.m_Anim = base.GetComponent<Animator>();
			this.m_IsActive = true;
		}
		private void Update()
		{
			// m_IsActive is cleared before SetActive(false). The OnDisable triggered by that call
			// then sees the flag false and does not call onEnd a second time.
			if (this.m_IsActive)
			{
				if (this.m_Anim.IsAnimationEnd(0))
				{
					this.m_IsActive = false;
					base.gameObject.SetActive(false);
					if (this.onEnd != null)
					{
						this.onEnd();
					}
				}
			}
		}
		/// <summary>
		/// Stores the hand card and both callbacks before activating, because activation restarts
		/// the Animator, which drives the end check.
		/// </summary>
		public void Activate(HandCardController hand, UnityAction cardView, UnityAction end)
		{
			this.m_Hand = hand;
			this.onOver = cardView;
			this.onEnd = end;
			this.m_IsActive = true;
			base.gameObject.SetActive(true);
		}
		public bool IsEnd()
		{
			return !this.m_IsActive;
		}
		/// <summary>
		/// Calls the card-view callback and shows the hand card again, but only if the hand card
		/// still reports itself as an active object.
		/// </summary>
		public void OnOver()
		{
			if (this.onOver != null)
			{
				this.onOver();
			}
			if (this.m_Hand != null && this.m_Hand.IsActiveObject)
			{
				this.m_Hand.SetActive(true);
			}
		}
		/// <summary>
		/// Covers deactivation by other code mid-animation, so waiting callers still receive onEnd.
		/// </summary>
		private void OnDisable()
		{
			if (this.m_IsActive)
			{
				this.m_IsActive = false;
				base.gameObject.SetActive(false);
				if (this.onEnd != null)
				{
					this.onEnd();
				}
			}
		}
		public UnityAction onOver;
		public UnityAction onEnd;
		private Animator m_Anim;
		private HandCardController m_Hand;
		private bool m_IsActive;
	}
	/// <summary>
	/// Displays one cemetery card and its exclusion effect. A tap opens the detail panel at level 1
	/// with no unit info, so the special-effect row stays hidden.
	/// </summary>
	public class CemeteryCardController : MonoBehaviour
	{
		private void Init()
		{
			this.m_CardImage = base.GetComponent<BattleCardImage>();
			this.m_TapDetector = base.GetComponent<TapDetectorRaycast>();
			this.m_TapDetector.onTaped.AddListener(new UnityAction(this.OnTap));
			string objPathEffect = CemeteryCardController.ObjPath_Effect;
			this.m_EffectDeleted = base.transform.FindChild(objPathEffect).gameObject;
			this.m_IsInit = true;
		}
		public void Initialize(CardInfo cardInfo)
		{
			if (!this.m_IsInit)
			{
				this.Init();
			}
			this.m_CardInfo = cardInfo;
			this.m_CardImage.Initialize(this.m_CardInfo);
			// The deleted effect is shown only for cards flagged IsExclusion.
			this.m_EffectDeleted.gameObject.SetActive(cardInfo.IsExclusion);
		}
		private void OnTap()
		{
			BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(this.m_CardInfo, 1, null);
		}
		private CardInfo m_CardInfo;
		private BattleCardImage m_CardImage;
		private static readonly string ObjPath_Effect = "effect_CardDeleted";
		private GameObject m_EffectDeleted;
		private TapDetectorRaycast m_TapDetector;
		private bool m_IsInit;
	}
	/// <summary>
	/// Owns one player's cemetery data and the two cemetery windows: the one for this player and
	/// the one for the other side.
	/// </summary>
	public class CemeteryController : MonoBehaviour
	{
		public CemeteryController()
		{
			this.m_CemeteryInfo = new CemeteryInfo();
		}
		/// <summary>
		/// Picks the Self or Opponent window under the shared cemetery window root, based on the
		/// parent PlayerController, and treats the other one as the opposing window. The own window
		/// is activated here so that Start can operate on it.
		/// </summary>
		private void Awake()
		{
			PlayerController componentInParent = base.GetComponentInParent<PlayerController>();
			string arg = (!componentInParent.IsSelf) ? "Opponent" : "Self";
			this.selfWindowController = BattleObjects.Get<RectTransform>(EObject.CemeteryWindow).FindChild(string.Format(CemeteryController.WindowPath, arg)).GetComponent<CemeteryWindowController>();
			this.selfWindowController.gameObject.SetActive(true);
			arg = ((!componentInParent.IsSelf) ? "Self" : "Opponent");
			this.opponentWindowController = BattleObjects.Get<RectTransform>(EObject.CemeteryWindow).FindChild(string.Format(CemeteryController.WindowPath, arg)).GetComponent<CemeteryWindowController>();
		}
		/// <summary>
		/// Wires both count viewers before invoking with 0, so both show zero from the start.
		/// </summary>
		private void Start()
		{
			this.selfWindowController.HideWindow(false);
			this.onNumChange.AddListener(new UnityAction<int>(this.countViewer.OnCountChanged));
			this.onNumChange.AddListener(new UnityAction<int>(this.countViewerWindow.OnCountChanged));
			this.onNumChange.Invoke(0);
		}
		/// <summary>
		/// Converts the server data into the stored info, then reuses the other overload with no
		/// argument so the converted data is not overwritten by a copy.
		/// </summary>
		public void ParameterUpdate(ServerCemeteryInfo info)
		{
			this.m_CemeteryInfo.Convert(info);
			// The cast picks the CemeteryInfo overload; a bare null would match both overloads.
			this.ParameterUpdate((Battle.CemeteryInfo)null);
		}
		public void ParameterUpdate(Battle.CemeteryInfo info = null)
		{
			if (info != null)
			{
				this.m_CemeteryInfo.Copy(info);
			}
			this.selfWindowController.ParameterUpdate(this.m_CemeteryInfo);
			// Listeners receive CemeteryOnlyCount rather than the size of the whole info.
			this.onNumChange.Invoke(this.m_CemeteryInfo.CemeteryOnlyCount());
		}
		public void AddEvent(UnityAction<int> func)
		{
			this.onNumChange.AddListener(func);
		}
		/// <summary>
		/// Hides the own window if it is showing; otherwise shows it using the same path as
		/// ShowCemetoryWindow.
		/// </summary>
		public void ToggleCemetoryWindowActive()
		{
			if (this.selfWindowController.IsShow)
			{
				this.selfWindowController.HideWindow(true);
				return;
			}
			this.ShowCemetoryWindow();
		}
		/// <summary>
		/// Only one cemetery window is shown at a time: the opposing one is hidden, and the self
		/// hand window is switched from large to normal.
		/// </summary>
		public void ShowCemetoryWindow()
		{
			this.selfWindowController.ShowWindow();
			this.opponentWindowController.HideWindow(false);
			SelfHandWindowSwitchController selfHandWindowSwitchController = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
			selfHandWindowSwitchController.LargeToNormal();
		}
		public void HideCemetoryWindow()
		{
			this.selfWindowController.HideWindow(true);
		}
		[SerializeField]
		private CemeteryCountVewController countViewer;
		[SerializeField]
		private CemeteryCountVewController countViewerWindow;
		private CemeteryWindowController selfWindowController;
		private CemeteryWindowController opponentWindowController;
		private static readonly string WindowPath = "{0}/CemeteryWindow";
		private Battle.CemeteryInfo m_CemeteryInfo;
		[HideInInspector]
		public UnityEventInt onNumChange = new UnityEventInt();
	}
	/// <summary>
	/// Passes cemetery count changes to the SimpleNumberViewer found in its children during Awake.
	/// </summary>
	public class CemeteryCountVewController : MonoBehaviour
	{
		private void Awake()
		{
			this.numberViewer = base.GetComponentInChildren<SimpleNumberViewer>();
		}
		private void SetCemeteryCardCount(int value)
		{
			this.numberViewer.OnValueChange(value);
		}
		public void OnCountChanged(int value)
		{
			this.SetCemeteryCardCount(value);
		}
		private SimpleNumberViewer numberViewer;
	}
	/// <summary>
	/// Drop target on the cemetery. It accepts only for the local side, only during the local
	/// player's turn, and only a HandCardController that is currently being dragged.
	/// </summary>
	public class CemeteryViewController : MonoBehaviour, IDropHandler, IEventSystemHandler
	{
		public void OnDrop(PointerEventData eventdata)
		{
			if (!this.isSelf)
			{
				return;
			}
			if (!BattleContext.Instance.IsSelfTurn())
			{
				return;
			}
			HandCardController component = eventdata.pointerDrag.GetComponent<HandCardController>();
			if (component == null || !component.IsDragObject)
			{
				return;
			}
			// Ends the hand card's drag handling, asks the local player to throw that card by its
			// index, and marks the event as used.
			component.HandlerUse();
			BattleContext.Instance.PlayerSelf.ThrowHandCardToCemetery(component.CardInfo.Index);
			eventdata.Use();
		}
		[SerializeField]
		private bool isSelf = true;
	}
}
