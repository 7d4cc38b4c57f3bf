/*
 * A one-message dialog: Initialize copies the type, text and end callback from the info, and Open
 * shows it and plays the open sound. Close(bool) hides it before reporting the result to the
 * callback.
 */
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using General;

namespace DeckEdit
{
  /// <summary>
  /// ダイアログコントローラ
  /// </summary>
  public class DeckEditDialogController : ADeckEditDialog
  {
    // １パネタイプに対応
    public override void Initialize(DeckEditDialogInfo info)
    {
      Type = info.Type;
      m_Text.text = info.Message;
      EventOnEnd = info.EventOnEnd;
    }

    public override void Open()
    {
      gameObject.SetActive(true);
      //SEを鳴らす
      SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDialogOpen);

    }

    // 成功かどうか
    public override void Close(bool isSuccess)
    {
      Close();
      EventOnEnd(isSuccess);
    }

    public override void Close()
    {
      gameObject.SetActive(false);
    }
  }
}
