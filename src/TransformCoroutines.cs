/*
 * Coroutines that move, rotate or scale a transform over a given time. Each advances once per
 * physics step and interpolates from the value held when the coroutine starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Transformにアニメーションをかけるコルーチン郡
/// </summary>
public static class TransformCoroutines
{

	/// <summary>
	/// 指定時間かけて移動する
	/// </summary>
	public static IEnumerator Move( Transform transform, Vector3 toPos, float totalTime )
    {
		Vector3 fromPos = transform.position;
		float currentAnimationTime = 0f;
		// The last pass can push the ratio past 1, and Lerp clamps it, so the object ends exactly
		// at toPos. A totalTime of 0 gives an infinite ratio, also clamped, so it finishes in one
		// step.
		while (currentAnimationTime <= totalTime ) {
			currentAnimationTime += Time.deltaTime;
			transform.position = Vector3.Lerp( fromPos, toPos, currentAnimationTime / totalTime );
			// Resumes after each physics step, where Time.deltaTime reports the fixed step.
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// 指定時間でローテーションする
	/// </summary>
	public static IEnumerator Rotate( Transform transform, Vector3 axis, float diffAngle, float totalTime )
    {
		float currentAnimationTime = 0f;
		// Turns are applied incrementally rather than from a start angle, so a per-second rate
		// spreads diffAngle evenly.
		float rotPerSec = diffAngle / totalTime;
		while( currentAnimationTime < totalTime )
        {
			float diff = Time.deltaTime;
			currentAnimationTime += diff;
			// 誤差が生じて回りすぎるので、最後の時は余りを足して回す
			if( currentAnimationTime >= totalTime ) {
				// Trims the overshoot. With totalTime 1 and steps of 0.3, time reaches 1.2, so the
				// last step shrinks to 0.1 and the total is exactly diffAngle.
				diff += totalTime - currentAnimationTime;
			}
			// Rotates about axis in the transform's local space.
			transform.Rotate( axis, diff * rotPerSec );
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// 指定の角度分変化する
	/// </summary>
	public static IEnumerator Rotate( Transform transform, Quaternion toQuaternion, float totalTime )
    {
		float currentAnimationTime = 0f;
        Quaternion startQuaternion = transform.rotation;
		while (currentAnimationTime <= totalTime ) {
			currentAnimationTime += Time.deltaTime;
			transform.rotation = Quaternion.Lerp( startQuaternion, toQuaternion, currentAnimationTime / totalTime );
			yield return new WaitForFixedUpdate();
		}
		// Snaps to the target after the loop.
		transform.rotation = toQuaternion;
	}
    /// <summary>
    /// 指定時間かけて拡大する
    /// </summary>
    public static IEnumerator Scale(Transform transform, Vector3 toScale, float totalTime)
    {
		float currentAnimationTime = 0f;
        var startScale = transform.localScale;
		while (currentAnimationTime <= totalTime ) {
			currentAnimationTime += Time.deltaTime;
			// Scales localScale, so the parent's scale still applies on top.
			transform.localScale = Vector3.Lerp(startScale, toScale, currentAnimationTime / totalTime);
			yield return new WaitForFixedUpdate();
		}
    }

    /// <summary>
    /// 指定時間かけて移動する
    /// </summary>
    public static IEnumerator MoveUI(RectTransform transform, Vector3 toPos, float totalTime)
    {
        Vector3 fromPos = transform.anchoredPosition;
        float currentAnimationTime = 0f;
        while (currentAnimationTime <= totalTime)
        {
            currentAnimationTime += Time.deltaTime;
            // Only x and y are kept, since anchoredPosition is two-dimensional.
            transform.anchoredPosition = Vector3.Lerp(fromPos, toPos, currentAnimationTime / totalTime);
            yield return new WaitForFixedUpdate();
        }
    }
}
