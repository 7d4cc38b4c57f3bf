/*
 * Wires the tutorial menu's four buttons to caller-supplied callbacks and switches between three
 * two-button layouts. Initialize subscribes each click and then hides everything. Each SetupButton
 * method first hides all four, then shows Start with one partner (Skip, Escape or Back) and sets
 * both to the same interactable state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

namespace Tutorial
{
	public class TutorialMenuButtonController : MonoBehaviour
	{
		[Tooltip( "訓練開始ボタン" )][SerializeField]			private Button btnStart;
		[Tooltip( "スキップボタン" )][SerializeField]			private Button btnSkip;
		[Tooltip( "離脱ボタン" )][SerializeField]				private Button btnEscape;
		[Tooltip( "戻るボタン" )][SerializeField]				private Button btnBack;

		//ボタン初期化
		public void Initialize(	UnityAction				actionStart, 
								UnityAction				actionSkip,
								UnityAction				actionEscape,
								UnityAction				actionBack
								)
		{
			// Each Initialize call adds another subscription per button; AddTo ties them to this
			// component's GameObject so they are disposed when it is destroyed. A null action
			// throws only when its button is clicked.
			btnSkip.OnClickAsObservable().Subscribe( _ =>
			{
				Debug.Log("btnSkip");
				actionSkip();
			}).AddTo(this);

			btnStart.OnClickAsObservable().Subscribe( _ =>
			{
				Debug.Log("btnStart");
				actionStart();
			}).AddTo(this);

			btnEscape.OnClickAsObservable().Subscribe( _ =>
			{
				Debug.Log("btnEscape");
				actionEscape();
			}).AddTo(this);

			btnBack.OnClickAsObservable().Subscribe( _ =>
			{
				Debug.Log("btnBack");
				actionBack();
			}).AddTo(this);

			//全て隠す
			HideButton();
		}

		//ボタン非表示処理
		public void HideButton()
		{
			//ボタン表示ON/OFF
			EnableButtonGrayout(btnSkip, false);
			EnableButtonGrayout(btnStart, false);
			EnableButtonGrayout(btnEscape, false);
			EnableButtonGrayout(btnBack, false);

			// Graying out before deactivating leaves hidden buttons non-interactable, so a later
			// SetActive(true) elsewhere does not revive them as clickable.
			btnSkip.gameObject.SetActive( false );
			btnStart.gameObject.SetActive( false );
			btnEscape.gameObject.SetActive( false );
			btnBack.gameObject.SetActive( false );
		}

		//非表示ボタンに対しての有効フラグ設定問題を回避
		//非表示ボタンに対してEnableButtonGrayoutを直接呼んでも意味がない
		//非表示化後に稼動状態を操作する方法がなかったので作成
		public void SetupButtonTrainingIntroduction( bool i_isInteractable )
		{
			HideButton();

			btnStart.gameObject.SetActive( true );
			btnSkip.gameObject.SetActive( true );

			EnableButtonGrayout(btnStart, i_isInteractable);
			EnableButtonGrayout(btnSkip, i_isInteractable);
		}

		public void SetupButtonBattle( bool i_isInteractable )
		{
			HideButton();

			btnStart.gameObject.SetActive( true );
			btnEscape.gameObject.SetActive( true );

			EnableButtonGrayout(btnStart, i_isInteractable);
			EnableButtonGrayout(btnEscape, i_isInteractable);
		}

		public void SetupButtonBattleCasual( bool i_isInteractable )
		{
			HideButton();

			btnStart.gameObject.SetActive( true );
			btnBack.gameObject.SetActive( true );

			EnableButtonGrayout(btnStart, i_isInteractable);
			EnableButtonGrayout(btnBack, i_isInteractable);
		}

		//ボタンの有効フラグ設定
		void EnableButtonGrayout(Button i_btn,bool i_enableFlag) 
		{
			// Turning off raycastTarget on the button's Image as well stops it from catching
			// pointer events, so clicks pass through to whatever lies beneath.
			i_btn.interactable = i_enableFlag;
			//当たり判定無効化して押下イベントを停止
			i_btn.gameObject.SafeGetComponent<Image>().raycastTarget = i_enableFlag;
		}
	}
}
