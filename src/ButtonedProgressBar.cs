/*
 * Shows a row of level segments: SetMax hides segments past a count, and SetLevel tints the first
 * segments with enableColor and the rest with disableColor.
 */
using UnityEngine;



using UnityEngine.UI;
public class ButtonedProgressBar  : MonoBehaviour
{

	public RectTransform[] numOfLevels;
	
	public Color enableColor = Color.yellow;
	public Color disableColor = Color.grey;
	
	public void SetMax(int smashLvl)
	{
        Debug.Log(">>>>>> Setting SmashLevel to: " + smashLvl);
        for (int i = 0; i < numOfLevels.Length; ++i)
            numOfLevels[i].gameObject.SetActive(i < smashLvl);
	}
	
	public void SetLevel( int level )
	{
		// Caps the level at the segment count; 7 with five segments lights all five.
		level = Mathf.Min( level,numOfLevels.Length );
		int counter = 0;
		foreach( RectTransform rect in numOfLevels ){		
			var image = rect.GetComponent<Image>();
			if( image != null ){
				image.color = ( counter < level ? enableColor : disableColor );			
			}
			counter++;
		}
	}	
}
