/*
 * Keeps a stack of popup views so that only the top one is shown. Showing a popup hides the
 * current top and pushes the new one, and going back pops the top and shows the one beneath it
 * again. Start gathers the popup list from child objects, inactive ones included, so a lookup by
 * type before Start finds nothing. The root object survives scene loads and is reached through the
 * static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupMgr : MonoBehaviour
{
    public static PopupMgr Instance; 

    public BasePopView[] allPopups;
    public Stack<BasePopView> popupHistory = new Stack<BasePopView>();

    public BasePopView CurrentPopup
    {
        get { return popupHistory.Count == 0 ? null : popupHistory.Peek(); }
    }
   
    private void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    public DebugPanel panel;

    private void Start()
    {
        allPopups = GetComponentsInChildren<BasePopView>(true);

        // Hides any child popup that is already active and empties the history, so the stack
        // starts empty.
        CloseAllPopups();

        if(panel != null)
        {
            panel.gameObject.SetActive(true);
            DebugPanel.Instance.HidePanel();
        }
    }

    public void CloseAllPopups()
    {
        foreach (BasePopView popup in allPopups)
        {
            if (popup.isActiveAndEnabled)
            {
                popup.OnHidePopup();
            }
        }
        popupHistory.Clear();
    }

    public void ShowPopupByType(Constants.PopupType type)
    {
        foreach (BasePopView popup in allPopups)
        {
            // Takes the first popup of that type that is not already showing; if every popup of
            // that type is showing, nothing happens.
            if (popup.popType == type && !popup.isShowing)
            {
                ShowPopup(popup);
                break;
            }
        }
    }

    /// <summary>
    /// アクティブに
    /// </summary>
    private void ShowPopup(BasePopView popup)
    {
        if (popup == null)
            return;

        if (CurrentPopup != null)
        {
            CurrentPopup.OnHidePopup();
            popup.ShowPopup();
            popupHistory.Push(popup);

        }
        else
        {
            popup.ShowPopup();
            popupHistory.Push(popup);
        }
    }

    /// <summary>
    /// エスケープや戻るボタンテックされた時
    /// </summary>
    public void GoBack()
    {
        if (popupHistory.Count == 0)
            return;

        BasePopView lastPop = popupHistory.Pop();
        // Peek leaves the previous popup in the history as the new top.
        BasePopView previousPop = popupHistory.Count == 0 ? null : popupHistory.Peek();

        if (previousPop != null)
        {
            lastPop.OnHidePopup();
            previousPop.ShowPopup();
        }
        else
        {
            lastPop.OnHidePopup();
        }

    }

    /// <summary>
    /// 完全に戻る
    /// </summary>
    public void ExitAll()
    {
        if (popupHistory.Count == 0)
            return;

        BasePopView current = popupHistory.Pop();
        // Only the top needs hiding, because the popups beneath it were hidden when they were
        // covered; Clear then drops them.
        current.OnHidePopup();

        popupHistory.Clear();
    }
}
