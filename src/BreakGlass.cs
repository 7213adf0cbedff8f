/*
 * Glass that reacts when the player or smasher enters its trigger during play. Plain glass
 * shatters: SmashIt spawns random broken-glass prefabs from GameManager at this pose, gives the
 * shards ShardMaterial and the shard tag, and blasts them apart. Glass panels only add smashScore
 * to the player.
 */
using UnityEngine;

public class BreakGlass : MonoBehaviour {

	public Material ShardMaterial;
	bool playerCollided = false;
	public bool isGlassPanel = false;

	public int smashScore = 1;

	public void SmashIt(int numSmashed = 1, bool destroyObj = true, float ShardsLifetime = 1.0f)
	{
		SoundManager.Instance.PlayRandomGlassCrash(0.15f);

		PlayerController.Instance.ShowSmashParticles(true);

		// Each pass spawns a separate shard set, so numSmashed 3 gives three overlapping sets.
		for (int i = 0; i < numSmashed; i++)
		{
			var brokenGlassPrefabs = GameManager.Instance.BrokenGlassGO;

			GameObject clone = Instantiate(brokenGlassPrefabs[Random.Range(0, brokenGlassPrefabs.Count)], transform.position, transform.rotation) as GameObject;
			clone.transform.localScale = transform.lossyScale;

			foreach (Transform child in clone.transform) 
			{
				child.GetComponent<Renderer>().material = ShardMaterial;
				child.tag = Constants.TAG_GLASSSHARDS;

				Rigidbody body = child.GetComponent<Rigidbody>();

				if(body != null)
				{
					body.gameObject.layer = LayerMask.NameToLayer("IgnoreLayer");
					body.mass = 10;
					body.AddExplosionForce(Random.Range(300f, 500f), child.position, 100f, Random.Range(3f, 5f), ForceMode.Acceleration);
				}
			}

			// A lifetime of zero or less leaves the shards in the scene.
			if(ShardsLifetime > 0)
				Destroy(clone, ShardsLifetime);
		}

		if(destroyObj)
			Destroy(gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if (!GameManager.IsPlaying)
			return;

		if(PlayerController.Instance == null)
			return;

		if(PlayerController.Instance.Ship == null || PlayerController.Instance.GameEnded) return;
		

		if(other.tag == Constants.TAG_PLAYER || other.tag == Constants.TAG_SMASHER)
		{
			if( other.tag != Constants.TAG_GLASSSHARDS &&  !playerCollided)
			{
				if(!isGlassPanel)
					SmashIt(1, true);
				else
					PlayerController.Instance.UpdateSmashed(smashScore);

				// Set once the contact is handled, so each object responds only to its first
				// qualifying trigger entry.
				playerCollided = true;
			}
		}
	}
}
