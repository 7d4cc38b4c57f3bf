/*
 * Asks the user for a review. The review button closes the dialog and then opens
 * CommonDialogDefine.URL_REVIEW with Application.OpenURL, while cancel only closes it. Both the
 * first activation and each review press are logged through ForceLog.LogError.
 */
using UnityEngine.UI;
using UniRx;

namespace General
{
    public class CommonDialogReview : CommonDialogBase
    {
        /// <summary>
        /// 評価する
        /// </summary>
        [UnityEngine.SerializeField]
        Button m_ButtonReview;
        /// <summary>
        /// キャンセル
        /// </summary>
        [UnityEngine.SerializeField]
        Button m_ButtonCancel;

        private void Start()
        {
            ForceLog.LogError("Show Review Window");
            // ボタンにイベントを登録
            m_ButtonReview.OnClickAsObservable().Subscribe(_ =>
            {
                ForceLog.LogError("Click Review Window");
                Close();
                UnityEngine.Application.OpenURL(CommonDialogDefine.URL_REVIEW);
            }).AddTo(this);

            // ボタンにイベントを登録
            m_ButtonCancel.OnClickAsObservable().Subscribe(_ =>
            {
                Close();
            }).AddTo(this);
        }
    }
}
