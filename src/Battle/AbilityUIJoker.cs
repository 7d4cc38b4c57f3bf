/*
 * Plays the joker movie for a player's joker with the ability window over it, then restores the
 * scene. The first Update locks the hand, plays voice and sound, and starts the movie; the movie's
 * first callback hides the character icons and unit UI and opens the window, and its end sets
 * m_IsMovieEnd through DirectionEnd. Update then waits until the window has ended and the movie
 * has finished before hiding both and reactivating the hidden objects.
 */
namespace Battle
{
	using System.Collections.Generic;
	using UnityEngine;

	public class AbilityUIJoker : IAbilityUI
	{
		private enum State
		{
			Init,
			Movie,
			End,
		}

		private State m_State;
		private JokerMovieView m_Movie;
		private AbilityWindowController m_Window;
		/// <summary>
		/// Objects deactivated while the movie plays and reactivated when the Movie state finishes.
		/// </summary>
		private List<GameObject> m_HideObjects = new List<GameObject>();
		private PlayerController m_Player;
		private AbilityInfo m_AbilityInfo;
		private bool m_IsSelf;
		private bool m_IsMovieEnd;

		public AbilityUIJoker(PlayerController player, AbilityInfo abilityInfo)
		{
			this.m_Player = player;
			this.m_AbilityInfo = abilityInfo;
			this.m_IsSelf = player.PlayerInfo.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn;
			this.m_IsMovieEnd = false;

			this.m_Window = BattleObjects.Get<AbilityWindowController>(EObject.AbilityInfoWindow);
			this.m_Movie = BattleObjects.Get<JokerMovieView>(EObject.JokerMovie);

			this.m_HideObjects.Add(BattleObjects.Get(EObject.CharacterIconSelf));
			this.m_HideObjects.Add(BattleObjects.Get(EObject.CharacterIconOpponent));
			this.m_HideObjects.Add(BattleObjects.Get(EObject.UnitUI));

			this.m_State = State.Init;
		}

		public void Update()
		{
			switch (this.m_State)
			{
			case State.Init:
				SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal(true);
				m_Player.PlayVoice(CharaVoiceManager.CueId.kJokerPlay);
				SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kJokerPlay, null);

				var jokerCustomInfo = General.JokerCardInfoDB.GetCustomInfo(this.m_Player.PlayerInfo.JokerInfo.JokerID, this.m_Player.PlayerInfo.JokerInfo.CustomID);
				this.m_Movie = BattleObjects.Get<JokerMovieView>(EObject.JokerMovie);
				this.m_Movie.gameObject.SetActive(true);
				this.m_Movie.transform.SetPositionZ(-10.0f);
				this.m_Movie.SetJokerID(jokerCustomInfo.JokerID);
				// The movie object is shared, so listeners left by earlier uses are cleared and
				// only this instance's DirectionEnd is registered.
				this.m_Movie.OnFinished.RemoveAllListeners();
				this.m_Movie.OnFinished.AddListener(new UnityEngine.Events.UnityAction(this.DirectionEnd));
				this.m_Movie.Play(
					() =>
					{
						this.HideObject(false);
						this.m_Window.SetWindow(this.m_AbilityInfo, null, -1, this.m_IsSelf, false);
					},
					this.DirectionEnd);

				this.m_State = State.Movie;
				break;

			case State.Movie:
				if (this.m_Window.IsEnd() && m_IsMovieEnd)
				{
					this.m_Window.Hide();
					this.m_Movie.SetVisible(false);
					this.HideObject(true);
					this.m_State = State.End;
				}
				break;

			case State.End:
				break;
			}
		}

		public bool IsEnd()
		{
			return this.m_State == State.End;
		}

		private void DirectionEnd()
		{
			this.m_IsMovieEnd = true;
		}

		/// <summary>
		/// isActive is the state to set: false hides the objects, true shows them again.
		/// </summary>
		private void HideObject(bool isActive)
		{
			foreach (GameObject obj in this.m_HideObjects)
			{
				obj.SetActive(isActive);
			}
		}
	}
}
