/*
 * When Set is called, estimates how long the child animators and particle systems need to play. It
 * then either deactivates or destroys the object after that time plus WaitTimeSecond.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// アニメーションパーティクル再生管理クラス|
/// </summary>
public class LifeSpan : MonoBehaviour
{
    [SerializeField] private float WaitTimeSecond = 0.1f;

    private float Delay;

    public void Set(bool isDestroy = false)
    {
        // Delay becomes the maximum of each animator layer's current state length and each
        // particle system's startLifetime plus duration. Example: 1.2 and 0.5 + 1.0 give 1.5, so
        // with a WaitTimeSecond of 0.1 the wait is 1.6 s.
        Delay = 0;

        var animators = GetComponentsInChildren<Animator>();
        foreach (var animator in animators)
        {
            for (var i = 0; i < animator.layerCount; i++)
            {
                SetDelay(animator.GetCurrentAnimatorStateInfo(i).length);
            }
        }

        var particles = GetComponentsInChildren<ParticleSystem>();
        foreach (var particle in particles)
        {
            SetDelay(particle.startLifetime + particle.duration);
        }

        if (isDestroy)
        {
            StartCoroutine(PlayDestroy());
        }
        else
        {
            StartCoroutine(Play());
        }
    }

    private IEnumerator Play()
    {
        yield return new WaitForSeconds(GetDestroyWaitTimeSecond());
        gameObject.SetActive(false);
    }

    private IEnumerator PlayDestroy()
    {
        yield return null;
        Destroy(gameObject, GetDestroyWaitTimeSecond());
    }

    public float GetDestroyWaitTimeSecond()
    {
        return Delay + WaitTimeSecond;
    }

    private void SetDelay(float value)
    {
        if (Delay < value)
        {
            Delay = value;
        }
    }
}
