// Stand-in for the flocking plug-in: FlockController component, draws nothing.
using UnityEngine;

public class FlockController : MonoBehaviour { }
