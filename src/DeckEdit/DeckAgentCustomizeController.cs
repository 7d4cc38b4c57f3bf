/*
 * Drives the agent customize window as a scene singleton. Initialize loads the working deck copy
 * through DeckAgentCustomizeDataManager and prepares the hidden agent select panel. It then
 * creates one cell per possessed agent and hooks the back, outside and shared outside-window
 * clicks, all of which lead to FinalizeProcess. The scroll view reports page changes to
 * AgentChange, which writes the agent and a custom ID into the working data that the cells also
 * read and write. FinalizeProcess clears the shared handler and calls the callback stored by
 * Initialize, so Initialize must run before any close path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using UnityEngine.Events;

namespace DeckEdit
{
	public class DeckAgentCustomizeController : AWindowController
	{
		private static DeckAgentCustomizeController m_Instance = null;

		[SerializeField]
		private Button backButton;
		[SerializeField]
		private CanvasGroup canvasGroup;
		[SerializeField]
		private CanvasGroup canvasGroupAgentCustomize;
		[SerializeField]
		private Button outsideWindow;
		[SerializeField]
		private DeckAgentCustomizeScrollSnap scrollView;
		[SerializeField]
		private GameObject deckAgentCustomizeCell;
		[SerializeField]
		private GameObject agentCustomizePanel;
		[SerializeField]
		private AgentSelectPanel agentSelectPanel;
		
		private DeckEditCommonUIController m_CommonUIController;
		
		public static DeckAgentCustomizeController Instance
		{
			get
			{
				return m_Instance;
			}
		}

		/// <summary>
		/// Searches the scene on each access until a controller is found, then caches it. The
		/// result can be null, so callers check for it.
		/// </summary>
		DeckEditCommonUIController CommonUIController
		{
			get
			{
				if (m_CommonUIController == null)
				{
					m_CommonUIController = GameObject.FindObjectOfType<DeckEditCommonUIController>();
				}
				return m_CommonUIController;
			}
		}

		public UserDeckData userDeckData { get { return DeckAgentCustomizeDataManager.Instance.userDeckData; } }

		public PosessionAgentInfos posessionAgentInfos { get { return PossesionAgentManager.Instance.posessionAgentInfos; } }

		public IUserJokers UserJokers { get { return DeckAgentCustomizeDataManager.Instance.UserJokers; } }

		Action CallbackEnd { get; set; }


		private void Awake()
		{
			// A newer instance replaces an existing one by destroying the old object. The window
			// then starts hidden through zero alpha.
			if(Instance != null) 
			{
				Destroy(Instance.gameObject);
			}
			m_Instance = this;

			Close(null);
		}

		public void Open(Action callback=null)
		{
			// Only the canvas alpha changes here; interactivity is left as it is.
			canvasGroup.alpha = 1f;
		}

		public void Close(Action callback=null)
		{
			canvasGroup.alpha = 0f;
		}

		public bool IsInitialized()
		{
			return true;
		}

		public override IEnumerator Initialize(Action callback)
		{
			CallbackEnd = callback;
			
			// The working deck copy must exist before the select panel and the cells read it.
			DeckAgentCustomizeDataManager.Instance.Initialize();
			yield return Observable.FromCoroutine(() => DeckAgentCustomizeDataManager.Instance.CoWaitInitialize()).StartAsCoroutine();

			yield return Observable.FromCoroutine(() => agentSelectPanel.Initialize(AfterSelectedAgent)).StartAsCoroutine();
			// The select panel is initialized while active and then hidden until
			// OpenAgentSelectPanel shows it.
			agentSelectPanel.gameObject.SetActive(false);

			yield return Observable.FromCoroutine(() => 
			{
				return SetAgentCustomizeCell();
			}).StartAsCoroutine(_unit =>
			{
				// This runs after all cells are built, so the sound and the close handlers are
				// wired only once the page list exists.
				SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen);
				
				backButton.OnClickAsObservable().Subscribe(_ => 
				{
					FinalizeProcess();

				}).AddTo(this);
				
				// Polls the customize canvas's interactable flag each frame and copies it to the
				// back button. This keeps the button disabled while the select panel is open.
				backButton.ObserveEveryValueChanged(_ => canvasGroupAgentCustomize.interactable).Subscribe(interactable => 
				{
					backButton.interactable = interactable;
				}).AddTo(this);

				outsideWindow.OnClickAsObservable().Subscribe(_ => 
				{
					FinalizeProcess();

				}).AddTo(this);
				
				if (CommonUIController != null)
				{
					CommonUIController.SetEventOnClickOutsideWindow(() =>
					{
						DeckEditHelper.PlaySEBackButton();
						FinalizeProcess();
					});
				}
			});

		}

		/// <summary>
		/// Runs the same cell creation as Initialize, without waiting for it to finish.
		/// </summary>
		public void Setup()
		{
			Observable.FromCoroutine(() => 
			{
				return SetAgentCustomizeCell();
			}).Subscribe().AddTo(this);
		}

		public void ResetEventOnClickOutsideWindow()
		{
			if (CommonUIController != null)
			{
				CommonUIController.SetEventOnClickOutsideWindow(null);
			}
		}

		public void FinalizeProcess()
		{
			ResetEventOnClickOutsideWindow();
			// CallbackEnd is set only by Initialize, so this requires Initialize to have run.
			CallbackEnd();
		}

		private IEnumerator SetAgentCustomizeCell()
		{
			// Cells are created and initialized one at a time in AgentList order. The scroll view
			// is initialized only afterwards, because it collects the cells from its content.
			PosessionAgentInfo[] agentList = PossesionAgentManager.Instance.posessionAgentInfos.AgentList;

			for(int i = 0; i < agentList.Length; ++i)
			{
				var cell = scrollView.content.gameObject.CreateAddChild(deckAgentCustomizeCell);
				yield return StartCoroutine(cell.GetComponent<DeckAgentCustomizeCell>().Initialize(agentList[i]));
			}

			scrollView.Initialize();
			scrollView.AgentChange += AgentChange;

			yield break;
		}

		private void AgentSelect()
		{
			scrollView.PageJump();
		}

		public void AgentChange(int agentID)
		{
			DeckAgentCustomizeDataManager.Instance.userDeckData.agentID = agentID;

			// Picking an agent other than the saved deck's agent resets customID to 0, while
			// returning to the saved agent restores its saved customID. For example, with saved
			// agent 3 and custom 2, paging to agent 5 gives 0 and paging back to 3 gives 2.
			if (UserDataManager.Instance.m_UserDeckDataManager.CurrentDeckData.agentID != agentID)
			{
				JokerAbilityChange(0);
			}
			else
			{
				JokerAbilityChange(UserDataManager.Instance.m_UserDeckDataManager.CurrentDeckData.customID);
			}
		}

		public void JokerAbilityChange(int customID)
		{
			DeckAgentCustomizeDataManager.Instance.userDeckData.customID = customID;
		}

		/// <summary>
		/// Compares against the joker of the agent chosen in the working data, not the saved deck.
		/// </summary>
		public bool IsDeckJoker(int jokerID)
		{
			return DeckAgentCustomizeDataManager.Instance.posessionAgentInfo.jokerID == jokerID;
		}

		public void OpenAgentSelectPanel()
		{
			// Turning the customize canvas non-interactive also disables the back button through
			// the watcher set up in Initialize.
			SetAgentCustomizeCanvasEnabled(false);
			agentCustomizePanel.SetActive(false);
			backButton.gameObject.SetActive(false);
			agentSelectPanel.gameObject.SetActive(true);
		}

		void AfterSelectedAgent(int agentId)
		{
			// agentIdNone means the selection was cancelled, so the working data and page stay as
			// they were. The customize view is restored in both cases.
			if (agentId != DeckAgentCustomizeDefine.agentIdNone)
			{
				AgentChange(agentId);
				// AgentChange must come first, because PageJump looks up the page for the agent
				// now stored in the working data.
				AgentSelect();
			}

			backButton.gameObject.SetActive(true);
			agentCustomizePanel.SetActive(true);
			SetAgentCustomizeCanvasEnabled(true);
			agentSelectPanel.gameObject.SetActive(false);
		}

		void SetAgentCustomizeCanvasEnabled(bool isEnabled)
		{
			canvasGroupAgentCustomize.interactable = isEnabled;
		}

		public override GameObject GetGameObject()
		{
			return gameObject;
		}
	}
}
