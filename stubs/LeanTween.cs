// Stand-in for the tweening library LeanTween, not the library: a tween runs from the value at its
// start to its target over its time, linear unless eased, advanced once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal float time, delay, elapsed;
    internal int repeat;
    internal bool eased;
    internal Func<Action<float>> begin;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setEaseOutCubic() { eased = true; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setDelay(float seconds) { delay = seconds; return this; }
    /// <summary>-1: for ever, starting again from the start each time.</summary>
    public LTDescr setRepeat(int times) { repeat = times; return this; }

    /// <summary>One frame of the tween; false once it is over or its object is gone.</summary>
    internal bool Advance()
    {
        if (target.destroyed) return false;
        if ((delay -= Time.deltaTime) > 1e-6f) return true;
        apply ??= begin();
        elapsed += Time.deltaTime;
        float t = Math.Min(elapsed / time, 1);
        apply(eased ? 1 - (1 - t) * (1 - t) * (1 - t) : t);
        if (t < 1) return true;
        if (repeat < 0 || --repeat > 0)
        {
            elapsed = 0;
            return true;
        }
        onComplete?.Invoke();
        return false;
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        var tween = new LTDescr { target = target, time = time, begin = begin };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr scale(GameObject target, Vector3 to, float time) => Add(target, time, () =>
    {
        var from = target.transform.localScale;
        return t => target.transform.localScale = from + (to - from) * t;
    });

    public static LTDescr move(GameObject target, Vector3 to, float time) => Add(target, time, () =>
    {
        var from = target.transform.position;
        return t => target.transform.position = from + (to - from) * t;
    });

    public static LTDescr rotateAround(GameObject target, Vector3 axis, float degrees, float time) => Add(target, time, () =>
    {
        var from = target.transform.localRotation;
        return t => target.transform.localRotation = from * Quaternion.AngleAxis(degrees * t, axis);
    });

    internal static void Advance()
    {
        foreach (var tween in tweens.ToArray())
        {
            if (!tween.Advance()) tweens.Remove(tween);
        }
    }
}
