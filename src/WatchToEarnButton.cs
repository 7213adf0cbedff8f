/*
 * Labels a button with the per-ad reward for its chosen currency and, when clicked, plays a
 * rewarded video that grants that currency if the ad manager has one ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class WatchToEarnButton : MonoBehaviour 
{
	#region Private
	[SerializeField] DBMgr.CURRENCY earnCurrType;
	#endregion

    #region Public
    public Text earnAmountTxt;
    #endregion

    public void Start()
    {
        if (earnAmountTxt != null)
        {
            // Only COIN and GEM are handled; any other currency leaves the label text unchanged.
            if (earnCurrType == DBMgr.CURRENCY.COIN)
                earnAmountTxt.text = "x " + DBMgr.coinPerAdView;

            if (earnCurrType == DBMgr.CURRENCY.GEM)
                earnAmountTxt.text = "x " + DBMgr.gemPerAdView;
        }

        // The click listener is registered in Start, so clicks only reach OnWatchToEarn once Start
        // has run.
        var button = GetComponent<Button>();

        if (button)
            button.onClick.AddListener(OnWatchToEarn);

    }


    public void OnWatchToEarn()
    {
        // With no rewarded video available, or with a currency other than COIN or GEM, a click
        // does nothing.
        if (AdMgr.Instance.CanShowRewardedVideo)
        {
            if (earnCurrType == DBMgr.CURRENCY.COIN)
                AdMgr.Instance.ShowRewardVideo(DBMgr.Instance.RewardCoinsForAdView, DBMgr.WATCH_AD_REWARD.EARN_COIN, null);

            if (earnCurrType == DBMgr.CURRENCY.GEM)
                AdMgr.Instance.ShowRewardVideo(DBMgr.Instance.RewardGemsForAdView, DBMgr.WATCH_AD_REWARD.EARN_GEM, null);
        }
    }
}
