using System.Collections;

namespace Ire
{
	/// <summary>
	/// Runs coroutines by hand: nothing runs until UpdateAllCoroutines is called, which advances
	/// every coroutine whose wait is over by one step. A coroutine may yield null or an int n
	/// (go on n frames after the next update; 0 is the next update), a float (seconds), a
	/// CoroutineNode or an IEnumerator (run it and wait until it ends). Any other value waits
	/// for the next update.
	/// </summary>
	public class CoroutineScheduler
	{
		// Head of the linked list of running coroutines.
		CoroutineNode first = null;
		int currentFrame = 0;
		float currentTime = 0.0f;

		/// <summary>
		/// Queues the coroutine; its first step runs in the next UpdateAllCoroutines, not here.
		/// </summary>
		public CoroutineNode StartCoroutine(IEnumerator fiber)
		{
			if (fiber == null)
			{
				return null;
			}

			CoroutineNode node = new CoroutineNode(fiber);
			AddNode(node);
			return node;
		}

		/// <summary>
		/// Steps each coroutine that was running when the call began and whose wait is over;
		/// coroutines started during the update wait for the next one.
		/// </summary>
		public void UpdateAllCoroutines(int frame, float time)
		{
			currentFrame = frame;
			currentTime = time;

			CoroutineNode node = first;
			while (node != null)
			{
				CoroutineNode next = node.listNext;

				if (node.waitForFrame >= 0 && frame > node.waitForFrame)
				{
					node.waitForFrame = -1;
					UpdateCoroutine(node);
				}
				else if (node.waitForTime >= 0.0f && time >= node.waitForTime)
				{
					node.waitForTime = -1.0f;
					UpdateCoroutine(node);
				}
				else if (node.waitForCoroutine != null && node.waitForCoroutine.finished)
				{
					node.waitForCoroutine = null;
					UpdateCoroutine(node);
				}
				else if (node.waitForFrame < 0 && node.waitForTime < 0.0f && node.waitForCoroutine == null)
				{
					UpdateCoroutine(node);
				}

				node = next;
			}
		}

		void UpdateCoroutine(CoroutineNode node)
		{
			IEnumerator fiber = node.fiber;
			if (!fiber.MoveNext())
			{
				node.finished = true;
				RemoveNode(node);
				return;
			}

			object yielded = fiber.Current;
			if (yielded is int)
			{
				node.waitForFrame = currentFrame + (int)yielded;
			}
			else if (yielded is float)
			{
				node.waitForTime = currentTime + (float)yielded;
			}
			else if (yielded is CoroutineNode)
			{
				node.waitForCoroutine = (CoroutineNode)yielded;
			}
			else if (yielded is IEnumerator)
			{
				node.waitForCoroutine = StartCoroutine((IEnumerator)yielded);
			}
			else
			{
				node.waitForFrame = currentFrame;
			}
		}

		// New nodes go in at the head, so an update already walking the list does not reach them.
		void AddNode(CoroutineNode node)
		{
			node.listPrevious = null;
			node.listNext = first;
			if (first != null)
			{
				first.listPrevious = node;
			}
			first = node;
		}

		void RemoveNode(CoroutineNode node)
		{
			if (node.listPrevious != null)
			{
				node.listPrevious.listNext = node.listNext;
			}
			else
			{
				first = node.listNext;
			}

			if (node.listNext != null)
			{
				node.listNext.listPrevious = node.listPrevious;
			}

			node.listPrevious = null;
			node.listNext = null;
		}
	}
}
