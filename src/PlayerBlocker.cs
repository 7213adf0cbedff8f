/*
 * An obstacle trigger that tags itself as a blocker, may deactivate itself at start by difficulty,
 * and during play makes PlayerController crash when the player's ship or smasher enters it, unless
 * the ship is missing or invincible or the game has ended.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayerBlocker : MonoBehaviour
{
    public bool applyLvlDifficulty = false;

    //===============================================
    // BEHAVIORS
    //===============================================
    void Awake()
    {
        tag = Constants.TAG_BLOCKER;
    }


    void Start()
    {
        // Without the managers or a current level, the active state is left unchanged.
        if(GameManager.Instance != null && LevelManager.Instance != null && LevelManager.Instance.CurrentLevel != null)
        {
            if(applyLvlDifficulty)
            {
                int gameDiff = (int)GameManager.Instance.gameDifficulty;
                // Of the values 0 to 3, the blocker stays active only for those divisible by this
                // number: 1 in 4 at difficulty 0, 2 in 4 at difficulty 1 or 2, and always at 3;
                // the divisor must stay positive.
                int blockerOccurenceChance = 4- gameDiff;
                gameObject.SetActive(Random.Range(0,4) % blockerOccurenceChance == 0);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (GameManager.currGameState != GameManager.GameState.Playing)
            return;

        if(PlayerController.Instance.Ship == null|| PlayerController.Instance.isInvincible || PlayerController.Instance.GameEnded)
            return;

        if (other.tag == Constants.TAG_PLAYER || other.tag == Constants.TAG_SMASHER)
        {
            if (other.tag != Constants.TAG_GLASSSHARDS)
                PlayerController.Instance.PlayerCrashed(this);
        }
    }
}
