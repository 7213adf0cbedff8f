/*
 * Holds a shop item's level settings: fog, horizon size, block size and spacing, ceiling
 * visibility, scales, minimum height and ambient intensity, plus alphabet pickups and their
 * collect effect. Serialized private fields are read through read-only properties.
 */
using UnityEngine;

/// <summary>
/// Settings for one shop level. DisplayName returns the displayName it inherits from ShopItem.
/// </summary>
public class Level : ShopItem 
{
	public GameObject alphabetCollectEffect;
	public GlassAlphabet[] alphabets;

	public string DisplayName
	{
		get {
			return displayName;
		}
	}
		
	public float LevelSmoother
	{ 
		get 
		{ 
			return levelSmoother; 
		}
	}

	public float PilotScale 
	{ 
		get 
		{ 
			return pilotScale; 
		} 
	}

	public float ModelScale 
	{ 
		get 
		{ 
			return modelScale; 
		} 
	}

	public float MinHeight 
	{ 
		get 
		{ 
			return minHeight; 
		} 
	}

	public float AmbientIntensity 
	{
		get 
		{
			return ambientIntensity;
		}
	}

	public float AlphabetScale 
	{ 
		get 
		{ 
			return alphabetScale; 
		} 
	}

	public bool FogEnabled 
	{ 
		get 
		{ 
			return fogEnabled; 
		} 
	}

	[SerializeField] bool fogEnabled;
	public float horizonDist = 300;
	public float horizonWidth = 300;
	public float blockSize = 64;
	/// <summary>
	/// Both spacing limits default to 64, the same as blockSize, so spacing stays fixed unless the
	/// inspector changes them.
	/// </summary>
	public float minDeltaX = 64;
	public float maxDeltaX = 64;

	public bool showCieling = true;

	/// <summary>
	/// These are set only in the inspector; the properties above expose them read-only.
	/// </summary>
	[SerializeField] float levelSmoother = 1;

	[SerializeField] float modelScale = 1;
	[SerializeField] float pilotScale = 1;
	[SerializeField] float alphabetScale = 1;

	[SerializeField] float minHeight = 1;
	[SerializeField] float ambientIntensity = 0.5f;
}
