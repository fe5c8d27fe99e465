// Stand-in for the effect package's TrajectoryHelper: ballistic launch velocity and flight time under Physics.gravity.
using UnityEngine;

public class TrajectoryHelper : MonoBehaviour
{
    // The velocity that, launched at `angle` degrees above the horizontal toward the target,
    // lands on the target. A target too high for the angle gets the flat-ground speed.
    public Vector3 GetVelocityWithAngleAndTarget(Transform from, Vector3 target, float angle)
    {
        Vector3 start = from.position;
        Vector3 flat = new Vector3(target.x - start.x, 0f, target.z - start.z);
        float d = flat.magnitude;
        float h = target.y - start.y;
        float g = -Physics.gravity.y;
        float a = angle * Mathf.Deg2Rad;
        Vector3 heading = d > 0.0001f ? flat / d : new Vector3(from.forward.x, 0f, from.forward.z).normalized;
        Vector3 dir = heading * Mathf.Cos(a) + Vector3.up * Mathf.Sin(a);
        if (d <= 0.0001f || g <= 0f) return Vector3.zero;
        float denom = 2f * Mathf.Cos(a) * Mathf.Cos(a) * (d * Mathf.Tan(a) - h);
        float speed2 = denom > 0f ? g * d * d / denom : g * d / Mathf.Max(Mathf.Sin(2f * a), 0.0001f);
        return dir * Mathf.Sqrt(speed2);
    }

    // Seconds until a body launched with this velocity from startY comes down to endY.
    public float TimeToReachTarget(Vector3 velocity, float angle, float startY, float endY)
    {
        float g = -Physics.gravity.y;
        float vy = velocity.y;
        if (g <= 0f) return 0f;
        float disc = vy * vy + 2f * g * (startY - endY);
        return (vy + Mathf.Sqrt(Mathf.Max(0f, disc))) / g;
    }
}
