namespace SimpleTween
{
	public class TweenFloat : Tween
	{
		protected Setter<float> setter;
		protected float startVal;
		protected float endVal;

		public TweenFloat()
		{

		}

		public TweenFloat(Setter<float> set, float start, float end, float duration) : base(duration)
		{
			setter = set;
			startVal = start;
			endVal = end;

			//Start in a correct state
			setter(start);
		}

		protected override void SetValue(float blend)
		{
			// Linear blend: from 0 to 10, blend 0.3 gives 3.
			setter(startVal * (1 - blend) + (endVal * blend));
		}
	}
}
