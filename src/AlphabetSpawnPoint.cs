/*
 * Draws a cyan editor gizmo sphere of radius 1.5 at this spawn position.
 */
using UnityEngine;

public class AlphabetSpawnPoint : MonoBehaviour 
{
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(transform.position, 1.5f);
	}
}
