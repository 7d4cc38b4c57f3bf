/*
 * Turns joker power updates into sound cues and gauge values. It also relays the joker-draw signal
 * to the gauge view, which subscribes in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin;
using UnityEngine.Events;

namespace Battle
{
    /// <summary>
    ///　ジョーカー演出制御クラス
    /// </summary>
    public class JokerController : MonoBehaviour
    {
        [SerializeField]
        JokerGaugeViewController gaugeViewer;

        /// <summary>
        /// ジョーカーゲージ演出クラス
        /// ※現状事例ではシーカットイン演出から叩いているだけ
        /// </summary>
        public JokerGaugeViewController GaugeView { get { return gaugeViewer; } }

        float m_Value;
        float m_MaxValue;

        /// <summary>
        /// ジョーカー発動演出時に着火させるイベント
        /// </summary>
        [HideInInspector]
        public UnityEvent onJokerDraw = new UnityEvent();

        private void Awake()
        {
            // gaugeViewer must be assigned in the inspector before Awake, so that OnDrawJoker
            // reaches OnDrawedJoker.
            onJokerDraw.AddListener( gaugeViewer.OnDrawedJoker );
        }

        private void Start()
        {

        }

        #region operator
        /// <summary>
        /// ジョーカーパラメータ更新処理
        /// </summary>
        /// <param name="info">ジョーカー情報クラス</param>
        public void ParameterUpdate( JokerInfo info )
        {
            m_MaxValue = info.JokerPowerMax;
            // Sounds play only on an increase. A rise that lands exactly on the maximum from below
            // plays the full cue, and any other rise plays the gain cue. Example with max 100: 80
            // to 100 plays full, 60 to 80 plays gain, 100 to 40 plays nothing. m_Value starts at
            // 0, so the first positive update plays a sound.
            if ( m_Value < info.JokerPower )
            {
                if ( m_Value < m_MaxValue && info.JokerPower == m_MaxValue )
                {
                    SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kJokerGaugeFull );
                }
                else
                {
                    SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kJokerGaugeGain );
                }
            }
            m_Value = info.JokerPower;

            // Values are truncated to int for the gauge.
            gaugeViewer.SetGaugeValue( (int)m_Value, (int)m_MaxValue );
        }

        /// <summary>
        /// ジョーカー発動演出時に着火させるイベント
        /// </summary>
        public void OnDrawJoker()
        {
            onJokerDraw.Invoke();
        }
        #endregion
    }
}
