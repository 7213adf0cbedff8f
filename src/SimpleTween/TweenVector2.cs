/*
 * Interpolates a Vector2 linearly from a start value to an end value and passes each result to a
 * setter delegate.
 */
using UnityEngine;

namespace SimpleTween
{
	public class TweenVector2 : Tween
	{
		protected Setter<Vector2> setter;
		protected Vector2 startVal;
		protected Vector2 endVal;

		public TweenVector2()
		{

		}

		/// <summary>
		/// The setter runs with the start value straight away, so the target begins in the start
		/// state before any blend is applied.
		/// </summary>
		public TweenVector2(Setter<Vector2> set, Vector2 start, Vector2 end, float duration) : base(duration)
		{
			setter = set;
			startVal = start;
			endVal = end;

			//Start in a correct state
			setter(start);
		}

		protected override void SetValue(float blend)
		{
			// A blend of 0.5 with a start of (0,0) and an end of (4,2) gives (2,1).
			setter(startVal * (1 - blend) + (endVal * blend));
		}
	}
}
