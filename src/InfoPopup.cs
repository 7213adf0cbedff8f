using UnityEngine;
using UnityEngine.UI;
using SimpleTween;

/// <summary>
/// The one line of feedback over every screen, and the cover shown while a purchase or save is in
/// progress. Lives in the first scene and is kept across scene loads.
/// </summary>
public class InfoPopup : MonoBehaviour
{
    public static InfoPopup Instance;

    public Text infoTxt;
    public GameObject purchaseProgressCover;
    public Text purchaseProgressTxt;

    private Tween infoTween;

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }

    void Start()
    {
        // Both start hidden, unless a message came first.
        if (infoTween == null)
            ForceHideInfo();
        TogglePurchaseProgress(false, string.Empty, Color.white);
    }

    /// <summary>
    /// Shows the message for duration seconds, then fades it out over fadeTime; punch also
    /// punches its scale. A new message replaces the one showing.
    /// </summary>
    public void ShowMessage(string msg, float duration, float fadeTime, Color color, bool punch = false)
    {
        CanvasGroup group = ShowText(msg, color);
        if (punch)
            iTween.PunchScale(infoTxt.gameObject, Vector3.one, 1f);
        infoTween = SimpleTweener.AddTween(() => group.alpha, x => group.alpha = x, 0f, fadeTime)
            .Delay(duration)
            .OnCompleted(ForceHideInfo);
    }

    public void PunchInfo(string msg, Color color, float time)
    {
        ShowMessage(msg, time, 0f, color, true);
    }

    /// <summary>
    /// Shows the message with the whole seconds left, e.g. "Go 3", "Go 2", "Go 1", "Go 0" over
    /// three seconds, then fades it out.
    /// </summary>
    public void ShowCountdown(string msg, float duration, float fadeTime, Color color)
    {
        CanvasGroup group = ShowText(msg, color);
        infoTween = SimpleTweener.AddTween(() => duration, x => infoTxt.text = msg + " " + Mathf.CeilToInt(x), 0f, duration)
            .OnCompleted(() => {
                infoTween = SimpleTweener.AddTween(() => group.alpha, x => group.alpha = x, 0f, fadeTime)
                    .OnCompleted(ForceHideInfo);
            });
    }

    public void ForceHideInfo()
    {
        SimpleTweener.RemoveTween(infoTween);
        infoTween = null;
        infoTxt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the cover with the text; a text given on hiding (the outcome) stays on as a
    /// message.
    /// </summary>
    public void TogglePurchaseProgress(bool show, string text, Color color)
    {
        purchaseProgressTxt.text = text;
        purchaseProgressTxt.color = color;
        purchaseProgressCover.SetActive(show);
        purchaseProgressTxt.gameObject.SetActive(show);
        if (!show && !string.IsNullOrEmpty(text))
            PunchInfo(text, color, 1.5f);
    }

    private CanvasGroup ShowText(string msg, Color color)
    {
        SimpleTweener.RemoveTween(infoTween);
        infoTxt.text = msg;
        infoTxt.color = color;
        infoTxt.gameObject.SetActive(true);
        CanvasGroup group = infoTxt.gameObject.GetComponent<CanvasGroup>();
        if (group == null)
            group = infoTxt.gameObject.AddComponent<CanvasGroup>();
        group.alpha = 1f;
        return group;
    }
}
