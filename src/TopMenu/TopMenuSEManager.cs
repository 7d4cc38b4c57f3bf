/*
 * Registers the top menu's scene-start and scene-change sound cues with the base SEManager.
 */
using System;
using General;

namespace TopMenu
{
  /// <summary>
  /// トップメニュー用SE管理クラス
  /// </summary>
  public class TopMenuSEManager : SEManager<TopMenuSEManager.CueId>
  {
    #region プロパティ

    /// <summary>
    /// キューID
    /// </summary>
    public enum CueId
    {
      kNone,
      kSceneStart,
      kSceneChange,
    }

    /// <summary>
    /// 読み込みバンク名
    /// </summary>
    private readonly string BANK_NAME_MENU = "se_menu_";

    #endregion
      protected override void OnInitialize()
      {
        // 辞書にCueを登録する
        // キューIDとキュー名を紐付け
        Action<CueId, string, string, string> AddDictionary = (id, bankName, prefix, cueName) =>
        {
          AddCueID(id, bankName, prefix + cueName);
        };
        // Each cue goes under the bank "BANK_MENU", with its cue name built as prefix plus number,
        // so kSceneChange maps to se_menu_027; kNone gets no entry.
        Action<CueId, string, string> add = (id, bankName, cueName) => { AddDictionary(id, "BANK_MENU", bankName, cueName); };


        add(CueId.kSceneStart, BANK_NAME_MENU, "026");
        add(CueId.kSceneChange, BANK_NAME_MENU, "027");
      }
  }
}
