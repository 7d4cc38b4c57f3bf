// Stand-in for DOTween's extension methods (DG.Tweening, Unity plug-in): the settings (SetEase,
// SetLoops, SetTarget, OnComplete), the controls (Play, Kill, IsPlaying), the Sequence
// builders (Append) and the shortcuts on Transform that tween its values.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			// DOTween returns a null tween unchanged; here a null tween throws.
			t.m_Ease = ease == Ease.Unset ? (t is Sequence ? Ease.Linear : Ease.OutQuad) : ease;
			return t;
		}

		/// <summary>loops -1 repeats for ever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			// DOTween also turns any count below -1 into -1; this stub keeps it.
			t.m_Loops = loops == 0 ? 1 : loops;
			t.m_LoopType = loopType;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.m_Target = target;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_OnComplete = action;
			return t;
		}

		/// <summary>Adds the tween at the end of the sequence.</summary>
		public static Sequence Append(this Sequence s, Tween t)
		{
			s.m_LastStart = s.m_Duration;
			s.Add(s.m_Duration, t);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null) t.m_Playing = true;
			return t;
		}

		/// <summary>Stops the tween (a null one is ignored); with complete it first jumps to its end and fires OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.m_Killed) return;
			if (complete)
			{
				t.GotoEnd();
				t.Finish();
			}
			t.m_Killed = true;
			DOTween.Remove(t);
		}

		public static bool IsPlaying(this Tween t) { return t != null && !t.m_Killed && t.m_Playing; }
	}

	public static partial class ShortcutExtensions
	{
		internal static TweenerCore<float, float, FloatOptions> Float(object target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return DOTween.Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Mathf.LerpUnclamped)).SetTarget(target);
		}

		private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped)).SetTarget(target);
		}

		/// <summary>
		/// snapping is ignored; DOTween rounds the values to whole numbers when it is true.
		/// </summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>Turns to the euler angles; FastBeyond360 goes the full way (0 to 360 is one turn).</summary>
		public static TweenerCore<Vector3, Vector3, VectorOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// mode is ignored, so the angles always lerp directly, unlike DOTween's default Fast,
			// which takes the shortest turn.
			return Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
		}

		/// <summary>Shakes with a strength per axis (Battle/BattleDirectionController calls it).</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			Vector3 origin = Vector3.zero;
			// vibrato only seeds the random numbers and randomness is ignored; in DOTween vibrato
			// sets how many shakes there are.
			System.Random random = new System.Random(vibrato);
			return Float(target, () => { origin = target.localPosition; return 0f; }, t =>
			{
				if (t >= 1f) { target.localPosition = origin; return; }
				float f = fadeOut ? 1f - t : 1f;
				target.localPosition = origin + new Vector3((float)(random.NextDouble() * 2 - 1) * strength.x * f, (float)(random.NextDouble() * 2 - 1) * strength.y * f, (float)(random.NextDouble() * 2 - 1) * strength.z * f);
			}, 1f, duration).SetEase(Ease.Linear);
		}

		/// <summary>Kills the tweens started on this component (see DOTween.Kill).</summary>
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}
}
