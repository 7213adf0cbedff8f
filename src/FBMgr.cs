using UnityEngine;
using Facebook;
using Facebook.Unity;

using System.Collections.Generic;
using CodeStage;

public class FBMgr : MonoBehaviour
{

		public static FBMgr Instance;

		[SerializeField]
		private string Status;

		[SerializeField]
		private string LastResponse;

		private Texture profilePic;

		public bool Supported = true;

		public delegate void FBLognSuccess ();

		public static event FBLognSuccess FBLoginSuccessEvent;

		public delegate void FBLognFailed ();

		public static event FBLognFailed FBLoginFailedEvent;

		void Awake ()
		{
				DontDestroyOnLoad (transform.root.gameObject);
				Instance = this;
		}

		protected Texture2D LastResponseTexture
		{ get; set; }

		protected void HandleResult (IResult result)
		{
				
				if (result == null) {
						LastResponse = "Null Response\n";
						Debug.Log (LastResponse);
						return;
				}

				this.LastResponseTexture = null;
				
				if (!string.IsNullOrEmpty (result.Error)) {
						Status = "Error - Check log for details";
						LastResponse = "Error Response:\n" + result.Error;
						Debug.Log (result.Error);
				} else if (result.Cancelled) {
						Status = "Cancelled - Check log for details";
						LastResponse = "Cancelled Response:\n" + result.RawResult;
						Debug.Log (result.RawResult);
				} else if (!string.IsNullOrEmpty (result.RawResult)) {
						Status = "Success - Check log for details";
						LastResponse = "Success Response:\n" + result.RawResult;
						Debug.Log (result.RawResult);
				} else {
						LastResponse = "Empty Response\n";
						Debug.Log (LastResponse);
				}
		}

		protected void HandleLoginResult (ILoginResult loginResults)
		{
				if (loginResults.AccessToken != null) {
	
						if (FBLoginSuccessEvent != null) {
								FBLoginSuccessEvent ();
						}
		
						PFMgr.FB_AuthToken = loginResults.AccessToken.TokenString;
						PFMgr.Instance.OnLinkOrLoginWithFBAccount (loginResults.AccessToken.TokenString);
				} else {
						if (FBLoginFailedEvent != null) {
								FBLoginFailedEvent ();
						}
				}
		}

		void Start ()
		{
				FB.Init (OnInitComplete, OnHideUnity);
		}
	
		public void CallFBLogin ()
		{
				FB.LogInWithReadPermissions (new List<string> () { "public_profile", "user_friends", "email" }, HandleLoginResult);
		}
	
		public void CallFBLoginForPublish ()
		{
				FB.LogInWithPublishPermissions (new List<string> () { "publish_actions" }, HandleLoginResult);
		}
	
		public void CallFBLogout ()
		{
				FB.LogOut ();
		}
	
		void OnInitComplete ()
		{
				Status = "Success - Check logk for details";
				LastResponse = "Success Response: OnInitComplete Called\n";
				string logMessage = string.Format (
			"OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
			FB.IsLoggedIn,
			FB.IsInitialized);
				FB.ActivateApp ();
				Debug.Log (logMessage + "  Status: " + Status + " LastReponse " + LastResponse);
		}
	
		void OnHideUnity (bool isGameShown)
		{
				Status = "Success - Check logk for details";
				LastResponse = string.Format ("Success Response: OnHideUnity Called {0}\n", isGameShown);
				Debug.Log ("Is game shown: " + isGameShown);
		}
	
		// Utility
		public bool IsLoggedIn ()
		{
				return FB.IsLoggedIn;
		}

		public void LogFBEvent (string eventName, Dictionary<string,object> eventBody)
		{
				Status = "Logged FB.AppEvent";
	#if !UNITY_WEBPLAYER
				FB.LogAppEvent (eventName, null, eventBody);
	#endif
		}
		
		public void LogVCEvent (int amount, Dictionary<string,object> eventBody)
		{
				
				Status = "Logged FB.AppEvent";
	#if !UNITY_WEBPLAYER
				FB.LogAppEvent (
		"fb_mobile_spent_credits",
		amount,
		eventBody);
	#endif
		}
		
		public void LogFBIAPPurchase (float amount, string curr, Dictionary<string,object> purchaseInfo)
		{
				
				Status = "Logged FB.PurchaseEvent";
	
	#if !UNITY_WEBPLAYER
				FB.LogPurchase (amount, curr, purchaseInfo);
	#endif
				
		}
	
		public void SendAppInvite ()
		{
				string applink = "https://fb.me/YOUR_APP_LINK_ID";
				string targetUrl = Constants.StringFromJSONString (DBMgr._facebookAppLinkURL, "Android", applink);

				FB.Mobile.AppInvite (new System.Uri (targetUrl), new System.Uri (DBMgr._previewImageURL), HandleResult);
		}

		public void GetAppLink ()
		{
				FB.GetAppLink (HandleResult);
		}

		public void GetDeferredAppLink ()
		{
				FB.Mobile.FetchDeferredAppLinkData (HandleResult);
		}

		/// <summary>
		/// The picture arrives after the call returns: it is handed to onPicture, and the last one
		/// received is returned.
		/// </summary>
		public Texture GetProfilePic (System.Action<Texture> onPicture = null)
		{
				FB.API ("/me/picture", HttpMethod.GET, delegate(IGraphResult result) {
						profilePic = result.Texture;
						if (onPicture != null)
								onPicture (profilePic);
				});

				return profilePic;
		}
}
