/*
 * Refreshes a difficulty panel from GameManager's current difficulty. It shows the difficulty
 * name, revive count, matching medal and background colour, then shows either the lock pane or the
 * cost and reward panes, depending on whether the difficulty is available. UpdateDifficultuInfo
 * does all the work and runs on Start, on each enable, and on every
 * GameManager.DifficultyUpdateEvent while the panel is enabled. Most panes and texts are
 * null-checked, so a prefab may leave them unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyChangePanel : MonoBehaviour
{

		public RectTransform infoPane;

		public Text difficultyInfoTxt;
		public Text reviveInfoTxt;

		public Image[] medalIcons;

		//For the UnlockPane
		public RectTransform lockPane;
		public Text trophyForThisLevelTxt;
		
		//For the Cost Pane
		public RectTransform costPane;
		public Text costForThisLevelTxt;

		//For the Reward Pane
		public RectTransform rewardPane;
		public RectTransform rewardPerWordCont;
		public Text coinRewardPerWordtxt;
		public Text trophyRewardPerWordtxt;

		public Image diffPanelBkgImage;
		public Color[] diffPanelColor;

		void Start ()
		{
				UpdateDifficultuInfo ();
		}

		void OnEnable ()
		{
				// Subscribed only while enabled, so a hidden panel holds no handler after it is
				// disabled; it is refreshed when enabled again, as the difficulty may have changed.
				GameManager.DifficultyUpdateEvent += UpdateDifficultuInfo;
				UpdateDifficultuInfo ();
		}

		void OnDisable ()
		{
				GameManager.DifficultyUpdateEvent -= UpdateDifficultuInfo;
		}

		public void UpdateDifficultuInfo ()
		{
				// Shakes the reward container along local x by 5.5 for one second on every
				// refresh, including the calls from Start and OnEnable.
				iTween.ShakePosition (rewardPerWordCont.gameObject, iTween.Hash ("x", 5.5f, "time", 1f, "local", true));

				// The difficulty enum's int value indexes the revive texts, medal icons and colour
				// array, and the code handles the values 0 to 3.
				int diff = (int)GameManager.Instance.gameDifficulty;

				if (infoPane != null) {
						infoPane.gameObject.SetActive (true);

						if (difficultyInfoTxt != null) {
								difficultyInfoTxt.text = "" + GameManager.Instance.gameDifficulty;
						}

						if (reviveInfoTxt != null) {
								// A value outside 0 to 3 leaves the previous revive text
								// unchanged.
								if (diff == 0) {
										reviveInfoTxt.text = "One Revive Only";
								}
								
								if (diff == 1) {
										reviveInfoTxt.text = "Two Revives";
								}
								if (diff == 2) {
										reviveInfoTxt.text = "Three Revives";
								}		
								if (diff == 3) {
										reviveInfoTxt.text = "Four Revives";
								}		
						}
						
						int i = 0;
						// Only the icon whose position equals diff stays active; for example, diff
						// 2 shows medalIcons[2] and hides every other icon.
						foreach (Image icon in medalIcons) {
								icon.gameObject.SetActive (i == diff);
								i++;
						}
				}

				// The colour is applied only when exactly four colours are set, one for each
				// difficulty from 0 to 3.
				if (diffPanelBkgImage != null && diffPanelColor != null && diffPanelColor.Length == 4) {
						diffPanelBkgImage.color = diffPanelColor [diff];
				}
		
				//Update the rewards / selections
				if (lockPane != null) {
						// The lock pane and the cost and reward panes are mutually exclusive: a
						// locked difficulty shows the trophy requirement, and an available one
						// shows its cost and rewards.
						lockPane.gameObject.SetActive (!GameManager.Instance.isDiffAvailable);
						if (trophyForThisLevelTxt != null)
								trophyForThisLevelTxt.text = "" + GameManager.Instance.minTrophyForDiff + " Trophy Needed to Unlock !";
				}

				if (costPane != null) {
						costPane.gameObject.SetActive (GameManager.Instance.isDiffAvailable);
						// A cost of zero or less shows FREE, while a cost of 50 shows "- 50".
						if (costForThisLevelTxt != null)

								costForThisLevelTxt.text = GameManager.Instance.diffModeCost > 0 ? "- " + GameManager.Instance.diffModeCost : "FREE";
				}

				if (rewardPane != null) {
						rewardPane.gameObject.SetActive (GameManager.Instance.isDiffAvailable);
						if (coinRewardPerWordtxt != null)
				
								coinRewardPerWordtxt.text = "+ " + GameManager.Instance.coinsRewardPerWord + "";
				
						// The trophy reward per word is the difficulty plus one, so difficulty 0
						// shows "+ 1" and difficulty 3 shows "+ 4".
						if (trophyRewardPerWordtxt != null)

								trophyRewardPerWordtxt.text = "+ " + (((int)GameManager.Instance.gameDifficulty) + 1) + "";
				}
		}
}
