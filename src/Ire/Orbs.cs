using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class Orbs : MonoBehaviour 
	{
		#region Fields
		protected float amount_per_orb = 0;

		private List<Orb> orbs = new List<Orb>();
		protected MoveController targetController = null;
		#endregion

		#region Functions
		public void Init(MoveController target, int orb_count, float amount)
		{
			targetController = target;							//오브를 받을 대상을 결정해줌

			Transform parentTr = transform;						//내 트랜스폼을 가져옴
			// Child 0 is the template. GetChild throws when there are no children, so the null
			// check never catches that case.
			Transform baseTr = parentTr.GetChild(0);			//내 트랜스폼의 자식(0)의 트랜스폼을 가져옴
			if(baseTr != null)
			{
				// The template is deactivated so that GetComponentsInChildren(false) below skips
				// it.
				baseTr.gameObject.SetActive(false);				//처음 자식(0) 비활성화

				for(int i = 0; i < orb_count; i++)				//주어진 오브 개수만큼 반복
				{
					Transform orbTr = Instantiate(baseTr);		//baseTr을 복제
					if(orbTr != null)
					{
						orbTr.gameObject.SetActive(true);		//복제물 활성화

						orbTr.parent = parentTr;				//복제물의 원본은 나(parent)
						orbTr.localPosition = Vector3.zero;		//복제물 원점은 원래 자리
						orbTr.localRotation = Quaternion.identity;//복제물 회전은 없음
					}
				}
			}

			Vector3 baseForward = parentTr.forward;				//내 트랜스폼의 앞을 가져옴(orb 초기화에 쓰기 위해서...)
			// Also finds active orbs left over from earlier Init calls, which then get Init again
			// and are added to the list a second time.
			Orb[] orbsArray = GetComponentsInChildren<Orb>(false);//활성화된 오브만 가져옴

			for(int i = 0; i < orbsArray.Length; i++)			//주어진 orbsArray(orb 객체들) 길이만큼
			{
				Orb orb = orbsArray[i];							//orb 객체를 가져옴

				Vector3 rand_forward = Quaternion.Euler(0, UnityEngine.Random.Range(0,360), 0) * baseForward;	//앞 방향을 Y축으로 무작위 회전

				// Starts are staggered by 0.1 s per orb; for example, the fourth orb waits 0.3 s.
				orb.Init(this, rand_forward, target, 0.1f * i);					//orb 초기화
				orbs.Add(orb);
			}


			// The total is split evenly; 100 over 4 orbs gives 25 each. An orb_count of 0 gives
			// infinity or NaN, and no orbs are created.
			amount_per_orb = amount / orb_count;				//오브 하나당 회복량
		}

		public virtual void OnPickup(Orb orb)					//오브 하나를 줏었을 때
		{
			orbs.Remove(orb);									//줏어서 없앰
			// The group despawns only after the last orb is picked up.
			if(orbs.Count == 0)
			{
				Pools.Despawn(gameObject);
			}
		}
		#endregion
	}
}
