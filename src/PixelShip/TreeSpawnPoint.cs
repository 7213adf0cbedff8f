/*
 * Marks a tree spawn position in the editor with a small green sphere.
 */
using UnityEngine;

namespace PixelShip {
	public class TreeSpawnPoint : MonoBehaviour {
		void OnDrawGizmos () {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere (this.transform.position, .25f);
		}
	}
}
