using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Camera rig on the main camera. It orbits the local player at a fixed distance, turned by the
	/// look stick; when locked on it swings round to keep the focused monster in front of the
	/// player. During a cut scene the scene drives the camera, and during a finishing move (an
	/// event attack) the look stick is ignored. ZoomIn and ZoomOut ease the field of view.
	/// </summary>
	public class CameraMan : MonoBehaviour
	{
		public enum LockState
		{
			UnLock,
			Lock,
		}

		public float distance = 6.0f;
		public float eventAttackDistance = 4.5f;
		public float lookHeight = 1.5f;
		public float defaultPitch = 20.0f;
		public float minPitch = -10.0f;
		public float maxPitch = 60.0f;
		/// <summary>
		/// Degrees per second at full stick, scaled by the X/Y axis options (0.5 by default).
		/// </summary>
		public float yawSpeed = 240.0f;
		public float pitchSpeed = 120.0f;
		public float lockDistance = 15.0f;
		public float followSharpness = 10.0f;

		Camera mainCamera = null;
		PlayerController player = null;
		MonsterController focusedMonster = null;
		LockState curLockState = LockState.UnLock;

		float yaw = 0.0f;
		float pitch = 0.0f;
		Vector2 look = Vector2.zero;
		bool inCutScene = false;
		bool inEventAttack = false;

		float defaultFov = 60.0f;
		float targetFov = 60.0f;
		float zoomSpeed = 0.0f;

		public Camera MainCamera
		{
			get
			{
				if (mainCamera == null)
				{
					mainCamera = GetComponent<Camera>();
					if (mainCamera == null)
					{
						mainCamera = Camera.main;
					}
				}
				return mainCamera;
			}
		}

		public LockState CurLockState { get { return curLockState; } }
		public MonsterController FocusedMonster { get { return focusedMonster; } }

		void Awake()
		{
			pitch = defaultPitch;
			if (MainCamera != null)
			{
				defaultFov = MainCamera.fieldOfView;
			}
			targetFov = defaultFov;
		}

		/// <summary>
		/// Follows this player from behind, unlocked, with the default view.
		/// </summary>
		public void Reset(PlayerController player)
		{
			this.player = player;
			UnLock();
			inCutScene = false;
			inEventAttack = false;
			look = Vector2.zero;
			pitch = defaultPitch;
			zoomSpeed = 0.0f;
			targetFov = defaultFov;
			if (MainCamera != null)
			{
				MainCamera.fieldOfView = defaultFov;
			}
			if (player != null)
			{
				yaw = player.CachedTransform.eulerAngles.y;
				Place(1.0f);
			}
		}

		/// <summary>
		/// Locks on to the nearest targetable enemy in range; when already locked, moves the lock
		/// to the nearest other one, if there is one. The locked enemy is the player's target.
		/// </summary>
		public void Lock()
		{
			MonsterController target = FindTarget(focusedMonster);
			if (target == null)
			{
				target = focusedMonster;
			}
			if (target == null)
			{
				return;
			}
			focusedMonster = target;
			curLockState = LockState.Lock;
			if (player != null) player.SetTargetController(target);
		}

		public void UnLock()
		{
			focusedMonster = null;
			curLockState = LockState.UnLock;
			if (player != null) player.ClearTargetController();
		}

		public void OnStartCutScene()
		{
			inCutScene = true;
			look = Vector2.zero;
		}

		public void OnEndCutScene()
		{
			inCutScene = false;
			if (player != null)
			{
				yaw = player.CachedTransform.eulerAngles.y;
				Place(1.0f);
			}
		}

		public void OnStartEventAttack()
		{
			inEventAttack = true;
			look = Vector2.zero;
		}

		public void OnEndEventAttack()
		{
			inEventAttack = false;
		}

		/// <summary>
		/// The look stick this frame, -1..1 on each axis.
		/// </summary>
		public void SetLook(Vector2 look)
		{
			this.look = look;
		}

		/// <summary>
		/// Eases the field of view to fov at speed (the fraction of the gap closed per second).
		/// </summary>
		public void ZoomIn(float speed, float fov)
		{
			zoomSpeed = speed;
			targetFov = Mathf.Clamp(fov, 1.0f, 179.0f);
		}

		public void ZoomOut(float speed)
		{
			zoomSpeed = speed;
			targetFov = defaultFov;
		}

		void LateUpdate()
		{
			float dt = Time.deltaTime;

			if (MainCamera != null && MainCamera.fieldOfView != targetFov)
			{
				float fov = (zoomSpeed > 0.0f) ? Mathf.Lerp(MainCamera.fieldOfView, targetFov, Mathf.Clamp(dt * zoomSpeed, 0.0f, 1.0f)) : targetFov;
				if (Mathf.Abs(fov - targetFov) < 0.01f)
				{
					fov = targetFov;
				}
				MainCamera.fieldOfView = fov;
			}

			if (inCutScene || player == null)
			{
				return;
			}

			if (focusedMonster != null && !focusedMonster.IsTargetable())
			{
				// A lost target passes the lock on to the next one when auto targeting is on.
				UnLock();
				if (GameCore.AutoLock)
				{
					Lock();
				}
			}

			if (!inEventAttack)
			{
				float invert = GameCore.InvertCamera ? -1.0f : 1.0f;
				yaw += look.x * yawSpeed * GameCore.OptionXAxis * dt;
				pitch = Mathf.Clamp(pitch - look.y * invert * pitchSpeed * GameCore.OptionYAxis * dt, minPitch, maxPitch);

				if (curLockState == LockState.Lock && focusedMonster != null)
				{
					Vector3 toTarget = focusedMonster.CachedTransform.position - player.CachedTransform.position;
					toTarget.y = 0.0f;
					if (toTarget.sqrMagnitude > 0.0001f)
					{
						// Turns the short way round, e.g. from 350 to 10 degrees through 0.
						float targetYaw = Quaternion.LookRotation(toTarget).eulerAngles.y;
						float delta = ((targetYaw - yaw) % 360.0f + 540.0f) % 360.0f - 180.0f;
						yaw += delta * Mathf.Clamp(dt * followSharpness * 0.5f, 0.0f, 1.0f);
					}
				}
			}

			Place(Mathf.Clamp(dt * followSharpness, 0.0f, 1.0f));
		}

		// Moves the camera t of the way to its place on the orbit and aims it at the player.
		void Place(float t)
		{
			Vector3 pivot = player.CachedTransform.position + Vector3.up * lookHeight;
			float dist = inEventAttack ? eventAttackDistance : distance;
			Vector3 wanted = pivot + Quaternion.Euler(pitch, yaw, 0.0f) * (-Vector3.forward * dist);

			Transform cameraTransform = transform;
			cameraTransform.position = Vector3.Lerp(cameraTransform.position, wanted, t);
			cameraTransform.LookAt(pivot);
		}

		MonsterController FindTarget(MonsterController except)
		{
			GameMgr gm = Util.GetGameManager();
			if (gm == null || player == null)
			{
				return null;
			}

			MonsterController best = null;
			float bestSqr = lockDistance * lockDistance;
			Vector3 from = player.CachedTransform.position;
			for (int i = 0, count = gm.Enemies.Count; i < count; ++i)
			{
				MonsterController enemy = gm.Enemies[i];
				if (enemy == null || enemy == except || !enemy.IsTargetable())
				{
					continue;
				}
				float sqr = (enemy.CachedTransform.position - from).sqrMagnitude;
				if (sqr <= bestSqr)
				{
					bestSqr = sqr;
					best = enemy;
				}
			}
			return best;
		}
	}
}
