/*
 * Interpolates a Vector3 linearly from a start value to an end value and passes each result to a
 * setter delegate.
 */
using UnityEngine;

namespace SimpleTween
{
	public class TweenVector3 : Tween
	{
		protected Setter<Vector3> setter;
		protected Vector3 startVal;
		protected Vector3 endVal;

		public TweenVector3()
		{

		}

		/// <summary>
		/// The setter runs with the start value straight away, so the target begins in the start
		/// state before any blend is applied.
		/// </summary>
		public TweenVector3(Setter<Vector3> set, Vector3 start, Vector3 end, float duration) : base(duration)
		{
			setter = set;
			startVal = start;
			endVal = end;

			//Start in a correct state
			setter(start);
		}

		protected override void SetValue(float blend)
		{
			// A blend of 0.5 with a start of (0,0,0) and an end of (2,4,6) gives (1,2,3).
			setter(startVal * (1 - blend) + (endVal * blend));
		}
	}
}
