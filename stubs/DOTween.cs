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

	public class Tweener : Tween { }

	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		public static bool defaultRecyclable;

		public static void Init(bool recycleAllByDefault, bool useSafeMode) { }

		internal static Tweener Make(object target, float duration, Action<float> apply)
		{
			Tweener t = new Tweener { target = target, duration = duration, apply = apply };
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
		static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

		public static Tweener DOMoveX(this Transform t, float to, float duration)
		{
			float from = t.position.x;
			return DOTween.Make(t, duration, k => { Vector3 p = t.position; p.x = Lerp(from, to, k); t.position = p; });
		}
		public static Tweener DOMoveZ(this Transform t, float to, float duration)
		{
			float from = t.position.z;
			return DOTween.Make(t, duration, k => { Vector3 p = t.position; p.z = Lerp(from, to, k); t.position = p; });
		}
		public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = t.localPosition;
			return DOTween.Make(t, duration, k => t.localPosition = Lerp(from, to, k));
		}
		public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
		{
			float from = t.localPosition.y;
			return DOTween.Make(t, duration, k => t.localPosition.y = Lerp(from, to, k));
		}
		public static Tweener DOLocalMoveZ(this Transform t, float to, float duration)
		{
			float from = t.localPosition.z;
			return DOTween.Make(t, duration, k => t.localPosition.z = Lerp(from, to, k));
		}
		public static Tweener DOScale(this Transform t, Vector3 to, float duration)
		{
			Vector3 from = t.localScale;
			return DOTween.Make(t, duration, k => t.localScale = Lerp(from, to, k));
		}
		public static Tweener DOScale(this Transform t, float to, float duration) { return t.DOScale(new Vector3(to, to, to), duration); }
		public static Tweener DOScaleX(this Transform t, float to, float duration)
		{
			float from = t.localScale.x;
			return DOTween.Make(t, duration, k => t.localScale.x = Lerp(from, to, k));
		}
		public static Tweener DOScaleY(this Transform t, float to, float duration)
		{
			float from = t.localScale.y;
			return DOTween.Make(t, duration, k => t.localScale.y = Lerp(from, to, k));
		}
		public static Tweener DOScaleZ(this Transform t, float to, float duration)
		{
			float from = t.localScale.z;
			return DOTween.Make(t, duration, k => t.localScale.z = Lerp(from, to, k));
		}
		public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast)
		{
			Vector3 from = t.localEulerAngles;
			return DOTween.Make(t, duration, k => t.localRotation = Quaternion.Euler(Lerp(from, to, k)));
		}
		public static Tweener DOAnchorMin(this RectTransform t, Vector2 to, float duration)
		{
			Vector3 from = t.anchorMin;
			return DOTween.Make(t, duration, k => t.anchorMin = Lerp(from, to, k));
		}
		public static Tweener DOAnchorMax(this RectTransform t, Vector2 to, float duration)
		{
			Vector3 from = t.anchorMax;
			return DOTween.Make(t, duration, k => t.anchorMax = Lerp(from, to, k));
		}
		public static Tweener DOColor(this Graphic g, Color to, float duration)
		{
			Color from = g.color;
			return DOTween.Make(g, duration, k => g.color = Color.Lerp(from, to, k));
		}
		public static Tweener DOColor(this Camera c, Color to, float duration)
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
