/*
 * Configures one level block's optional parts. It shows or hides the ceiling and floor, moving and
 * rescaling them, turns the rotate pivot to a random right angle, and toggles the coin and smash
 * piles. Each method does nothing when its object is unassigned.
 */
using UnityEngine;

public class BlockWithCieling : MonoBehaviour 
{
#region PUBLIC_PROPERTIES

public GameObject topBlock;
public GameObject bottomBlock;
public GameObject rotatePivot;

public GameObject coinPiles;
public GameObject smashPiles;

#endregion

#region PUBLIC_METHODS
public void UpdateCieling(bool show, float deltaY = 0.0f, float roofHeight = 1.0f)
{
	if(topBlock != null)
	{
		if(show)
		{
			topBlock.SetActive(show);
			// deltaY is added to the current local y rather than assigned, so repeated calls keep
			// moving the block: y 2 with deltaY 0.5 gives 2.5, then 3.0.
			topBlock.transform.localPosition = new Vector3(topBlock.transform.localPosition.x,
			                                               topBlock.transform.localPosition.y + deltaY,
			                                               topBlock.transform.localPosition.z);
			// Scale is rebuilt as (1, 1, roofHeight) each time, so any earlier x or y scale is
			// replaced.
			topBlock.transform.localScale = new Vector3(1, 1, roofHeight);
		}
		else
		{
			topBlock.SetActive(false);
		}
	}
}

public void UpdateFloor(bool show, float deltaY = 0.0f, float floorHeight = 0.2f)
{
	if(bottomBlock != null)
	{
		if(show)
		{
			bottomBlock.SetActive(show);
			bottomBlock.transform.localPosition = new Vector3(bottomBlock.transform.localPosition.x,
			                                                  bottomBlock.transform.localPosition.y + deltaY,
			                                                  bottomBlock.transform.localPosition.z);
			bottomBlock.transform.localScale = new Vector3(1, 1, floorHeight);
		}
		else
		{
			bottomBlock.SetActive(false);
		}
	}
}

/// <summary>
/// Unlike the overload above, this sets an absolute local position and leaves scale alone. The
/// position is written only when show is true.
/// </summary>
public void UpdateFloor(bool show, Vector3 pos)
{
	if(bottomBlock)
	{
		bottomBlock.SetActive(show);
		if(show)
		{
			bottomBlock.transform.localPosition = pos;
		}
	}
}

public void UpdateRotateObject()
{
	if(rotatePivot != null)
	{
		// The integer Random.Range excludes its max, giving 0 to 3, which is 0, 90, 180 or 270
		// degrees about y.
		rotatePivot.transform.localEulerAngles = new Vector3(0, Random.Range(0, 4) * 90, 0);
	}
}

public void UpdateCoinPiles(bool show)
{
	if(coinPiles != null)
	{
		coinPiles.gameObject.SetActive(show);
	}
}

public void UpdateSmashPiles(bool show)
{
	if(smashPiles != null)
	{
		smashPiles.gameObject.SetActive(show);
	}
}
#endregion

}
