/*
 * Shows one pilot copy under pilotHolder, picked from allPilots by IndexID, and remembers an owned
 * choice in DBMgr.lastPilotID. SetUpPilotWithIndex replaces the copy and then raises
 * PilotChangedEvent; LoadPilotData starts each template and restores the saved pick. When the
 * player's ship changes and is available, the holder is restarted.
 */
using UnityEngine;

public class PilotController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the last PilotController to wake replaces any earlier one.
    /// </summary>
    public static PilotController Instance;
	public GameObject pilotHolder;
    /// <summary>
    /// Templates: SetPilotModel shows a copy of the one whose IndexID equals PilotIndex, not the
    /// entry itself.
    /// </summary>
    public PilotModel[] allPilots;
    private int currPilotIndex = 0;
    private PilotModel currentPilot;

    //===============================================
    // PROPERTIES
    //===============================================
    public PilotModel Pilot
    {
        get { return currentPilot; }
    }

    public int PilotIndex
    {
        get { return currPilotIndex; }
        set { currPilotIndex = value; }
    }

    //===============================================
    // EVENTS + LISTENERS
    //===============================================
    public delegate void PilotChanged();
    public static event PilotChanged PilotChangedEvent;

    void OnEnable()
    {
        PlayerController.ShipChangedEvent += AnimatePilot;
    }

    void OnDisable()
    {	
        PlayerController.ShipChangedEvent -= AnimatePilot;
    }

    //===============================================
    // BEHAVIORS
    //===============================================
    void Awake()
    {
        // The whole root object is kept across scene loads, not only this component's object.
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    ///////////////////////////
    // DATA
    //////////////////////////
    public void LoadPilotData()
    {
        foreach (PilotModel pilot in allPilots)
        {
            pilot.OnGameStarted();
        }
        LoadShipLastPilotID();
    }

    public void ShakePilot(bool onCrash = true)
    {
        iTween.PunchScale(Pilot.gameObject, Vector3.one, 1);
    }

    /// <summary>
    /// Finds the saved pilot by item ID; the index stops at the match or falls back to pilot 0
    /// when none matches.
    /// </summary>
    public void LoadShipLastPilotID()
    {
        // The count is an array position, e.g. a match on the third entry leaves 2, and
        // SetPilotModel then looks for a pilot whose IndexID equals it.
        PilotIndex = 0;
        foreach (PilotModel pilot in allPilots)
        {
            if (pilot != null && pilot.itemID != null && DBMgr.lastPilotID != null && DBMgr.lastPilotID != string.Empty && DBMgr.lastPilotID == pilot.itemID)
                break;

            PilotIndex++;
        }
        if (PilotIndex >= allPilots.Length)
            PilotIndex = 0;
        SetUpPilotWithIndex(PilotIndex);
    }

    public void SaveCurrentPilotModel()
    {
        // Only an owned pilot is remembered, so a previewed unowned one leaves the saved choice
        // unchanged.
        if (Pilot != null && Pilot.IsOwned)
        {
            DBMgr.lastPilotID = Pilot.itemID;
            DBMgr.Instance.SaveData(false);
        }
    }

    public void UpdateCurrentShipInfo()
    {
        UpdateAvailability();
    }

    public void UpdatePilotIndex(int delta)
    {
    }

    public void SetUpPilotWithIndex(int indexID, bool isTrail = false)
    {
        PilotIndex = indexID;
        SetPilotModel();
        // Listeners run after the new model exists, so they can read Pilot.
        if (PilotChangedEvent != null)
            PilotChangedEvent();
    }

    public void UpdateAvailability()
    {
        Pilot.ToggleModel(true);
        iTween.ShakeScale(Pilot.gameObject, new Vector3(0.15f, 0.15f, 0.15f), 0.5f);
    }

    public void SetUpShipWithCurrentIndex()
    {
        if (Pilot != null)
            SetUpPilotWithIndex(Pilot.IndexID);
    }

    private void SetPilotModel()
    {
        // Destroyed at once rather than at frame end, so the old copy is gone before the new one
        // is parented.
        if(currentPilot != null)
            DestroyImmediate(currentPilot.gameObject);

        PilotModel newPilot = null;
        foreach (PilotModel pilot in allPilots)
        {
            if(pilot.IndexID == PilotIndex)
            {
                newPilot = pilot;
                break;
            }
        }

        currentPilot = Instantiate(newPilot, transform.position, transform.rotation) as PilotModel;
        Pilot.transform.parent = pilotHolder.transform;

        // Resetting the local transform after parenting puts the copy at the holder's origin,
        // unrotated and at unit scale, whatever the controller's own placement.
        currentPilot.gameObject.transform.localScale = Vector3.one;
        currentPilot.gameObject.transform.localPosition = Vector3.zero;
        currentPilot.gameObject.transform.localEulerAngles = Vector3.zero;
    }

    public void OnGameStarted()
    {
        pilotHolder.gameObject.SetActive(false);
    }

    public void Reset()
    {
        pilotHolder.gameObject.SetActive(true);
    }

    public void AnimatePilot()
    {
        if (!PlayerController.Instance.Ship.IsAvailable)
            return;

        // Switching the holder off and on in one call reruns its children's disable and enable
        // handlers, restarting whatever begins on enable.
        pilotHolder.gameObject.SetActive(false);
        pilotHolder.gameObject.SetActive(true);
    }
}
