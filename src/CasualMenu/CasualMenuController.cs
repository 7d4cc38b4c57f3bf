/*
 * Runs the casual menu. Start starts BGM, the footer and the agent, and fades in from white. Each
 * button records a battle or tutorial mode in GameDataManager, stores the target scene in
 * m_NextScene and starts PlayOutAnimation. PlayOutAnimation plays the menu and footer out
 * animations, fades out, waits until both the animation and the fade end, then loads the stored
 * scene.
 */
using General;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace CasualMenu
{
	public class CasualMenuController : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("カジュアル戦ボタン")]
		private CasualButton m_ButtonCasual;
		[SerializeField]
		[Tooltip("CPU戦ボタン")]
		private CasualButton m_ButtonCpu;
		[SerializeField]
		[Tooltip("ストーリーボタン")]
		private CasualButton m_ButtonStory;
		[SerializeField]
		[Tooltip("チュートリアルボタン")]
		private CasualButton m_ButtonTutorial;
		[SerializeField]
		[Tooltip("イベント戦ボタン")]
		private CasualButton m_ButtonEvent;
		[SerializeField]
		[Tooltip("戻るボタン")]
		private Button m_ButtonBack;
		[SerializeField]
		[Tooltip("フッター")]
		private FooterController m_FooterController;
		[SerializeField]
		[Tooltip("エージェントコントローラー")]
		private CasualMenuAgentController m_AgentController;
		[SerializeField]
		[Tooltip("アニメーター")]
		private Animator m_Animator;

		/// <summary>
		/// Shared by every button handler and read only when PlayOutAnimation loads the scene. If
		/// two transitions are started, both load whatever value was written last.
		/// </summary>
		string m_NextScene = string.Empty;

		// Use this for initialization
		void Start()
		{
			SoundObjectManager.Instance.PlayBGM("bgm_001", true);
			//カジュアルボタン
			m_ButtonCasual.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.CASUAL;
				m_NextScene = "DeckSelect";
				StartCoroutine(PlayOutAnimation());
			}).AddTo(this);

			//CPU戦ボタン
			m_ButtonCpu.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.CPU;
				m_NextScene = "DeckSelect";
				StartCoroutine(PlayOutAnimation());
			}).AddTo(this);

			//ストーリーボタン
			m_ButtonStory.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.STORY;
				m_NextScene = "Story";
				StartCoroutine(PlayOutAnimation());
			}).AddTo(this);

			//チュートリアルボタン
			m_ButtonTutorial.OnClickAsObservable().Subscribe(_ =>
			{
				m_NextScene = "Tutorial";
				SingletonMonoBehaviour<GameDataManager>.Instance.TutorialMode = GameDataManager.eTutorialMode.CASUAL;
				StartCoroutine(PlayOutAnimation());
			}).AddTo(this);

			//イベント戦ボタン
			m_ButtonEvent.OnClickAsObservable().Subscribe(_ =>
			{
				SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.EVENT;
				// Records the mode and scene but starts no transition, and the button is made
				// non-interactable right after.
				m_NextScene = "DeckSelect";
			}).AddTo(this);
			m_ButtonEvent.interactable = false;

			//戻るボタン
			this.m_ButtonBack.OnClickAsObservable().Subscribe(_ =>
			{
				m_NextScene = "TopMenu";
				StartCoroutine(PlayOutAnimation());
			}).AddTo(this);
			//フッター
			m_FooterController.Initialize(true);

			StartCoroutine(m_AgentController.Initialize());
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(Color.white);
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f);
		}
		/// アニメーションアウト
		private IEnumerator PlayOutAnimation()
		{
			// Marks a load in progress before the out transition begins; it is not cleared in this
			// class.
			SceneLoadManager.Instance.isLoading = true;
			m_Animator.Play("casual_menu_out");
			m_FooterController.PlayOutAnimation();
			SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f);
			// Waits one frame so the Play call above takes effect before the end check.
			yield return null;
			while (!UnityEx.IsAnimationEnd(m_Animator))
			{
				yield return null;
			}
			while (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
			{
				yield return null;
			}
			// Subscribing starts the load. AddTo ties the subscription to this component's
			// GameObject.
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(m_NextScene, false).Subscribe(__ =>
			{
			}).AddTo(this);
		}
	}
}
