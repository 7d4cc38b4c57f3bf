/*
 * Runs a story scene: on Start it fades in and polls the ADV engine once per frame until the
 * scenario ends. Then it fades out to transparent white and loads the CasualMenu scene.
 * WaitEndScenario starts WaitFadeOut only after the end is seen.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using General;

namespace Story
{
    public class StoryController : MonoBehaviour 
    {
        [SerializeField][Tooltip("ADVエンジン")]
        Utage.AdvEngine m_Engine;
        
        void Start()
        {
            SingletonMonoBehaviour<FadeManager>.Instance.FadeIn
            (
                0.2f,
                null
            );

            StartCoroutine( WaitEndScenario());
        }

        IEnumerator WaitEndScenario()
        {
            while (!m_Engine.IsEndScenario)
            {
                yield return 0;
            }

            StartCoroutine(WaitFadeOut());
        }

        IEnumerator WaitFadeOut()
        {
            // CreateColor takes components on a 0–255 scale, which gives white with zero alpha.
            SingletonMonoBehaviour<FadeManager>.Instance.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
            SingletonMonoBehaviour<FadeManager>.Instance.FadeOut
            (
                0.2f,
                null
            );

            yield return null;
            while (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd())
            {
                yield return null;
            }

            // Subscribe starts the scene load, and AddTo ties the subscription to this object's
            // lifetime.
            SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("CasualMenu", false).Subscribe().AddTo(this);
        }        

    }
}
