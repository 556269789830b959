/*
 * Plays a short sprite pulse that grows and fades: Show places, tints and enables it, then each
 * Update moves factor toward 1 and Apply grows the scale from its Awake size toward endScale times
 * it while alpha drops, until the pulse hides and disables itself.
 */
using UnityEngine;

public class Stroke : MonoBehaviour
{
    public SpriteRenderer rend;
    public float duration = 0.35f;
    public float endScale = 2f;

    private Transform trans;
    private Vector3 scale0;
    private Color color;
    private float factor;

    void Awake()
    {
        trans = transform;
        scale0 = trans.localScale;
        rend.enabled = false;
        enabled = false;
    }

    public void Show(Vector3 position, Quaternion rotation, Color strokeColor)
    {
        trans.position = position;
        trans.rotation = rotation;
        color = strokeColor;
        factor = 0;
        rend.enabled = true;
        enabled = true;
        Apply();
    }

    void Update()
    {
        // With duration 0.35 at 60 fps, each frame adds about 0.048, so the pulse ends after about
        // 21 frames.
        factor += Time.deltaTime / duration;
        if (factor >= 1f)
        {
            rend.enabled = false;
            enabled = false;
            return;
        }
        Apply();
    }

    void Apply()
    {
        trans.localScale = Vector3.Lerp(scale0, scale0 * endScale, factor);
        color.a = 1f - factor;
        rend.color = color;
    }
}
