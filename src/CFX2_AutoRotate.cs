using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour {

	public Vector3 speed = new Vector3(0, 40, 0); //euler/s
	
	// Update is called once per frame
	void Update () {
		// Scaled by frame time, so speed is degrees per second: 40 makes one turn in 9 seconds.
		this.transform.Rotate(speed * Time.deltaTime);
	}
}
