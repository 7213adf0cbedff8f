/*
 * Gives the object a random local scale once on start, picking each axis separately between
 * minScale and maxScale.
 */
using UnityEngine;

	public class RandomScalar : MonoBehaviour
	{
		[Tooltip("The minimum scale value to use for this object")]
		public Vector3 minScale = Vector3.one;
		[Tooltip("The maximum scale value to use for this object")]
		public Vector3 maxScale = Vector3.one;
				
		void Start()
		{
			Vector3 randomScale;
			// Each axis draws its own Random.value, so the scaling is not uniform; for example min
			// 1, max 3 and a value of 0.5 give 2.
			randomScale.x = Mathf.Lerp(minScale.x, maxScale.x, Random.value);
			randomScale.y = Mathf.Lerp(minScale.y, maxScale.y, Random.value);
			randomScale.z = Mathf.Lerp(minScale.z, maxScale.z, Random.value);

			this.transform.localScale= randomScale;
		} //! Start().
	}
