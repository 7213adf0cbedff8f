/*
 * Polls the particle system every half second once the object is enabled. When neither it nor its
 * child systems are alive, it either deactivates or destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}		
	
	IEnumerator CheckIfAlive ()
	{
		ParticleSystem ps = GetComponent<ParticleSystem>();
		while(ps != null)
		{
			yield return new WaitForSeconds(0.5f);
			// IsAlive(true) also checks child particle systems, so the object survives until every
			// nested emitter has finished.
			if(!ps.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else {
					GameObject.Destroy(this.gameObject);
				}
				break;
			}
		}
	}

}
