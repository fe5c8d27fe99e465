// Stand-in for the LeanTween plug-in: moveSpline and LTDescr (moves along the path's points over time).
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    public GameObject trans;
    public Vector3[] path;
    public float time;
    public float speed = -1f;
    public float passed;
    public Action onComplete;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public float PathLength()
    {
        float length = 0f;
        for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    // The point at distance d along the path's polyline.
    public Vector3 PointAt(float d)
    {
        for (int i = 1; i < path.Length; i++)
        {
            float seg = Vector3.Distance(path[i - 1], path[i]);
            if (d <= seg) return seg > 0f ? Vector3.Lerp(path[i - 1], path[i], d / seg) : path[i];
            d -= seg;
        }
        return path[path.Length - 1];
    }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTween runner;

    // As in a spline, the first and last points only shape the ends: the object runs from the second to the next-to-last point.
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        Vector3[] path = to.Length >= 4 ? to[1..^1] : (Vector3[])to.Clone();
        LTDescr d = new LTDescr { trans = gameObject, path = path, time = time };
        if (path.Length > 0) gameObject.transform.position = path[0];
        tweens.Add(d);
        if (runner == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        return d;
    }

    // A set speed (units per second) takes over from the time.
    void Update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.trans == null || d.path.Length == 0) { tweens.Remove(d); continue; }
            float length = d.PathLength();
            float duration = d.speed > 0f ? length / d.speed : d.time;
            d.passed += Time.deltaTime;
            float t = duration > 0f ? Mathf.Clamp01(d.passed / duration) : 1f;
            d.trans.transform.position = d.PointAt(t * length);
            if (t < 1f) continue;
            tweens.Remove(d);
            if (d.onComplete != null) d.onComplete();
        }
    }
}
