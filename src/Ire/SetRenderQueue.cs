/*
 * On Awake assigns render queues by index to each child renderer's materials; materials beyond the
 * m_queues array keep their queue, and the default sets only the first to 3000.
 */
using UnityEngine;

namespace Ire
{
	[AddComponentMenu("Rendering/SetRenderQueue")]
	public class SetRenderQueue : MonoBehaviour
	{
		[SerializeField] protected int[] m_queues = new int[] {3000};

		protected void Awake()
		{
			Renderer[] rs = GetComponentsInChildren<Renderer>();
			foreach (Renderer r in rs)
			{
				Material[] ms = r.materials;
				for (int i = 0; i < ms.Length && i < m_queues.Length; ++i)
				{
					ms[i].renderQueue = m_queues[i];
				}
			}
		}
	}
}
