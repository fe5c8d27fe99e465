using UnityEngine;

namespace Ire
{
	/// <summary>
	/// 오브
	/// </summary>
	public class Orb : MonoBehaviour 
	{
		#region Nested Classes
		private enum State
		{
			None,
			Set,
			Idle,
			Pull,
			Pick,
		}
		#endregion

		#region Fields
		private readonly string pick_sound = "Item_Get";

		private State state = State.None;
		private MoveController targetController = null;

		private float delaySet = 0;
		private float delayPickup = 1.0f;
		private float speed = 0;
		private float accel = 0.5f;
		private float minimumDistance = 1.5f;

		private Orbs parent_orbs = null;
		private TrajectoryHelper trajectoryHelper = null;
		private Transform cachedTransform = null;
		#endregion

		#region Functions

        /// <summary>
        /// 오브초기화
        /// </summary>
        /// <param name="orbs">이 오브를 가진 오브 묶음</param>
        /// <param name="forward">날아갈 방향</param>
        /// <param name="target">오브를 받을 대상</param>
        /// <param name="delay">끌려가기 시작할 때까지의 딜레이</param>
		public void Init(Orbs orbs, Vector3 forward, MoveController target, float delay)
		{
			targetController = target;
			parent_orbs = orbs;
			delayPickup = delay;

			cachedTransform = this.transform;		//내 트랜스폼을 가져옴
			cachedTransform.forward = forward;		//방향 초기화

			Play();
		}

		private void Update()
		{
			switch(state)
			{
				case State.Set:
					delaySet -= Time.deltaTime;
					if(delaySet <= 0)				//딜레이 0 이하가 되면
					{
						if(targetController != null)
						{
							Rigidbody ri = GetComponent<Rigidbody>();	//Rigidbody 접근
							if(ri != null)						//리지드바디 컴포넌트가 존재하면
							{
								// Once the flight time is over, physics stops; with no target the
								// orb stays in Set and keeps its physics.
								ri.isKinematic = true;						//착지하면 물리 영향을 받지 않도록
							}

							state = State.Idle;								//딜레이가 끝나면 Idle상태로
						}
						delaySet = 0;
					}
					break;

				case State.Idle:
					delayPickup -= Time.deltaTime;
					if(delayPickup <= 0)
					{
						if(targetController != null)
						{
							speed = 0.1f;				//주어진 타겟(플레이어)가 존재하면 스피드 설정 후 state를 Pull로 돌림.
							state = State.Pull;
						}
						delayPickup = 0;
					}
					break;

				case State.Pull:
                    //오브가 타겟 쪽으로 끌려감
					Vector3 targetPos = targetController.CachedTransform.position;
					targetPos.y += 0.5f;
					Vector3 to = targetPos - cachedTransform.position;
					// Compared as squared distances, 2.25 for a range of 1.5.
					if(to.sqrMagnitude > minimumDistance * minimumDistance)					//to == 1.5제곱보다 크면
					{
						Vector3 diff = to.normalized * speed * Time.deltaTime;				//타겟 방향으로 이번 프레임에 이동할 양
						// Moves in world space, unlike DropItem, which uses Translate.
						cachedTransform.position = cachedTransform.position + diff;			//current position 값 건드림

						// Speed grows by 0.5 every frame, so the acceleration depends on the frame
						// rate.
						speed += accel;															//가속도에 속력을 더함
					}
					else
					{
						PickUp();
					}
					break;

				case State.Pick:
					break;
			}
		}

        /// <summary>
		/// 오브를 포물선으로 던짐
        /// </summary>
		private void Play()
		{
			trajectoryHelper = gameObject.AddComponent<TrajectoryHelper>();
			if (trajectoryHelper != null)
			{
				// Lands 2 to 4 units ahead, snapped to the ground and then raised by 0.3.
				Vector3 endPoint = Util.GetGroundContact(cachedTransform.position + cachedTransform.forward * UnityEngine.Random.Range(2.0f, 4.0f));
				endPoint.y += 0.3f;

				float angle = 15;

				// The pitch is applied before the velocity is computed, because the helper reads
				// the launch direction from this transform.
				cachedTransform.rotation *= Quaternion.Euler(new Vector3(360.0f - angle, 0, 0)); // 발사 각도만큼 위로 기울임

				Vector3 velocity = trajectoryHelper.GetVelocityWithAngleAndTarget(cachedTransform, endPoint, angle);

				Rigidbody ri = gameObject.AddComponent<Rigidbody>();
				if (ri != null)
				{
					ri.mass = 1;
					ri.isKinematic = false;
					ri.interpolation = RigidbodyInterpolation.None;
					gameObject.GetComponent<Rigidbody>().velocity = velocity;
				}
                
				// The Set delay is the flight time, so the orb is made kinematic when it should
				// land.
				delaySet = trajectoryHelper.TimeToReachTarget(velocity, angle, cachedTransform.position.y, endPoint.y);
			}

			state = State.Set;
		}

        /// <summary>
        /// 줏었다!
        /// </summary>
		private void PickUp()
		{
			state = State.Pick;

			parent_orbs.OnPickup(this);

            AudioController.Play(pick_sound);
			// The parent is told first, so Orbs may despawn before this orb is destroyed.
			Destroy(gameObject);
		}
		#endregion
	}
}
