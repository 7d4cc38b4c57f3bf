/*
 * Guides the user through age verification. First an announcement dialog is shown; its second
 * action opens a clone of the DialogAgeAuth prefab for entering the birth year and month.
 * Confirming with Yes in a select dialog runs CheckText, which shows a loading window and saves
 * the date through UserDataManager. When the save and the user-changed event both arrive, the
 * input dialog is closed, and its close action then shows the completion dialog.
 */
using Alralin.Modules.Managers;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Shop
{
    /// <summary>
    /// 年齢認証用のコントローラ
    /// </summary>
    public class AgeAuthController : MonoBehaviour
    {
        #region Constant Class.

        //ダイアログ

        /// <summary>年齢確認ダイアログタイトル</summary>
        private static readonly string TEXT_DIALOG_CONVERSION_TITLE = "年齢認証";
        /// <summary>年齢確認ダイアログテキスト</summary>
        private static readonly string TEXT_DIALOG_CONVERSION_TEXT = "有料アイテムを購入するには年齢認証が必要です。\n1ヶ月あたりの限度額は次の通りです。\n13歳未満\u3000\u3000\u3000：\u3000\u3000\u3000 5,000円\n20歳未満\u3000\u3000\u3000：\u3000\u3000  20,000円\n\n・必ず正しい生年月を設定してください。\u3000\u3000\n・未成年の方は保護者の同意を得てください。\n・この登録は一度のみで次回以降は不要です。\n・登録情報は年齢認証以外には使用しません。";
        /// <summary>数字入力ダイアログタイトル</summary>
        private static readonly string TEXT_DIALOG_CONFIRM_TITLE = "年齢認証";
        /// <summary>数字入力ダイアログテキスト</summary>
        private static readonly string TEXT_DIALOG_CONFIRM_TEXT = "生年月を設定してください。";
        /// <summary>年齢認証誕生日確認ダイアログタイトル</summary>
        private static readonly string TEXT_DIALOG_CONFIRM_BIRTHDAY_TITLE = "年齢認証";
        /// <summary>年齢認証誕生日確認ダイアログテキスト</summary>
        private static readonly string TEXT_DIALOG_CONFIRM_BIRTHDAY_TEXT = "{0} で、よろしいですか？";
        /// <summary>年齢認証完了ダイアログタイトル</summary>
        private static readonly string TEXT_DIALOG_COMPLETE_BIRTHDAY_TITLE = "年齢認証完了";
        /// <summary>年齢認証完了ダイアログテキスト</summary>
        private static readonly string TEXT_DIALOG_COMPLETE_BIRTHDAY_TEXT = "ありがとうございます。\n年齢認証を完了しました。\n引き続きコード・オブ・ジョーカーを\nお楽しみください。";

        #endregion Constant Class.

        #region Serialize Fields.

        /// <summary>年齢確認ダイアログ</summary>
        [Tooltip("年齢認証ダイアログ")]
        [SerializeField]
        private DialogAgeAuth m_ageAuth;

        #endregion Serialize Fields.

        #region Private Members.

        /// <summary>
        /// Created on the first OpenAgeAuth call and reused by later calls.
        /// </summary>
        private DialogAgeAuth m_cloneAgeAuth;
        /// <summary>
        /// Set by the user-changed event, or forced on error, to end the wait in _CheckText.
        /// </summary>
        protected bool m_updated;

        #endregion Private Members.

        #region Public Methods.
        
        /// <summary>
        /// 年齢確認ダイアログ表示処理
        /// </summary>
        /// <param name="isSettingCheck">設定済みチェックの有無</param>
        public void AnnounceAgeAuth(bool isSettingCheck = false)
        {
            // With the check on, the announcement is skipped when a birth date is already stored.
            if (isSettingCheck == true)
            {
                if(IsSettingBirthday() == true)
                    return;
            }
            var info = SingletonMonoBehaviour<General.CommonDialogManager>.Instance.DialogAnnouncement;
            info.SetInfo(TEXT_DIALOG_CONVERSION_TITLE, TEXT_DIALOG_CONVERSION_TEXT, TextAnchor.MiddleCenter);
            info.SetAction(
                null,
                () =>
                {
                    // The second action starts OpenAgeAuth as a coroutine that is stopped if this
                    // object is destroyed.
                    Observable.FromCoroutine(() => OpenAgeAuth(), false)
                    .Subscribe()
                    .AddTo(this);
                });
            info.Open();
        }

        /// <summary>ユーザーの誕生日データが設定済みか</summary>
        private bool IsSettingBirthday()
        {
            // Only a FormatException while reading DateOfBirth counts as "not set"; any other
            // exception goes up to the caller.
            try
            {
                var dateOfBirth = UserDataManager.Instance.User.DateOfBirth;
                Debug.Log(dateOfBirth.ToString());
            }
            catch (System.FormatException ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
            return true;
        }

        #endregion Public Methods.

        #region Private Methods.

        /// <summary>年齢認証ダイアログが作成されるのを待つ処理</summary>
        private IEnumerator OpenAgeAuth()
        {
            // Without the serialized prefab nothing opens, and no error is shown.
            if (m_ageAuth == null)
            {
                yield break;
            }

            if (m_cloneAgeAuth == null)
            {
                m_cloneAgeAuth = UnityEx.CreateAddChild(this.gameObject, m_ageAuth.gameObject, true).GetComponent<DialogAgeAuth>();
            }

            // Runs when the input dialog finishes closing, which CheckText triggers after a
            // successful save.
            m_cloneAgeAuth.SetActionFinishedClose(
                () =>
                {
                    //「OK」ダイアログの出力
                    var informationDialog = SingletonMonoBehaviour<General.CommonDialogManager>.Instance.DialogOK;
                    // DialogOK is shared, so the actions left from earlier uses are cleared first.
                    informationDialog.SetAction(null, null);
                    informationDialog.SetInfo(
                        TEXT_DIALOG_COMPLETE_BIRTHDAY_TITLE,
                        TEXT_DIALOG_COMPLETE_BIRTHDAY_TEXT);
                    informationDialog.Open(General.CommonDialogOK.ButtonType.CLOSE);
                });

            m_cloneAgeAuth.SetActionClickButton(
                () =>
                {
                    // 内容の確認ダイアログ
                    var selectDialog = SingletonMonoBehaviour<General.CommonDialogManager>.Instance.DialogSelect;
                    selectDialog.SetInfo(
                        TEXT_DIALOG_CONFIRM_BIRTHDAY_TITLE,
                        String.Format(TEXT_DIALOG_CONFIRM_BIRTHDAY_TEXT, m_cloneAgeAuth.BirthDayWithUnit()),
                        TextAnchor.MiddleCenter);
                    selectDialog.SetAction(null, () =>
                    {
                        // 確認結果
                        if (selectDialog.IsYes == true)
                        {
                            // 認証OK
                            Observable.FromCoroutine(() => CheckText(m_cloneAgeAuth.BirthDay))
                                .Subscribe()
                                .AddTo(this);
                        }
                    });
                    selectDialog.Open(General.CommonDialogSelect.ButtonType.YES_NO);
                });
            m_cloneAgeAuth.SetInfo(TEXT_DIALOG_CONFIRM_TITLE, TEXT_DIALOG_CONFIRM_TEXT);
            m_cloneAgeAuth.Open();
        }

        #region Check Text

        /// <summary>入力文字列チェック(ローディングつき)</summary>
        private IEnumerator CheckText(string i_text)
        {
            // The loading window covers the whole request and is closed whether or not the request
            // fails.
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

            var isError = false;
            yield return StartCoroutine(_CheckText(i_text, (error) =>
            {
                if (error != null)
                {
                    SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(error.Message);
                    // On error the error is reported and isError keeps the input dialog open.
                    isError = true;
                }
            }));
            SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();

            if (isError == false)
            {
                // Closing here sets off the finished-close action, which shows the completion
                // dialog.
                m_cloneAgeAuth.Close();
            }
        }

        /// <summary>入力文字列チェック</summary>
        private IEnumerator _CheckText(string i_text, System.Action<Exception> callback)
        {
            // Reset before subscribing, so an earlier change event cannot end this wait.
            m_updated = false;

            bool finished = false;
            Exception ex = null;

            // 正規なら適用
            var year = int.Parse(i_text.Substring(0, 4));
            // i_text is read as yyyyMM; for example, "200104" gives year 2001 and month 4. Text
            // that is too short, not numeric or holds a month outside 1–12 throws.
            var month = int.Parse(i_text.Substring(4, 2));
            // The day is always 1, because only the year and month are collected.
            var date = new System.DateTime(year, month, 1);
            // Subscribes before the request, so a change event raised during it is not missed.
            UserDataManager.Instance.User.OnChanged += OnChangedName;
            UserDataManager.Instance.User.SetDateOfBirth(date, (error) =>
            {
                if (error != null)
                {
                    // A failed save raises no change event, so the flag is forced here to let the
                    // wait loop end.
                    m_updated = true;
                }

                finished = true;
                ex = error;
            });

            // Waits until the save callback has run and either the change event has fired or an
            // error has been received.
            while (finished == false || m_updated == false)
            {
                yield return null;
            }

            UserDataManager.Instance.User.OnChanged -= OnChangedName;
            // Passes the save error, or null on success, to CheckText.
            callback(ex);
        }

        /// <summary>ユーザー情報が更新されたコールバック</summary>
        protected void OnChangedName(object sender, EventArgs e)
        {
            // Only sets the flag that _CheckText waits on, whatever field of the user changed.
            m_updated = true;
            Debug.Log("updated User DateOfBirth");
        }
        #endregion

        #endregion Private Methods.
    }
}
