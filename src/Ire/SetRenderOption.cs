/*
 * Deactivates its GameObject on enable when the current graphics level is below enableAbove.
 */
using UnityEngine;

namespace Ire
{
	[AddComponentMenu("Rendering/SetRenderOption")]
	public class SetRenderOption : MonoBehaviour
	{
		public GameCore.GraphicsLevel enableAbove;

		void OnEnable()
		{
			if (GameCore.Graphics_Level < enableAbove)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
