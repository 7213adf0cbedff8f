/*
 * On start, tilts the object -90 on x and turns it a random quarter turn about y.
 */
using UnityEngine;

	public class RandomRotate : MonoBehaviour
	{
		void Start()
		{
			int randomRot = Random.Range(0,4);
			this.transform.localEulerAngles = new Vector3(-90f, randomRot*90, 0.0f);
		}
	}
