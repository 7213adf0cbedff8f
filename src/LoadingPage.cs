using UnityEngine;
using UnityEngine.UI;

public class LoadingPage : MonoBehaviour {
	public Text copyRightInfoTxt;

	public void UpdateUI ()
	{
		copyRightInfoTxt.text = DBMgr._copyRightText;
    }
}
