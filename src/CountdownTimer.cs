/*
 * Shows a countdown by tweening a number from a start value down to zero with iTween. Each time
 * the whole number changes it shows one of three images and plays a click sound. When the tween
 * completes, CloseTimer hides everything, deactivates the timer object and invokes the stored
 * callback. OnStart also goes through CloseTimer, so a callback still stored from an earlier run
 * fires there too.
 */
using UnityEngine;

public class CountdownTimer : MonoBehaviour
{
    public delegate void OnTimerFinishEvent();
    private OnTimerFinishEvent CallBackFunction;

    [SerializeField]
    public GameObject countImage3;
    [SerializeField]
    public GameObject countImage2;
    [SerializeField]
    public GameObject countImage1;
    
    int currValue;

    public void OnStart()
    {
        CloseTimer();
    }

    public void ShowTimerWithTime(int numSec, int totaltime, OnTimerFinishEvent callBackFunction)
    {
        this.gameObject.SetActive(true);
        this.CallBackFunction = callBackFunction;
        // iTween finds UpdateFromValue and CloseTimer by their string names. Renaming either
        // method silently stops the updates or the finish callback.
        iTween.ValueTo(gameObject, iTween.Hash("from", numSec, "to", 0, "onupdate", "UpdateFromValue", "oncomplete", "CloseTimer", "time", totaltime));
    }

    void UpdateFromValue(int newValue)
    {
        // Acting only on a change keeps each step to one sound and one image swap. Values above 2
        // show no image and play no sound. For example, starting from 5 shows nothing until the
        // value reaches 2.
        if (currValue != newValue)
        {
            currValue = newValue;
            if (currValue >= 0)
            {
                if (currValue == 2)
                {
                    SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_04");
                }
                if (currValue == 1)
                {
                    SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_03");
                }
                if (currValue == 0)
                {
                    SoundManager.Instance.PlayElectronicClickSfx("Click_Electronic_02");
                }

                countImage3.SetActive(currValue == 2);
                countImage2.SetActive(currValue == 1);
                countImage1.SetActive(currValue == 0);
            }
        }
    }

    //Timer Call back Function
    void CloseTimer()
    {
        countImage3.SetActive(false);
        countImage2.SetActive(false);
        countImage1.SetActive(false);
        this.gameObject.SetActive(false);

        if (CallBackFunction != null)
            CallBackFunction();
    }
}
