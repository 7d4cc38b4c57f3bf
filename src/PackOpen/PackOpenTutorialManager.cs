/*
 * Runs the two-step pack-opening tutorial and records progress as PlayerPrefs keys, where the
 * presence of a key marks its step done. Initialize opens the window and panel for the first
 * unfinished step, or calls the end callback if both steps are done. CompleteTurtorial records the
 * step, destroys both windows and, after the start step, drives PackOpenController into a single
 * open of pack 1. SetAction must be called before Initialize for the end callback to fire.
 */
using System;
using UnityEngine;
using SystemTutorial;

namespace PackOpen
{
	public class PackOpenTutorialManager : SingletonMonoBehaviour<PackOpenTutorialManager>,ITutorialManager
	{
		[SerializeField] private GameObject canvas;
		[SerializeField] private GameObject actisWindow;
		[Tooltip("パック開封誘導")][SerializeField] private GameObject tutorialUIPanel_Start;
		[Tooltip("パック開封後の機能説明")][SerializeField] private GameObject tutorialUIPanel_After;

		private Action CallbackEnd {get; set;}

		private TutorialUIManager UIManager { get; set; }
		private ActisWindow ActisWindow{ get; set; }

		public void SetAction(Action callbackEnd)
		{
			CallbackEnd = callbackEnd;
		}
		
		public bool IsFinishOpenStart()
		{
			// Only the presence of the key is checked, so any stored value, even 0, counts as
			// done.
			return PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START) == true;
		}
		
		public bool IsFinishOpenAfter()
		{
			return PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER) == true;
		}
		
		public bool IsFinishTutorial()
		{
			bool isCompleteOpenStart = PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START) == true;
			bool isCompleteOpenAfter = PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER) == true;
			
			if(isCompleteOpenStart && isCompleteOpenAfter)
			{
				return true;
			}
			return false;
		}

		public void Initialize()
		{
			bool isCompleteOpenStart = PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START) == true;
			bool isCompleteOpenAfter = PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER) == true;

			if (isCompleteOpenStart && isCompleteOpenAfter)
			{
				if(CallbackEnd != null){ CallbackEnd(); }
			}
			else if(!isCompleteOpenStart)
			{
				ActisWindowSequenceManager.Instance.Initialize(PackOpenDefine.KEY_TABLE_NAME_OPEN_START);
				OpenWindow(PackOpenDefine.KEY_TABLE_NAME_OPEN_START, actisWindow, tutorialUIPanel_Start);
			}
			else if(!isCompleteOpenAfter)
			{
				ActisWindowSequenceManager.Instance.Initialize(PackOpenDefine.KEY_TABLE_NAME_OPEN_AFTER);
				OpenWindow(PackOpenDefine.KEY_TABLE_NAME_OPEN_AFTER, actisWindow, tutorialUIPanel_After);
			}
		}

		/// <summary>
		/// チュートリアル完了
		/// </summary>
		public void CompleteTurtorial()
		{
			// Picks the start key while it is missing and the after key otherwise, so steps
			// complete in order whichever panel triggered the call.
			var key = !PlayerPrefs.HasKey(PackOpenDefine.KEY_IS_COMPLETE_OPEN_START) ?
				PackOpenDefine.KEY_IS_COMPLETE_OPEN_START : PackOpenDefine.KEY_IS_COMPLETE_OPEN_AFTER;
			_CompleteTutorial(key);
		}

		private void _CompleteTutorial(string key)
		{
			PlayerPrefs.SetInt(key, 1);
			// Writes to disk at once so the recorded step is kept even if the app exits abruptly.
			PlayerPrefs.Save();

			// OpenWindow must have run first, because ActisWindow is assigned only there.
			ActisWindow.DestroyThis();
			if(UIManager){ Destroy(UIManager.gameObject); }
			if (key == PackOpenDefine.KEY_IS_COMPLETE_OPEN_START)
			{
				PackOpenController controller = PackOpenController.Instance;
				controller.OnSelectOpenMode();
				// Pack id 1 and single mode are set after OnSelectOpenMode, so they are in place
				// when the connect sequence starts.
				controller.OpenPackId = 1;
				controller.OpenMode = eOpenMode.OPEN_SINGLE;
				
				controller.SetNextSequence(ePackOpenSequence.PACK_OPEN_CONNECT);
				controller.GotoNextSequence();
			}
			if (CallbackEnd != null)
			{
				CallbackEnd();
			}
		}

		public void OpenTutorialWindow()
		{
			// Uses the table name "PackOpen" and always the start panel, whatever progress is
			// recorded.
			OpenWindow("PackOpen", actisWindow, tutorialUIPanel_Start);
		}

		private void OpenWindow(string sequenceTableName, GameObject actisWindow, GameObject tutorialUI)
		{
			GameObject actisWindowObj = canvas.CreateAddChild(actisWindow);
			ActisWindow = actisWindowObj.GetComponent<ActisWindow>();

			GameObject obj = canvas.CreateAddChild(tutorialUI);
			this.UIManager = obj.GetComponent<TutorialUIManager>();
			if (this.UIManager != null)
			{
				this.UIManager.LoadSequenceUIObjectsFromChild();
			}

			ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);
			ActisWindow.Initialize();
		}
	}
}
