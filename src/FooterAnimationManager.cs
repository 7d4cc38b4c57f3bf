/*
 * Extension methods that tween a footer's vertical position with DOTween. Each reads the current
 * Y, animates it to the given target over the duration, and rebuilds the position on every step
 * with X and Z as they are.
 */
using UnityEngine;
using DG.Tweening;

public static class FooterAnimationManager
{
	/// <summary>
	/// フッターのオープンアニメーションを行います.
	/// </summary>
	public static void OpenAnimation(this FooterController footer, float to, float duration = 0.5f)
	{
		// Open and close run the same tween; only the target Y the caller passes makes one an
		// opening and the other a closing.
		DOTween.To( value => footer.transform.position = new Vector3(
						footer.transform.position.x, value, footer.transform.position.z)
			,footer.transform.position.y, to, duration);
	}

	/// <summary>
	/// フッターのクローズアニメーションを行います.
	/// </summary>
	public static void CloseAnimation(this FooterController footer,float to,float duration = 0.5f)
	{
		DOTween.To( value => footer.transform.position = new Vector3(footer.transform.position.x, value, footer.transform.position.z)
			,footer.transform.position.y, to, duration);
	}
}
