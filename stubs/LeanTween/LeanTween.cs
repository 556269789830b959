// Stand-in for the LeanTween library (LeanTween, LTDescr): tweens run on the frame clock, advanced with Time.deltaTime by a hidden runner GameObject made on first use.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal Action start;
    internal Action<float> update;
    /// <summary>
    /// This stub offers only the two eases below and none of the library's delay, loop or repeat
    /// settings.
    /// </summary>
    Func<float, float> ease = t => t;
    Action onComplete;
    float passed;
    bool started;

    public LTDescr setEaseOutBack()
    {
        ease = t => { const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f; };
        return this;
    }

    public LTDescr setEaseInOutCubic()
    {
        ease = t => t < 0.5f ? 4f * t * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) * (-2f * t + 2f) / 2f;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // False once the tween is over (finished, or its object destroyed).
    internal bool Advance(float deltaTime)
    {
        if ((object)target != null && target == null)
        {
            return false;
        }
        if (!started)
        {
            started = true;
            start?.Invoke();
        }
        passed += deltaTime;
        float ratio = time > 0f ? Mathf.Min(passed / time, 1f) : 1f;
        update?.Invoke(ease(ratio));
        if (ratio < 1f)
        {
            return true;
        }
        onComplete?.Invoke();
        return false;
    }
}

public static class LeanTween
{
    static LeanTweenRunner runner;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(new LTDescr { target = gameObject, time = time, start = () => from = transform.localScale, update = r => transform.localScale = from + (to - from) * r });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(new LTDescr { target = gameObject, time = time, start = () => from = transform.localPosition, update = r => transform.localPosition = from + (to - from) * r });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(new LTDescr { target = gameObject, time = time, update = r => callOnUpdate(from + (to - from) * r) });
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr { time = delayTime }.setOnComplete(callback));
    }

    /// <summary>
    /// Tweens added here cannot be cancelled or paused, unlike the library, which offers
    /// LeanTween.cancel and pause.
    /// </summary>
    static LTDescr Add(LTDescr tween)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        runner.tweens.Add(tween);
        return tween;
    }
}

class LeanTweenRunner : MonoBehaviour
{
    internal readonly List<LTDescr> tweens = new List<LTDescr>();

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.Advance(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }
}
