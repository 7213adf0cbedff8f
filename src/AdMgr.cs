/*
 * Wraps Unity Ads as a persistent singleton that other code reaches through Instance. Start
 * initializes the ad service when online and supported. ShowRewardVideo checks readiness, stores
 * the caller's success and fail callbacks in fields, then picks a VR or Unity path by
 * GameCamera.VRModeEnabled. On the Unity path, Advertisement.Show reports the outcome to
 * HandleShowResult, which invokes the matching stored callback. Because the callbacks live in
 * shared fields, a later request replaces an earlier request's callbacks.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using PlayFab;

public class AdMgr : MonoBehaviour
{
    public static AdMgr Instance;
    public delegate void PostWatchVRAdCall();

    const string UINTY_IOS_GAMEID = "YOUR_UNITY_IOS_GAME_ID";
    const string UINTY_ANDROID_GAMEID = "YOUR_UNITY_ANDROID_GAME_ID";

    const string IMMERSV_APPLICATION_ID = "YOUR_IMMERSV_APPLICATION_ID";
    const string IMMERSV_PLACEMENT_ID = "YOUR_IMMERSV_PLACEMENT_ID";

    /// <summary>
    /// Starts false, and while false both readiness properties report false in VR mode.
    /// </summary>
    bool _isVRReady = false;
    /// <summary>
    /// Passed to Advertisement.Initialize as the test-mode flag, so it must be set before Start
    /// runs.
    /// </summary>
    public bool enableTestAdMode = false;

    protected PostWatchVRAdCall onSuccessCallback;
    protected PostWatchVRAdCall onFailCallback;

    void Awake()
    {
        // Keeping the root object alive across scene loads keeps Instance valid after the scene
        // changes.
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    /// <summary>
    /// When offline this is always false. In VR mode it depends only on _isVRReady, otherwise on
    /// whether the "rewardedVideo" placement is ready.
    /// </summary>
    public bool CanShowRewardedVideo
    {
        get
        {
            if (GameCamera.VRModeEnabled)
            {
                return !Constants.IsOffline && _isVRReady;
            }
            else
            {
                return !Constants.IsOffline && Advertisement.IsReady("rewardedVideo");
            }
        }
    }

    /// <summary>
    /// Same as CanShowRewardedVideo, except outside VR it checks readiness of the default placement
    /// instead of "rewardedVideo".
    /// </summary>
    public bool CanShowAVideo
    {
        get
        {
            if (GameCamera.VRModeEnabled)
            {
                return !Constants.IsOffline && _isVRReady;
            }
            else
            {
                return !Constants.IsOffline && Advertisement.IsReady();
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        SetupUnityAds();
    }

    public void SetupUnityAds()
    {
        if (!Constants.IsOffline && Advertisement.isSupported)
        {
            Advertisement.Initialize(UINTY_ANDROID_GAMEID, enableTestAdMode);
        }
    }

    public void ShowNonRewardVideo()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }

    void ShowUnityRewardedAd()
    {
        // Being offline and having an unready placement both lead to the same offline popup.
        if (!Constants.IsOffline && Advertisement.IsReady("rewardedVideo"))
        {
            // resultCallback sends the finished, skipped or failed outcome to HandleShowResult.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            InfoPopup.Instance.ShowMessage("It appeard you are offline", 1, 1, Color.white, true);
        }
    }

    void ShowVRRewardedAd()
    {
        if (_isVRReady)
        {
        }
    }

    // Getting the Result from Unity
    void HandleShowResult(ShowResult result)
    {
        string message = string.Empty;

        // Finished calls only the success callback. Skipped and Failed call the fail callback only
        // when one was supplied, then play the error sound and show a red message.
        switch (result)
        {
            case ShowResult.Finished:
                onSuccessCallback();
                break;

            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                if (onFailCallback != null)
                    onFailCallback();

                SoundManager.Instance.PlayElectronicClickSfx(Constants.SOUND_ERROR);
                message = "Cannot reward since you skipped";

                InfoPopup.Instance.ShowMessage(message, 1, 0.5f, Color.red, true);
                break;

            case ShowResult.Failed:
                if (onFailCallback != null)
                    onFailCallback();
                
                SoundManager.Instance.PlayElectronicClickSfx(Constants.SOUND_ERROR);
                message = "Issue playin Reward Ads, try later";
                
                InfoPopup.Instance.ShowMessage(message, 1, 0.5f, Color.red, true);
                break;
        }
    }

    /// <summary>
    /// Returns without doing anything when no rewarded ad can be shown; in that case neither
    /// callback is stored or called.
    /// </summary>
    public void ShowRewardVideo(AdMgr.PostWatchVRAdCall successCallBack, DBMgr.WATCH_AD_REWARD adRewardType, AdMgr.PostWatchVRAdCall failCallBack = null)
    {
        if (!CanShowRewardedVideo)
            return;
            
        // These are stored before showing, because HandleShowResult reads the fields once the ad
        // ends.
        onSuccessCallback = successCallBack;
        onFailCallback = failCallBack;

        if (GameCamera.VRModeEnabled)
        {
            ShowVRRewardedAd();
        }
        else
        {
            ShowUnityRewardedAd();

        }
    }


}
