using System.Collections;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Coroutine의 Yield 정보를 저장하는 데이터.
	/// </summary>
	public class CoroutineNode
	{
		/// CoroutineManager 에서 Coroutine 을 담는 연결 리스트 필드들
		public CoroutineNode listPrevious, listNext;
		/// <summary>
		/// 실행할 Coroutine 이 저장 되어 있다. 
		/// </summary>
		public IEnumerator fiber;
		/// <summary>
		/// CoroutineManager 가 Coroutine 을 유지해야 하는 조건이 완료되었는지 검사한다.
		/// true 이면 Coroutine 을 다음 루틴까지 이동시킨다. 
		/// false 이면 Coroutine 을 다시 이전 위치로 되돌린다.
		/// </summary>
		public bool finished;
		public CoroutineNode waitForCoroutine;
		// Coroutine 을 유지하기 위한 조건
		public int waitForFrame=-1;
		public float waitForTime=-1.0f;
		
		/// <summary>
		/// A new node has no wait set: waitForCoroutine is null and both counters start at -1.
		/// </summary>
		public CoroutineNode(IEnumerator _fiber)
		{
			fiber = _fiber;
		}
	}		
} // namespace Ire 
