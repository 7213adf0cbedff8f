using UnityEngine;
using SimpleTween;

/// <summary>
/// Base of the menu screens: Show and Hide fade the screen's CanvasGroup and switch the object on
/// before fading in and off after fading out.
/// </summary>
public class MenuScreen : MonoBehaviour
{
    public enum TransitionDirection { Forward, Back }

    public TotalCurrencyCont totalCurrCont;

    private Tween fadeTween;

    public virtual void Show(float fade, TransitionDirection direction, Callback callback = null)
    {
        gameObject.SetActive(true);
        FadeTo(1, fade, callback);
    }

    public virtual void Hide(float fade, TransitionDirection direction, Callback callback = null)
    {
        FadeTo(0, fade, () => {
            gameObject.SetActive(false);
            if (callback != null) callback();
        });
    }

    public virtual void UpdateUI()
    {
    }

    public virtual void OnCardBoardToggle()
    {
        GameCamera.VRModeEnabled = !GameCamera.VRModeEnabled;
        GameCamera.Instance.UpdateGVRMode();
        MenuSystem.Instance.ToggleVRMode();
    }

    // A new fade replaces a running one, whose callback then never runs.
    private void FadeTo(float alpha, float time, Callback onDone)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group == null) group = gameObject.AddComponent<CanvasGroup>();
        if (fadeTween != null) SimpleTweener.RemoveTween(fadeTween);
        fadeTween = SimpleTweener.AddTween(() => group.alpha, x => group.alpha = x, alpha, time)
            .OnCompleted(() => {
                fadeTween = null;
                if (onDone != null) onDone();
            });
    }
}
