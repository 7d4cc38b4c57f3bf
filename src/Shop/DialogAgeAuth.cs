/*
 * Age-verification dialog that reads a birth year and month from two scroll pickers. When OK is
 * tapped, it joins the strings returned by AgeYearList and AgeMonthList into BirthDay, then runs
 * the action set through SetActionClickButton or, if none is set, closes itself. Open clears
 * BirthDay before showing, so a value from an earlier opening does not carry over.
 * BirthDayWithUnit reads the stored year and month back as numbers for display through a shared
 * format string.
 */
using General;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

namespace Shop
{
    /// <summary>
    /// 年齢認証ダイアログ
    /// </summary>
    public class DialogAgeAuth : CommonDialogBase
    {
        /// <summary>
        /// 説明
        /// </summary>
        [SerializeField]
        [Tooltip("説明")]
        private Text m_contents;

        /// <summary>
        /// 閉じる(OK)ボタン
        /// </summary>
        [SerializeField]
        [Tooltip("閉じる(OK)ボタン")]
        private Button m_btnOk;

        /// <summary>
        /// 生年月日(保存用)
        /// </summary>
        public string BirthDay { get; set; }

        /// <summary>
        /// スクロール年
        /// </summary>
        [Tooltip("スクロール年")]
        [SerializeField]
        private GameObject m_scrollYear;

        /// <summary>
        /// スクロール月
        /// </summary>
        [Tooltip("スクロール月")]
        [SerializeField]
        private GameObject m_scrollMonth;

        /// <summary>
        /// アクションボタン保存用
        /// </summary>
        private UnityAction OnClick = null;

        // Use this for initialization
        void Start()
        {
            // クリック初期化
            m_btnOk.OnClickAsObservable().Subscribe(_ =>
            {
                // 年と月から誕生日を取得
                string newYear = m_scrollYear.GetComponent<AgeYearList>().GetCenterString();
                // The pickers return raw strings, four digits for a year and two for a month,
                // giving a six-character BirthDay in year-then-month order.
                string newMonth = m_scrollMonth.GetComponent<AgeMonthList>().GetCenterString();
                // アクション判定および後の処理
                BirthDay = newYear + newMonth;
                // When an action is set, closing the dialog is left to that action.
                if (OnClick != null) { OnClick(); }
                else { Close(); }
            })
            .AddTo(this);
        }

        /// <summary>
        /// 単位付きの生年月日を取得
        /// </summary>
        /// <returns></returns>
        public string BirthDayWithUnit()
        {
			// Takes characters 0 to 3 as the year and 4 to 5 as the month, so it depends on the
			// six-character form built by the OK handler.
			int year = int.Parse(BirthDay.Substring(0,4));
			int month = int.Parse(BirthDay.Substring(4, 2));
			return string.Format(ShopDefine.TEXT_AGE_AUTH_BIRTHDAY, year, month);
		} 

        /// <summary>
        /// タイトル,本文の設定
        /// </summary>
        /// <param name="i_title">タイトル</param>
        /// <param name="i_text">本文</param>
        public void SetInfo(string i_title, string i_text)
        {
            SetTitle(i_title);
            m_contents.text = i_text;
        }

        public override void Open()
        {
            // 誕生日情報削除
            BirthDay = string.Empty;

            // 他ダイアログが開いていてもこのダイアログを最前面に持ってこない。
            m_IsEnableLastSibling = false;

            base.Open();
        }

        /// <summary>
        /// ダイアログ終了
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// 閉じる完了時のアクションを設定
        /// </summary>
        /// <param name="i_action"></param>
        public void SetActionFinishedClose(UnityAction i_action)
        {
            m_ActionClose = i_action;
        }

        /// <summary>
        /// (OK)ボタンをタップ時アクション設定
        /// 成功 失敗それぞれ持たせるためここポイント
        /// </summary>
        /// <param name="i_action"></param>
        public void SetActionClickButton(UnityAction i_action)
        {
            // Passing null restores the default of closing the dialog on OK.
            OnClick = i_action;
        }
    }
}
