/*
 * Settings popup for sound, tilt, FB linking, display name and links out. While it is open, the
 * current menu screen and the ship model are hidden, and OnHidePopup brings them back and
 * refreshes the main menu. UpdateUI rebuilds every control from the stored settings and player
 * data, and it runs again on FB-link and user-data events. A hidden debug panel opens after seven
 * taps, and both data reset and FB logout wipe local data and quit the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopCont : BasePopView 
{

    public RectTransform settingsPanel;
    public ToggleBtn musicBtn, soundBtn, tiltBtn;
    public Button ToggleVRModeBtn;
    public Button FBLoginBtn, FBLogoutBtn;
    public InputField UserDisplayNameInput;
    public Text playerIDTxt, clientVersionTxt;
    public GameObject userNameNotifObj, fbLoginNotifObj;
    public RawImage profileTexture;

    void OnEnable()
    {
        PFMgr.FBLinkAccountSuccessEvent += UpdateUI;
        PFMgr.UseDataRecievedEvent += UpdateUI;
    }

    void OnDisable()
    {
        PFMgr.FBLinkAccountSuccessEvent -= UpdateUI;
        PFMgr.UseDataRecievedEvent -= UpdateUI;
    }

    public override void OnShowPopup()
    {
        base.OnShowPopup();

        if (MenuSystem.Instance.CurrentScreen != null)
        {
            MenuSystem.Instance.CurrentScreen.Hide(1, MenuScreen.TransitionDirection.Back);
        }

        if (PlayerController.Instance.Ship != null)
        {
            PlayerController.Instance.Ship.ToggleModel(false);
        }

        UpdateUI();
    }

    public override void OnHidePopup()
    {
        base.OnHidePopup();

        if (MenuSystem.Instance.CurrentScreen != null)
        {
            MenuSystem.Instance.CurrentScreen.Show(1, MenuScreen.TransitionDirection.Forward);
        }

        if (PlayerController.Instance.Ship != null)
        {
            PlayerController.Instance.Ship.ToggleModel(true);
        }

        MenuSystem.Instance.mainMenu.UpdateUI();
    }

    /// <summary>
    /// Static, so the tap count is shared by every instance and kept between openings.
    /// </summary>
    static int debugCount = 0;
    public override void UpdateUI()
    {
        musicBtn.InitDisplay();
        soundBtn.InitDisplay();
        tiltBtn.InitDisplay();

        // Closes any debug panel left open when the settings view is refreshed.
        DebugPanel.Instance.HidePanel();

        if (FBLoginBtn != null)
        {
            FBLoginBtn.gameObject.SetActive(FBMgr.Instance.Supported && !PFMgr.Instance.IsFBLinked);
        }
    
        if (FBLogoutBtn != null)
        {
            FBLogoutBtn.gameObject.SetActive(FBMgr.Instance.Supported && PFMgr.Instance.IsFBLinked);
        }

        if (fbLoginNotifObj != null)
        {
            // The login prompt appears only for players with 10 or more trophies who could link FB
            // but have not.
            fbLoginNotifObj.gameObject.SetActive(FBMgr.Instance.Supported && !PFMgr.Instance.IsFBLinked 
                 && DBMgr.TotalTrophy >= 10);
        }

        if (playerIDTxt != null)
        {
            playerIDTxt.text = "FFID:  " + PFMgr.PF_playFabID;
        }

        if (clientVersionTxt != null)
        {
            clientVersionTxt.text = "Ver: " + Application.version;
        }

        if (MenuSystem.Instance.CurrentScreen != null)
        {
            MenuSystem.Instance.CurrentScreen.Hide(1, MenuScreen.TransitionDirection.Back);
        }

        if (PlayerController.Instance.Ship != null)
        {
            // Deactivates the whole ship object, while OnShowPopup only toggles its model.
            PlayerController.Instance.Ship.gameObject.SetActive(false);
        }

        if (UserDisplayNameInput != null)
        {
            UserDisplayNameInput.gameObject.SetActive(true);
            // An empty name shows the placeholder, which OnEndDisplayNameEdit then declines to
            // send.
            UserDisplayNameInput.text = string.IsNullOrEmpty(PFMgr.PF_diplayName) ? "username ?" :
                PFMgr.PF_diplayName.ToString();
        }

		if (totalCurrCont != null)
		{
			totalCurrCont.UpdateCurrency();
		}

        if (userNameNotifObj != null)
        {
            userNameNotifObj.SetActive(string.IsNullOrEmpty(PFMgr.PF_diplayName));
        }
    }

    public void OnAboutZenviDorBtn()
    {
        Application.OpenURL(DBMgr._termsOfServiceURL);
    }

    public void OnDebugInfo()
    {
        // The seventh tap opens the panel and restarts the count, so taps 14, 21 and so on open it
        // again.
        if (++debugCount == 7)
        {
            DebugPanel.Instance.ShowPanel();
            debugCount = 0;
        }
    }

    public void OnFollowOnFacebook()
    {
        Application.OpenURL(DBMgr._facebookPageURL);
    }

    public void OnFollowOnTwitter()
    {
        Application.OpenURL(DBMgr._tweetAddress);
    }

    public void OnEndDisplayNameEdit()
    {
        // The "username ?" placeholder, left unedited, is not sent as a name.
        if (UserDisplayNameInput.text == "username ?")
            return;
        // An emptied field is passed on as an empty string.
        PFMgr.Instance.OnUpdateUserDisplayName(UserDisplayNameInput.text);
    }
        

    public void SetGenderDOB()
    {
        // Sends unknown gender and 0 as the birth-date value.
        AnalyticsMgr.Instance.UpdateGenderDOB(UnityEngine.Analytics.Gender.Unknown, 0);
    }

    public void OnResetAllData()
    {
        DBMgr.Instance.ResetLocalData();
        // Quits right after the wipe, so nothing runs on the cleared data in this session.
        Application.Quit();
    }

    public void OnGetVRCardboardBtn()
    {
        Application.OpenURL(DBMgr._getCardboardURL);
    }

    public void OnFBConnect()
    {
        FBMgr.Instance.CallFBLogin();
    }

    public void OnFBLogout()
    {
        FBMgr.Instance.CallFBLogout();
        // Logout also wipes local data and quits, so the next launch starts fresh.
        OnResetAllData();
    }
}
