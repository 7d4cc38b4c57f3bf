// Stand-in for DG.Tweening.Ease (DOTween, Unity plug-in): the ease curves by name, with the usual
// Penner formulas. Unset means the default (OutQuad for a tweener).
using System;

namespace DG.Tweening
{
	/// <summary>
	/// DOTween's Ease also has Flash, InFlash, OutFlash, InOutFlash and internal members, which
	/// this stub lacks.
	/// </summary>
	public enum Ease
	{
		Unset, Linear,
		InSine, OutSine, InOutSine,
		InQuad, OutQuad, InOutQuad,
		InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint,
		InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce,
	}

	internal static class EaseFunctions
	{
		private const float Back = 1.70158f;

		/// <summary>The eased position for t in 0..1 (0 and 1 map to 0 and 1).</summary>
		public static float Evaluate(Ease ease, float t)
		{
			if (t <= 0f) return 0f;
			if (t >= 1f) return 1f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return Pow(t, 2);
				case Ease.OutQuad: return 1f - Pow(1f - t, 2);
				case Ease.InOutQuad: return InOut(t, 2);
				case Ease.InCubic: return Pow(t, 3);
				case Ease.OutCubic: return 1f - Pow(1f - t, 3);
				case Ease.InOutCubic: return InOut(t, 3);
				case Ease.InQuart: return Pow(t, 4);
				case Ease.OutQuart: return 1f - Pow(1f - t, 4);
				case Ease.InOutQuart: return InOut(t, 4);
				case Ease.InQuint: return Pow(t, 5);
				case Ease.OutQuint: return 1f - Pow(1f - t, 5);
				case Ease.InOutQuint: return InOut(t, 5);
				case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
				case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo: return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InOutCirc: return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t)) : 0.5f * ((float)Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1f);
				case Ease.InElastic: return 1f - Evaluate(Ease.OutElastic, 1f - t);
				case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
				case Ease.InOutElastic: return t < 0.5f ? 0.5f * Evaluate(Ease.InElastic, 2 * t) : 0.5f + 0.5f * Evaluate(Ease.OutElastic, 2 * t - 1);
				// The overshoot is fixed here, while DOTween takes it from the tween (1.70158
				// unless set) and scales it by 1.525 for InOutBack, which this stub does not.
				case Ease.InBack: return t * t * ((Back + 1) * t - Back);
				case Ease.OutBack: return 1f - Evaluate(Ease.InBack, 1f - t);
				case Ease.InOutBack: return t < 0.5f ? 0.5f * Evaluate(Ease.InBack, 2 * t) : 0.5f + 0.5f * Evaluate(Ease.OutBack, 2 * t - 1);
				case Ease.InBounce: return 1f - Evaluate(Ease.OutBounce, 1f - t);
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f;
					return 7.5625f * t * t + 0.984375f;
				case Ease.InOutBounce: return t < 0.5f ? 0.5f * Evaluate(Ease.InBounce, 2 * t) : 0.5f + 0.5f * Evaluate(Ease.OutBounce, 2 * t - 1);
				default: return 1f - Pow(1f - t, 2);
			}
		}

		private static float Pow(float t, int n) { return (float)Math.Pow(t, n); }

		private static float InOut(float t, int n) { return t < 0.5f ? 0.5f * Pow(2 * t, n) : 1f - 0.5f * Pow(2 - 2 * t, n); }
	}
}
