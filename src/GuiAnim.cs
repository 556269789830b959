/*
 * Slides a UI element between its authored local position and that position offset by
 * hideDeltaPos. Show and Hide set the target and enable the component so that Update eases toward
 * it. Finish then stops updating and, for a hide, can deactivate the object. Every public call
 * runs Awake first, so the authored position is captured even when a call arrives before Unity's
 * own Awake.
 */
using UnityEngine;

public class GuiAnim : MonoBehaviour
{
    public Vector3 hideDeltaPos = new Vector3(0, 2000, 0);
    public float speed = 8f;
    public bool hideImmediatelyAtStart = true;
    public bool disableObjectOnHide = true;

    public bool show;

    private Vector3 showPos;
    /// <summary>
    /// Guards Awake so that an explicit early call and the engine's call capture showPos only once.
    /// </summary>
    private bool awaked;

    void Awake()
    {
        if (awaked)
            return;

        awaked = true;
        showPos = transform.localPosition;
        if (!hideImmediatelyAtStart)
            enabled = false;
    }

    // At Start rather than Awake, so that the scripts around it start while it is still active.
    void Start()
    {
        if (hideImmediatelyAtStart && !show)
            HideImmediately();
    }

    public void Show()
    {
        Awake();
        show = true;
        gameObject.SetActive(true);
        enabled = true;
    }

    public void Hide()
    {
        Awake();
        show = false;
        // An inactive object cannot run Update, so the hidden position and finish are applied at
        // once.
        if (!gameObject.activeInHierarchy)
        {
            transform.localPosition = showPos + hideDeltaPos;
            Finish();
            return;
        }
        enabled = true;
    }

    public void ShowWithoutAnim()
    {
        Awake();
        show = true;
        transform.localPosition = showPos;
        gameObject.SetActive(true);
        enabled = false;
    }

    public void HideImmediately()
    {
        Awake();
        show = false;
        transform.localPosition = showPos + hideDeltaPos;
        enabled = false;
        if (disableObjectOnHide)
            gameObject.SetActive(false);
    }

    void Update()
    {
        Vector3 target = show ? showPos : showPos + hideDeltaPos;
        // Unscaled time keeps the slide running while the game is paused. Clamping the factor
        // prevents overshoot on long frames; for example, speed 8 with a 0.2 s frame gives a full
        // jump to the target.
        transform.localPosition = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(Time.unscaledDeltaTime * speed));
        // Snaps to the target within one unit, since lerping alone only approaches it.
        if (Vector3.Distance(transform.localPosition, target) < 1f)
        {
            transform.localPosition = target;
            Finish();
        }
    }

    void Finish()
    {
        enabled = false;
        if (!show && disableObjectOnHide)
            gameObject.SetActive(false);
    }
}
