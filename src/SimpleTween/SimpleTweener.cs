using UnityEngine;
using System.Collections.Generic;

namespace SimpleTween
{
	// Runs every tween once a frame. It lives on its own object kept across scene loads, made on the
	// first AddTween; the tweens belong to it, so a fresh runner starts with none.
	public class SimpleTweener : MonoBehaviour
	{
		static SimpleTweener runner;
		List<Tween> tweens = new List<Tween>();

		static SimpleTweener Runner
		{
			get
			{
				if (runner == null)
				{
					GameObject go = new GameObject("SimpleTweener");
					DontDestroyOnLoad(go);
					runner = go.AddComponent<SimpleTweener>();
				}
				return runner;
			}
		}

		// Starts from the getter's current value and picks the tween for float, Vector2, Vector3 or Color.
		public static Tween AddTween<T>(Getter<T> getter, Setter<T> setter, T end, float duration)
		{
			object set = setter, from = getter(), to = end;
			Tween tween;
			if (set is Setter<float>)
				tween = new TweenFloat((Setter<float>)set, (float)from, (float)to, duration);
			else if (set is Setter<Vector2>)
				tween = new TweenVector2((Setter<Vector2>)set, (Vector2)from, (Vector2)to, duration);
			else if (set is Setter<Vector3>)
				tween = new TweenVector3((Setter<Vector3>)set, (Vector3)from, (Vector3)to, duration);
			else
				tween = new TweenColor((Setter<Color>)set, (Color)from, (Color)to, duration);
			Runner.tweens.Add(tween);
			return tween;
		}

		public static void RemoveTween(Tween tween)
		{
			if (runner != null)
				runner.tweens.Remove(tween);
		}

		void Update()
		{
			// A copy, since completion callbacks add and remove tweens. An ended tween leaves the
			// list before its callback runs.
			foreach (Tween tween in tweens.ToArray())
			{
				if (tweens.Contains(tween) && tween.Advance(Time.deltaTime))
				{
					tweens.Remove(tween);
					tween.Complete();
				}
			}
		}
	}
}
