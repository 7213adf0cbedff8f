/*
 * Base of the tweens: it keeps the elapsed time, an optional start delay and one completion
 * callback. SimpleTweener calls Advance each frame and calls Complete once Advance returns true,
 * while subclasses map the 0-to-1 blend to their value.
 */
using UnityEngine;

namespace SimpleTween
{
	public delegate void Callback();
	public delegate void Setter<T>(T value);
	public delegate T Getter<T>();

	public abstract class Tween
	{
		public float duration;
		protected float elapsed;
		protected float delay;
		protected Callback onCompleted;

		public Tween()
		{

		}

		public Tween(float duration)
		{
			this.duration = duration;
		}

		public Tween Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public Tween OnCompleted(Callback callback)
		{
			onCompleted = callback;
			return this;
		}

		protected abstract void SetValue(float blend);

		// Moves the tween on by dt seconds, the delay first; true once it has reached its end.
		public bool Advance(float dt)
		{
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0)
					return false;
				// Time left over after the delay counts toward the tween: a delay of 0.1 and a dt
				// of 0.25 leave a dt of 0.15.
				dt = -delay;
			}
			elapsed += dt;
			float blend = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
			SetValue(blend);
			return blend >= 1;
		}

		public void Complete()
		{
			if (onCompleted != null)
				onCompleted();
		}
	}
}
