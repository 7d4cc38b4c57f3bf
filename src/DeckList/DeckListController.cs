/*
 * Runs the deck list scene. It loads sample decks and the player's decks, builds the grid, then
 * starts the tutorial and may show the mission window. Touch input is blocked through the canvas
 * group during asynchronous steps and re-enabled when they end. Choosing or creating a deck fades
 * into the edit scene, while a chosen sample deck is saved and the grid reloaded. Rename and
 * delete are modes set on DeckDragManager by SetupConfirmDialog and cleared by
 * ProcessEndSelectDeck when each dialog flow ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using General;
using Mission;
using UniRx;
using DeckEdit;

namespace DeckList
{
	public class DeckListController : SingletonMonoBehaviour<DeckListController>
	{
		/// <summary>
		/// Selects normal or event decks for loading and saving, and the game type passed to data
		/// initialization.
		/// </summary>
		public DeckEditDefine.DECK_TYPE deckType = DeckEditDefine.DECK_TYPE.NORMAL;

		[SerializeField] private CanvasGroup m_CanvasGroup;
		[SerializeField] private DeckGridManager m_GridManager;
		[SerializeField] private DeckListUIManager m_UIManager;
		[SerializeField] private GameObject m_PrefabConfirm;
		[SerializeField] private GameObject m_PrefabSelectSampleDeck;
		[SerializeField] private CriAtomSource m_BGM;

		/// <summary>
		/// Assigned in ReloadDeckData, so selecting, creating and deleting decks and card counting
		/// need the first reload to have run.
		/// </summary>
		private DeckListDataManager m_DataManager;
		private ConfirmNewDeckWindow Confirm { get; set; }
		private SelectSampleDeckWindow SelectSampleDeck { get; set; }

		/// <summary>
		/// Set by SetupConfirmDialog and read by OpenDeleteDeckDialog to choose between the delete
		/// and rename confirmation.
		/// </summary>
		private ACTION_TYPE Mode { get; set; }

		// 初期化
		private void Start()
		{
			// BGM再生
			SoundObjectManager.Instance.PlayBGM(m_BGM.cueName);

			SingletonMonoBehaviour<FooterController>.Instance.Initialize(false);
			FadeManager.Instance.SetColor(Color.white);
			FadeManager.Instance.FadeReset(true);

			// The fade-in waits until the whole initialization coroutine, including grid building,
			// has completed.
			Initialize().ToObservable().Subscribe(_ => {
				FadeManager.Instance.FadeIn(0.2f, () => {});
			}).AddTo(this);
		}

		override protected void Final()
		{
			// Runs when the singleton is finalized and clears the texture atlas cache.
			TextureAtlasManager.Instance.ClearAll();
		}

		public IEnumerator Initialize()
		{
			// タッチ操作を無効化
			ChangeEnabledUserInput(false);

			// Sample deck data is loaded before the decks; it is read later when a sample deck is
			// chosen.
			yield return DeckListSampleDeckDataManager.Instance.Initialize().ToObservable().StartAsCoroutine();

			yield return ReloadDeckData().ToObservable().StartAsCoroutine(_ =>
			{
				// チュートリアルの初期化
				SingletonMonoBehaviour<DeckListTutorialManager>.Instance.Initialize(
				isPlayTutorial => { 
					// The first tutorial callback enables input when isPlayTutorial is true and
					// keeps it blocked otherwise.
					ChangeEnabledUserInput(isPlayTutorial); 
				},
				() => {
					// タッチ操作の無効化
					ChangeEnabledUserInput(false);
					// The second callback blocks input. If a mission can be completed, the mission
					// window opens and input returns when it closes; otherwise input is re-enabled
					// at once.
					bool isCompleted = false;

					// ミッション達成可能
					if ( MissionManager.Instance.IsCompletedMission() )
					{
						isCompleted = true;
						CommonDialogManager.Instance.DialogMission.SetAction(null,
							() => {
								// タッチ操作の有効化
								ChangeEnabledUserInput(true);
							});
						CommonDialogManager.Instance.DialogMission.OpenMissionWindow();
					}

					// ミッション達成不可か、表示が終わった時
					if( ! isCompleted )
					{
						// タッチ操作の有効化
						ChangeEnabledUserInput(true);
					}
				});
			});
		}

		// デッキを選択
		public void SelectDeck(int deckID)
		{
			// The exception is ignored because DeckListDataManager.SelectDeck always reports null,
			// so the edit scene is always loaded.
			m_DataManager.SelectDeck(deckID, deckType, (Exception) => {
				LoadDeckEdit();
			});
		}

		// デッキを作成
		public void CreateDeck()
		{
			ChangeEnabledUserInput(false);
			GameObject window = m_CanvasGroup.gameObject.CreateAddChild(m_PrefabConfirm);
			Confirm = window.GetComponent<ConfirmNewDeckWindow>();
			// Input is re-enabled once the window's initialization finishes; the chosen type comes
			// back through ConfirmEnd.
			Confirm.Initialize( type => { ConfirmEnd(type); }).ToObservable().Subscribe( _ => { ChangeEnabledUserInput(true); }).AddTo(this);
		}

		// デッキ構成情報を取得
		public Dictionary<CardColor, int> GetCardStructureDictionay( UserDeckData data )
		{
			return m_DataManager.GetCardStructureDictionay( data );
		}

		// デッキ一覧を初期化
		public void Unload()
		{
			m_GridManager.UnLoad();
		}

		// ボタンの有効化・無効化
		public void SetEnableButtons( bool isEnable )
		{
			m_UIManager.SetEnableButtons( isEnable );
		}
		
		// ダイアログの改装
		public void SetupConfirmDialog( ACTION_TYPE mode )
		{
			Mode = mode;
				
			// EDIT_DECK_NAME turns on rename mode; any other action type turns on delete mode.
			switch( mode )
			{
				case ACTION_TYPE.EDIT_DECK_NAME:
					SingletonMonoBehaviour<DeckDragManager>.Instance.isEditDeckNameMode = true;
					break;
				default:
					SingletonMonoBehaviour<DeckDragManager>.Instance.isDeleteMode = true;
					break;
			}

			// デッキ選択用のパネルをタップした際のイベント
			m_UIManager.SetEventOnClickMaskPanel(ProcessEndSelectDeck);
		}
		
		// デッキ名編集ダイアログの表示
		public void OpenEditDeckNameDialog( DeckCell dragCell )
		{
			// Renaming opens the input dialog directly, without the confirmation step used for
			// deletion.
			EditDeckNameDialog(dragCell);
		}

		// デッキ削除ダイアログの表示
		public void OpenDeleteDeckDialog( DeckCell dragCell )
		{
			// Uses Mode from the last SetupConfirmDialog call, so that call has to come first.
			dialogProcess(dragCell, Mode);
		}

		// ユーザ操作を有効に
		private void ChangeEnabledUserInput(bool isEnabled, bool isConnecting = false)
		{
			// Turning blocksRaycasts off stops the canvas from receiving touches. With
			// isConnecting, the loading window opens while input is blocked and closes when it is
			// unblocked.
			m_CanvasGroup.blocksRaycasts = isEnabled;

			// 通信中か
			if (isConnecting)
			{
				if (isEnabled)
				{
					LoadingWindowManager.Instance.Close();
				}
				else
				{
					LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
				}
			}
		}

		// デッキデータを再読み込み
		IEnumerator ReloadDeckData()
		{
			// Fetched here, before any other method uses it.
			m_DataManager = GetComponent<DeckListDataManager>();
			// デッキリストデータの読みこみ
			yield return StartCoroutine(m_DataManager.Initialize((deckType == DeckEditDefine.DECK_TYPE.NORMAL) ? GAME_TYPE.NORMAL : GAME_TYPE.EVENT));
			// デッキ一覧リセット
			Unload();
			// デッキIDリストを取得
			var deckIds = GetDeckIds(deckType);
			// デッキ情報を取得するリストを作成
			var deckDataList = deckIds.Select(id => {
				// Deck data follows the ID order of the stored deck list, which sets the grid
				// order.
				return m_DataManager.GetDeckData(id, deckType);
			}).ToList();
			// 取得したデッキ情報からグリッドを構築
			m_GridManager.Initialize(deckDataList);
			yield return null;
		}

		// 新規作成の終了
		private void ConfirmEnd( CONFIRM_CREATE_DECK type)
		{
			// Input stays blocked until a branch below re-enables it or the scene change starts.
			ChangeEnabledUserInput(false);
			if( type == CONFIRM_CREATE_DECK.NEW_DECK )
			{
				// A new deck goes straight to the edit scene with the invalid deck ID.
				m_DataManager.CreateDeck(deckType, Exception =>
				{
					LoadDeckEdit();
				});
			}
			else if( type == CONFIRM_CREATE_DECK.SAMPLE_DECK )
			{
				GameObject window = m_CanvasGroup.gameObject.CreateAddChild(m_PrefabSelectSampleDeck);
				SelectSampleDeck = window.GetComponent<SelectSampleDeckWindow>();
				// The sample window reports the chosen agent ID, or INVALID_DECK_ID when nothing
				// is chosen.
				SelectSampleDeck.Initialize(agentId => {
					Debug.Log("select agentId : " + agentId);
					SelectSampleDeckEnd(agentId);
				}).ToObservable().Subscribe(_ => { ChangeEnabledUserInput(true); SelectSampleDeck.Open(); }).AddTo(this);
			}
			else
			{
				ChangeEnabledUserInput(true);
			}
			// The confirm window is destroyed on every branch once its choice is handled.
			Destroy(Confirm.gameObject);
		}

		// サンプルデッキを選択したことを確認
		private void SelectSampleDeckEnd( int agentId )
		{
			// Hidden rather than destroyed, so answering no in the next dialog can show it again.
			SelectSampleDeck.gameObject.SetActive(false);

			// 何も選択していない場合
			if ( agentId == DeckEditDefine.INVALID_DECK_ID )
			{
				SampleDeckProcessEnd();
			}
			else
			{
				// The dialog shows the sample deck's name and the description of the first sample
				// entry with this agent ID.
				DeckEditHelper.SetupDialogSelect(SelectSampleDeck.DeckData.DeckName, DeckListSampleDeckDataManager.Instance.SampleDeckDatas.SampleDeckList.Where(data => data.AgentId == agentId).FirstOrDefault().Description, (isYes) => {
					if ( !isYes )
					{
						SelectSampleDeck.gameObject.SetActive(true);
					}
					else
					{
						bool network_process_flag = true; 
						// The loading window stays open while the chosen sample is stored as a
						// user deck and saved.
						ChangeEnabledUserInput(false, network_process_flag);
						UserDeckDataManager.Instance.LoadDeck(SelectSampleDeck.DeckData);
						UserDeckDataManager.Instance.Save(e =>
						{
							if (e != null)
							{
								// ネットワークエラー時
								DeckEditHelper.CommonProcessNetworkError(_e =>
								{
									// 処理終了
									SampleDeckProcessEnd();
								}, e);

								// On a network error the grid is not reloaded.
								return;
							}

							// On success the grid is rebuilt so the new deck appears, and only
							// then does the flow end.
							ReloadDeckData().ToObservable().StartAsCoroutine(_ =>
							{
								// 処理終了
								SampleDeckProcessEnd();
							});
						});
					}
				});
			}
		}

		// サンプルデッキ処理の終了
		private void SampleDeckProcessEnd()
		{
			bool network_process_flag = true;
			// Passing isConnecting closes the loading window as input returns.
			ChangeEnabledUserInput(true, network_process_flag);
			Destroy(SelectSampleDeck.gameObject);
		}

		// デッキ編集へ
		private void LoadDeckEdit()
		{
			FadeManager.Instance.SetColor(new Color(255,255,255,0));
			FadeManager.Instance.FadeOut(0.2f, () => {
				// The scene load starts after the fade-out completes and is disposed with this
				// object.
				SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(DeckEditDefine.SCENE_NAME_DECK_EDIT_ROOT).Subscribe().AddTo(this);
			});
		}

		// ダイアログの改装
		private void dialogProcess( DeckCell dragCell, ACTION_TYPE mode )
		{
			String deck_name = "";
			String title = "";
			switch( mode )
			{
				case ACTION_TYPE.EDIT_DECK_NAME:
					// The message puts the deck name in brackets on the first line and the
					// confirmation text on the second.
					deck_name = string.Format("「{0}」\n{1}", dragCell.deckData.DeckName, DeckEditDefine.MESSAGE_CONFIRM_EDIT_DECK_NAME);
					title = DeckEditDefine.TITLE_CONFIRM_EDIT_DECK_NAME;
					break;
				default:
					deck_name = string.Format("「{0}」\n{1}", dragCell.deckData.DeckName, DeckEditDefine.MESSAGE_CONFIRM_DELETE_DECK);
					title = DeckEditDefine.TITLE_CONFIRM_DELETE_DECK;
					break;
			}

			DeckEditHelper.SetupDialogSelect(title, deck_name, (isYes) => {
				if( isYes )
				{
					switch( mode )
					{
						case ACTION_TYPE.EDIT_DECK_NAME:
							EditDeckNameDialog(dragCell);
							break;
						default:
							DeleteDeckDialog(dragCell);
							break;
					}
				}
				// いいえ
				else
				{
					// Answering no ends whichever mode was set.
					ProcessEndSelectDeck();
				}
			});
		}

		// デッキ名編集ダイアログ
		private void EditDeckNameDialog( DeckCell dragCell)
		{
			CommonDialogInputSelect dialog = CommonDialogManager.Instance.DialogInputSelect;
			// The close action checks IsYes and ErrorType: only an error-free entry renames, while
			// NGWord and Exception errors and a cancel end the mode.
			dialog.Initialize(null, () => {

				if( dialog.IsYes )
				{
					// エラー無し
					if( dialog.ErrorType == CommonDialogInputSelect.Error.None )
					{
						EditDeckNameProcess( dialog.GetInputField().text, dragCell );
					}
					else if( dialog.ErrorType == CommonDialogInputSelect.Error.NGWord || dialog.ErrorType == CommonDialogInputSelect.Error.Exception )
					{
						Debug.Log("Error : " + dialog.ErrorType.ToString());
						ProcessEndSelectDeck();
					}
				}
				// いいえ
				else
				{
					ProcessEndSelectDeck();
				}
			}, () => {
			}, true);
			dialog.SetInfo(DeckEditDefine.TITLE_CONFIRM_EDIT_DECK_NAME, DeckEditDefine.MESSAGE_EDIT_DECK_NAME);
			// The field starts with the current name and is limited to DECK_NAME_LENGTH
			// characters.
			dialog.SetInputField( dragCell.deckData.DeckName, DeckEditDefine.DECK_NAME_LENGTH, InputField.ContentType.Standard );
			dialog.Open(CommonDialogInputSelect.ButtonType.DECIDE_CANCEL);
		}

		// デッキ名を変更
		private void EditDeckNameProcess( string name, DeckCell dragCell )
		{
			Debug.Log("デッキ名変更：" + dragCell.deckData.DeckName + " > " + name );
			// The cell's data takes the new name before the save. The title changes only when the
			// save succeeds, and the mode ends either way.
			dragCell.deckData.DeckName = name;
			UserDeckDataManager.Instance.SaveDeckName( dragCell.deckData.deckID, name, (Exception) => {
				if( Exception != null )
				{
					Debug.Log("Error : " + Exception);
				}
				else
				{
					dragCell.UpdateDeckTitle(name);
				}
				ProcessEndSelectDeck();
			} );
		}

		// デッキの削除
		private void DeleteDeckDialog( DeckCell dragCell )
		{
			// 変形している空きセルを戻す
			m_GridManager.EndExchange( dragCell );
			// 削除するデッキの情報を取得
			var deleteID = dragCell.deckData.deckID;
			// The cell is looked up by ID before the asynchronous delete, so the callback removes
			// that same cell.
			var deleteCell = m_GridManager.GetDeleteObject( deleteID );
			Debug.Log("DeleteDeckDialog : id" + deleteID + " / name : " + deleteCell.deckData.DeckName );
			// デッキを削除する
			m_DataManager.DeleteDeck(deleteID, deckType, Exception =>
			{
				if( Exception != null )
				{
					ProcessEndSelectDeck();
				}
				else
				{
					// グリッドからデッキセルを削除
					m_GridManager.Delete(deleteCell);
					// デッキIDリストを再取得
					var deckIds = GetDeckIds(deckType);
					// デッキ情報を再取得
					var deckDataList = deckIds.Select(id => {
						// After the cell is removed, the reloaded IDs pair with the remaining
						// cells by position, and UpdateDeckDataAfterDelete gives each cell the ID
						// at its index.
						return m_DataManager.GetDeckData(id, deckType);
					}).ToList();
					// デッキのIDを変更
					m_GridManager.UpdateDeckDataAfterDelete(deckDataList);

					// グリッドの隙間を整える処理
					m_GridManager.Reset( GetDeckIds(deckType) );
					// Reset refills the freed grid slot before the mode ends.
					ProcessEndSelectDeck();
				}
			});
		}

		// デッキの選択を終了した際の処理
		private void ProcessEndSelectDeck()
		{
			// Clears both modes, whichever one was set.
			SingletonMonoBehaviour<DeckDragManager>.Instance.isDeleteMode = false;
			SingletonMonoBehaviour<DeckDragManager>.Instance.isEditDeckNameMode = false;
		}

		private List<int> GetDeckIds(DeckEditDefine.DECK_TYPE type)
		{
			var deckIds = new List<int>();
			// デッキのタイプ
			var deckType = type == DeckEditDefine.DECK_TYPE.NORMAL ? UserDeckType.Normal : UserDeckType.Event;
			// デッキの情報を取得
			var decks = Alralin.Modules.Managers.UserDataManager.Instance.LoadDecks( deckType );

			// IDs keep the order of the stored deck list.
			for (var i = 0; i < decks.Decks.Count; i++)
			{
				deckIds.Add(decks.Decks[i].DeckId);
			}
			return deckIds;
		}
	}
}
