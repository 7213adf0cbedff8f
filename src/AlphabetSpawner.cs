/*
 * Spawns at most one letter per level section. With probability alphabetFrequency, a random letter
 * prefab from WordChecker's next-word list is placed at a random AlphabetSpawnPoint in the section
 * and parented to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlphabetSpawner : MonoBehaviour {

#region PUBLIC_PROPERTIES
[Tooltip("Probability of generating a powerup within a level section block")]
[Range(0,1)]
public float alphabetFrequency = 0.35f;
#endregion

#region PUBLIC_METHODS
public void SpawnAlphabet(GameObject levelSection)
{
	List<GlassAlphabet> alphabetPrefabArry = WordChecker.Instance.nextWordPrefabArrayList;
	AlphabetSpawnPoint[] spawnPoints = levelSection.GetComponentsInChildren<AlphabetSpawnPoint>();

	// Without this guard, an empty list would still have index 0 read, because Random.Range(0, 0)
	// returns 0.
	if(spawnPoints.Length == 0 || alphabetPrefabArry == null || alphabetPrefabArry.Count == 0)
		return;

	// Random.value lies in [0,1], so 0.35 spawns in about 35% of calls, and 0 disables spawning.
	if(Random.value < alphabetFrequency)
	{
		//Pick randon spawn point
		Transform spawnTransform = spawnPoints[Random.Range(0, spawnPoints.Length)].transform;

		GlassAlphabet alphabet = Instantiate(alphabetPrefabArry[Random.Range(0, alphabetPrefabArry.Count)],
		                                      spawnTransform.position, spawnTransform.rotation)
 			as GlassAlphabet;

		// Parenting to the spawn point makes the letter move with the section and be destroyed
		// along with it.
		if(alphabet != null)
			alphabet.transform.parent = spawnTransform;
		else 
			Debug.Log("There was an error spawnnig an Alphabet");
	}
}
#endregion

}
