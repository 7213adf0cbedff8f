/*
 * Bobs an object between its start position and start plus offset along motionCurve, advancing the
 * phase faster as the player accelerates.
 */
using UnityEngine;

public class SlideMotion : MonoBehaviour
{
		public Vector3 offset = Vector3.up;
		public float cycleTime = 4;
		public AnimationCurve motionCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, 1), new Keyframe (1, 0));

		Vector3 startPos;
		float phase;
	
		void Awake ()
		{
				startPos = transform.localPosition;
				phase = Random.value;
		}
	
		void Update ()
		{
				// Player acceleration, capped at 1, scales the phase rate; with no player it runs
				// at half speed, so cycleTime 4 then takes 8 seconds per cycle.
				float speed = PlayerController.Instance == null ? .5f : PlayerController.Instance.Acceleration; // scaled by max speed
				float speedTemp = Mathf.Min (1, speed);
				phase += speedTemp * Time.deltaTime / cycleTime;
				phase = Mathf.Repeat (phase, 1);
				float t = motionCurve.Evaluate (phase);
				transform.localPosition = Vector3.Lerp (startPos, startPos + offset, t);

		}
}
