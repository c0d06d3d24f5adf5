// Stand-in for the DOTween plug-in (DG.Tweening): each tween moves its value linearly (the ease is ignored) from where
// it starts to its end over its duration in game time, then calls its OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, InCirc, InExpo, OutBounce }
	public enum RotateMode { Fast, FastBeyond360 }
	public delegate void TweenCallback();

	public class Tween
	{
		internal object target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal TweenCallback onComplete;
	}

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		public static bool defaultRecyclable;

		public static void Init(bool recycleAllByDefault, bool useSafeMode) { }

		internal static Tween Make(object target, float duration, Action<float> apply)
		{
			Tween t = new Tween { target = target, duration = duration, apply = apply };
			tweens.Add(t);
			return t;
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!tweens.Contains(t))
					continue;
				if (t.target is UnityEngine.Object o && o == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += deltaTime;
				if (t.elapsed < t.duration)
					t.apply(t.elapsed / t.duration);
				else
					Complete(t);
			}
		}

		internal static void Complete(Tween t)
		{
			tweens.Remove(t);
			t.apply(1);
			t.onComplete?.Invoke();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static float Lerp(float a, float b, float k) { return a + (b - a) * k; }

		// A tween of one number, from where it stands now.
		static Tween To(Component target, float from, float to, float duration, Action<float> set)
		{
			return DOTween.Make(target, duration, k => set(Lerp(from, to, k)));
		}

		public static Tween DOMoveX(this Transform t, float to, float duration)
		{
			return To(t, t.position.x, to, duration, v => { Vector3 p = t.position; p.x = v; t.position = p; });
		}
		public static Tween DOMoveZ(this Transform t, float to, float duration)
		{
			return To(t, t.position.z, to, duration, v => { Vector3 p = t.position; p.z = v; t.position = p; });
		}
		public static Tween DOLocalMove(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = t.localPosition;
			return DOTween.Make(t, duration, k => t.localPosition = Vector3.Lerp(from, to, k));
		}
		public static Tween DOLocalMoveY(this Transform t, float to, float duration) { return To(t, t.localPosition.y, to, duration, v => t.localPosition.y = v); }
		public static Tween DOLocalMoveZ(this Transform t, float to, float duration) { return To(t, t.localPosition.z, to, duration, v => t.localPosition.z = v); }
		public static Tween DOScale(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = t.localScale;
			return DOTween.Make(t, duration, k => t.localScale = Vector3.Lerp(from, to, k));
		}
		public static Tween DOScale(this Transform t, float to, float duration) { return t.DOScale(new Vector3(to, to, to), duration); }
		public static Tween DOScaleX(this Transform t, float to, float duration) { return To(t, t.localScale.x, to, duration, v => t.localScale.x = v); }
		public static Tween DOScaleY(this Transform t, float to, float duration) { return To(t, t.localScale.y, to, duration, v => t.localScale.y = v); }
		public static Tween DOScaleZ(this Transform t, float to, float duration) { return To(t, t.localScale.z, to, duration, v => t.localScale.z = v); }
		public static Tween DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = t.localEulerAngles;
			return DOTween.Make(t, duration, k => t.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, k)));
		}
		public static Tween DOAnchorMin(this RectTransform t, Vector2 to, float duration)
		{
			Vector3 from = t.anchorMin;
			return DOTween.Make(t, duration, k => t.anchorMin = Vector3.Lerp(from, to, k));
		}
		public static Tween DOAnchorMax(this RectTransform t, Vector2 to, float duration)
		{
			Vector3 from = t.anchorMax;
			return DOTween.Make(t, duration, k => t.anchorMax = Vector3.Lerp(from, to, k));
		}
		public static Tween DOColor(this Graphic g, Color to, float duration)
		{
			Color from = g.color;
			return DOTween.Make(g, duration, k => g.color = Color.Lerp(from, to, k));
		}
		public static Tween DOColor(this Camera c, Color to, float duration)
		{
			Color from = c.backgroundColor;
			return DOTween.Make(c, duration, k => c.backgroundColor = Color.Lerp(from, to, k));
		}

		// Drops the target's tweens where they are.
		public static int DOKill(this Component target)
		{
			return DOTween.tweens.RemoveAll(t => t.target == (object)target);
		}
		// Jumps the target's tweens to their ends.
		public static int DOComplete(this Component target)
		{
			List<Tween> mine = DOTween.tweens.FindAll(t => t.target == (object)target);
			mine.ForEach(DOTween.Complete);
			return mine.Count;
		}
	}
}
