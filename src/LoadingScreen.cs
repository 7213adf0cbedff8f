/*
 * Menu for the loading scene. It hides modeMenuItems at Start and reveals them on the first
 * Update. Its button handlers load the settings scene or the AR scene by path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public RectTransform modeMenuItems;

    private bool mChangeLevel = true;

    void Start()
    {
        // Low priority makes background loading yield to the main thread, trading load speed for
        // frame rate.
        Application.backgroundLoadingPriority = ThreadPriority.Low;
		
		mChangeLevel=true;
		
		if(modeMenuItems!=null)
			modeMenuItems.gameObject.SetActive(false);
    }
	
	 void Update()
    {
        // Start sets the flag and this clears it, so the menu is revealed only once, on the first
        // frame.
        if (mChangeLevel)
        {
			if(modeMenuItems!=null)
				modeMenuItems.gameObject.SetActive(true);
                        
			mChangeLevel=false;
        }
    }
	
    void LoadNextSceneAsync()
    {
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex + 1);
    }

    RawImage FindSpinnerImage()
    {
        RawImage[] rawImages = FindObjectsOfType<RawImage>();       

        foreach (RawImage image in rawImages)
        {
            if (image.name.Contains("Spinner"))
            {                
                return image;
            }
        }

        return null;
    }

    
	public void OnSettingsBtn()
	{
		SceneManager.LoadScene("0_Scenes/SmashWars");
        
    }
		
	public void OnStartGameBtn()
	{        
        SceneManager.LoadScene("Aarti/_Scenes/Aarti_AR");  
    }
}
