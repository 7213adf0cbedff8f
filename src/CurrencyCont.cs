/*
 * Writes the player's stored total of one currency type, read from DBMgr, into a UI text label
 * whenever UpdateCurrency is called. Nothing happens while the object is inactive or the label is
 * unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyCont : MonoBehaviour
{
    public DBMgr.CURRENCY currencyType;
    public Text currencyCountTxt;

    public void UpdateCurrency()
    {
        if (gameObject.activeSelf && currencyCountTxt != null)
        {
           switch (currencyType)
           {
	           case DBMgr.CURRENCY.COIN:
		                    currencyCountTxt.text = "" + DBMgr.TotalCoins;
		                    break;
	           case DBMgr.CURRENCY.GEM:
		                    currencyCountTxt.text = "" + DBMgr.TotalGems;
		                    break;
	           case DBMgr.CURRENCY.TROPHY:
		                    currencyCountTxt.text = "" + DBMgr.TotalTrophy;
		                    break;           }
        }
    }

    /// <summary>
    /// Sets the label straight to a given value, with no active or null check.
    /// </summary>
    void OnUpdateCurrFinished(int value)
    {
        currencyCountTxt.text = "" + value;
    }
}
