// Stand-in for the effect package's SingletonMonoBehaviour<T>: the last awoken instance is Instance.
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake() { Instance = this as T; }
}
