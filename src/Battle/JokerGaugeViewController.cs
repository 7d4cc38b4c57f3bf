/*
 * Animates the joker gauge slider. Init runs lazily on the first SetGaugeValue or OnDrawedJoker
 * call. A higher value starts a GaugeGain coroutine that steps the slider up with a handle glow,
 * and restarts it if one is running. A lower value stops that coroutine and jumps directly. The
 * max effect shows only when the gauge equals the stored maximum. OnDrawedJoker runs UseAnimation,
 * which fades the fill out; the next gain turns it white again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    ///　ジョーカーゲージ演出制御クラス
    /// </summary>
    public class JokerGaugeViewController : MonoBehaviour
    {
        private static readonly string ObjPath_MaskHandler = "Slider/Mask_HandleEffect";
        private static readonly string ObjPath_JokerMax = "Slider/effect_JokerGaugeMax";
        private static readonly string ObjPath_JokerUse = "Slider/effect_JokerGaugeUse";
        private static readonly string ObjPath_Bar = "Slider/Fill Area/Fill";
        private static readonly string ObjPath_HandleAnim = "Handle Slide Area/JokerGauge_Handle";

        /// <summary>
        /// Hashes of the handle glow's intro and exit states, played on the animator found under
        /// the handle effect.
        /// </summary>
        private static readonly int AnimHash_HandleIn = Animator.StringToHash( "JokerGauge_Handle_In" );
        private static readonly int AnimHash_HandleOut = Animator.StringToHash( "JokerGauge_Handle_Out" );

        Slider	slider;
		Image fillImage;

        GameObject m_EffectHandler;
        GameObject m_EffectJokerMax;
        GameObject m_EffectJokerUse;

        /// <summary>
        /// Coroutine started by the last increase, stopped before a new one starts or on a
        /// decrease.
        /// </summary>
        Coroutine m_Col;
        int m_MaxValue;

        bool m_IsInit;

        /// <summary>
        /// Slider units added per fixed step while the gauge fills.
        /// </summary>
        private static readonly int GainOffset = 1;

        /// <summary>
        /// ジョーカーゲージ演出の初期化を行う
        /// コルーチン開始時にもこれが呼ばれているので、頭でフラグを管理しなくて済むようになった。
        /// </summary>
        private void Init()
        {
            slider = GetComponentInChildren<Slider>();
            fillImage = transform.FindChild( ObjPath_Bar ).GetComponentInChildren<Image>();
            m_EffectHandler = transform.FindChild( ObjPath_MaskHandler ).gameObject;
            m_EffectJokerMax = transform.FindChild( ObjPath_JokerMax ).gameObject;
            m_EffectJokerUse = transform.FindChild( ObjPath_JokerUse ).gameObject;
            slider.value = 0;
            m_Col = null;
            m_IsInit = true;
        }

        /// <summary>
        /// ジョーカーゲージ演出にジョーカー増減値の値を与える
        /// </summary>
        /// <param name="value">変更後の値</param>
        /// <param name="maxValue">ジョーカー最大値</param>
        public void SetGaugeValue( int value, int maxValue )
        {
            if ( !m_IsInit )
            {
                Init();
            }

            m_MaxValue = maxValue;

            // Values are compared as ints. An equal value changes nothing, not even the max
            // effect.
            if ( (int)slider.value < value )
            {
                if( m_Col != null )
                {
                    StopCoroutine( m_Col );
                    m_Col = null;
                }
                m_Col = StartCoroutine(GaugeGain(slider.value, value));
            }
            else if ( (int)slider.value > value )
            { 
                if( m_Col != null )
                {
                    StopCoroutine( m_Col );
                    m_Col = null;
                    // The glow is hidden only when a gain coroutine was stopped, since that
                    // coroutine would otherwise have hidden it.
                    m_EffectHandler.SetActive( false );
                }
                slider.value = value;
                // The max effect is shown only when the value equals the stored maximum.
                m_EffectJokerMax.gameObject.SetActive( value == m_MaxValue );
            }
        }

        /// <summary>
        /// ジョーカードロー完了時実行
        /// </summary>
        public void OnDrawedJoker()
        {
            if ( !m_IsInit )
            {
                Init();
            }
            // Not stored in m_Col, so SetGaugeValue does not stop it.
            StartCoroutine( UseAnimation() );
        }

        /// <summary>
        /// ジョーカーゲージ増減演出
        /// 上がる時には発光エフェクトを表示します
        /// </summary>
        /// <param name="baseValue">変更元の値</param>
        /// <param name="toValue">変更先の値</param>
        IEnumerator GaugeGain( float baseValue, int toValue )
        {
            var anim = m_EffectHandler.transform.FindChild( ObjPath_HandleAnim ).GetComponent<Animator>();

            // Makes the fill opaque again after UseAnimation cleared it.
            fillImage.color = Color.white;

            // 発光エフェクトを表示
            if ( !m_EffectHandler.activeSelf )
            {
                m_EffectHandler.SetActive( true );
                anim.Play( AnimHash_HandleIn );
            }

            // ゲージ増加
            while( slider.value < toValue )
            {
                slider.value += GainOffset;
                if( slider.value >= toValue )
                {
                    slider.value = toValue;
                    break;
                }
                yield return new WaitForFixedUpdate();
            }

            // エフェクトを非表示にする
            anim.Play( AnimHash_HandleOut );

            // One fixed step passes before the exit animation is polled for its end.
            yield return new WaitForFixedUpdate();
            while ( !anim.IsAnimationEnd( 0 ) )
            {
                yield return new WaitForFixedUpdate();
            }
            m_EffectHandler.SetActive( false );

            // 最大値演出表示判別
            m_EffectJokerMax.gameObject.SetActive( toValue == m_MaxValue );

            yield break;
        }

        /// <summary>
        /// 発光エフェクト演出
        /// </summary>
        IEnumerator UseAnimation()
        {
            // The max effect is hidden while the use effect plays.
            m_EffectJokerUse.gameObject.SetActive( true );
            m_EffectJokerMax.gameObject.SetActive( false );

            var anim = m_EffectJokerUse.GetComponent<Animator>();
            // The length of the use effect's current animator state sets the fade duration.
            var totalTime = anim.GetCurrentAnimatorStateInfo( 0 ).length;
            var time = totalTime;

            // アニメーション再生中
            while ( time > 0 || !anim.IsAnimationEnd( 0 ) )
            {
                time -= Time.deltaTime;

                // エフェクトの透過度を変更
                var col = fillImage.color;
                col.a = time / totalTime;
                fillImage.color = col;
                yield return new WaitForFixedUpdate();
            }

            // アニメーション再生後初期色に設定
            fillImage.color = Color.clear;

            m_EffectJokerUse.gameObject.SetActive( false );

            yield break;
        }
    }
}
