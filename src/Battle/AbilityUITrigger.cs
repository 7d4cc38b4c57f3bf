/*
 * Shows a trigger card's ability in two steps polled through Update: the first call locks the
 * hand, plays a voice picked by m_Count, removes the card from the trigger zone and opens the
 * ability window; later calls wait for the window to end. Unlike the intercept version it removes
 * the card without checking its activation count and changes no hand lock at the end.
 */
namespace Battle
{
	public class AbilityUITrigger : IAbilityUI
	{
		private enum State
		{
			Init,
			DispUIWait,
			End,
		}

		private State m_State;
		private AbilityWindowController m_Window;
		private PlayerController m_Player;
		private CardInfo m_CardInfo;
		private AbilityInfo m_AbilityInfo;
		private bool m_IsSelf;
		private int m_Count;

		public AbilityUITrigger(PlayerController player, CardInfo card, AbilityInfo abilityInfo, int count)
		{
			this.m_Player = player;
			this.m_CardInfo = card;
			this.m_AbilityInfo = abilityInfo;
			this.m_IsSelf = card.Turn == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Turn;

			this.m_Count = count;

			this.m_Window = BattleObjects.Get<AbilityWindowController>(EObject.AbilityInfoWindow);

			this.m_State = State.Init;
		}

		public void Update()
		{
			switch (this.m_State)
			{
			case State.Init:
				SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLock(true);
				// A count of 0 or 1 plays the trigger voice; 2 and above take the branch below.
				if (m_Count < 2)
				{
					m_Player.PlayVoice(CharaVoiceManager.CueId.kTriggerPlay);
				}
				//それ以降なら、「連続カード発動」を再生。
				else
				{
					m_Player.PlayVoice(CharaVoiceManager.CueId.kContinuousCardPlay);
				}
				this.m_Player.RemoveTriggerCard(this.m_CardInfo.Index);
				this.m_Window.SetWindow(this.m_AbilityInfo, this.m_CardInfo, -1, this.m_IsSelf, true);
				this.m_State = State.DispUIWait;
				break;

			case State.DispUIWait:
				if (this.m_Window.IsEnd())
				{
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
	}
}
