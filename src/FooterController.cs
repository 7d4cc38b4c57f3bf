/*
 * Runs a footer of navigation buttons. Once Initialize has subscribed them, each button calls
 * FadeOut with a scene name. FadeOut either hands that name to the one-shot Action callback, or
 * fades the screen and loads the scene. Start disables the button for the active scene and keeps
 * three badges in step with tutorial missions. The switch button moves the footer between open and
 * closed positions, with isOpenning tracking the state and the switch sprite mirroring it.
 */
using General;
using Mission;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FooterController : SingletonMonoBehaviour<FooterController>
{
	/// <summary>
	/// トップボタン
	/// </summary>
	[SerializeField]
	private Button topButton;

	/// <summary>
	/// 対戦ボタン
	/// </summary>
	[SerializeField]
	private Button rankBattleButton;

	/// <summary>
	/// デッキ編集ボタン
	/// </summary>
	[SerializeField]
	private Button deckEditButton;

	/// <summary>
	/// ショップボタン
	/// </summary>
	[SerializeField]
	private Button shopButton;

	/// <summary>
	/// パック開封ボタン
	/// </summary>
	[SerializeField]
	private Button packOpenButton;

	/// <summary>
	/// パック開封ボタン等で通知するテキストのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject packOpenNotice;

	/// <summary>
	/// 戦績ボタン
	/// </summary>
	[SerializeField]
	private Button terminalButton;

	/// <summary>
	/// フッターボタンを展開するボタン
	/// </summary>
	[SerializeField]
	private Button switchButton;

	/// <summary>
	/// 展開時の切り替えボタンの画像
	/// </summary>
	[SerializeField]
	private Sprite switchButtonImageOpen;

	/// <summary>
	/// 格納時の切り替えボタンの画像
	/// </summary>
	[SerializeField]
	private Sprite switchButtonImageClose;

	/// <summary>
	/// 開閉アニメーションで使用する位置情報(Inspectorから設定)
	/// </summary>
	[SerializeField]
	private Transform openPosition;

	/// <summary>
	/// 開閉アニメーションで使用する位置情報(Inspectorから設定)
	/// </summary>
	[SerializeField]
	private Transform closePosition;

	/// <summary>
	/// シーンが展開状態かどうか
	/// </summary>
	private bool isOpenning = true;
	/// <summary>
	/// フェードアウト中かどうか
	/// </summary>
	private bool isFading;

	/// <summary>
	/// The rank battle badge shows while the BATTLE_OF_RANK tutorial mission is incomplete; the
	/// next two marks follow SAVE_DECK and OPEN_PACK in the same way.
	/// </summary>
	[SerializeField]
	private Image rankMatchExclamationMark;

	[SerializeField]
	private Image deckEditExclamationMark;

	[SerializeField]
	private Image packOpenExclamationMark;

	/// <summary>
	/// When set, FadeOut passes the target scene name here instead of fading and loading, then
	/// clears it, so it intercepts one navigation only.
	/// </summary>
	public UnityAction<string> Action { get; set; }

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		this.isFading = false;

		// 一つ前がどのシーンでも今回のシーンと同じボタンはInteractableをfalseにして触らせないようにしておく
		SwitchButton();

		// ObserveEveryValueChanged checks IsCompletedMission each frame but emits only when the
		// result changes, plus once at the start, so the badges refresh on those changes; the
		// subscription ends with this component.
		MissionManager.Instance
			.ObserveEveryValueChanged(instance => instance.IsCompletedMission())
			.Subscribe(_ =>
			{
				rankMatchExclamationMark.enabled = !MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.BATTLE_OF_RANK);
				deckEditExclamationMark.enabled = !MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.SAVE_DECK);
				packOpenExclamationMark.enabled = !MissionManager.Instance.IsCompletedTutorialMission(eTutorialMissionId.OPEN_PACK);
			}).AddTo(this);
	}

	/// <summary>
	/// クリック可能かどうか
	/// 何らかのDialogが表示されているときは、クリックできない
	/// </summary>
	/// <returns></returns>
	private bool IsEnableClick()
	{
		// A click passes only when the fade is fully clear, no scene load is running and no common
		// dialog is open; otherwise it is dropped.
		return FadeManager.Instance.IsFadeClear() && !SceneLoadManager.Instance.isLoading && !CommonDialogManager.Instance.IsOpenAnyDialog;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(bool isOpen = true)
	{
		this.isFading = false;

		this.topButton
			.OnClickAsObservable()
			.Where(__ => IsEnableClick())
			.Subscribe(_ =>
		{
			this.FadeOut("TopMenu");
		}).AddTo(this);

		this.rankBattleButton
			.OnClickAsObservable()
			.Where(__ => IsEnableClick())
			.Subscribe(_ =>
		{
			// The mode is set before the fade so DeckSelect sees RANK, and SwitchButton checks the
			// same value to decide whether to disable this button there.
			GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.RANK;
			this.FadeOut("DeckSelect");
		}).AddTo(this);

		this.deckEditButton
			.OnClickAsObservable()
			.Where(__ => IsEnableClick())
			.Subscribe(_ =>
		{
			this.FadeOut("DeckList");
		}).AddTo(this);

		this.shopButton
			.OnClickAsObservable()
			.Where(__ => IsEnableClick())
			.Subscribe(_ =>
		{
			this.FadeOut("Shop");
		}).AddTo(this);

		this.packOpenButton
			.OnClickAsObservable()
			.Where(__ => IsEnableClick())
			.Subscribe(_ =>
		{
			this.FadeOut("PackOpen");
		}).AddTo(this);

		// This button checks only the fade state, and it resets replay and ranking state so
		// Terminal opens at TOP_MAIN.
		this.terminalButton
			.OnClickAsObservable()
			.Where(__ => FadeManager.Instance.IsFadeClear())
			.Subscribe(_ =>
		{
			GameDataManager.Instance.IsRankingResultMode = false;
			GameDataManager.Instance.SelectReplay = null;
			GameDataManager.Instance.TerminalMode = GameDataManager.eTerminalMode.TOP_MAIN;
			this.FadeOut("Terminal");
		}).AddTo(this);

		this.switchButton
			.OnClickAsObservable()
			.Subscribe(_ =>
		{
			// The flag is read before it is flipped, so an open footer closes and a closed one
			// opens; the sprite changes at once while the movement takes 0.5 seconds.
			if (this.isOpenning)
			{
				FooterAnimationManager.CloseAnimation(this, this.closePosition.position.y, 0.5f);
				this.switchButton.image.sprite = this.switchButtonImageClose;
			}
			else
			{
				FooterAnimationManager.OpenAnimation(this, this.openPosition.position.y, 0.5f);
				this.switchButton.image.sprite = this.switchButtonImageOpen;
			}
			isOpenning = !isOpenning;
		}).AddTo(this);

		// 引数のisOpenを参照して格納状態で初期化するかどうかを切り替える
		this.isOpenning = isOpen;
		// The argument overrides the flag after the switch is wired. A closed start snaps shut
		// with zero duration, while an open start leaves the footer where it already is.
		if (!isOpenning)
		{
			FooterAnimationManager.CloseAnimation(this, this.closePosition.position.y, 0f);
			this.switchButton.image.sprite = this.switchButtonImageClose;
		}
	}


	/// <summary>
	/// フッター格納アニメーション再生
	/// </summary>
	public void PlayOutAnimation()
	{
		// Uses an Animator trigger rather than FooterAnimationManager, and does nothing when no
		// Animator is attached.
		Animator animator = base.gameObject.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetTrigger("out");
		}
	}

	/// <summary>
	/// 展開
	/// </summary>
	public void PlayOpenAnimation()
	{
		// Skips the animation when already open, but still forces the flag to true.
		if (!this.isOpenning)
		{
			FooterAnimationManager.OpenAnimation(this, this.openPosition.position.y, 0.5f);
			this.switchButton.image.sprite = this.switchButtonImageOpen;
		}
		isOpenning = true;
	}

	/// <summary>
	/// 格納
	/// </summary>
	public void PlayCloseAnimation()
	{
		if (this.isOpenning)
		{
			FooterAnimationManager.CloseAnimation(this, this.closePosition.position.y, 0.5f);
			this.switchButton.image.sprite = this.switchButtonImageClose;
		}
		isOpenning = false;
	}

	/// <summary>
	/// 格納状態にする
	/// </summary>
	public void SetCloseState()
	{
		// Always snaps closed with zero duration, whatever the current state.
		FooterAnimationManager.CloseAnimation(this, this.closePosition.position.y, 0f);
		this.switchButton.image.sprite = this.switchButtonImageClose;
		isOpenning = false;
	}

	/// <summary>
	/// 格納ボタンの表示/非表示を切り変える
	/// </summary>
	public void SwitchButtonEnable()
	{
		// Toggles on each call, so two calls restore the original state.
		this.switchButton.interactable = !this.switchButton.interactable;
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	/// <param name="sceneName">fade後に遷移するシーンの名称</param>
	private void FadeOut(string sceneName)
	{
		// Once one navigation starts, later ones are ignored; only Start and Initialize clear the
		// flag.
		if (this.isFading)
		{
			return;
		}
		this.isFading = true;

		if (this.Action != null)
		{
			this.Action(sceneName);
			this.Action = null;
			return;
		}

		FadeManager.Instance.SetColor(new Color(255f, 255f, 255f, 0f));
		// The scene load begins only in the completion callback, after the 0.2 second fade.
		FadeManager.Instance.FadeOut(0.2f, delegate ()
		{
			// 引数で設定されたシーン名のシーンに切り替える
			AssetLoader.Instance.LoadScene(sceneName, false).Subscribe().AddTo(this);
		});
	}

	/// <summary>
	/// ボタンのinteractableを切り変える
	/// </summary>
	private void SwitchButton()
	{
		// Disables only the button matching the active scene; DeckSelect disables the rank button
		// only in RANK mode, and any other scene leaves all buttons interactable.
		switch (SceneManager.GetActiveScene().name)
		{
			case "TopMenu":
				this.topButton.interactable = false;
				break;

			case "DeckSelect":
				if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.RANK)
				{
					this.rankBattleButton.interactable = false;
				}
				break;

			case "Shop":
				this.shopButton.interactable = false;
				break;

			case "DeckList":
				this.deckEditButton.interactable = false;
				break;

			case "PackOpen":
				this.packOpenButton.interactable = false;
				break;

			case "Terminal":
				this.terminalButton.interactable = false;
				break;

			default:
				break;
		}
	}
}
