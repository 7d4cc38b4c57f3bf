/*
 * Voice manager that loads one cue sheet of touch voices, chosen by the serialized bankNames
 * value, and maps five cue IDs to cue names equal to their own enum names.
 */
using General;
using UnityEngine;

public class TouchVoiceManager : SEManager<TouchVoiceManager.CueId>
{
  #region プロパティ

  /// <summary>
  /// 読み込みバンク名
  /// </summary>
  public enum BankNames
  {
    BANK_TOUCH_JIN,
    BANK_TOUCH_AYAKA,
    BANK_TOUCH_KOUHEI,
    BANK_TOUCH_MARINE,
    BANK_TOUCH_GUNJI,
    BANK_TOUCH_SAYA,
    BANK_TOUCH_TOKIYA,
  }

  [SerializeField]
  private BankNames bankNames;

  /// <summary>
  /// キュー名
  /// </summary>
  public enum CueId
  {
    kTouch1,
    kTouch2,
    kTouch3,
    kTouch4,
    kSecret1,
  }

  private readonly string Extension_Acb = ".acb";
  private readonly string Extension_Awb = ".awb";

  #endregion

  /// <summary>
  /// バンクを事前に読み込んでおく
  /// </summary>
  protected override void OnInitialize()
  {
    // 辞書にCueを登録する
    // キューIDとキュー名を紐付け
    string bankName = bankNames.ToString();
    // The cue sheet and its .acb and .awb files are all named after the selected enum value; if
    // AddCueSheet returns null, no cues are registered.
    if(CriAtomWrapper.AddCueSheet(bankName, bankName + Extension_Acb, bankName + Extension_Awb, SingletonMonoBehaviour<SoundBindManager>.Instance.BinderInfo) == null) return;

    System.Action<CueId, string> add = (id, cueName) =>
    {
      AddCueID(id, bankName, cueName);
    };

    add(CueId.kTouch1, "kTouch1");
    add(CueId.kTouch2, "kTouch2");
    add(CueId.kTouch3, "kTouch3");
    add(CueId.kTouch4, "kTouch4");
    add(CueId.kSecret1, "kSecret1");
  }
}
