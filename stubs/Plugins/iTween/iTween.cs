// Stand-in for the iTween plug-in: MoveTo (straight move at a speed or over a time) and Stop.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private Vector3 from, to;
    private float duration, elapsed;
    private string onComplete;
    private GameObject onCompleteTarget;
    private bool stopped;

    // Keys read: position, speed (units per second) or time (seconds), oncomplete, oncompletetarget.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = args.ContainsKey("position") ? (Vector3)args["position"] : tween.from;
        float distance = Vector3.Distance(tween.from, tween.to);
        if (args.ContainsKey("speed"))
        {
            float speed = System.Convert.ToSingle(args["speed"]);
            tween.duration = speed > 0f ? distance / speed : 0f;
        }
        else tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.onComplete = args.ContainsKey("oncomplete") ? (string)args["oncomplete"] : null;
        tween.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.stopped) continue;
            tween.stopped = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        // The move is always a straight linear blend; iTween's MoveTo eases with easeOutExpo
        // unless another easetype is given.
        transform.position = Vector3.Lerp(from, to, t);
        if (t < 1f) return;
        stopped = true;
        Destroy(this);
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
            onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
    }
}
