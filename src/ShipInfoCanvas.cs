/*
 * In-game HUD that copies the PlayerController ship state onto UI texts, images and bars. OnShow
 * turns the canvas on, selects the pause button, shows the distance stat when DBMgr allows it, and
 * then calls OnGameStart, which sizes the smash bar from the ship. UpdateStats refreshes the
 * widgets only while a ship exists, the game has started and the state is Playing. Any widget
 * whose reference is unassigned is skipped. PunchInfo shows a short message, and ClosePunch hides
 * it when the iTween value finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipInfoCanvas : MonoBehaviour
{		
	public RectTransform distanceStatCont;
	public Text currDistanceTxt;
	public Text recordDistanceTxt;

	public RectTransform wordFoundCont;
	public Text numWordsFoundTxt;
	
	public RectTransform thrustCont;
	public Image thrustFillImage;
	public Text thrustInfoTxt;

	public RectTransform smashScoreCont;
	public Text scoreTxt;
	public Text smashMulTxt;
	public ButtonedProgressBar smashBar;
	public CanvasGroup smashPickInfoCont;
	public Text smashPickInfoTxt;

	public RectTransform heightCont;
	public Image heightFillImage;
	public Image heightImage;

	public RectTransform shieldCont;
	public Image shiledIconImage;
	public Text numShieldsTxt;

	public RectTransform speedCont;
	public Image speedIconImage;
	public Text speedinfoTxt;

	public RectTransform coinCollectCont;
	public Image coinImage;
	public Text coinCollectInfoTxt;
	public Text coinCollectMulTxt;
	public Text coinCollectMulbkTxt;

	public string pickupWord;
	public Button pauseButton;
	
	public void OnShow()
	{
		gameObject.SetActive (true); //! This is desired- since the canvas can get deactivated between runs as it houses other canvases as children.
		// Making the pause button the selected object lets keyboard or gamepad navigation start
		// from it.
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject (pauseButton.gameObject);
		if (distanceStatCont != null)
		{
			distanceStatCont.gameObject.SetActive (DBMgr._showDistanceStat);
		}
		OnGameStart ();
	}

	public void OnGameStart()
	{
		if (smashBar != null)
		{
			PlayerController player = PlayerController.Instance;
			PlayerModel ship = player.Ship;

			// The bar's maximum comes from the current ship's SmashMul, so player.Ship must
			// already be set; UpdateStats later feeds SmashFillRate into this bar.
			smashBar.SetMax (ship.SmashMul);
		}
	} //! OnGameStart().

	public void UpdateStats()
	{
		PlayerController player = PlayerController.Instance;
		PlayerModel ship = player.Ship;
		
		if(ship != null && player.GameStarted && GameManager.currGameState == GameManager.GameState.Playing)
		{
			gameObject.SetActive (true); //! prob not necessary
			//ThurstBar
			if (thrustCont != null)
			{
				// ThrustPer is a 0 to 1 fraction, so 0.734 shows as "73 %" while the image fills
				// to 73.4%.
				thrustInfoTxt.text = string.Empty + Mathf.Round(player.ThrustPer*100) + " %";
				thrustFillImage.fillAmount = PlayerController.Instance.ThrustPer;
			}
			
			//Shield
			if (shieldCont != null && numShieldsTxt != null)
			{
				// Shows a count such as "x 2"; with zero shields the text is blank.
				numShieldsTxt.text =  (player.shieldsLeft >= 1) ?  "x " + player.shieldsLeft : string.Empty;
			}
			
			//Speed
			if (speedCont != null && speedinfoTxt != null)
			{
				speedinfoTxt.text = string.Empty + Mathf.Round(player.Speed);
			}

			//Score
			if( scoreTxt != null)
			{
				scoreTxt.text = string.Empty + player.SmashScoreThisRace;
			}

			//Smash Mul
			if( smashMulTxt != null)
			{
				smashMulTxt.text = "x "  + player.SmashMultiplier;
			}

			//SmashBar
			if (smashBar != null)
			{
				smashBar.SetLevel (player.SmashFillRate);
			}	

			//Haeight.
			if(	heightCont != null && heightImage != null)
			{
				if(heightFillImage != null)
				{
					heightFillImage.fillAmount = PlayerController.Instance.HeightPer;
				}
				// The marker rises with HeightPer across the container and is shifted down by a
				// fixed 115 units: a height of 300 and a HeightPer of 0.5 put it at y 35.
				var parentHeight= heightCont.rect.height;
				var finalPosY= parentHeight * PlayerController.Instance.HeightPer;
				heightImage.transform.localPosition = new Vector3(0,finalPosY-115f,0);
			}

			//Coins
			if( coinCollectCont != null)
			{
				coinCollectInfoTxt.text = string.Empty + Mathf.Round (player.CoinThisRace);

				// The same pickup multiplier drives the text and its background copy, and both
				// show it only when it is above 1.
				int mul = GameManager.Instance.coinpickMul;
				//Mug
				if( coinCollectMulTxt != null)
				{
					coinCollectMulTxt.text = (mul > 1)?  "x " + mul :  string.Empty;
				}
								
				//MugMulti
				if( coinCollectMulbkTxt != null)
				{
					coinCollectMulbkTxt.text = (mul > 1)?  "x " + mul :  string.Empty;
				}
			} //! Coins.

			if(currDistanceTxt != null)
			{
				currDistanceTxt.text = string.Empty + Mathf.RoundToInt(LevelManager.Instance.DistanceThisRace) + " m";
			}

			if (recordDistanceTxt != null)
			{
				recordDistanceTxt.text = DBMgr.RecordDistance+ " m";
			}

			if (numWordsFoundTxt != null)
			{
				numWordsFoundTxt.text = PlayerController.Instance.NumWordsThisRace + string.Empty;
			}

			// Refreshes the current word each time the stats update during play.
			WordChecker.Instance.UpdateCurrWord ();
		}
		
		// This runs in every state, so the pause button hides while the game is Paused and comes
		// back otherwise.
		if(pauseButton != null)
		{
			pauseButton.gameObject.SetActive(GameManager.currGameState != GameManager.GameState.Paused);
		}
	}

	public void PulseShieldCont()
	{
		if (shieldCont != null)
		{
			// Shakes the shield container at half scale for half a second, then refreshes the
			// count in the same format UpdateStats uses.
			iTween.ShakeScale (shieldCont.gameObject, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);

			numShieldsTxt.text =  (PlayerController.Instance.shieldsLeft >= 1) ?  "x " + PlayerController.Instance.shieldsLeft : string.Empty;
		}
	} //! PulseShieldCont().

	public void PunchInfo(string msg, Color txtColor, float hideTime = 2f)
	{
		// Shows the message at full opacity with a one-second punch. It then tweens a value from 0
		// to 1 over hideTime and calls ClosePunch by name on each update.
		smashPickInfoCont.alpha = 1;
		smashPickInfoTxt.text = msg;
		smashPickInfoTxt.color = txtColor;
		iTween.PunchScale (smashPickInfoCont.gameObject, Vector3.one, 1f);
		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "onUpdate", "ClosePunch", "time", hideTime));
	}
	void ClosePunch(float val)
	{
		// Only the final update, when the value reaches 1, hides the container; earlier calls
		// leave it visible.
		if (val >= 1)
			smashPickInfoCont.alpha = 0;
	}
} //! class.
