using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 더미를 상속받은 투사체
	/// </summary>
	public class Projectile : Dummy
	{
		#region Functions
		/// <summary>
		/// 데이터 초기화. 레이어를 projectile로 바꾸고 충돌체를 트리거 모드로 설정합니다.
		/// </summary>
		/// <param name="owner"></param>
		public override void Init(MoveController owner)
		{
			base.Init(owner);

			// Runs after base.Init, so it overrides the "dummy" layer that was just set.
			gameObject.layer = LayerMask.NameToLayer("projectile");			//레이어에 projectile 대입

			if (GetComponent<Collider>() != null)							//충돌체 접근해서 트리거 모드 활성화
			{
				GetComponent<Collider>().isTrigger = true;
			}
		}

		/// <summary>
		/// 활성화함
		/// </summary>
		public void On()
		{
			// Assumes a Collider exists; the enabled collider also serves as the "already on"
			// flag, so the Rigidbody is only added once per off-to-on switch.
			if (GetComponent<Collider>().enabled)							//이미 충돌체가 활성화 되어있으면 반환.(이미 활성화 되어 있네)
				return;

			GetComponent<Collider>().enabled = true;						//충돌체 활성화

			Rigidbody r = gameObject.AddComponent<Rigidbody>();			//리지드바디 추가해서 r 에 대입
			if( r != null)													//리지드바디 있으면
			{
				r.mass = 1;													//질량 1로 설정
				r.isKinematic = true;										//물리 연산의 영향을 받지 않도록 설정
				r.interpolation = RigidbodyInterpolation.None;
			}
		}

		/// <summary>
		/// 비활성화함
		/// </summary>
		public void Off()
		{
			// Off only disables the collider and keeps the Rigidbody, so the next On adds another
			// one.
			if (!GetComponent<Collider>().enabled)							//충돌체 활성화가 안 되어 있으면 반환
				return;

			GetComponent<Collider>().enabled = false;						//충돌체 비활성화 해줌
		}
		#endregion
	}
}
