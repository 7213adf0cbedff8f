/*
 * On/off button for one setting. isOn mirrors a global flag in DBMgr, or the camera's VR flag for
 * GVR. InitDisplay reads the flag, and OnToggleBtn flips it, applies any side effect, redraws and
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBtn : MonoBehaviour
{
	public Text OnOffText;
	public Image OnImage;
	public Image OffImage;
	
	/// <summary>
	/// A local copy of the flag chosen by toggleType. UpdateUI draws only this copy, so it must be
	/// set before each redraw.
	/// </summary>
	private bool isOn;
	
	public DBMgr.Toggle_Type toggleType;
	
	public void InitDisplay()
	{
		if (toggleType == DBMgr.Toggle_Type.MUSIC)
			isOn = DBMgr.musicEnabled;

		if (toggleType == DBMgr.Toggle_Type.SFX)
			isOn = DBMgr.sfxEnabled;

		if (toggleType == DBMgr.Toggle_Type.FPV)
			isOn = DBMgr.zoomEnabled;
			
		if (toggleType == DBMgr.Toggle_Type.TILT)
			isOn = DBMgr.tiltEnabled;

		if (toggleType == DBMgr.Toggle_Type.GVR)
			isOn = GameCamera.VRModeEnabled;	
		
		UpdateUI();
	}
	
	public void UpdateUI()
	{
		OnOffText.text = (isOn)? "ON" : "OFF";
		OnOffText.color = (isOn)? Color.white : Color.black;

		OnImage.gameObject.SetActive(isOn);
		OffImage.gameObject.SetActive(!isOn);
	}
	
	public void OnToggleBtn()
	{
		if (toggleType == DBMgr.Toggle_Type.MUSIC)
		{
			DBMgr.musicEnabled = !DBMgr.musicEnabled;
			isOn = DBMgr.musicEnabled;
		}
		
		if (toggleType == DBMgr.Toggle_Type.SFX)
		{
			DBMgr.sfxEnabled = !DBMgr.sfxEnabled;
			isOn = DBMgr.sfxEnabled;
		}

		if (toggleType == DBMgr.Toggle_Type.FPV)
		{
			DBMgr.zoomEnabled = !DBMgr.zoomEnabled;
			isOn = DBMgr.zoomEnabled;

			// Flipping the zoom flag alone does not change the player, so the player is prepared
			// again here.
			PlayerController.Instance.GetPlayerReady();
		}
		
		if (toggleType == DBMgr.Toggle_Type.TILT)
		{
			DBMgr.tiltEnabled = !DBMgr.tiltEnabled;
			isOn = DBMgr.tiltEnabled;
		}
		
		if (toggleType == DBMgr.Toggle_Type.GVR)
		{
			GameCamera.VRModeEnabled = !GameCamera.VRModeEnabled;
			isOn = GameCamera.VRModeEnabled;
			
			// The camera is told to apply the new VR state, and a different sound plays for
			// entering and for leaving VR.
			GameCamera.Instance.UpdateGVRMode();
			
			if (GameCamera.VRModeEnabled)
			{
				SoundManager.Instance.PlaySfx("FullFuelBoost");
			}
			else
			{
				SoundManager.Instance.PlaySfx("SlowDown");
			}
		}
		
		UpdateUI();
		// Settings are saved on every press, whatever the toggle type.
		DBMgr.Instance.SaveData();
	}
}
