/*
 * Keeps a persistent singleton panel that copies DBMgr's debug text into its label each time it is
 * shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour 
{

	public static DebugPanel Instance;
	public Text debugText;

	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(transform.root.gameObject);
		Instance = this;
	}

	public void ShowPanel()
	{
		debugText.text = DBMgr.debugInfo;
		this.gameObject.SetActive(true);
	}

	public void HidePanel()
	{
		debugText.text = DBMgr.debugInfo;
		this.gameObject.SetActive(false);
	}
}
