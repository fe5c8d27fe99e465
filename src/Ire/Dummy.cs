using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 더미
	/// </summary>
	public class Dummy : MonoBehaviour 
	{
		#region Fields
		protected MoveController owner;			//더미를 소유한 무브컨트롤러
		#endregion

		#region Functions
		/// <summary>
		/// 초기화
		/// </summary>
		/// <param name="controller"></param>
		public virtual void Init(MoveController controller)
		{
			// Sets the owner, moves the object to the "dummy" layer, hides the renderer, disables
			// the collider and removes all children.
			owner = controller;							//소유자 설정

			gameObject.layer = LayerMask.NameToLayer("dummy");	//이 더미의 게임오브젝트(이 컴포넌트가 속한 오브젝트)에 레이어를 "dummy"로 설정

			if (GetComponent<Renderer>() != null)		//렌더러가 존재하면 끔
			{
				GetComponent<Renderer>().enabled = false;
			}

			if(GetComponent<Collider>() != null)		//충돌체가 존재하면 끔
			{
				GetComponent<Collider>().enabled = false;
			}

			ClearChild();			//더미컨포넌트가 붙어있는 오브젝트의 자식 오브젝트를 모조리 없앤다.
		}

		/// <summary>
		/// 자식을 지움
		/// </summary>
		public void ClearChild()
		{
			Transform myTrans = transform;
			// The count is read once before the loop; Destroy is deferred, so the children are
			// still there while indexing.
			int count = myTrans.childCount;
			for(int i = 0; i < count; ++i)
			{
				Transform trans = myTrans.GetChild(i);
				DestroyObject(trans.gameObject);
			}

			// Detaching right away makes childCount zero at once, even though the destroyed
			// children stay alive until the end of the frame.
			myTrans.DetachChildren();
		}

		/// <summary>
		/// 현재 더미를 소유한 오너를 반환
		/// </summary>
		/// <returns></returns>
		public MoveController GetOwner()
		{
			return owner;
		}
		#endregion
	}
}
