/*
 * Shows the matching status and a waiting countdown that loops: it counts down from the given
 * seconds, shows a dialog for DIALOG_DISP_TIME, then restarts. SetStatusComplete breaks the loop
 * by hiding the latency text and closing the dialog, since both restart steps first check that
 * those objects are still active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Matching
{
	public class MatchingStatusViewer : MonoBehaviour
	{
		#region SERIALIZE_FIELD

		[SerializeField, Tooltip("ステータステキスト")]
		private Text m_StatusText = null;

		[SerializeField, Tooltip("待ち時間テキスト")]
		private Text m_LatencyText = null;

		[SerializeField, Tooltip("ダイアログ")]
		private General.CommonDialogSimple m_Dialog = null;

		#endregion // SERIALIZE_FIELD

		#region VARIABLE

		private int m_Latency = 0;

		#endregion // VARIABLE


		#region PUBLIC_METHOD
		
		public void Initialize(int i_Latency)
		{
			// Init base variable
			m_StatusText.text = MatchingDefine.TEXT_STATUS_SEARCHING;
			m_Latency = i_Latency;
			m_LatencyText.text = string.Format(MatchingDefine.TEXT_LATENCY, m_Latency);

			// Strat count down
			StartCountDown(m_Latency);

			MatchingSEManager.Instance.Play(MatchingSEManager.CueId.kDispWindow);
		}
		
		#endregion // PUBLIL_METHOD

		#region PRIVATE_METHOD

		/// <summary>
		/// Timer emits 0, 1, 2... one second apart, starting at once. For a CountTime of 30 the
		/// values are 30 down to 1, and the sequence completes when 0 would come, about 30 s in; a
		/// CountTime of 0 or less completes on the first tick.
		/// </summary>
		private IObservable<int> CreateCountDownObservable(int CountTime)
		{
			var countDownObservable = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));

			return countDownObservable
				.Select(x => (int) (CountTime - x))
				.TakeWhile(x => x > 0);
		}

		private void StartCountDown(int i_Latency)
		{
			// Publish makes the sequence shared, and subscribing before Connect ensures the first
			// value reaches the text.
			var derivedSequence = CreateCountDownObservable(i_Latency).Publish();

			derivedSequence.Subscribe(time => { m_LatencyText.text = string.Format(MatchingDefine.TEXT_LATENCY, time); },
				()=>
				{
					// The dialog appears only while the latency text is visible, which means the
					// status is not yet complete.
					if(m_LatencyText.gameObject.activeSelf)
					{
						StartDispDialog();	
					}
				})
				.AddTo(this);

			derivedSequence.Connect();
		}

		private void StartDispDialog()
		{
			m_Dialog.Initialize(null, null, null, true);
			m_Dialog.Open();

			IObservable<long> disappearDialog = Observable.Timer(TimeSpan.FromSeconds(MatchingDefine.DIALOG_DISP_TIME));

			disappearDialog.Subscribe(_ =>
			{
				if(m_Dialog.gameObject.activeSelf)
				{
					// Resets the text to the full m_Latency before the new countdown starts.
					m_LatencyText.text = string.Format(MatchingDefine.TEXT_LATENCY, m_Latency);
					StartCountDown(m_Latency);
					m_Dialog.Close();
				}
			}).AddTo(this);
		}
		#endregion // PRIVATE_METHOD

		public void SetStatusComplete()
		{
			m_StatusText.text = MatchingDefine.TEXT_STATUS_COMPLETE;
		    m_LatencyText.text = string.Empty;
			m_LatencyText.gameObject.SetActive(false);
		    if (m_Dialog.gameObject.activeSelf)
		    {
		        m_Dialog.Close();
		    }
		}
	}
}
