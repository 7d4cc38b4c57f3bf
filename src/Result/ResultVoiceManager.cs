/*
 * Adds the result voice cue sheet and maps each CueId to the cue of the same name in that bank. If
 * the cue sheet cannot be added, it registers no IDs.
 */
namespace Result
{
	public class ResultVoiceManager : SEManager<ResultVoiceManager.CueId>
	{
		public enum CueId
		{
			kWin,
			kLose,
			kHighestRank,
			kHighRank,
			kMiddleRank,
			kLowRank,
			kLowestRank
		}

		[UnityEngine.SerializeField]
		private string m_BankName = "BANK_RESULT_";

		protected override void OnInitialize()
		{
			if (CriAtomWrapper.AddCueSheet(this.m_BankName, this.m_BankName + ".acb", this.m_BankName + ".awb", SingletonMonoBehaviour<General.SoundBindManager>.Instance.BinderInfo) == null)
			{
				return;
			}
			// Binds every cue to this bank, so each call below passes only the ID and the cue
			// name.
			System.Action<CueId, string> action = delegate(CueId id, string cueName)
			{
				this.AddCueID(id, this.m_BankName, cueName);
			};
			action(CueId.kWin, "kWin");
			action(CueId.kLose, "kLose");
			action(CueId.kHighestRank, "kHighestRank");
			action(CueId.kHighRank, "kHighRank");
			action(CueId.kMiddleRank, "kMiddleRank");
			action(CueId.kLowRank, "kLowRank");
			action(CueId.kLowestRank, "kLowestRank");
		}
	}
}
