/*
 * Opens the shared OK and Yes/No dialogs held by CommonDialogManager with friend-screen text, and
 * passes the caller's close handling through to the dialog's close action.
 */
using General;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using System;

namespace Friend
{
    public class FriendCommonDialogManager
    {
        /// <summary>
        ///  お知らせダイアログを開く
        /// </summary>
        /// <param name="title"> ダイアログタイトル</param>
        /// <param name="message">ダイアログ文章</param>
        /// <param name="onClose">ダイアログを閉じた時の処理</param>
        public static void OpenNoticeDialog(string title, string message, Action onClose = null)
        {
            // The OK dialog is one shared instance, so each call overwrites the title, message and
            // actions set by any earlier caller.
            CommonDialogOK commonDialog = CommonDialogManager.Instance.DialogOK;
            commonDialog.SetInfo(
                title,
                message
                );
            commonDialog.SetAction(
                null,
                () =>
                {
                    // onClose is optional; when it is null, closing the dialog does nothing extra.
                    if (onClose != null)
                    {
                        onClose();
                    }
                });
            commonDialog.Open(CommonDialogOK.ButtonType.CLOSE);
        }

        /// <summary>
        /// 承認ダイアログを開く
        /// </summary>
        /// <param name="title"> ダイアログタイトル</param>
        /// <param name="message">ダイアログ文章</param>
        /// <param name="onClose">ダイアログを閉じた時の処理</param>
        public static void OpenSelectDialog(string title, string message, Action<bool> onClose)
        {
            CommonDialogSelect selectDialog = CommonDialogManager.Instance.DialogSelect;
            selectDialog.SetInfo(
                title,
                message,
                TextAnchor.MiddleCenter
                );
            selectDialog.Open(CommonDialogSelect.ButtonType.YES_NO);
            selectDialog.SetAction(null,
            () =>
            {
                // IsYes is read only when the close action runs, so the callback gets the button
                // the user chose; onClose is invoked without a null check and must be supplied.
                onClose(selectDialog.IsYes);
            });

         }
    }
}
