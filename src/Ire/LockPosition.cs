using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Pins the object to the position it had when this component was added, whatever moves it
	/// during the frame. Removing the component frees it.
	/// </summary>
	public class LockPosition : MonoBehaviour
	{
		Vector3 lockedPosition;

		void Awake()
		{
			lockedPosition = transform.position;
		}

		void LateUpdate()
		{
			transform.position = lockedPosition;
		}
	}
}
