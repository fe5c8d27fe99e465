using UnityEngine;
using Ire;

/// <summary>
/// One leg of a movement task: the point to go to, the run-blend vector, the navigation speed and
/// the command played while moving. A struct, so default(MoveInfo) is a zero point.
/// </summary>
public struct MoveInfo
{
	public Command cmd;
	public Vector3 pos;
	public Vector2 runAni;
	public float speed;
}
