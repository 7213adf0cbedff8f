/*
 * Interpolates a Color linearly from a start value to an end value and passes each result to a
 * setter delegate.
 */
using UnityEngine;

namespace SimpleTween
{
	public class TweenColor : Tween
	{
		protected Setter<Color> setter;
		protected Color startVal;
		protected Color endVal;

		public TweenColor()
		{

		}

		/// <summary>
		/// The setter runs with the start value straight away, so the target begins in the start
		/// state before any blend is applied.
		/// </summary>
		public TweenColor(Setter<Color> set, Color start, Color end, float duration) : base(duration)
		{
			setter = set;
			startVal = start;
			endVal = end;

			//Start in a correct state
			setter(start);
		}

		protected override void SetValue(float blend)
		{
			// A blend of 0.25 gives 75% start plus 25% end.
			setter(startVal * (1 - blend) + (endVal * blend));
		}
	}
}
