/// <summary>
/// Registers this manager's sound cues when it initializes. The two lambdas build each entry:
/// kLogoVoice is added with bank "BANK_ADVERTISE" and cue name "se_adv_" + "001", so AddCueID
/// receives "se_adv_001".
/// </summary>
public class AdvertiseSEManager : SEManager<AdvertiseSEManager.CueId>
{
	// BankName id
	private readonly string BANK_NAME_ADV = "se_adv_";

	protected override void OnInitialize()
	{
		System.Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) =>
			AddCueID(id, bankName, prefix + cueName);

		System.Action<CueId, string, string> AddDictionaryCommon = (id, bankName, cueName) =>
			AddDictionary(id, "BANK_ADVERTISE", bankName, cueName);

		//ロゴSE追加
		AddDictionaryCommon(CueId.kLogoVoice, BANK_NAME_ADV, "001");
	}

	public enum CueId
	{
		kNone = 0,

		kLogoVoice = 1,
	}
}
