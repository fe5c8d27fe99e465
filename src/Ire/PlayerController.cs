/*
 * Drives the player character on top of MoveController. It turns stick input into camera-relative
 * movement, builds combat stats from the equipped item list and the player level, and reacts to
 * hits, guards, parries, stuns, groggy states and finishing moves. SetData and SetWeapon supply
 * the items and weapon that SetAbility and SetActionDatas read later, and SetCameraMan supplies
 * the camera that cut scenes and event attacks drive. The enableInput flag is shared state: back,
 * part and fatal attacks and cut scenes clear it, and the back and part attack end paths restore
 * it only while the player is alive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Util = UtilForFunc;

namespace Ire
{
	[RequireComponent(typeof(Rage))]
	[RequireComponent(typeof(Status))]
	[RequireComponent(typeof(Stamina))]
	[RequireComponent(typeof(HP))]
	[RequireComponent(typeof(CharacterController))]
	public class PlayerController : MoveController
	{
		/// <summary>
		/// Every event starts with an empty handler, so raising it works with no subscribers; the
		/// null checks around each call only matter if every handler is later removed.
		/// </summary>
		public event Action OnEventPotion = () => {};
		public event Action<int> OnEventChargeSkill = (a) => {};
		public event Action OnEventFireSkill = () => {};
		public event Action OnEventNotEnoughStamina = () => {};
		public event Action<AbnormalType> OnEventSetAbnormalHPGauge = (a) => {};
		public event Action<float, bool> OnEventSetSuperComboGauge = (a, b) => {};
		/// <summary>
		/// A multicast Func returns the result of its last handler, so with only the default
		/// handler SetCombo sees false and never enters super combo.
		/// </summary>
		public event Func<ComboType, Command, bool, bool> OnEventSetCombo = (a, b, c) => { return false; };
		public event Action OnEventClearCombo = () => {};
		public event Action OnEventStartCutScene = () => {};
		public event Action OnEventEndCutScene = () => {};
		public event Action<Affect_Damage, Ability> OnEventDamage = (a, b) => {};
		
		/// <summary>
		/// Seconds the animation freezes when OnHit runs for a General action; zero or less turns
		/// the freeze off.
		/// </summary>
		public float pauseOnHit;
		
		public int defenseLevel = 3;

		public Transform pickupEffectPrefab;

		Dictionary<SDataSkill, byte> buffs = new Dictionary<SDataSkill, byte>();

		/// <summary>
		/// Seconds auto-run has been held while stamina lasts; capped at 1.5, and the sprint
		/// speed-up only starts once it passes that cap.
		/// </summary>
		protected float timeToRun;
		/// <summary>
		/// Yaw-only rotation of the main camera; forward and right below are derived from it so
		/// movement ignores camera pitch.
		/// </summary>
		Quaternion screenMovementSpace;
		Vector3 screenMovementForward;
		Vector3 screenMovementRight;
		Player player;
		/// <summary>
		/// Gates SetCommand; cut scenes, being held from behind and the player's own back, part and
		/// fatal attacks clear it.
		/// </summary>
		bool enableInput;
		CameraMan cameraMan;
		List<InventoryData> items;
		SDataItem weapon;
		SDataAffect hpRecover;
		/// <summary>
		/// Counts down in Update so the bonus-guard particle effect plays at most once every 2
		/// seconds.
		/// </summary>
		float addGuardLevelEffectCoolTime;
		bool isSuperCombo;

		public bool EnableInput { get { return enableInput; } }
		public CameraMan CameraMan { get { return cameraMan; } }
		/// <summary>
		/// Returns ItemType.None until SetWeapon is called, which picks the action table, the
		/// camera shake strength and the fatal-attack placement.
		/// </summary>
		public ItemType Weapon_Type { get { if (weapon != null) return weapon.Type; return ItemType.None; } }

		protected override void Init()
		{
			base.Init();

			stamina = GetComponent<Stamina>();
			rage = GetComponent<Rage>();

			// unity contact bug
			if (characterController != null)
				characterController.stepOffset = 0.1f;
		}

		/// <summary>
		/// Tag and layer are set first because GetHostileLayers reads the layer name, and player
		/// must be assigned before SetAbility runs, since SetAbility skips all stat setup while it
		/// is null.
		/// </summary>
		protected override void Reset()
		{
			gameObject.tag = "Player";
			gameObject.layer = LayerMask.NameToLayer("player");
			player = Player.Instance;
			teamType = global::TeamType.Blue;
			base.Reset();

			if (cameraMan != null)
				cameraMan.Reset(this);

			SetScreenMovement();

			enableInput = true;

			Stop();

			// 절단되지 않도록..
			BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, count = parts.Length; i < count; ++i)
				parts[i].neverBreak = true;

			addGuardLevelEffectCoolTime = 0;

			timeToRun = 0f;
		}

		public override void LoadAdditionalData()
		{
			base.LoadAdditionalData();
			if (pickupEffectPrefab != null)
				Pools.AddToParticlePool(this, pickupEffectPrefab.gameObject);
		}

		public void SetCharacterInfo(int lv)
		{
			level = lv;
		}

		/// <summary>
		/// Runs only when GameCore.UseLight is on; reading Renderer.material gives each enabled
		/// renderer its own material instance before the player colour is written into it.
		/// </summary>
		protected override void SetSkinMaterial()
		{
			if (!GameCore.UseLight) return;
			GameMgr.SkinMaterial player = gm.playerMaterial;
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0, count = renderers.Length; i < count; ++i)
			{
				Renderer r = renderers[i];
				if (!r.enabled) continue;
				if (r.material.HasProperty("_Color") == true)
					r.material.SetColor("_Color", player.mainColor);
			}
		}
		
		public void SetCameraMan(CameraMan camera_man)
		{
			cameraMan = camera_man;
			cameraMan.Reset(this);
		}

		/// <summary>
		/// Leaves the previous axes unchanged when no main camera exists. Only the camera's Y angle
		/// is used, so a camera looking down does not shorten forward movement.
		/// </summary>
		public void SetScreenMovement()
		{
			if (Camera.main == null) return;
			screenMovementSpace = Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0);
			screenMovementForward = screenMovementSpace * Vector3.forward;
			screenMovementRight = screenMovementSpace * Vector3.right;
		}

		/// <summary>
		/// cameraMan is used without a null check here and in OnEndCutScene, so SetCameraMan must
		/// have run before any cut scene starts.
		/// </summary>
		public void OnStartCutScene()
		{
			enableInput = false;
			if (rage != null)
				rage.StopRage();
			if (characterAnimation != null)
				characterAnimation.StopAllEffects();
			if (OnEventStartCutScene != null)
				OnEventStartCutScene();
			cameraMan.OnStartCutScene();
		}
		
		public void OnEndCutScene()
		{
			enableInput = true;
			if (OnEventEndCutScene != null)
				OnEventEndCutScene();
			cameraMan.OnEndCutScene();
		}

		/// <summary>
		/// Keeps the damage already taken when stats change: with old max 1000, current 600 and new
		/// max 1200, health becomes 600 + 1200 - 1000 = 800. It overwrites whatever health
		/// SetAbility left behind.
		/// </summary>
		public void ResetAbility()
		{
			float maxLife = hp.maxHealth;
			float curLife = hp.health;

			SetAbility();
			hp.health = curLife + hp.maxHealth - maxLife;
		}

		/// <summary>
		/// Skill values are scaled by 0.0001, so 10000 means 100%. items is read without a null
		/// check, so SetData must come first whenever player is set.
		/// </summary>
		protected override void SetAbility()
		{
			base.SetAbility();

			if (player != null)
			{
				// If several weapon-category items are listed, the last one decides element,
				// abnormal type and guard level.
				for (int i = items.Count, inventoryIndex = 0; inventoryIndex < i; ++inventoryIndex)
				{
					InventoryData data = items[inventoryIndex];
					SDataItem itemData = SystemDataMgr.Instance.ItemMgr.Find(data.item_index, false);

					if (itemData.Category == ItemCategory.Weapon)
					{
						elementType = itemData.Ability.ElementType;
						abnormalType = itemData.Ability.AbnormalType;
						guardLevel = itemData.Ability.GuardLevel;
					}
				}

				ability = AbilityCalculator.GetAbility(items);
				backAttackable = true;
				
				SDataPlayer plyaer_data = SystemDataMgr.Instance.PlayerMgr.Find(level);
				if (plyaer_data != null)
				{
					ability.Force += plyaer_data.Force;
					ability.Stability += plyaer_data.Stability;
					ability.DecStability += plyaer_data.DecStability;

					if (hp != null)
					{
						hp.maxHealth = AbilityCalculator.GetMaxHP(plyaer_data, ability);
						hp.Reset();
						
						// With max health 1000 and an AutoRecovery value of 50, the extra life is
						// 1000 * 50 * 0.0001 = 5.
						float autoRecovery = hp.maxHealth * (ability.GetSkillValue(SkillType.AutoRecovery) * 0.0001f);
						hp.SetExtraLife(autoRecovery);
					}

					if (stamina != null)
					{
						stamina.maxStamina = AbilityCalculator.GetMaxST(plyaer_data, ability);
						stamina.maxRecoverPerSec = plyaer_data.Max_ST_Recover;
						// An AddRecoveryST value of 2500 raises the recovery rate by 25%.
						stamina.maxRecoverPerSec *= (1f + ability.GetSkillValue(SkillType.AddRecoveryST) * 0.0001f);
						stamina.Reset();
					}

					if (rage != null)
						rage.Reset();
					
					curMoveSpeed = moveSpeed;
					// With moveSpeed 4 and AddMoveSpeed 1500, curMoveSpeed is 4 + 4 * 0.15 = 4.6;
					// run speed starts equal to it and SetCommand raises it toward runSpeed.
					curMoveSpeed += moveSpeed * (ability.GetSkillValue(SkillType.AddMoveSpeed) * 0.0001f);
					curRunSpeed = curMoveSpeed;

					if (status != null)
					{
						status.MaxStability = ability.Stability * (1f + ability.GetSkillValue(SkillType.AddStability) * 0.0001f);
						// Stability decay per second is a share of max health: DecStability 100
						// with 2000 max health gives 20 per second.
						status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
						status.SetGroggyAffect(GetAffect(AffectType.Groggy.ToString()));
						Abnormal stun = status.GetAbnormal(AbnormalType.Stun);
						if (stun != null)
						{
							stun.maxValue = plyaer_data.StunResist;
							stun.SetAffectData(GetAffect(AbnormalType.Stun.ToString()));
						}
						Abnormal weak = status.GetAbnormal(AbnormalType.Weak);
						if (weak != null)
						{
							weak.maxValue = plyaer_data.WeakResist;
							weak.SetAffectData(GetAffect(AbnormalType.Weak.ToString()));
						}
						Abnormal poison = status.GetAbnormal(AbnormalType.Poison);
						if (poison != null)
						{
							poison.maxValue = plyaer_data.PoisonResist;
							poison.SetAffectData(GetAffect(AbnormalType.Poison.ToString()));
						}
						Abnormal explosion = status.GetAbnormal(AbnormalType.Explosion);
						if (explosion != null)
						{
							explosion.maxValue = plyaer_data.ExplosionResist;
							explosion.SetAffectData(GetAffect(AbnormalType.Explosion.ToString()));
						}

						// Reset runs after the groggy affect and every abnormal maximum are set,
						// so it starts from the new values.
						status.Reset();
					}

					// Kept in a field because RecoverHP and OnPart_Release reuse this same data
					// object and overwrite its AttackRate before each use.
					hpRecover = GetAffect(AffectType.HPRecover.ToString());
					if (hpRecover != null)
						hpRecover.Init(this);
				}
			}
		}

		// set target monster for ai skill
		public override void SetTargetController(MoveController target)
		{
			base.SetTargetController(target);
		}

		// clear target monster for ai skill
		public override void ClearTargetController()
		{
			base.ClearTargetController();
		}

		public override bool IsAiming()
		{
			if (cameraMan != null && cameraMan.FocusedMonster != null)
				return true;
			return false;
		}

		/// <summary>
		/// While dead and groggy, only held groggy affects are processed; AddAffect parks them in
		/// holdingAffects. The list is copied first so RemoveAffect can change holdingAffects
		/// during the loop, and an affect is removed once its Apply returns true.
		/// </summary>
		protected override void Update()
		{
			base.Update();
			if (!hp.IsAlive)
			{
				if (status.IsGroggy)
				{
					List<Affect> affects = new List<Affect>(holdingAffects);
					for (int j = affects.Count, i = 0; i < j; ++i)
					{
						Affect affect = affects[i];
						if (affect is Affect_Groggy)
						{
							bool ret = affect.Apply();
							if (ret) RemoveAffect(affect);
						}
					}
				}
				return;
			}
	
			if (characterController != null)
			{
				// Movement is zeroed during part or back attacks, groggy and animation pause. The
				// 9.8 is subtracted as a fixed downward speed per frame, not an acceleration, and
				// is applied only while moving or falling.
				Vector3 s = speed;
				if (IsPartAttacking || IsBackAttacking)
					s = Vector3.zero;
				if (status.IsGroggy)
					s = Vector3.zero;
				if (characterAnimation.IsPause())
					s = Vector3.zero;
				if (s != Vector3.zero || IsFalling)
				{
					s.y -= 9.8f;
					characterController.Move(s * Time.deltaTime);
				}
			}

			addGuardLevelEffectCoolTime -= Time.deltaTime;
			if (addGuardLevelEffectCoolTime <= 0)
				addGuardLevelEffectCoolTime = 0f;
		}

		/// <summary>
		/// Ground checks run after Update's move for this frame and only while alive.
		/// </summary>
		protected void LateUpdate()
		{
			if (hp != null && hp.IsAlive)
				if (characterController != null)
					CheckGround();
		}

		protected override void CheckGround()
		{
			base.CheckGround();

			if (IsFalling)
			{
				// Distance dropped since the fall began: above 0.1 plays the falling animation
				// (unless in a back or part attack), and above 5 adds fall damage on that check.
				float fallDistance = startFallingPoint.y - cachedTransform.position.y;
				if (fallDistance > 0.1f && characterAnimation != null && !IsBackAttacking && !IsPartAttacking)
					characterAnimation.Falling();
				if (fallDistance > 5f)
					AddAffect(FallDamage());
			}
		}

		// Move
		public override void SetCommand(Vector3 move_input, Command cmd, bool is_playerinput)
		{
			if (characterAnimation == null)
				return;

			if (!hp.IsAlive)
				return;

			if (!enableInput)
			{
				Move(Vector3.zero);
				cmd = Command.None;
			}

			if (IsBackAttacking || IsPartAttacking)
			{
				Move(Vector3.zero);
				cmd = Ire.Command.None;
			}

			Vector3 screenRelativeMoveInput = Vector3.zero;
			switch (gm.CurProcess)
			{
				case GameMgr.GameProcess.WaitStart:
					{
						Move(Vector3.zero);
						cmd = Command.None;
					}
					break;
				// At End only the command is cleared; move input still stays zero because the
				// screen-relative vector is never filled in this case.
				case GameMgr.GameProcess.End:
					{
						cmd = Command.None;
					}
					break;
				default:
					{
						if (status.IsAbnormalActivate(AbnormalType.Stun))
						{
							cmd = Ire.Command.None;
						}
						else
						{
							// Axes are refreshed every call so movement follows camera turns.
							// Normalizing makes any nonzero tilt unit length, so light stick tilt
							// moves as fast as full tilt, and diagonal input is not faster.
							SetScreenMovement();
							screenRelativeMoveInput = move_input.x * screenMovementRight + move_input.y * screenMovementForward;
							screenRelativeMoveInput.Normalize();

						}
					}
					break;
			}

			// Lock-on holds walking speed. Otherwise, after 1.5 seconds of auto-run with stamina
			// left, speed eases toward runSpeed by deltaTime * 2 per frame, about 3% of the gap at
			// 60 fps, and stamina is resumed at 100 per second.
			if (GameCore.AutoRun && characterAnimation.IsRunning())
			{
				if (cameraMan.CurLockState == CameraMan.LockState.Lock)
				{
					curRunSpeed = curMoveSpeed;
				}
				else 
				{
					if (!stamina.IsExhausted())
					{
						timeToRun += Time.deltaTime;
						if (timeToRun > 1.5f)
						{
							timeToRun = 1.5f;
							curRunSpeed = Mathf.Lerp(curRunSpeed, runSpeed, Time.deltaTime * 2f);
							ResumeStamina(100f * Time.deltaTime);
						}
					}
					else
					{
						curRunSpeed = curMoveSpeed;
						timeToRun = 0f;
					}
				}
			}
			else
			{
				curRunSpeed = curMoveSpeed;
				timeToRun = 0f;
			}

			// Skips sending input to the animation while time is paused.
			if (Time.timeScale > 0.0f)
			{
				characterAnimation.SetCommand(screenRelativeMoveInput, cmd);
			}
		}

		// The stage HUD passes the player's own input.
		public void SetCommand(Vector3 move_input, Command cmd) { SetCommand(move_input, cmd, true); }

		public void SetLook(Vector2 look)
		{
			if (cameraMan != null)
				cameraMan.SetLook(look);
		}

		public void OnTargeting(bool isTargeting)
		{
			if (cameraMan == null) return;
			if (isTargeting) cameraMan.Lock();
			else cameraMan.UnLock();
		}

		protected override void SetActionDatas()
		{
			base.SetActionDatas();

			string type = Weapon_Type.ToString();
			List<SDataAction> datas = SystemDataMgr.Instance.PlayerActionMgr.Find(type);

			if (datas != null)
			{
				for (int i = 0, count = datas.Count; i < count; ++i)
				{
					SDataAction data = datas[i];
					if (actionDatas.ContainsKey(data.Name) == false)
					{
						data.Init(this);
						actionDatas.Add(data.Name, data);
					}
				}
			}

			SetAffects();
		}

		public override SDataAffect GetAffect(string name)
		{
			return SystemDataMgr.Instance.PlayerAffectMgr.Find(name);
		}

		/// <summary>
		/// Returns 0 for no guard, 1 for a guard without 50 stamina, or guardLevel plus a bonus of
		/// 3 when the AddGuardLevel probability check succeeds. With guardAngle 120, an attack
		/// direction opposite the facing (180°) is guarded, a side one (90°) is not. If stamina is
		/// enough but not above zero, the result is 0.
		/// </summary>
		public override int TryGuard(Vector3 attack_dir)
		{
			if (characterAnimation != null && characterAnimation.IsGuarding() && attack_dir != Vector3.zero)
			{
				float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
				if (Mathf.Abs(angle) > guardAngle)
				{
					if (stamina.IsEnough(50f))
					{
						if (stamina.stamina > 0f)
						{
							int addGuardLevel = 0;
							if (Util.CheckProbability((int)ability.GetSkillValue(SkillType.AddGuardLevel)))
							{
								addGuardLevel = 3;
								
								if (addGuardLevelEffectCoolTime <= 0f)
								{
									SDataSkill data = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(SkillType.AddGuardLevel);
									if (data != null)
										data.ShowParticleEffect(this);

									addGuardLevelEffectCoolTime = 2f;
								}
							}

							return guardLevel + addGuardLevel;
						}
					}
					else
					{
						return 1;
					}
				}
			}
			return 0;
		}
		
		/// <summary>
		/// A successful parry grants invincibility and fills rage to its maximum.
		/// </summary>
		public override bool OnSuccessParry(MoveController attacker)
		{
			if (base.OnSuccessParry(attacker))
			{
				hp.Invincible(1);
				if (rage != null)
					rage.ResumeRage(rage.maxRage);
				return true;
			}
			return false;
		}

		// Attack
		public override void OnHit(Affect_Damage affect)
		{
			if (!hp.IsAlive) return;

			if (pauseOnHit > 0f)
			{
				if (affect.GetActionType() == ActionType.General)
					StartCoroutine(HitDelay(pauseOnHit));
			}

			// Rage 100 with AddRage 2000 becomes 120, and 240 if the hit belongs to a super combo.
			float addRage = affect.GetRage();
			addRage += addRage * ability.GetSkillValue(SkillType.AddRage) * 0.0001f;
			if (affect.IsSuperCombo())
				addRage *= 2f;
			rage.AddRage(addRage);

			ShakeCameraOnHit(affect);
		}

		protected void ShakeCameraOnHit(Affect_Damage affect)
		{
			float shakeVal = 0f;
			float shakeValBig = 0f;
			// Weapon types without a case, including None, keep both values at 0.
			switch (Weapon_Type)
			{
				case ItemType.Gauntlet:
					{
						shakeVal = 0.05f;
						shakeValBig = 0.08f;
					}
					break;
				case ItemType.Blade:
					{
						shakeVal = 0.08f;
						shakeValBig = 0.11f;
					}
					break;
				case ItemType.Lance:
					{
						shakeVal = 0.05f;
						shakeValBig = 0.08f;
					}
					break;
				case ItemType.Dual:
					{
						shakeVal = 0.04f;
						shakeValBig = 0.07f;
					}
					break;
				case ItemType.Hammer:
					{
						shakeVal = 0.08f;
						shakeValBig = 0.11f;
					}
					break;
				case ItemType.Tachi:
					{
						shakeVal = 0.08f;
						shakeValBig = 0.11f;
					}
					break;
				case ItemType.OneHand:
					{
						shakeVal = 0.08f;
						shakeValBig = 0.11f;
					}
					break;
			}

			Util.ShakeCamera(affect.IsBigDamage() ? shakeValBig : shakeVal);
		}

		/// <summary>
		/// Freezes the animation for waitTime seconds and then resumes it.
		/// </summary>
		IEnumerator HitDelay(float waitTime)
		{
			if (!hp.IsAlive) yield return 0;
			if (characterAnimation != null) yield return 0;

			characterAnimation.Pause();
			yield return new WaitForSeconds(waitTime);
			characterAnimation.Resume();
		}

		// Damage
		public override void OnDamage(Affect_Damage affect)
		{
			if (IsPartAttacking)
				return;

			if (backAttackTo != null)
				return;

			if (backAttackBy != null && affect.Creator != backAttackBy)
				return;
			
			if (characterAnimation.IsUntouchable())
				return;

			if (hp != null)
				hp.OnDamage(affect, gm.IsSuspend);

			if (!gm.IsSuspend)
			{
				float damageToPlayer = affect.GetPhysicalDamage();
				gm.Recorder.OnPlayerDamage(damageToPlayer);
			}

			if (!hp.IsAlive) return;

			if (OnEventDamage != null)
				OnEventDamage(affect, this.Ability);

			if (status != null)
			{
				status.OnDamage(affect, gm.IsSuspend);

				if (!status.IsGroggy)
				{
					// HitAni
					int hitStep = status.GetHitStep(affect);
					// The hit reaction is skipped while groggy; the last argument marks hits taken
					// while being back-attacked.
					characterAnimation.Hit(affect, hitStep, backAttackBy != null);
				}
			}
		}

		// Die
		public override void OnDie(Affect_Damage affect)
		{
			if (rage != null)
				rage.StopRage();
			
			if (gm != null)
				gm.OnPlayerDie();

			// A fatal blow from a non-neutral enemy team, while not already groggy or part-held,
			// does not kill: the player moves to the "dead" layer, drops event attacks, actions
			// and affects, hides the shadow and enters groggy, waiting for OnPart_Hold or
			// ReleaseGroggy to finish the death.
			if (affect.IsFatal() && partAttackBy == null && status != null && !status.IsGroggy && affect.Creator.TeamType != TeamType.Neutral && teamType != affect.Creator.TeamType)
			{
				gameObject.layer = LayerMask.NameToLayer("dead");

				if (status != null)
					status.OnDie();

				if (backAttackTo != null)
					EndBack_Attack();
				else
					ResetBack_Attack();
				backAttackTo = null;

				if (partAttackTo != null)
					EndPart_Attack();
				partAttackTo = null;

				checkGroundTime = 0;

				ClearAniActions();
				ClearAffects();

				if (decalShadow != null)
					decalShadow.gameObject.SetActive( false);

				status.StartGroggy();
				affect.Creator.OnMakeFatal(this);
				return;
			}

			// Normal death path; damage is recorded here as well when not suspended.
			base.OnDie(affect);

			if (gm != null && !gm.IsSuspend)
			{
				float damageToPlayer = affect.GetPhysicalDamage();
				gm.Recorder.OnPlayerDamage(damageToPlayer);
			}
		}
		
		public override void OnExplosion(float timeMS, Exploder.ExploderObject.ExplosionState state)
		{
			switch (state)
			{
				// Only the finished state is handled. Each active fragment from the pool is lit by
				// probes, turned -90° about X and, when a decay setup exists, given a Dissolve
				// copied from it before the body's own renderers are hidden.
				case Exploder.ExploderObject.ExplosionState.ExplosionFinished:
					{
						// Disable the body meshes during explosion.
						List<Exploder.Fragment> scraps = Exploder.FragmentPool.Instance.GetActiveFragments();
						for (int i = 0, count = scraps.Count; i < count; ++i)
						{
							Exploder.Fragment frag = scraps[i];
							frag.meshRenderer.useLightProbes = true;
							frag.transform.Rotate(new Vector3(1, 0, 0), -90f);
							if (decay != null)
							{
								Dissolve script = frag.gameObject.GetComponent<Dissolve>();
								if (script == null)
									script = frag.gameObject.AddComponent<Dissolve>();
								script.dissolveShader = decay.dissolveShader;
								script.dissolvePattern = decay.dissolvePattern;
								script.dissolveEmissionColor = decay.dissolveEmissionColor;
								script.dissolveSpeed = decay.dissolveSpeed;
								script.dissolveThickness = decay.dissolveThickness;
								script.DissolveIt();
							}
						}
						Util.SetRendererRecursively(cachedTransform, false);
					}
					break;
			}
		}

		protected override void OnEnd()
		{
			base.OnEnd();
			if (gm != null)
				gm.EndPlayerDie();
		}

		/// <summary>
		/// Only acts when dead. The player stays untargetable for 2 seconds, after which the
		/// invoked Targetable method runs.
		/// </summary>
		public void Revive()
		{
			if (hp.IsAlive) return;
		
			Reset();
			if (characterAnimation != null)
				characterAnimation.Revive();

			targetable = false;
			Invoke("Targetable", 2.0f);
		}

		// Stun
		public override void MakeStun(float hold_time)
		{
			if (!hp.IsAlive) return;

			if (!IsInvoking("ReleaseStun"))
			{
				characterAnimation.Stun();
				Invoke("ReleaseStun", hold_time);
				Stop();
			}
		}
		
		public override void ReleaseStun()
		{
			if (IsInvoking("ReleaseStun"))
				CancelInvoke("ReleaseStun");

			characterAnimation.ReleaseStun();
		}

		/// <summary>
		/// Reports success without recording any cooldown.
		/// </summary>
		public override bool StartSkillCoolTime(Command cmd, float cool_time)
		{
			return true;
		}
		
		/// <summary>
		/// While evading, AddEvadeDistance stretches the move: a value of 3000 makes it 1.3 times
		/// as long.
		/// </summary>
		public override void Move(Vector3 move)
		{
			if (characterAnimation == null)
				return;

			Vector3 addEvadeSpeed = Vector3.zero;
			if (characterAnimation.animator != null && characterAnimation.IsEvading())
			{
				addEvadeSpeed = move * ability.GetSkillValue(SkillType.AddEvadeDistance) * 0.0001f;
			}
			base.Move(move + addEvadeSpeed);
		}

		public override bool ResumeStamina(float resume)
		{
			if (stamina != null && base.ResumeStamina(resume))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Needs gm.Recovery above zero. AttackRate is set to 5000 plus AddRecoveryHP on every call
		/// because OnPart_Release leaves 4000 in the same shared data.
		/// </summary>
		public override void RecoverHP()
		{
			if (gm.Recovery > 0 && hpRecover != null)
			{
				Affect_HPRecover affect = new Affect_HPRecover();
				hpRecover.AttackRate = 5000;
				hpRecover.AttackRate += (int)ability.GetSkillValue(SkillType.AddRecoveryHP);
				affect.Init(this, this, ActionType.Enclose, hpRecover, Vector3.zero);
				affect.Apply();
				if (OnEventPotion != null)
					OnEventPotion();
			}
		}
		
		/// <summary>
		/// Input stays off while held from behind; OnBack_Release restores it only if the player is
		/// still alive.
		/// </summary>
		protected override bool OnBack_Hold(MoveController attacker)
		{
			if (base.OnBack_Hold(attacker))
			{
				if (characterAnimation != null)
					characterAnimation.Back_Hold();
				enableInput = false;
				return true;
			}
			return false;
		}

		protected override void OnBack_Release()
		{
			base.OnBack_Release();

			if (!hp.IsAlive) return;
			enableInput = true;
		}

		public override bool StartBack_Attack(MoveController target)
		{
			if (base.StartBack_Attack(target))
			{
				enableInput = false;
				cameraMan.OnStartEventAttack();
				gm.Recorder.OnBackAttack();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Hostile characters within 3 units, other than the back-attack target, are pushed away
		/// before the base class ends the attack. Input and camera are restored only if the player
		/// is alive.
		/// </summary>
		public override void EndBack_Attack()
		{
			if (backAttackTo == null) return;

			int layerMask = GetHostileLayers();
			Collider[] cols = Physics.OverlapSphere(cachedTransform.position, 3f, layerMask);
			for (int i = 0, count = cols.Length; i < count; ++i)
			{
				Collider col = cols[i];
				MoveController controller = col.GetComponent<MoveController>();
				if (controller != null && controller != this && controller != backAttackTo)
					controller.OnPushed(this, "Push2");
			}

			base.EndBack_Attack();

			if (!hp.IsAlive) return;
			enableInput = true;
			cameraMan.OnEndEventAttack();
		}

		public override bool TryBackAttack()
		{
			if (IsPartAttacking)
				return false;

			if (IsBackAttacking)
				return false;

			MoveController target = FindBackAttackTarget();
			if (target != null)
				return StartBack_Attack(target);
			return false;
		}

		/// <summary>
		/// Accepts a hold only once the player has no life left, which is the groggy state OnDie's
		/// fatal branch sets up. The player must not be stiffened, on the attacker's team or
		/// already held, and the attacker must be alive and not busy with its own back or part
		/// attack. On success groggy ends and the attacker starts its paired fatal attack.
		/// </summary>
		public override bool OnPart_Hold(MoveController attacker, BreakablePart breakable_part)
		{
			if (characterAnimation.IsStiffen())
				return false;
			
			if (teamType == attacker.TeamType)
				return false;

			if (hp.IsAlive)
				return false;

			if (partAttackBy != null)
				return false;

			if (attacker != null)
			{
				if (!attacker.HP.IsAlive)
					return false;

				if (attacker.IsBackAttacking || attacker.IsPartAttacking)
					return false;

				if (status != null)
					status.EndGroggy();
				Stop();

				characterAnimation.Part_Hold(breakable_part);
				partAttackBy = attacker;
				partAttackBy.StartFatal_Attack(this, breakable_part);
				return true;
			}
			return false;
		}

		public override void OnPart_Hit(BreakablePart breakable_part)
		{
			characterAnimation.Part_Hit(breakable_part);
		}

		/// <summary>
		/// Finishes a part hold: builds a full-rate, undefendable damage affect from the holder and
		/// dies by it. Fatal is false, so OnDie skips the groggy branch and the normal death runs;
		/// blast destruction needs both explodeOnDie and gore on.
		/// </summary>
		public override void OnPart_Release(BreakablePart breakable_part)
		{
			SDataAffect data = new SDataAffect();
			if (data != null)
			{
				data.Type = AffectType.Damage;
				if (explodeOnDie && GameCore.UseGore)
					data.DestructionType = DestructionType.Blast;
				else
					data.DestructionType = DestructionType.None;
				data.AttackRate = 10000;
				data.ElementRate = 10000;
				data.AbnormalRate = 10000;
				data.DefenseRate = 10000;
				data.NormalAttackLevel = 1;
				data.GuardAttackLevel = 1;
				
				data.Defensible = false;
				data.NumDot = 1;
				data.EffectName = string.Empty;
				data.EffectDummyName = string.Empty;
				data.Fatal = false;

				Affect_Damage damage = new Affect_Damage();
				damage.Init(partAttackBy, this, ActionType.Enclose, data, Vector3.zero);
				OnDie(damage);
			}

			// Then applies the shared HP-recover data at rate 4000, initialised with the holder.
			// partAttackBy is cleared only after both affects are built, since both read it.
			if (hpRecover != null)
			{
				Affect_HPRecover affectHpR = new Affect_HPRecover();

				hpRecover.AttackRate = 4000;
				affectHpR.Init(this, partAttackBy, ActionType.Enclose, hpRecover, Vector3.zero);
				affectHpR.Apply();
			}

			partAttackBy = null;
		}

		public override void OnMakeFatal(MoveController target)
		{
		}
		
		public override void MakeGroggy(float hold_time)
		{
			if (status.IsGroggy) return;
			characterAnimation.Groggy();
			base.MakeGroggy(hold_time);
		}
		
		/// <summary>
		/// Ignored while part-held, because OnPart_Release ends that case. Otherwise the groggy
		/// timeout ends in death through a self-made damage affect with Fatal false, before base
		/// cleanup runs.
		/// </summary>
		public override void ReleaseGroggy()
		{
			if (partAttackBy != null) return;

			if (status != null)
			{
				if (!status.IsGroggy)
					return;
				status.EndGroggy();
			}

			SDataAffect data = new SDataAffect();
			if (data != null)
			{
				data.Type = AffectType.Damage;
				data.DestructionType = DestructionType.None;
				data.AttackRate = 10000;
				data.ElementRate = 10000;
				data.AbnormalRate = 10000;
				data.DefenseRate = 10000;
				data.NormalAttackLevel = 1;
				data.GuardAttackLevel = 1;
				
				data.Defensible = false;
				data.NumDot = 1;
				data.EffectName = string.Empty;
				data.EffectDummyName = string.Empty;
				data.Fatal = false;

				Affect_Damage damage = new Affect_Damage();
				damage.Init(this, this, ActionType.Enclose, data, Vector3.zero);
				OnDie(damage);
			}

			partAttackBy = null;
			base.ReleaseGroggy();
		}

		// Fatal Attack
		public override void StartFatal_Attack(MoveController target, BreakablePart breakable_part)
		{
			if (IsPartAttacking || IsBackAttacking)
				return;

			partAttackTo = breakable_part;
			Vector3 targetForward = target.CachedTransform.forward;
			Vector3 targetPos = target.CachedTransform.position;
			switch (breakable_part.part)
			{
				case BodyParts.Head:
					{
						switch (Weapon_Type)
						{
							case ItemType.Gauntlet: break;
							case ItemType.Dual: targetForward = -targetForward; break;
							case ItemType.Hammer: targetForward = -targetForward; break;
							case ItemType.Lance: targetForward = -targetForward; break;
							case ItemType.Blade: targetForward = -targetForward; break;
							case ItemType.Tachi: targetForward = -targetForward; break;
							case ItemType.OneHand: targetForward = -targetForward; break;
						}
					}
					break;
				case BodyParts.Chest:
					{
						switch (Weapon_Type)
						{
							case ItemType.Gauntlet: targetForward = -targetForward; break;
							case ItemType.Dual: targetForward = -targetForward; break;
							case ItemType.Hammer: break;
							case ItemType.Lance: break;
							case ItemType.Blade: targetForward = -targetForward; break;
							case ItemType.Tachi: targetForward = -targetForward; break;
							case ItemType.OneHand: targetForward = -targetForward; break;
						}
					}
					break;
			}
			cachedTransform.position = Util.GetGroundContact(targetPos - targetForward * 0.01f);
			cachedTransform.forward = targetForward;

			characterAnimation.Fatal_Attack(breakable_part);
			base.StartFatal_Attack(target, breakable_part);
			enableInput = false;
			cameraMan.OnStartEventAttack();
			gm.Recorder.OnFatalAttack();
		}

		/// <summary>
		/// While alive every affect goes to the base class. While dead, only a groggy affect is
		/// taken, and only when not already groggy or held; it applies at once and is stopped if
		/// Apply returns true, otherwise it is parked for Update to retry each frame.
		/// </summary>
		public override void AddAffect(Affect affect)
		{
			if (hp.IsAlive)
			{
				base.AddAffect(affect);
			}
			else if (!status.IsGroggy && partAttackBy == null && affect is Affect_Groggy)
			{
				bool ret = affect.Apply();
				if (ret)
				{
					affect.Stop();
				}
				else
				{
					holdingAffects.Add(affect);
				}
			}
		}

		public override void StartPart_Attack(BreakablePart breakable_part)
		{
			if (IsPartAttacking || IsBackAttacking)
				return;

			partAttackTo = breakable_part;
			Transform finishPoint = partAttackTo.transform;
			// The direction is normalized before Y is zeroed, so the horizontal offset from the
			// part can be under 1 unit when the part sits above or below the owner's origin.
			Vector3 dir = (finishPoint.position - partAttackTo.GetOwner().CachedTransform.position).normalized;
			dir.y = 0;
			cachedTransform.position = Util.GetGroundContact(finishPoint.position + dir * 1);
			// A part at the owner's origin gives a zero direction, so the facing is left
			// unchanged.
			if (dir != Vector3.zero) cachedTransform.forward = -dir;

			characterAnimation.Part_Attack();
			base.StartPart_Attack(breakable_part);

			cameraMan.OnStartEventAttack();
			enableInput = false;
			gm.Recorder.OnPartAttack();
		}

		public override void EndPart_Attack()
		{
			if (partAttackTo != null)
			{
				MoveController controller = partAttackTo.GetOwner();
				Vector3 tempVec = cachedTransform.position - controller.CachedTransform.position;
				// If the player overlaps the owner, it is moved out to the sum of both radii plus
				// 0.1, e.g. radii 2 and 0.5 give 2.6, and turned to face the owner.
				float pushOutDistance = controller.GetRadius() + GetRadius() + 0.1f;
				if (pushOutDistance > tempVec.magnitude)
				{
					Vector3 dir = tempVec.normalized;
					dir.y = 0;
					cachedTransform.position = Util.GetGroundContact(controller.CachedTransform.position + dir * pushOutDistance);
					cachedTransform.forward = -dir;
				}

				int layerMask = GetHostileLayers();
				Collider[] cols = Physics.OverlapSphere(cachedTransform.position, 3f, layerMask);
				for (int i = 0, count = cols.Length; i < count; ++i)
				{
					Collider col = cols[i];
					MoveController controller2 = col.GetComponent<MoveController>();
					if (controller2 != null && controller2 != this && controller2 != partAttackTo.GetOwner())
						controller2.OnPushed(this, "Push2");
				}

				partAttackTo.Broken();
				partAttackTo = null;

				// The part breaks even if the player died, but input and camera are restored only
				// while alive.
				if (!hp.IsAlive) return;
				base.EndPart_Attack();
				enableInput = true;
				cameraMan.OnEndEventAttack();
			}
		}

		// Camera
		public override void ZoomInCamera(float in_speed, float fov)
		{
			if (cameraMan != null)
			{
				cameraMan.ZoomIn(in_speed, fov);
			}
			else
				return;
		}

		/// <summary>
		/// No zoom-out once the game has ended, so the final camera framing stays.
		/// </summary>
		public override void ZoomOutCamera(float out_speed)
		{
			if (gm.CurProcess == GameMgr.GameProcess.End)
				return;

			if (cameraMan != null)
			{
				cameraMan.ZoomOut(out_speed);
			}
		}

		// Mission
		public override void OnPlayerSuccess()
		{
			targetable = false;
			if (cameraMan != null)
			{
				cameraMan.Reset(this);
			}
			if (characterAnimation != null)
			{
				characterAnimation.Mission_Success();
			}
		}

		public override void OnPlayerFail()
		{
			targetable = false;
			if (!hp.IsAlive) return;
			if (characterAnimation != null)
			{
				characterAnimation.Mission_Fail();
			}
		}
		
		public override void OnPlayerCheck()
		{
			if (!hp.IsAlive) return;
			if (rage != null)
				rage.StopRage();
			if (characterAnimation != null)
			{
				characterAnimation.Pray();
			}
		}

		public void OnPickupItem()
		{
			if (pickupEffectPrefab != null)
				CreateParticle(pickupEffectPrefab, "Center", true);
		}

		public override void OnHPOrbPickup(float add)
		{
			if (hp != null)
				hp.AddHP(add);
			if (pickupEffectPrefab != null)
				CreateParticle(pickupEffectPrefab, "Center", true);
		}

		/// <summary>
		/// Only the "player" layer has enemies; after OnDie's fatal branch moves the player to
		/// "dead" this returns 0, so push-outs find no colliders.
		/// </summary>
		public override int GetHostileLayers()
		{
			int layerMask = 0;

			switch (LayerMask.LayerToName(gameObject.layer))
			{
				case "player":
					{
						layerMask = 1 << LayerMask.NameToLayer("nightmare");
						layerMask |= 1 << (LayerMask.NameToLayer("fallen") & 0xffff);
						layerMask |= 1 << (LayerMask.NameToLayer("giant") & 0xffff);
					}
					break;
				default:
					break;
			}
			return layerMask;
		}

		/// <summary>
		/// Must run before SetAbility, which reads this list.
		/// </summary>
		public void SetData(List<InventoryData> items)
		{
			this.items = items;
		}

		/// <summary>
		/// Must run before SetActionDatas, whose action table is looked up by this weapon's type.
		/// </summary>
		public void SetWeapon(SDataItem weapon)
		{
			this.weapon = weapon;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			pickupEffectPrefab = null;
		}

		public override void NotEnoughStamina()
		{
			if (OnEventNotEnoughStamina != null)
				OnEventNotEnoughStamina();
		}

		public override void SetAbnormalHPGauge(AbnormalType type)
		{
			if (OnEventSetAbnormalHPGauge != null)
				OnEventSetAbnormalHPGauge(type);
		}

		/// <summary>
		/// Only clears animation state; it does not zero any movement speed.
		/// </summary>
		public override void Stop()
		{
			if (characterAnimation != null)
				characterAnimation.ClearAll();
		}

		public void Warp(Transform point)
		{
			Vector3 pos = Util.GetGroundContact(point.position);
			cachedTransform.position = pos;
			cachedTransform.rotation = point.rotation;
			characterAnimation.Idle();
			cameraMan.Reset(this);
		}

		public override float GetForce()
		{
			// Force 200 with AddForce 1000 gives 200 * 1.1 = 220.
			float totalForce = ability.Force * (1f + ability.GetSkillValue(SkillType.AddForce) * 0.0001f);

			return totalForce;
		}
	
		/// <summary>
		/// Gestures play only while alive, outside event attacks and when the animation is neutral.
		/// </summary>
		public void PlayGesture(int gesture_index)
		{
			if (!hp.IsAlive) return;
			if (IsPartAttacking || IsBackAttacking) return;
			if (characterAnimation == null || !characterAnimation.IsNeutral()) return;
			if (characterAnimation.PlayGesture(gesture_index))
			{
			}
		}

		/// <summary>
		/// Enters super combo only when the last combo handler returns true, and then empties the
		/// super combo gauge.
		/// </summary>
		public override void SetCombo(ComboType combo_type, Command cmd, bool guard_stance)
		{
			if (OnEventSetCombo != null && OnEventSetCombo(combo_type, cmd, guard_stance))
			{
				isSuperCombo = true;
				if (status != null)
					status.ClearSuperComboGauge();
			}
		}

		public override void ClearCombo()
		{
			isSuperCombo = false;
			if (OnEventClearCombo != null)
				OnEventClearCombo();
		}
		
		public override bool IsSuperCombo()
		{
			return isSuperCombo;
		}

		public override void SetSuperComboGauge(float normalized_gauge, bool is_add)
		{
			if (OnEventSetSuperComboGauge != null)
				OnEventSetSuperComboGauge(normalized_gauge, is_add);
		}

		/// <summary>
		/// A charge count between 1 and Define.Max_SkillChargeCount gives back a third of max rage,
		/// rounded up: maxRage 100 restores 34.
		/// </summary>
		public override void OnChargeSkill(int count)
		{
			if (OnEventChargeSkill != null)
				OnEventChargeSkill(count);
			if (rage != null && 0 < count && count <= Define.Max_SkillChargeCount)
			{
				float cutter = Mathf.Ceil(rage.maxRage / 3f);
				rage.ResumeRage(cutter);
			}
		}

		public override void OnFireSkill()
		{
			if (OnEventFireSkill != null)
				OnEventFireSkill();
		}

		public override int GetWeaponGrade()
		{
			if (weapon != null)
				return weapon.Grade;
			return base.GetWeaponGrade();
		}
		
		public override void StartRage()
		{
			if (rage != null)
				rage.StartRage();

			if (status != null)
				status.StartSuperArmor();
		}
		
		/// <summary>
		/// Only stops the rage animation; super armor is dropped separately in EndRage.
		/// </summary>
		public override void StopRage()
		{
			if (characterAnimation != null)
				characterAnimation.StopRage();
		}

		public override void EndRage()
		{
			if (status != null)
				status.EndSuperArmor();
		}
	}
}
