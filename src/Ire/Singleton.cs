/*
 * Lazy accessor for a MonoBehaviour of type T: reuses the cached or a scene instance, otherwise
 * creates a GameObject named after the type and adds T.
 */
using UnityEngine;

namespace Ire
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		protected static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T) FindObjectOfType(typeof(T));
					if (instance == null)
					{
						GameObject go = new GameObject(typeof(T).ToString());
						instance = go.AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
