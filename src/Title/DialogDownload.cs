/*
 * Download progress dialog with a tips panel. Open resets the bar to empty and fills the tips
 * before the base open. The Set methods update the bar, the percentage text and the announcement.
 * Close plays the out animation when an Animator is assigned, otherwise it scales the window from
 * one to zero. Either way, CloseFinish runs afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using General;

namespace Title
{
	public class DialogDownload : CommonDialogBase
	{
		public static readonly string WINDOW_OUT_ANIMATION_NAME = "DialogDownload_out";

		[SerializeField]
		[Tooltip("プレグレスバー")]
		private Image m_progressBar;

		[SerializeField]
		[Tooltip("プログレスカウンターテキスト")]
        private Text m_progressCounter;
				[SerializeField]
        [Tooltip("プログレスバーのテキスト")]
		private Text m_textDialog;

        [SerializeField]
        [Tooltip("Tipsタイトル")]
        private Text m_textTipsTitle;

        [SerializeField]
        [Tooltip("Tipsメッセージ")]
        private Text m_textTipsMessage;

        [Tooltip("Tipsカードのスプライト")]
        [SerializeField]
        private Image m_pictureCards;

        public void Open(Tips.Data i_data)
        {
            m_progressBar.fillAmount = 0.0f;
            SetTips(i_data);
            base.Open();
        }

        public void Close()
        {
            if (m_Animator != null)
            {
                m_Animator.Play(WINDOW_OUT_ANIMATION_NAME);
                StartCoroutine(WaitForWindowAnimation(new UnityEngine.Events.UnityAction(CloseFinish)));
            }
            else
            {
                StartCoroutine(WindowAnimation(Vector3.one, Vector3.zero, CommonDialogDefine.WINDOW_ANIMATION_TIME, new UnityEngine.Events.UnityAction(CloseFinish)));
            }
        }

		public void SetTips(Tips.Data i_data)
		{
			m_textTipsTitle.text = i_data.title;
			m_textTipsMessage.text = i_data.discription;
			m_pictureCards.sprite = i_data.sprite;
		}

		public void SetProgressBar( int current, int max )
		{
			// Float division, so a max of 0 yields infinity or NaN instead of throwing.
			m_progressBar.fillAmount = ((float) current / (float) max);
		}

		public void SetProgressText( int current, int max )
		{
			float percentage = (float) current / (float) max;
			// "0.0%" multiplies by 100 and keeps one decimal: 37 of 200 gives "18.5%".
			m_progressCounter.text = percentage.ToString("0.0%");
		}

		public void SetAnnounceText( string i_text )
		{
			m_textDialog.text = i_text;
		}
	}
}
