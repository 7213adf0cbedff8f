/*
 * A persistent singleton that sends analytics events to Unity Analytics, PFMgr and FBMgr. Custom
 * and virtual-currency events go to all three. IAP purchases go to Unity Analytics as a
 * transaction and to FBMgr, but not to PFMgr. PFMgr.Instance and FBMgr.Instance must be set before
 * any log call.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Collections.Generic;

public class AnalyticsMgr : MonoBehaviour
{
    public static AnalyticsMgr Instance; 

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    // Use this for initialization
    void Start() { }

    public void UpdateGenderDOB(Gender gender, int birthYear)
    {
        Analytics.SetUserGender(gender);
        Analytics.SetUserBirthYear(birthYear);
    }

    /// <summary>
    /// The same eventName and eventData dictionary are passed unchanged to each of the three sinks.
    /// </summary>
    public void LogCustomEvent(string eventName, Dictionary<string, object> eventData, bool isSoftCurr = false)
    {
        Analytics.CustomEvent(eventName, eventData);

        PFMgr.Instance.LogPFEvent(eventName, eventData, false);

        FBMgr.Instance.LogFBEvent(eventName, eventData);
    }

    /// <summary>
    /// The params carry the currency type and reason but not the amount. The amount reaches only
    /// FBMgr, as a separate argument.
    /// </summary>
    public void LogVCEvent(string currCode, int amount, string reason)
    {
        Dictionary<string, object> lsParams = new Dictionary<string, object>();
        lsParams["EventName"] = "VCUpdated";
        lsParams["VC_Type"] = currCode;
        lsParams["VC_Cource"] = reason;
        Analytics.CustomEvent("VCUpdated", lsParams);

		PFMgr.Instance.LogPFEvent("VCUpdated", lsParams, false);
        FBMgr.Instance.LogVCEvent(amount, lsParams);
    }

    public void LogIAPPurchaseEvent(string productID, decimal amount, string currCode, string signature = "")
    {
        // One local-time string is used both as the transaction date and as the purchaseDate
        // param, so both sinks see the same value.
        string date = System.DateTime.Now.ToString();
        Dictionary<string, object> lsParams = new Dictionary<string, object>();

        lsParams["productID"] = productID;
        lsParams["purchaseDate"] = date;
        lsParams["signatureID"] = signature;
        Analytics.Transaction(productID, amount, currCode, date, signature);

        FBMgr.Instance.LogFBIAPPurchase((float)amount, currCode, lsParams);
    }

    public void LogError()
    {
    }


}
