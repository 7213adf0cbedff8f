/*
 * Runs the login step of a loading scene: after loadingDelay seconds it either logs in
 * automatically or reveals a login picker. While the component is enabled it listens for
 * PFMgr.LoginSuccessEvent, which moves on to the next scene in build order. It also listens for
 * FBMgr.FBLoginFailedEvent, which shows an error and runs the login choice again. The picker
 * buttons call LognWithFB or PlayAsGuest. Each hides the picker and starts a login whose result
 * comes back through those events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using PlayFab;

public class AsyncSceneLoader : MonoBehaviour {
		
	public RectTransform loginPickCont;
		
	public Button loginWithFBBtn;
	public Button loginAsGuestBtn;	
	
	public Text fbLoginBtnTxt;
	public Text guestLoginBtnTxt;
	
	public float loadingDelay=5.0f;

    /// <summary>
    /// Pairing these subscriptions with the removals in OnDisable stops the static events from
    /// calling this component after it is disabled or destroyed.
    /// </summary>
    void OnEnable()
	{		
		PFMgr.LoginSuccessEvent+=ShowNextScene;
		FBMgr.FBLoginFailedEvent+=OnFBLoginFail;
	}
	
	void OnDisable()
	{
		PFMgr.LoginSuccessEvent-=ShowNextScene;
		FBMgr.FBLoginFailedEvent-=OnFBLoginFail;
	}

    void Start()
    {
		// The picker stays hidden during the delay, so no login can start before ShowLoginOptions
		// decides.
		loginPickCont.gameObject.SetActive(false);
        StartCoroutine(LoadNextSceneAfter(loadingDelay));
    }

	IEnumerator LoadNextSceneAfter(float seconds)
	{		
        yield return new WaitForSeconds(seconds);
		
        ShowLoginOptions();
    }
	
	void ShowLoginOptions()
	{	
		if(!Constants.IsOffline)
		{				
			// An empty PF_playFabID switches the button labels from "Link" and "Continue as Guest"
			// to "Login" and "Guest Login" wording.
			bool isNoPFMatch = string.IsNullOrEmpty(PFMgr.PF_playFabID);
			bool isFBAuthTokenNotBlank = !string.IsNullOrEmpty(PFMgr.FB_AuthToken);				
			if(fbLoginBtnTxt!=null)
			{
				fbLoginBtnTxt.text = isNoPFMatch?"Login with Facebook":"Link with Facebook";
			}		
			
			if(guestLoginBtnTxt!=null)
			{
				guestLoginBtnTxt.text = isNoPFMatch?"Guest Login":"Continue as Guest";
			}
			
			loginWithFBBtn.gameObject.SetActive(FBMgr.Instance.Supported);
			
			loginPickCont.gameObject.SetActive(false);
			// With Facebook supported, it logs in with Facebook when that was the stored auth type
			// and a token exists. Otherwise it uses device login when that was stored, and if
			// neither applies it shows the picker. Without Facebook support it always logs in by
			// device.
			if(FBMgr.Instance.Supported)
			{
				if(PFMgr.PF_AuthType == PFMgr.AUTH_TYPE.LOGIN_FACEBOOK && isFBAuthTokenNotBlank)
				{
					InfoPopup.Instance.PunchInfo("Smash Till YOu Crash",Color.cyan,1);
					PFMgr.Instance.OnLinkOrLoginWithFBAccount(PFMgr.FB_AuthToken);
                }
				else if(PFMgr.PF_AuthType == PFMgr.AUTH_TYPE.LOGIN_DEVICE)
				{
					PFMgr.Instance.LogInWithDeviceID();
                }
				else
				{
                    loginPickCont.gameObject.SetActive(true);
					iTween.PunchScale(loginWithFBBtn.gameObject, Vector3.one, 1.0f);
				}
			}
			else
			{
                PFMgr.Instance.LogInWithDeviceID();
			}
		}
		else //PLAY OFFLINE
		{
            // When offline no login starts, so the scene never advances from here.
            InfoPopup.Instance.PunchInfo("You seem to be Offline..",Color.red,2);
		}
	}
	
	void OnFBLoginFail()
	{
		InfoPopup.Instance.PunchInfo("Facebook error ..",Color.red,2);
		ShowLoginOptions();
	}

    void ShowNextScene()
    {
		InfoPopup.Instance.ForceHideInfo();
		 // This depends on the following scene sitting directly after this one in the build
		 // settings.
		 SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);       
    }
	
	public void LognWithFB()
	{
		FBMgr.Instance.CallFBLogin();		
		loginPickCont.gameObject.SetActive(false);
		InfoPopup.Instance.PunchInfo("Logging in ..",Color.cyan,3);
	}
	
	public void PlayAsGuest()
	{
		PFMgr.Instance.LogInWithDeviceID();	
		loginPickCont.gameObject.SetActive(false);
		InfoPopup.Instance.PunchInfo("Smash Till YOu Crash",Color.cyan,1);
	}
}
