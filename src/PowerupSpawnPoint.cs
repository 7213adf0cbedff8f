/*
 * Marks a spawn position in the editor by drawing a red sphere of radius 1.
 */
using UnityEngine;

	public class PowerupSpawnPoint : MonoBehaviour
	{
		
		
		void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(this.transform.position, 1);
		} //! OnDrawGizmos().
	}
