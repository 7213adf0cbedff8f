using UnityEngine;

/// <summary>
/// simple old slide motion that has no dependency on player; we should use this for other uses but not for moving letters
/// </summary>
public class SimpleSlideMotion : MonoBehaviour
{
		public Vector3 offset = Vector3.up;
		public float cycleTime = 4;
		public AnimationCurve motionCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, 1), new Keyframe (1, 0));

		Vector3 startPos;
		float phase;
	
		void Awake ()
		{
				startPos = transform.localPosition;
				// A random start phase keeps several copies from moving in step.
				phase = Random.value;
		}
	
		void Update ()
		{
				// This always evaluates to 1, so one cycle lasts cycleTime seconds.
				float speed = Mathf.Min (1, 50);
				phase += speed * Time.deltaTime / cycleTime;
				// Wraps phase into 0 to 1; the default curve goes 0, 1, 0, so the motion loops
				// without a jump.
				phase = Mathf.Repeat (phase, 1);
				float t = motionCurve.Evaluate (phase);
				transform.localPosition = Vector3.Lerp (startPos, startPos + offset, t);

		}
}
