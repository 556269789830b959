/*
 * Animates one sprite flying from a point to a target: a short random burst outward, then an
 * accelerating flight that shrinks it to half scale, after which the object hides itself. Init
 * must run first to cache the transform and base scale that StartAnim and Fly use.
 */
using System.Collections;
using UnityEngine;

public class SpriteParticleAnim : MonoBehaviour
{
    public enum SpriteType { diamond, note, heart }

    public GameObject[] spriteObjects;
    public float duration = 0.8f;
    public float spread = 0.5f;

    private Transform trans;
    private Vector3 baseScale;

    public void Init()
    {
        trans = transform;
        baseScale = trans.localScale;
    }

    public void SetSprite(SpriteType spriteType)
    {
        for (int i = 0; i < spriteObjects.Length; i++)
        {
            // The enum value is the index into spriteObjects, so their order must match diamond,
            // note, heart.
            spriteObjects[i].SetActive(i == (int)spriteType);
        }
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void StartAnim(Vector3 from, Vector3 to, float scale)
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
        trans.position = from;
        trans.localScale = baseScale * scale;
        StartCoroutine(Fly(from, to, scale));
    }

    IEnumerator Fly(Vector3 from, Vector3 to, float scale)
    {
        Vector3 burst = from + new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), 0) * scale;
        // The burst takes 20 to 40 percent of duration; 0.8 s with 0.25 gives a 0.2 s burst and
        // leaves 0.6 s of flight.
        float burstTime = duration * Random.Range(0.2f, 0.4f);
        float flyTime = duration - burstTime;

        for (float t = 0; t < burstTime; t += Time.unscaledDeltaTime)
        {
            float f = 1f - t / burstTime;
            // 1 - f² moves quickly at first and slows into the burst point.
            trans.position = Vector3.Lerp(from, burst, 1f - f * f);
            yield return null;
        }

        for (float t = 0; t < flyTime; t += Time.unscaledDeltaTime)
        {
            float f = t / flyTime;
            // f² starts slowly and speeds up toward the target.
            trans.position = Vector3.Lerp(burst, to, f * f);
            trans.localScale = baseScale * scale * (1f - 0.5f * f);
            yield return null;
        }

        trans.position = to;
        Hide();
    }
}
