/*
 * Entry screen input: Return, keypad Enter or an OnStartAR button call loads the Aarti loading
 * scene by path, and Escape quits the application.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class AboutScreen : MonoBehaviour
{
    public void OnStartAR()
    {
        Debug.Log("Starttt");
        SceneManager.LoadScene("Aarti/Aarti_Loading");
    }
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Return))
        {
            OnStartAR();
        }
        else if (Input.GetKeyUp(KeyCode.KeypadEnter))
        {
            OnStartAR();
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
