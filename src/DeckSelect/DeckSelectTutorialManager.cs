/*
 * Runs the deck-select tutorial once per device, using a PlayerPrefs completion key.
 * Initialize(int) stores the position index; if the key is absent, a non-negative index opens the
 * regular tutorial sequence and a negative one opens the no-deck sequence. OpenWindow sets up the
 * sequence table, clones the window and UI panel under the canvas, and hooks the character's exit
 * action to CompleteTurtorial, which then destroys the window.
 */
using UnityEngine;
using SystemTutorial;

namespace DeckSelect
{
	// シングルトンを使用します。
	public class DeckSelectTutorialManager : SingletonMonoBehaviour<DeckSelectTutorialManager>, ITutorialManager
	{
		public int PosIndex { get; set; }

		[SerializeField] GameObject canvas;
		[SerializeField] GameObject actisWindow;
		[SerializeField] GameObject tutorialUIPanel;
		[SerializeField] GameObject tutorialNoDeckUIPanel;

		ActisWindow ActisWindow { get; set; }

		public void Initialize()
		{
		}

		public void Initialize(int i_PosIndex)
		{
			this.PosIndex = i_PosIndex;
			// チュートリアル未クリアの場合はチュートリアルを開始します。
			if (!PlayerPrefs.HasKey(DeckSelectDefine.KEY_COMPLETE))
			{
				if (0 <= PosIndex)
				{
					OpenTutorialWindow();
				}
				else
				{
					OpenWindow(DeckSelectDefine.KEY_TABLE_NAME_NO_DECK, actisWindow, tutorialNoDeckUIPanel);
				}
			}
		}

		// チュートリアルが完了した時に呼ばれるようにしてください。
		public void CompleteTurtorial()
		{
			// Only a non-negative index saves the flag, so finishing the no-deck sequence lets the
			// tutorial start again on a later visit.
			if (0 <= PosIndex)
			{
				// チュートリアル終了時にチュートリアルフラグを保存します。
				PlayerPrefs.SetInt(DeckSelectDefine.KEY_COMPLETE, 1);
				PlayerPrefs.Save();
			}

			ActisWindow.DestroyThis();
		}

		/// <summary>
		/// チュートリアルウィンドウを開くメソッド
		/// </summary>
		public void OpenTutorialWindow()
		{
			OpenWindow(DeckSelectDefine.KEY_TABLE_NAME, actisWindow, tutorialUIPanel);
		}

		void OpenWindow(string sequenceTableName, GameObject actisWindow, GameObject tutorialUI)
		{
			// シーケンステーブルの初期化
			ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);

			var copiedWindow = canvas.CreateAddChild(actisWindow, false);
			// ActisWindow must be set here, before the Initialize call and the ActisOutAction
			// hookup below, because both read it.
			this.ActisWindow = copiedWindow.GetComponent<SystemTutorial.ActisWindow>();
			canvas.CreateAddChild(tutorialUI);

			ActisWindow.Initialize();

			ActisWindow.CharactorAnimationHandlerManager.ActisOutAction =
				() =>
				{
					CompleteTurtorial();
				};
		}
	}
}
