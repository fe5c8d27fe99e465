// Stand-in for the effect package's ObjectDestructor: destroys its GameObject after a timeout while enabled.
using UnityEngine;

public class ObjectDestructor : MonoBehaviour
{
    public float timeOut = 1f;
    private float elapsed;

    public void SetTimeout(float seconds)
    {
        timeOut = seconds;
        elapsed = 0f;
    }

    public void DestroyNow() { Destroy(gameObject); }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= timeOut) DestroyNow();
    }
}
