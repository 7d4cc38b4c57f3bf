/*
 * Holds an Animator off for m_delayTime after Start, then turns it on and removes this component.
 * The value goes to TimeSpan.FromSeconds, so it is read as seconds. AddTo(this) cancels the timer
 * if the component is destroyed first, which leaves the Animator off.
 */
using System;
using UnityEngine;
using UniRx;

namespace General.UI.Animation
{
    [RequireComponent(typeof(Animator))]
    public class AnimationDelayPlayback : MonoBehaviour
    {

        [SerializeField]
        [Tooltip("milisecond")]
        private float m_delayTime = 1f;

        private void Start()
        {
            Animator anim = GetComponent<Animator>();

            if (anim)
            {
                anim.enabled = false;
            }

            Observable.Timer(TimeSpan.FromSeconds(m_delayTime))
                .Subscribe(_ =>
                {
                    if (anim)
                    {
                        anim.enabled = true;
                    }
                    Destroy(this);
                })
                .AddTo(this);

        }
    }
}
