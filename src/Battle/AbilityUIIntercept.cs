/*
 * Shows an intercept card's ability as a small state machine polled through Update. The first call
 * calls HandLockTriggerZone only for the local player's card, plays a voice picked by m_Count,
 * drops the card from the trigger zone once its activations are used up and opens the ability
 * window. Later calls wait for that window to end, then call HandLockNormal and let IsEnd report
 * true.
 */
namespace Battle
{
	public class AbilityUIIntercept : IAbilityUI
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

		public AbilityUIIntercept(PlayerController player, CardInfo card, AbilityInfo abilityInfo, int count)
		{
			this.m_Player = player;
			this.m_CardInfo = card;
			this.m_AbilityInfo = abilityInfo;
			// True when the card's owner turn matches the local player's turn.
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
				if (this.m_IsSelf)
				{
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockTriggerZone(true);
				}
				//二枚目までのカードなら、「リンクチャージ成功」再生
				if (m_Count < 2)
			   {
					m_Player.PlayVoice(CharaVoiceManager.CueId.kInterceptPlay);
				}
				//それ以降なら、「連続カード発動」を再生。
				else
				{
					m_Player.PlayVoice(CharaVoiceManager.CueId.kContinuousCardPlay);
				}

				//発動回数が残り0になれば、トリガーゾーンから消す
				if (this.m_CardInfo.ActivationCount <= 0)
				{
					this.m_Player.RemoveTriggerCard(this.m_CardInfo.Index);
				}
				this.m_Window.SetWindow(this.m_AbilityInfo, this.m_CardInfo, -1, this.m_IsSelf, true);
				this.m_State = State.DispUIWait;
				break;

			case State.DispUIWait:
				if (this.m_Window.IsEnd())
				{
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal(true);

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
