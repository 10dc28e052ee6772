using System.Collections.Generic;
using UnityEngine;

namespace VelnoLia.SimpleTween
{
	/// <summary>
	/// Creates tweens and advances them every frame from a MonoBehaviour made on first use.
	/// </summary>
	public class SimpleTweener : MonoBehaviour
	{
		private static SimpleTweener runner;
		private readonly List<Tween> tweens = new List<Tween>();

		private class ValueTween<T> : Tween
		{
			private readonly Getter<T> getter;
			private readonly Setter<T> setter;
			private readonly T target;
			private T start;

			public ValueTween(Getter<T> getter, Setter<T> setter, T target, float duration) : base(duration)
			{
				this.getter = getter;
				this.setter = setter;
				this.target = target;
			}

			protected override void Begin()
			{
				start = getter();
			}

			protected override void Apply(float t)
			{
				// Unclamped, so the back easings overshoot the target.
				object a = start, b = target;
				if (a is Vector3)
					setter((T)(object)((Vector3)a + ((Vector3)b - (Vector3)a) * t));
				else if (a is Vector2)
					setter((T)(object)((Vector2)a + ((Vector2)b - (Vector2)a) * t));
				else
					setter((T)(object)((float)a + ((float)b - (float)a) * t));
			}
		}

		/// <summary>
		/// Tweens a float, Vector2 or Vector3 property from its value when the tween starts to target.
		/// </summary>
		public static Tween PropertyTween<T>(Getter<T> getter, Setter<T> setter, T target, float duration)
		{
			return Register(new ValueTween<T>(getter, setter, target, duration));
		}

		/// <summary>
		/// Calls callback once after delay seconds.
		/// </summary>
		public static Tween Add(Callback callback, float delay)
		{
			return Register(new Tween(0f).Delay(delay).OnCompleted(callback));
		}

		/// <summary>
		/// Stops a tween without running its callback.
		/// </summary>
		public static void Cancel(Tween tween)
		{
			if (tween != null)
				tween.Cancelled = true;
		}

		private static Tween Register(Tween tween)
		{
			if (!runner)
			{
				GameObject go = new GameObject("SimpleTweener");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<SimpleTweener>();
			}
			runner.tweens.Add(tween);
			return tween;
		}

		private void Update()
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.Advance(tween.IsRealTime ? Time.unscaledDeltaTime : Time.deltaTime))
					tweens.Remove(tween);
			}
		}
	}
}
