/*
 * Drives the option screen's mascot panel: Init starts a text animation of message into
 * messageText, Enable and Disable set the In and Out triggers on every animator, and Disable also
 * disposes the animation. Init must run before Disable, since messageAnimationTask is only
 * assigned there.
 */
using UnityEngine;
using UnityEngine.UI;
using General;
using DG.Tweening;
using UniRx;

namespace Option
{
    public class OptionMascotActisController : MonoBehaviour
    {
        [SerializeField] private Text messageText;
        [SerializeField] private Animator[] animators;

        [SerializeField] private string message = "わたしの表示を設定します";
        [SerializeField, Tooltip("テキストアニメーション時間")]
        private float animationTime = 0.1f;

        private System.IDisposable messageAnimationTask;

        public void Init()
        {
            messageAnimationTask = messageText.PlayWithOutSkip(message, animationTime).AddTo(this);
        }

        public void Enable()
        {
            animators.ForEach(a => a.SetTrigger("In"));
        }

        public void Disable()
        {
            animators.ForEach(a => a.SetTrigger("Out"));
            messageAnimationTask.Dispose();
        }
    }
}
