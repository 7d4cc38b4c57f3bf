/*
 * Drives a terminal screen made of several sub panels, one for each eSubMode value, which tab
 * buttons switch between. Setup initializes every sub panel once. Initialize hides them all and
 * opens TOP_MAIN through ChangeContents. ChangeContents is the one place that swaps the visible
 * panel, greys the matching button and reloads the title sprite. Opening a friend or user detail
 * creates a copy of a detail prefab over a mask, disables the terminal footer and sets SubMode to
 * TOP_AVATER. OnClickBack and the detail's close callback both use that mode to remove the overlay
 * and set SubMode back to TOP_MESSAGE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UnityEngine.Networking;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using Friend;
using General;
using DeckEdit;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

namespace Terminal
{
	/// <summary>
	/// プレイヤーファイルコントローラー
	/// </summary>
	public class PlayerFileController : TerminalControllerBase
	{
		[Tooltip( "タイトル" )]
		[SerializeField]
		private Image m_Title;
		/// <summary>
		/// ChangeContents indexes this list by the int value of eSubMode, so the button order must
		/// follow the enum order for every mode passed there.
		/// </summary>
		[Tooltip( "ボタン" )]
		[SerializeField]
		private List<Button> m_Buttons = new List<Button>();
		[Tooltip( "準備中アクティス" )]
		[SerializeField]
		private GameObject m_Actis;
		[Tooltip( "内部モード" )]
		[SerializeField]
		private List<TerminalSubBase> m_SubList = new List<TerminalSubBase>();
		[SerializeField]
		[Tooltip( "マスク" )]
		private GameObject m_Mask;
		[SerializeField]
		[Tooltip( "ユーザー詳細" )]
		private FriendDetailController m_UserDetail;

		#region 継承元が使用するメソッド

		/// <summary>
		/// Ready状態にする
		/// </summary>
		public override IEnumerator Setup()
		{
			// Stops the sub panels from being initialized twice if Setup is called again.
			if ( m_IsInitialized )
			{
				yield break;
			}
			//初期化する
			m_SubList.ForEach( ( subList ) =>
			{
				subList.Initialize();
			} );
			m_IsInitialized = true;
		}

		/// <summary>
		/// 表示する
		/// </summary>
		/// <remarks>
		/// ターミナルから呼ぶのでタイトルにも設定
		/// </remarks>
		public override void Initialize()
		{
			//非表示
			m_SubList.ForEach( ( subList ) =>
			{
				subList.Hide();
			} );

			//メイン出力
			ChangeContents( eSubMode.TOP_MAIN );
		}
		#endregion

		/// <summary>
		/// 内容を切り替える
		/// </summary>
		/// <param name="i_nextMode">切り替え先</param>
		private void ChangeContents( eSubMode i_nextMode )
		{
			// Kept so that the previous mode's panel can still be hidden after SubMode is
			// overwritten.
			var oldMode = SubMode;

			SubMode = i_nextMode;

			//すべてをインタラクティブにする
			m_Buttons.ForEach( button =>
			{
				button.interactable = true;
			} );

			//次へのボタンを灰色にする
			m_Buttons[( int ) SubMode].interactable = false;

			//マスクを解除する
			m_Mask.SetActive( false );

			// Because hiding comes before showing, switching to the mode already shown still
			// leaves that panel visible.
			m_SubList[( int ) oldMode].Hide();
			m_SubList[( int ) SubMode].Disp();
			if ( SubMode == eSubMode.TOP_NAME )
			{
				// Only the TOP_NAME panel is checked for a PlayerFileItemDB; when it has one, its
				// gold card info is refreshed each time the panel is shown.
				PlayerFileItemDB playerFileItemDB = m_SubList[( int ) SubMode].GetComponent<PlayerFileItemDB>();
				if ( playerFileItemDB != null )
				{
					playerFileItemDB.UpdateGoldCardInfo();
				}
			}
			//タイトル
			DeckEditHelper.LoadSpriteAsObservable( TerminalDefine.TEXTURE_PATH_TERMINAL_WINDOW, TerminalDefine.SPRITE_NAME_TITLE_PLAYER_FILE[( int ) SubMode] )
				.StartAsCoroutine( ( sprite ) =>
				{
					// The title sprite is set only when the asynchronous load finishes, and it is
					// picked by the same eSubMode index.
					m_Title.sprite = sprite;
				} );
		}

		/// <summary>
		/// リストを初期化する
		/// </summary>
		private IEnumerator InitializeList()
		{
			yield return null;
		}

		public override void OnClickBack()
		{
			if ( SubMode == eSubMode.TOP_AVATER )
			{
				// Closes the overlay without calling ChangeContents, so the sub panel and tab
				// buttons keep the state they had before the detail opened.
				var detail = transform.GetComponentInChildren<FriendDetailController>();
				if ( detail != null )
				{
					Destroy( detail.gameObject );
				}
				m_Mask.SetActive( false );
				//フッターを有効にする
				TerminalController.Instance.SetEnableFooter( true );
				SubMode = eSubMode.TOP_MESSAGE;
			}
			else
			{
				// In any other mode, back leaves this screen for the terminal's TOP menu.
				TerminalController.Instance.SetNextMode( eTerminalMenu.TOP, eSubMode.TOP_MAIN );
			}
		}

		/// <summary>
		/// アクティスを表示するかどうか
		/// </summary>
		/// <param name="isVisible">true=アクティスを表示</param>
		public void SetVisibleActis( bool isVisible )
		{
			if ( m_Actis != null )
			{
				m_Actis.SetActive( isVisible );
			}
		}

		public void OpenFriendDetail( IFriend i_Friend, FriendDetailWindowType i_Type )
		{
			m_Mask.SetActive( true );
			//フッターを無効にする
			TerminalController.Instance.SetEnableFooter( false );

			// The copy is made a child of this screen, which is how OnClickBack later finds it
			// with GetComponentInChildren.
			var obj = gameObject.CreateAddChild( m_UserDetail.gameObject, false );
			if ( obj != null )
			{
				var objDetail = obj.SafeGetComponent<FriendDetailController>();
				if ( objDetail != null )
				{
					obj.SetActive( true );
					obj.transform.SetLocalPosition( 0.0f, 0.0f, 0.0f );
					// The close callback undoes the mask and footer changes and resets SubMode,
					// the same steps as the avatar branch of OnClickBack.
					objDetail.SetData( i_Friend, i_Type, () =>
					{
						if ( objDetail != null )
						{
							Destroy( objDetail.gameObject );
						}
						m_Mask.SetActive( false );
						//フッターを有効にする
						TerminalController.Instance.SetEnableFooter( true );
						SubMode = eSubMode.TOP_MESSAGE;
					} );
					SubMode = eSubMode.TOP_AVATER;
				}
			}
		}

		/// <summary>
		/// Same overlay flow as OpenFriendDetail, but the detail is filled from a friend id and
		/// IFriendDetail data instead of an IFriend.
		/// </summary>
		public void OpenUserDetail( string i_FriendId, IFriendDetail i_Detail )
		{
			m_Mask.SetActive( true );
			//フッターを無効にする
			TerminalController.Instance.SetEnableFooter( false );

			var obj = gameObject.CreateAddChild( m_UserDetail.gameObject, false );
			if ( obj != null )
			{
				var objDetail = obj.SafeGetComponent<FriendDetailController>();
				if ( objDetail != null )
				{
					obj.SetActive( true );
					obj.transform.SetLocalPosition( 0.0f, 0.0f, 0.0f );
					objDetail.SetData( i_FriendId, i_Detail, () =>
					{
						if ( objDetail != null )
						{
							Destroy( objDetail.gameObject );
						}
						m_Mask.SetActive( false );
						//フッターを有効にする
						TerminalController.Instance.SetEnableFooter( true );
						SubMode = eSubMode.TOP_MESSAGE;
					} );
					SubMode = eSubMode.TOP_AVATER;
				}
			}
		}

		public void OnClickBattleDB()
		{
			Debug.Log( "OnClickBattleDB" );
			// Each tab handler logs its own name and passes the matching mode to ChangeContents.
			ChangeContents( eSubMode.TOP_MAIN );
		}

		public void OnClickItemDB()
		{
			Debug.Log( "OnClickItemDB" );
			ChangeContents( eSubMode.TOP_NAME );
		}

		public void OnClickBattleLog()
		{
			Debug.Log( "OnClickBattleLog" );
			ChangeContents( eSubMode.TOP_MESSAGE );
		}
	}
}
