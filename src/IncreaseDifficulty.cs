/*
 * At each section start during play, steps difficulty through four values, wrapping from 3 to 0,
 * then refreshes floor height.
 */
using UnityEngine;

public class IncreaseDifficulty : MonoBehaviour
{
    public void OnSectionStarted()
    {
        if (GameManager.Instance != null && GameManager.IsPlaying)
        {
            GameManager.Instance.gameDifficulty = (DBMgr.DIFFICULTY)Mathf.Repeat((int)GameManager.Instance.gameDifficulty + 1, 4);

            LevelManager.Instance.UpdateFloorHeight();
        }
    }
}
