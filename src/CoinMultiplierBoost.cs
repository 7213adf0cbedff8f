using UnityEngine;

/// <summary>
/// Has empty Unity callbacks and does no work.
/// </summary>
public class CoinMultiplierBoost : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
