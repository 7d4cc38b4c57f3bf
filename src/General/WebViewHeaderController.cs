/*
 * Header bar shown above the web view. Its close button destroys the view, then runs a one-shot
 * action set by SetCloseAction. SetActive routes to Open, which moves the header and its parent to
 * the end of their sibling lists, or to Close, which only hides it.
 */
using UnityEngine;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;

namespace General
{
	public class WebViewHeaderController : MonoBehaviour
	{
		[SerializeField, Tooltip("閉じるボタン")]
		private Button m_CloseButton = null;

		private UnityAction m_Action = null;

		private void Start()
		{
			m_CloseButton.OnClickAsObservable().Subscribe(_ =>
			{
				CloseAll();
			})
			.AddTo(this);
		}

		public void SetCloseAction(UnityAction i_Action)
		{
			m_Action = i_Action;
		}

		public void SetActive(bool i_Active)
		{
			if(i_Active)
			{
				Open();
			}
			else
			{
				Close();
			}
		}

		private void Open()
		{
			CommonDialogManager.Instance.SetCamea();
			transform.parent.SetAsLastSibling();
			transform.SetAsLastSibling();
			gameObject.SetActive(true);
		}

		private void Close()
		{
			gameObject.SetActive(false);
		}

		private void CloseAll()
		{
			var webView = WebViewController.Instance;
			webView.Close();

			if(m_Action != null)
			{
				m_Action.Invoke();
				// Cleared after one use, so a second press does not repeat it.
				m_Action = null;
			}
		}
	}
}
