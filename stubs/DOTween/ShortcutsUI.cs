// Stand-in for DOTween's UI shortcuts (DOTweenModuleUI, Unity plug-in): tweens of a RectTransform's
// anchored position, a CanvasGroup's alpha and a Graphic's (Image's) colour alpha.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static partial class ShortcutExtensions
	{
		/// <summary>
		/// Anchored-position and fade shortcuts build linear tweens registered with DOTween. The
		/// snapping argument is ignored here, so values are never rounded, whereas DOTween with
		/// snapping true rounds them to whole numbers.
		/// </summary>
		private static TweenerCore<Vector2, Vector2, VectorOptions> Vector(object target, DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return DOTween.Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t)).SetTarget(target);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector2(endValue, 0f), duration);
		}

		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y), new Vector2(0f, endValue), duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
		{
			return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}
	}
}
