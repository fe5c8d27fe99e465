using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 파괴 가능한 파츠
	/// </summary>
	public class BreakablePart : Dummy
	{
		#region Fields
		/// <summary>
		/// Must stay BodyParts.None for non-pickable parts; On, Off and Init all return early on
		/// None, and Broken sets it to None so the part can never be picked again.
		/// </summary>
		public BodyParts part; //어떤 파츠인지, 부품으로 사용가능한 일단의 부위가 아닌 팔이나 다리나 머리같은 실제 파츠를 얘기하는 듯
		public bool neverBreak; 	//해당 파츠가 파괴되지 않도록(몸체 따위)
		private Picker picker;		//부품을 줏을수있게 마커표시를 띄울 컴포넌트
		private bool isOn;			//줏을 수 있는 상태인지
		#endregion

		#region Properties
		public bool IsOn
		{
			get
			{
				return isOn;
			}
		}
		#endregion

		#region Functions
		/// <summary>
		/// 줏을 수 있는 부위로서 초기화
		/// </summary>
		/// <param name="owner"></param>
		public override void Init(MoveController owner)
		{
			base.Init (owner);

			// Parts left as None never get a Picker, so On and Off also return early for them.
			if (part == BodyParts.None)			//아무것도 아니면 리턴
				return;

			//줏을수 있는 컴포넌트(피커)가 없으면 새로 추가해서 초기화해줌
			if(picker == null)
			{
				picker = gameObject.AddComponent<Picker> ();
				picker.AddHitBinding(this, "OnPicked");
				picker.enabled = false;
			}

			// Init always leaves the part off, even when it is called again on a part that was on.
			isOn = false;						//온 상태는 off로 초기화
		}

		/// <summary>
		/// 줏을 수 있는 상태로 전환
		/// </summary>
		/// <param name="show_picker"></param>
		public void On(bool show_picker = true)
		{
			if (part == BodyParts.None)
				return;
			if (picker == null)
				return;
			// Guards against adding a second Rigidbody, since AddComponent is called on every
			// switch to on.
			if (isOn)
				return;

			if(show_picker)
			{
				picker.enabled = true;

				Rigidbody ri = gameObject.AddComponent<Rigidbody>();
				if( ri != null)
				{
					ri.mass = 1;
					ri.isKinematic = true;
					ri.interpolation = RigidbodyInterpolation.None;
				}

				Vector3 pos = this.transform.position;
				pos.y += 0.5f;
				picker.SetMark(pos, Quaternion.identity);

				// The pickable part moves to the "trigger" layer; Off and Broken move it back to
				// "dummy".
				gameObject.layer = LayerMask.NameToLayer ("trigger");	//트리거 레이어로 바꿔서 충돌이 안 일어나게 해 준다.
			}

			// With show_picker false the part is still marked on and reported to the game manager,
			// but no mark, Rigidbody or layer change is made.
			isOn = true;

			GameMgr gameMgr = Util.GetGameManager();
			if (gameMgr != null)
			{
				gameMgr.OnShowBreakablePart(owner, picker);	//게임매니저에 줏을 수 있는 파츠가 나타났음을 알림
			}
		}

		/// <summary>
		/// 줏을 수 없는 상태로 되돌림
		/// </summary>
		public void Off()
		{
			if (part == BodyParts.None)
				return;

			if (picker == null)
				return;

			if (!isOn)
				return;

			// Off only removes what On added; if On ran with show_picker false, there is no
			// Rigidbody to destroy here.
			Destroy (GetComponent<Rigidbody> ());	//리지드바디를 없앰	
			picker.RemoveMark ();					//마크 제거
			picker.enabled = false;					//피커 비활성화
			isOn = false;							//is on 해제
			gameObject.layer = LayerMask.NameToLayer ("dummy"); //원래 레이어로 설정해줌 dummy
		}

		/// <summary>
		/// 파츠가 부서졌을 때의 처리
		/// </summary>
		public void Broken()
		{
			// The owner is told about the release even for neverBreak parts; only the local
			// teardown below is skipped.
			if (owner != null)							//오너에게 이 파츠의 해제를 알림
			{
				owner.OnPart_Release(this);
			}

			if (neverBreak)								//파괴되지 않도록 체크가 걸려있으면 무시함
				return;

			if (picker != null)							//피커를 종료하고 해제
			{
				picker.End();
				picker = null;
			}

			isOn = false;
			part = BodyParts.None;						//파츠가 갖고있는 부위데이터를 빈 설정으로 바꿔줌(공백하고 같음)

			gameObject.layer = LayerMask.NameToLayer("dummy");	//원래 상태로 만들어줌(dummy)
		}

		/// <summary>
		/// 파츠를 잡은 (선택당후)상태에 대한 처리. 게임매니저단위로 결국 파츠의 종류 등의 처리를 하여 파츠를 장비하거나 하는 모양이다.
		/// </summary>
		public void OnPicked()
		{
			if (!isOn)
				return;

			if(owner != null)
			{
				GameMgr gameMgr = Util.GetGameManager();
				if(gameMgr != null)
				{
					// The layer goes back to "dummy" only when the owner accepts the hold.
					if (owner.OnPart_Hold(gameMgr.LocalPlayer, this))
						gameObject.layer = LayerMask.NameToLayer("dummy");	//레이어 조정
				}
			}
		}
		#endregion
	}
}
