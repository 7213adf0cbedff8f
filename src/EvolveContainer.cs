/*
 * Holds inspector references for an upgrade row's texts, images, segmented progress bar and
 * current level.
 */
using UnityEngine;
using UnityEngine.UI;

public class EvolveContainer : MonoBehaviour {

    public Text evolveText;
    public ButtonedProgressBar evolveProgress;
    public Text upgradeCostTxt;
    public Text maximumLevelTxt;
    public Image coinPrefab;
    public Image plusImage;
    public int currentLevel = 1;


}
