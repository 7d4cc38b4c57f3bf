/*
 * Registers the footer's sound-effect cues with the SEManager base class. OnInitialize maps
 * kPageChange to a bank and a cue name built from a prefix plus a suffix; kNone gets no entry.
 */
using UnityEngine;
using System;

/// <summary>
/// フッターの効果音を管理するクラス
/// </summary>
public class FooterSEManager : SEManager<FooterSEManager.CueId>
{
	/// <summary>
	/// キューIDの定義
	/// </summary>
	public enum CueId
	{
		kNone,
		kPageChange
	}

	private readonly string BANK_NAME_MENU = "se_menu_";

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public FooterSEManager()
	{
	}

	/// <summary>
	/// ディクショナリに情報を追加する。
	/// </summary>
	protected override void OnInitialize()
	{
		Action<CueId, string, string, string> AddDictionary = (CueId id, string bankName, string prefix, string cueName) =>
		{
			AddCueID(id, bankName, prefix + cueName);
		};

		Action<CueId, string, string> SetDictionary06 = (CueId id, string bankName, string cueName) =>
		{
			AddDictionary(id, "BANK_MENU", bankName, cueName);
		};
		// Trace: AddCueID gets kPageChange, bank "BANK_MENU" and cue "se_menu_" + "107" =
		// "se_menu_107". The argument named bankName in SetDictionary06 becomes the prefix, not
		// the bank.
		SetDictionary06(CueId.kPageChange, BANK_NAME_MENU, "107");
	}
}
