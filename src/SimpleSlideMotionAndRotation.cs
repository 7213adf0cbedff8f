/*
 * Loops an object between its starting pose and that pose shifted by locoffset and rotoffset,
 * following motionCurve over cycleTime seconds. The default curve goes out and back each cycle,
 * and a random starting phase keeps copies out of step.
 */
using UnityEngine;

public class SimpleSlideMotionAndRotation : MonoBehaviour
{
		public Vector3 locoffset = Vector3.up;
		public Vector3 rotoffset = Vector3.up;
		public float cycleTime = 4;
		public AnimationCurve motionCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, 1), new Keyframe (1, 0));

		Vector3 startRot;
		Vector3 startPos;
		float phase;
	
		void Awake ()
		{
				startRot = transform.eulerAngles;
				startPos = transform.localPosition;
				phase = Random.value;
		}
	
		void Update ()
		{
				float speed = Mathf.Min (1, 50);
				phase += speed * Time.deltaTime / cycleTime;
				phase = Mathf.Repeat (phase, 1);
				float t = motionCurve.Evaluate (phase);
				
				transform.eulerAngles = Vector3.Lerp (startRot, startRot + rotoffset, t);

				transform.localPosition = Vector3.Lerp (startPos, startPos + locoffset, t);
		}
}
