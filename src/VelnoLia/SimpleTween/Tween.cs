using UnityEngine;

namespace VelnoLia.SimpleTween
{
	public delegate void Callback();
	public delegate T Getter<T>();
	public delegate void Setter<T>(T value);

	public enum Easing
	{
		EaseLinear,
		EaseIn,
		EaseOut,
		EaseInBack,
		EaseOutBack,
		/// <summary>
		/// Rises to the target at mid-time and settles back to the start.
		/// </summary>
		EaseKick
	}

	/// <summary>
	/// A running animation: waits for its delay, then advances each frame on scaled time (or
	/// unscaled time with UseRealTime) and runs its completion callback once at the end.
	/// </summary>
	public class Tween
	{
		private float delay;
		private float duration;
		private float elapsed;
		private Easing easing = Easing.EaseLinear;
		private bool realTime;
		private bool started;
		private Callback callback;

		internal bool Cancelled { get; set; }

		internal bool IsRealTime { get { return realTime; } }

		/// <summary>
		/// The completion callback.
		/// </summary>
		public Callback Callback { get { return callback; } }

		public Tween(float duration)
		{
			this.duration = duration;
		}

		public Tween Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public Tween Ease(Easing easing)
		{
			this.easing = easing;
			return this;
		}

		public Tween OnCompleted(Callback callback)
		{
			this.callback = callback;
			return this;
		}

		public Tween UseRealTime(bool realTime)
		{
			this.realTime = realTime;
			return this;
		}

		/// <summary>
		/// Called once, when the delay has passed.
		/// </summary>
		protected virtual void Begin()
		{
		}

		protected virtual void Apply(float t)
		{
		}

		/// <summary>
		/// Advances by dt seconds; returns true once the tween has finished or was cancelled.
		/// </summary>
		internal bool Advance(float dt)
		{
			if (Cancelled)
				return true;

			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f)
					return false;
				dt = -delay;
				delay = 0f;
			}

			if (!started)
			{
				started = true;
				Begin();
			}

			elapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			Apply(Evaluate(easing, t));

			if (t < 1f)
				return false;

			Cancelled = true;
			if (callback != null)
				callback();
			return true;
		}

		internal static float Evaluate(Easing easing, float t)
		{
			const float back = 1.70158f;
			switch (easing)
			{
				case Easing.EaseIn:
					return t * t;
				case Easing.EaseOut:
					return t * (2f - t);
				case Easing.EaseInBack:
					return t * t * ((back + 1f) * t - back);
				case Easing.EaseOutBack:
					float u = t - 1f;
					return u * u * ((back + 1f) * u + back) + 1f;
				case Easing.EaseKick:
					return Mathf.Sin(Mathf.PI * t);
				default:
					return t;
			}
		}
	}
}
