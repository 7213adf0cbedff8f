/*
 * Stops and clears every particle system on this object and its children when enabled, then
 * restarts them all one frame later.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
	ParticleSystem[] systems;
	
	void OnEnable ()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in systems)
		{
			ps.Stop(true);
			ps.Clear(true);
		}
		
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame ()
	{
		// Yielding null delays the restart until the next frame.
		yield return null;
		
		foreach (ParticleSystem ps in systems)
		{
			ps.Play(true);
		}
	}
}
