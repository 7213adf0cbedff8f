/*
 * Projectile that starts moving along its forward axis at speed and destroys itself after lifetime
 * seconds or when KillIt is called.
 */
using UnityEngine;

	public class ShotMover :MonoBehaviour
	{
		public float speed;
		public GameObject	blockerClashParticle;
		public GameObject	glassClashParticle;
		public float	lifetime = 5f;
		
		void Start ()
		{
			GetComponent<Rigidbody>().velocity = transform.forward * speed;

			Destroy(this.gameObject, lifetime);
		}
		
		public void	KillIt(bool isBlock = false)
		{
			Destroy(this.gameObject);
		} //! KillIt().
	} //! class
