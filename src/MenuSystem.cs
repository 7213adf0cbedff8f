/*
 * Scene-persistent singleton that navigates menu screens with a history stack. ShowScreen pushes
 * the new screen and shows it only after the previous one finishes hiding. GoBack pops and reshows
 * the screen beneath, and ExitAll hides the top screen and discards the rest of the history. The
 * class also runs a full-screen fade and a countdown timer, which iTween drives through the
 * updateFromValue and closeTimer methods, called by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleTween;
using Facebook.Unity;

public class MenuSystem : MonoBehaviour
{
	public static MenuSystem Instance;

	public GameMenu gameMenu;

	public HomeMenu homeMenu;
	public MainMenu mainMenu;	
	
	public CanvasGroup screenFade;
	public GameObject screenFadeFilter;


	private Dictionary<string, MenuScreen> screens = new Dictionary<string, MenuScreen>();
	private Stack<MenuScreen> screenHistory = new Stack<MenuScreen>();


	private OnTimerFinishEvent CallBackFunction;
	
	public RectTransform timerCont;

	[SerializeField]
	public GameObject countImage3, countImage2, countImage1; 
	int currValue;

	public delegate void OnTimerFinishEvent();

	/// <summary>
	/// The whole root object survives scene loads, and Instance is set in Awake so other scripts
	/// can reach it from their Start.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);

		Instance = this;
	}

	/// <summary>
	/// Top of the history stack, or null when the history is empty.
	/// </summary>
	public MenuScreen CurrentScreen { get { return screenHistory.Count == 0 ? null : screenHistory.Peek(); } }

	void Start()
	{
		// Screens are registered by GameObject name, and a duplicate name overwrites the earlier
		// entry. If the history is still empty, every screen is deactivated before
		// UpdateStartScreen shows the home menu.
		MenuScreen[] screenObjects = FindObjectsOfType<MenuScreen>();
		MenuScreen currScreen = CurrentScreen;
		foreach (var screen in screenObjects)
		{
			screens[screen.name] = screen;
			if (screen != currScreen)
				screen.gameObject.SetActive(false);
		}


		UpdateStartScreen();
	}

	/// <summary>
	/// In VR the canvas becomes world space, is scaled to 0.004 and sits 2.5 units in front of the
	/// camera. Otherwise it returns to an unparented overlay. The fade filter is shown only outside
	/// VR.
	/// </summary>
	public void ToggleVRMode()
	{
		var canvas = GetComponent<Canvas>();
		if(canvas != null){
			if(GameCamera.VRModeEnabled){
				canvas.renderMode = RenderMode.WorldSpace;
				transform.localScale = new Vector3(0.004f,0.004f,0.004f);
				transform.SetParent(GameCamera.Instance.transform);
				transform.localPosition = new Vector3(0,0,2.5f);
			}
			else{
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
				transform.SetParent(null);
			}

			if(screenFadeFilter != null) screenFadeFilter.SetActive(!GameCamera.VRModeEnabled);
		}
	}
	
	/// <summary>
	/// Both branches end on the home menu. When logged in, the call is skipped if home is already
	/// current, which avoids a duplicate history entry.
	/// </summary>
	public void UpdateStartScreen()
	{
		if(PFMgr.IsLoggedIn){
			if(CurrentScreen != homeMenu)
				ShowScreen(homeMenu);
		}
		else
			ShowScreen(homeMenu);	
	}

	/// <summary>
	/// The dictionary indexer throws for a name that was never registered.
	/// </summary>
	public MenuScreen GetScreen(string name)
	{
		return screens[name];
	}
	
	public void ShowMainMenu()
	{
		ShowScreen(mainMenu);
	}

	public void ShowHomeMenu()
	{
		ShowScreen(homeMenu);
	}
	
	public void ShowGameMenu()
	{
		ShowScreen(gameMenu);		
	}

	public void OnGvrToggle()
	{
		gameMenu.OnCardBoardToggle();	
	}
	
	/// <summary>
	/// The screen is pushed before the transition, so CurrentScreen reports it at once. Showing the
	/// same screen twice pushes it twice.
	/// </summary>
	private void ShowScreen(MenuScreen screen, float fade = 0.5f, Callback callback = null)
	{
		if (screen == null)
		{
			Debug.LogWarning("Attempting to show null Menu Screen");
			return;
		}
		
		MenuScreen lastScreen = CurrentScreen;
		
		screenHistory.Push(screen);

		if (lastScreen != null)
		{
			lastScreen.Hide(fade, MenuScreen.TransitionDirection.Forward, 
				delegate() 
				{ 
					screen.Show(fade, MenuScreen.TransitionDirection.Forward, callback); 
				});
		}
		else
		{
			screen.gameObject.SetActive(true);
			screen.Show(fade, MenuScreen.TransitionDirection.Forward, callback);
		}
	}

	/// <summary>
	/// The popped screen hides with the Back direction. The callback goes to the previous screen's
	/// Show, or to Hide when nothing remains.
	/// </summary>
	public void GoBack(float fade = 0.5f, Callback callback = null)
	{
		if (screenHistory.Count == 0)
			return;
		
		MenuScreen screenToHide = screenHistory.Pop();
		MenuScreen prevScreen = screenHistory.Count == 0 ? null : screenHistory.Peek();

		if (prevScreen != null)
		{
			screenToHide.Hide(fade, MenuScreen.TransitionDirection.Back,
				delegate() {
					prevScreen.Show(fade, MenuScreen.TransitionDirection.Back, callback);                
				}
			);
		}
		else
			screenToHide.Hide(fade, MenuScreen.TransitionDirection.Back, callback);
	}

	/// <summary>
	/// Only the top screen is hidden; the others are dropped from the history without their Hide
	/// being called.
	/// </summary>
	public void ExitAll(float fade = 0.5f, Callback callback = null)
	{
		if (screenHistory.Count == 0)
			return;
		
		MenuScreen screenToHide = screenHistory.Pop();
		
		screenToHide.Hide(fade, MenuScreen.TransitionDirection.Back, callback);		
		screenHistory.Clear();
	}

	/// <summary>
	/// Alpha always restarts at 0 and tweens to 1, then onCompletedCB runs.
	/// </summary>
	public void ScreenFaderFadeIn(float time, Callback onCompletedCB)
	{
		screenFade.gameObject.SetActive(true);
		screenFade.alpha = 0.0f;
		SimpleTween.SimpleTweener.AddTween(() => screenFade.alpha, x => screenFade.alpha = x, 1.0f, time)
			.OnCompleted(onCompletedCB);
	}

	/// <summary>
	/// Does nothing if the fader is inactive; otherwise it fades to 0 and deactivates itself at the
	/// end.
	/// </summary>
	public void ScreenFaderFadeOut(float time = 0.5f)
	{
		if(screenFade.gameObject.activeSelf){
			SimpleTween.SimpleTweener.AddTween(() => screenFade.alpha, x => screenFade.alpha = x, 0.0f, time)
				.OnCompleted(() => screenFade.gameObject.SetActive(false));	
		}
	}
	#region Menu Actions
	/// <summary>
	/// Both paths count down 3, 2, 1 over 2 seconds, then either resume the paused game or start a
	/// new one.
	/// </summary>
	public void OnResumeOrStartGameBtn()
	{
		if(GameManager.currGameState == GameManager.GameState.Paused){
			ShowTimerWithTime(3, 2, GameManager.Instance.ResumeGame);	
		}
		else{
			ShowTimerWithTime(3, 2, GameManager.Instance.StartGameAndShowStats);	
		}
	}

	/// <summary>
	/// The callback is kept in a field, so starting a second timer before the first ends replaces
	/// the first callback.
	/// </summary>
	public void ShowTimerWithTime(int numSec, int totaltime, OnTimerFinishEvent callBackFunction)
	{
		timerCont.gameObject.SetActive(true);
		CallBackFunction = callBackFunction;
		iTween.ValueTo( gameObject, iTween.Hash( "from", numSec, "to", 0, "onupdate", "updateFromValue", "oncomplete", "closeTimer", "time", totaltime));					
	}
	
	/// <summary>
	/// Acts only when the value changes. 2, 1 and 0 each play a click and show one count image,
	/// while 3 shows none, so a 3-second start displays three images.
	/// </summary>
	void updateFromValue( int newValue){
		if(currValue != newValue){
			currValue = newValue;
			if(currValue >= 0){
				if(currValue == 2)
					SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_04");
				if(currValue == 1)
					SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_03");
				if(currValue == 0)
					SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_02");
				
				countImage3.SetActive(currValue == 2);
				countImage2.SetActive(currValue == 1);
				countImage1.SetActive(currValue == 0);
			}
		}
		    		    
    }
	
	/// <summary>
	/// All count images and the container are hidden before the stored callback runs.
	/// </summary>
	void closeTimer(){
		countImage3.SetActive(false);
		countImage2.SetActive(false);
		countImage1.SetActive(false);

		timerCont.gameObject.SetActive(false);
		CallBackFunction();
	}
	#endregion

}
