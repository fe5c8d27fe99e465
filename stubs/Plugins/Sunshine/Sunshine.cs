// Stand-in for the Sunshine plug-in (sun shadows): Sunshine component, draws nothing.
using UnityEngine;

public class Sunshine : MonoBehaviour { }
