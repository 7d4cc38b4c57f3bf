/*
 * Runs the result-screen system tutorial one step at a time. Initialize(type) opens the tutorial
 * character window and that step's overlay panel, and stores the matching ResultController finish
 * method, unless the completion key already exists in PlayerPrefs; in that case it opens nothing
 * and returns false. When the window's character exit action fires, CompleteTurtorial destroys the
 * window and runs the stored callback once. For the FINAL step it also saves the completion key,
 * so every later Initialize call skips all steps.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
	public class ResultTutorialManager : SingletonMonoBehaviour<ResultTutorialManager>, SystemTutorial.ITutorialManager
	{
		public enum eTutorialType
		{
			SCORE,
			AGENT_RANK,
			JOKER_GROWTH,
			FINAL,
		}
		[SerializeField]
		private GameObject canvas;
		[SerializeField]
		private GameObject actisWindow;
		[SerializeField]
		private GameObject tutorialUIPanel;
		[SerializeField]
		private GameObject tutorialScoreUIPanel;
		[SerializeField]
		private GameObject tutorialAgentRankUIPanel;
		[SerializeField]
		private GameObject tutorialJokerGrowthUIPanel;
		/// <summary>
		/// Set on every Initialize call, even one that returns false, and read by CompleteTurtorial
		/// to decide whether to save the completion key.
		/// </summary>
		private ResultTutorialManager.eTutorialType Type { get; set; }

		private SystemTutorial.ActisWindow ActisWindow { get; set; }

		/// <summary>
		/// Cleared right after it runs, so a second completion call does not repeat the
		/// controller's finish step.
		/// </summary>
		public Action Callback { get; private set; }

		[SerializeField]
		private ResultController controller;

		/// <summary>
		/// ResultTutorialObject reads this value to place itself when it becomes active.
		/// </summary>
		public Vector3 UntilNextRankPos { get; set; }

		public void Initialize()
		{
		}

		/// <summary>
		/// Returns true only when a window was opened; once the completion key exists, every type
		/// returns false and Callback keeps its old value.
		/// </summary>
		public bool Initialize(ResultTutorialManager.eTutorialType i_Type)
		{
			this.Type = i_Type;
			bool result = false;
			if (!PlayerPrefs.HasKey(ResultDefine.KEY_COMPLETE))
			{
				switch (this.Type)
				{
				case ResultTutorialManager.eTutorialType.SCORE:
					this.OpenWindow(ResultDefine.KEY_TABLE_NAME_SCORE, this.actisWindow, this.tutorialScoreUIPanel);
					this.Callback = new Action(this.controller.FinishSystemTutorialScore);
					result = true;
					break;
				case ResultTutorialManager.eTutorialType.AGENT_RANK:
					this.OpenWindow(ResultDefine.KEY_TABLE_NAME_AGENT_RANK, this.actisWindow, this.tutorialAgentRankUIPanel);
					this.Callback = new Action(this.controller.FinishSystemTutorialAgentRank);
					result = true;
					break;
				case ResultTutorialManager.eTutorialType.JOKER_GROWTH:
					this.OpenWindow(ResultDefine.KEY_TABLE_NAME_JOKER_GROWTH, this.actisWindow, this.tutorialJokerGrowthUIPanel);
					this.Callback = new Action(this.controller.FinishSystemTutorialJokerGrowth);
					result = true;
					break;
				case ResultTutorialManager.eTutorialType.FINAL:
					this.OpenWindow(ResultDefine.KEY_TABLE_NAME_FINAL, this.actisWindow, this.tutorialUIPanel);
					this.Callback = new Action(this.controller.FinishSystemTutorialResult);
					result = true;
					break;
				}
			}
			return result;
		}

		public void CompleteTurtorial()
		{
			if (this.Type == ResultTutorialManager.eTutorialType.FINAL)
			{
				PlayerPrefs.SetInt(ResultDefine.KEY_COMPLETE, 1);
				PlayerPrefs.Save();
			}
			// Relies on ActisWindow having been set by OpenWindow.
			this.ActisWindow.DestroyThis();
			if (this.Callback != null)
			{
				this.Callback();
				this.Callback = null;
			}
		}

		public void OpenTutorialWindow()
		{
		}

		private void OpenWindow(string sequenceTableName, GameObject actisWindow, GameObject tutorialUI)
		{
			// The sequence table is loaded before the window is created and initialized.
			SystemTutorial.ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);
			GameObject gameObject = canvas.CreateAddChild(actisWindow, false);
            ActisWindow = gameObject.GetComponent<SystemTutorial.ActisWindow>();
			canvas.CreateAddChild(tutorialUI, false);
			this.ActisWindow.Initialize();
			// Ties tutorial completion to the character's exit action.
			this.ActisWindow.CharactorAnimationHandlerManager.ActisOutAction = delegate
			{
				this.CompleteTurtorial();
			};
		}
	}
}
