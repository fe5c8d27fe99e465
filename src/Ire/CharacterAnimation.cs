/*
 * Base behaviour for animated characters. It drives an Animator through hashed layer-0 state names
 * and manages weapon objects and their trails, pooled particles placed at named dummy points,
 * sounds, and movement or camera requests sent to its MoveController owner. Init must supply the
 * owner before Reset runs, because Reset loads particle prefabs and the trail material, finds
 * weapons and dummies, registers the animator hooks once, and returns to Idle. ClearAll is the
 * shared reset path: it clears the command and, through OnAnimatorTransitionIn, stops trails,
 * tracked particles and movement. Query methods such as IsNeutral, IsStiffen and GetRelax classify
 * the current state, and subclasses fill in the empty virtual hooks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public abstract class CharacterAnimation : MecanimBehaviour
	{
		public ItemType itemType = ItemType.None;

		/// <summary>
		/// Scene-assigned prefabs. SetParticlePrefabs registers each one under its transform name.
		/// </summary>
		public Transform[] particlePrefabs = null;
		/// <summary>
		/// Template names loaded per element from "Particle/&lt;itemType&gt;/&lt;owner
		/// element&gt;/&lt;name&gt;".
		/// </summary>
		public string[] elementParticlePrefabs = null;
		/// <summary>
		/// Every particle this character can spawn, keyed by name. The first registration of a name
		/// wins.
		/// </summary>
		protected Dictionary<string, Transform> particlePrefabList = new Dictionary<string, Transform>();
		/// <summary>
		/// Spawned particles with no auto-destruct timer, keyed by particle name. They live until
		/// EndParticle or ClearAllParticleInCharge despawns them.
		/// </summary>
		protected Dictionary<string, Transform> particleInCharge = new Dictionary<string, Transform>();
		/// <summary>
		/// Dummy transforms under this character, keyed by GameObject name. CreateParticle uses
		/// them as spawn points.
		/// </summary>
		protected Dictionary<string, Transform> dummyObjects = new Dictionary<string, Transform>();

		private Material trailMaterial = null;

		/// <summary>
		/// Each hash below is compared with AnimatorStateInfo.fullPathHash, so it must use the full
		/// "Base Layer.…" path, including the Hit sub-state machine for the hit states.
		/// </summary>
		protected int summon_State = Animator.StringToHash("Base Layer.Summon");
		protected int idle_State = Animator.StringToHash("Base Layer.Idle");
		protected int run_State = Animator.StringToHash("Base Layer.Run");
		protected int hit1_State = Animator.StringToHash("Base Layer.Hit.Hit1");
		protected int hit2_State = Animator.StringToHash("Base Layer.Hit.Hit2");
		protected int hit3_State = Animator.StringToHash("Base Layer.Hit.Hit3");
		protected int explode_State = Animator.StringToHash("Base Layer.Hit.Explode");
		protected int die_State = Animator.StringToHash("Base Layer.Die");
		protected int stun_State = Animator.StringToHash("Base Layer.Stun");
		protected int wait_State = Animator.StringToHash("Base Layer.Wait");

        protected int backAttack_State      = Animator.StringToHash("Base Layer.Back_Attack");
        protected int backHold_State        = Animator.StringToHash("Base Layer.Back_Hold");
        protected int backRelease_State     = Animator.StringToHash("Base Layer.Back_Release");
        protected int backHit_State         = Animator.StringToHash("Base Layer.Back_Hit");

        protected int parryAttack_State     = Animator.StringToHash("Base Layer.Parry_Attack");
        protected int missionSuccess_State  = Animator.StringToHash("Base Layer.Mission_Success");
        protected int missionFail_State     = Animator.StringToHash("Base Layer.Mission_Fail");
        protected int encounter_State       = Animator.StringToHash("Base Layer.Encounter");
		protected int usePortion_State      = Animator.StringToHash("Base Layer.UsePortion");
		protected int gesture_State 		= Animator.StringToHash ("Base Layer.Gesture");

		/// <summary>
		/// Its int value is read into the "Command" parameter by the lambda registered in
		/// SetMecanim.
		/// </summary>
		protected Command curCommand = Command.None;
		protected MoveController owner = null;
		protected Transform cachedTrasform = null;

		protected Transform weapon_R = null;
		protected Transform weapon_L = null;
		protected MeleeWeaponTrail weaponTrail_R = null;
		protected MeleeWeaponTrail weaponTrail_L = null;
		protected Animator weapon_L_Animator = null;

		/// <summary>
		/// Cleared after SetMecanim's first full run, so the parameter hooks and transition
		/// callbacks are registered only once per instance.
		/// </summary>
		protected bool initMecanim = true;

		/// <summary>
		/// Read live into the "Stun" parameter. Stun sets it and ReleaseStun clears it.
		/// </summary>
		protected bool stun = false;

		[HideInInspector]
		public Vector2 runAniTo = Vector2.zero;
		protected Vector2 curRunAni = Vector2.zero;
		protected float curSpeed = 0;

		/// <summary>
		/// Sounds still playing. OnCompletePlaySound removes each one when it finishes, so
		/// StopAllEffects only stops live ones.
		/// </summary>
		private List<AudioObject> audioObjects = new List<AudioObject>();

		public System.Action<string> OnIdle = null;

		protected AIController aiController = null;

		/// <summary>
		/// A single flag shared by both hands. ShowWeapon runs only while it is true, and
		/// HideWeapon runs only while it is false.
		/// </summary>
		bool hideWeapon = false;

		Transform bip001_Footsteps = null;

		protected CharacterAnimation()
		{
		}

		/// <summary>
		/// Turns off root motion, because movement here goes through owner.Move. AlwaysAnimate
		/// keeps the animator updating even when the renderer is culled.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			cachedTrasform = base.transform;

			if(animator!=null)
			{
				animator.applyRootMotion = false;
				animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
				animator.updateMode = AnimatorUpdateMode.Normal;
			}

			// Cached for GetFootHeight. It stays null when the rig has no bone with that name.
			this.bip001_Footsteps = Util.FindRecursively(cachedTrasform, "Bip001 Footsteps");
		}

		void OnDestroy()
		{
			if(trailMaterial != null)
			{
				// Rebuilds the path with the same formula SetWeapons used, so the material loaded
				// there is the one unloaded here.
				string path = Util.AppendString("Material/TrailElement/", owner.ElementType);
				if(GameCore.UseDistortion)
				{
					path = Util.AppendString("Material/TrailElement_Distortion/", owner.ElementType);
				}

				ResourcesMgr.UnLoadResource(path);

				trailMaterial = null;
			}

			for(int i=0; i<particlePrefabs.Length; ++i)
			{
				particlePrefabs[i] = null;
			}

			// Copies the keys first, because assigning values while enumerating the dictionary's
			// own Keys would invalidate the enumerator.
			List<string> prefabnameList = new List<string>(particlePrefabList.Keys);
			foreach(string prefabname in prefabnameList)
			{
				particlePrefabList[prefabname] = null;
			}

			particlePrefabList.Clear();

            ClearAllParticleInCharge();
			dummyObjects.Clear();
		}

		public void Init(MoveController move_controller)
		{
			this.owner = move_controller;
		}

		/// <summary>
		/// Can be called on every Reset. Names already in particlePrefabList are skipped, so the
		/// pool is not filled twice for one prefab.
		/// </summary>
		public virtual void SetParticlePrefabs()
		{
			// 본 캐릭터용 파티클 프리팹들
			foreach(Transform particle_transform in particlePrefabs)
			{
				if(particle_transform != null
				   && !particlePrefabList.ContainsKey(particle_transform.name))
				{
					Pools.AddToParticlePool(owner, particle_transform.gameObject);

					particlePrefabList.Add(particle_transform.name, particle_transform);
				}
			}

			// 원소 타입에 맞는 파티클 프리팹들
			foreach(string prefab_template in elementParticlePrefabs)
			{
				if(!particlePrefabList.ContainsKey(prefab_template))
				{
					// The path is built from the itemType enum name, the owner's element type and
					// the template. It depends on owner, so Init must have run first.
					string path = Util.AppendString("Particle/", itemType.ToString(), "/",
					                                owner.ElementType, "/", prefab_template);

					GameObject prefab = ResourcesMgr.LoadResource(path) as GameObject;
					// A missing resource is skipped silently, and a later PlayParticle with that
					// name does nothing.
					if(prefab != null)
					{
						AddParticlePrefab(prefab_template, prefab);
					}
					else
					{
					}
				}
			}
		}

		/// <summary>
		/// Ignores null prefabs and names that are already registered. In both cases no pool entry
		/// is added.
		/// </summary>
		protected void AddParticlePrefab(string name, GameObject prefab)
		{
			if(prefab == null)
			{
				return;
			}

			if(particlePrefabList.ContainsKey(name))
			{
				return;
			}

			Pools.AddToParticlePool(owner, prefab);
			particlePrefabList.Add(name, prefab.transform);
		}

		/// <summary>
		/// The order matters. Weapons and particles need owner data, SetMecanim must run before
		/// Idle so the state hooks exist, and Resume undoes any Pause before Idle plays.
		/// </summary>
		public virtual void Reset()
		{
			stun = false;

			ClearCommand();
			SetParticlePrefabs();
			SetWeapons();
			SetDummyObjects();
			SetMecanim();
			Resume();
			Idle();

			// Forces the flag to true so ShowWeapon("Both") passes its guard and reactivates both
			// weapons, then leaves the flag false.
			hideWeapon = true;
			ShowWeapon("Both");

			curSpeed = 0f;
			runAniTo = Vector2.zero;
			curRunAni = Vector2.zero;
		}

		public void Pause()
		{
			if(animator != null)
			{
				animator.speed = 0f;
			}
		}

		public void Resume()
		{
			if(animator != null)
			{
				animator.speed = 1f;
			}
		}

		/// <summary>
		/// Also true when speed is negative. Throws if there is no animator, unlike Pause and
		/// Resume, which check for null.
		/// </summary>
		public bool IsPause()
		{
			if(animator.speed > 0f)
			{
				return false;
			}

			return true;
		}

		protected void SetWeapons()
		{
			// The material is loaded only once and reused on later Resets. A failed load leaves it
			// null and is retried on the next call.
			if(trailMaterial == null)
			{
				string path = Util.AppendString("Material/TrailElement/", owner.ElementType);
				if(GameCore.UseDistortion)
				{
					path = Util.AppendString("Material/TrailElement_Distortion/", owner.ElementType);
				}

			    trailMaterial = ResourcesMgr.LoadResource(path) as Material;
				 if(trailMaterial == null)
				 {
				 }
			}
		    
		    // The grade drives Util.SetWeaponGradeEffect on each weapon that is found.
		    int weapon_grade = owner.GetWeaponGrade();

			// Weapons are looked up by child name anywhere under this transform. A hand with no
			// match keeps null fields, and every later weapon call skips it.
			weapon_R = Util.FindRecursively(cachedTrasform, "Weapon_R");
			if(weapon_R != null)
			{
				weaponTrail_R = weapon_R.GetComponentInChildren<MeleeWeaponTrail>();
				if(weaponTrail_R != null)
				{
					weaponTrail_R.SetMaterial(trailMaterial);
					weaponTrail_R.Reset();
				}

                Util.SetWeaponGradeEffect(weapon_R, weapon_grade);
			}

			weapon_L = Util.FindRecursively(cachedTrasform, "Weapon_L");
			if(weapon_L != null)
			{
				weapon_L_Animator = weapon_L.GetComponentInChildren<Animator>();
				if(weapon_L_Animator != null)
				{
					// Only takes effect if the owner's HP exists and is alive, because
					// PlayWeaponAnimation checks that first.
					PlayWeaponAnimation("Base Layer.Idle");
				}

				weaponTrail_L = weapon_L.GetComponentInChildren<MeleeWeaponTrail>();
				if(weaponTrail_L != null)
				{
					weaponTrail_L.SetMaterial(trailMaterial);
					weaponTrail_L.Reset();
				}

                Util.SetWeaponGradeEffect(weapon_L, weapon_grade);
			}

			// New or reset trails start without emitting until StartWeaponTrail is called.
			EndWeaponTrail();
		}

		protected void SetDummyObjects()
		{
			dummyObjects.Clear();

			// The true argument includes inactive dummies. When two share a name, only the first
			// is initialised and registered.
			Dummy[] dummies = GetComponentsInChildren<Dummy>(true);
			foreach(Dummy dummy in dummies)
			{
				if(!dummyObjects.ContainsKey(dummy.name))
				{
					dummy.Init(owner);
					dummyObjects.Add(dummy.name, dummy.transform);
				}
				else
				{
				}
			}
		}

		public Transform GetDummyObject(string name)
		{
			Transform dummy_object = null;
			if(dummyObjects.TryGetValue(name, out dummy_object))
			{
				return dummy_object;
			}

			return null;
		}

		/// <summary>
		/// Despawns the tracked particles first, then asks every Dummy, including inactive ones, to
		/// clear its children.
		/// </summary>
		public void ClearDummyChild()
		{
			ClearAllParticleInCharge();

			Dummy[] dummies = GetComponentsInChildren<Dummy>(true);
			foreach(Dummy dummy in dummies)
			{
				dummy.ClearChild();
			}
		}

		/// <summary>
		/// Does nothing without states, and does nothing after the first full run. The lambdas
		/// capture fields, not values, so later changes to curCommand, stun or curSpeed are seen
		/// each time they are evaluated.
		/// </summary>
		protected virtual void SetMecanim()
		{
			if(states == null)
			{
				return;
			}

			if(initMecanim == false)
			{
				return;
			}

			states[() => (int)curCommand] = "Command";

			states[() => stun] = "Stun";

			// ClearAll is handed to TransitionIn for these states, so entering them drops the
			// current command, trails, tracked particles and movement.
			states["Base Layer.Stun"].TransitionIn(ClearAll);

			states["Base Layer.Die"].TransitionIn(ClearAll);

			states["Base Layer.Back_Attack", "Base Layer.Back_Hold", "Base Layer.Back_Hit", "Base Layer.Back_Release"].TransitionIn(ClearAll);

			states["Base Layer.Parry_Attack"].TransitionIn(ClearAll);

			states["Base Layer.Mission_Success", "Base Layer.Mission_Fail"].TransitionIn(ClearAll);

			// Hit states also pass ClearAll to Finally, so the cleanup runs again when the hit
			// sequence ends.
			states["Base Layer.Hit.Hit1", "Base Layer.Hit.Hit2", "Base Layer.Hit.Hit3", "Base Layer.Hit.Explode"].TransitionIn(ClearAll).Finally(ClearAll);

			states["Base Layer.WakeUp", "Base Layer.Wait", "Base Layer.Stun", "Base Layer.Encounter"].TransitionIn(ClearAll);

			initMecanim = false;

			states[() => curSpeed] = "Speed";

			// Frame-rate based easing. For example, with curRunAni.x = 0, runAniTo.x = 1 and
			// deltaTime 0.02, t is 0.04 and the value becomes 0.04. The next frame gives 0.04 +
			// 0.96 × 0.04 = 0.0784.
			states[() =>{ curRunAni.x = Mathf.Lerp(curRunAni.x, runAniTo.x, Time.deltaTime * 2f); return curRunAni.x ; }] = "RunAniX";
			states[() =>{ curRunAni.y = Mathf.Lerp(curRunAni.y, runAniTo.y, Time.deltaTime * 2f); return curRunAni.y ; }] = "RunAniY";

			SetTransitionEvents();
		}

		public virtual void OnNeutralIn()
		{
			ClearCommand();

			owner.ZoomOutCamera(7f);
		}

		/// <summary>
		/// Common cleanup on state entry. It restores animator speed, stops trail emission,
		/// re-enables collision, despawns tracked particles, zeroes movement, resets the camera
		/// distance to 7 and clears owner animation actions.
		/// </summary>
		protected virtual void OnAnimatorTransitionIn()
		{
			Resume();

			EndWeaponTrail();

			EnableCollider();

            ClearAllParticleInCharge();

            Stop();

            owner.ZoomOutCamera(7f);

			owner.ClearAniActions ();
		}

		/// <summary>
		/// The command is cleared before the transition cleanup, so subclass overrides of
		/// OnAnimatorTransitionIn already see Command.None.
		/// </summary>
		public void ClearAll()
		{
			ClearCommand();

			OnAnimatorTransitionIn();
		}

		protected virtual void StartCommand()
		{
		}

		protected virtual void EndCommand()
		{
		}

		protected void ClearCommand()
		{
			curCommand = Command.None;
		}

		public virtual void ChangeStance()
		{
		}

		public virtual bool IsGuarding()
		{
			return false;
		}

		/// <summary>
		/// Holds a direction and command pair. The base class creates none; only subclasses use it.
		/// </summary>
		protected class ReservedCmd
		{
			public Vector3 direction = Vector3.zero;
			public Command command = Command.None;
		}

		protected virtual void ApplyCommand(Vector3 direction, Command cmd)
		{
		}

		public virtual void SetCommand(Vector3 vel, Command cmd)
		{
		}

		/// <summary>
		/// True in Idle, Run, Gesture and Mission_Success on layer 0. Returns false when there is
		/// no animator.
		/// </summary>
		public bool IsNeutral()
		{
			if(animator != null)
			{
				AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
				if(current_state.fullPathHash == idle_State ||
				   current_state.fullPathHash == run_State ||
					current_state.fullPathHash == gesture_State ||
				   current_state.fullPathHash == missionSuccess_State)
				{
					return true;
				}
			}

			return false;
		}

		public bool IsRunning()
		{
			if(animator != null)
			{
				AnimatorStateInfo current_state = animator.GetCurrentAnimatorStateInfo(0);
				if(current_state.fullPathHash == run_State)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns 1 in neutral states, in Hit1–3, Explode, Stun, UsePortion, Back_Hold, Back_Hit
		/// and Back_Release, and 0 in every other state.
		/// </summary>
		public virtual float GetRelax()
		{
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			
			if(IsNeutral())
			{
				return 1f;
			}
			else if((state.fullPathHash == hit1_State ||
				state.fullPathHash == hit2_State ||
				state.fullPathHash == hit3_State))
			{
				return 1f;
			}
            else if (state.fullPathHash == explode_State || state.fullPathHash == stun_State || state.fullPathHash == usePortion_State)
            {
                return 1f;
            }
            else if (state.fullPathHash == backHold_State || state.fullPathHash == backHit_State || state.fullPathHash == backRelease_State)
            {
                return 1f;
            }
			
			return 0f;
		}

		/// <summary>
		/// Treats hit strengths as ordered. Explode and Hit3 match any request, Hit2 matches
		/// everything except hit3_State, and Hit1 matches only itself or requests other than hit2
		/// and hit3. For example, being in Hit1 and asking for hit2_State returns false.
		/// </summary>
		protected bool IsHitting(int hit_state)
		{
			AnimatorStateInfo current_animator_state = animator.GetCurrentAnimatorStateInfo(0);
			if(current_animator_state.fullPathHash == explode_State)
			{
				return true;
			}
			else if(current_animator_state.fullPathHash == hit_state)
			{
				return true;
			}
			else if(current_animator_state.fullPathHash == hit1_State)
			{
				if(hit_state == hit2_State || hit_state == hit3_State)
				{
					return false;
				}
				return true;
			}
			else if(current_animator_state.fullPathHash == hit2_State)
			{
				if(hit_state == hit3_State)
				{
					return false;
				}
				return true;
			}
			else if(current_animator_state.fullPathHash == hit3_State)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Back_Release and Summon are the only states that count as untouchable in the base class.
		/// </summary>
		public virtual bool IsUntouchable()
		{
			AnimatorStateInfo anim_stateinfo = animator.GetCurrentAnimatorStateInfo(0);

			if(anim_stateinfo.fullPathHash == backRelease_State || anim_stateinfo.fullPathHash == summon_State)
			{
				return true;
			}

			return false;
		}

		public virtual bool IsKnockdown()
		{
			AnimatorStateInfo current_animator_state = animator.GetCurrentAnimatorStateInfo(0);
			if(current_animator_state.fullPathHash == explode_State)
			{
				return true;
			}

			return false;
		}

		public bool IsHitState()
		{
			AnimatorStateInfo current_animator_state = animator.GetCurrentAnimatorStateInfo(0);
			if(current_animator_state.fullPathHash == hit1_State ||
			   current_animator_state.fullPathHash == hit2_State ||
			   current_animator_state.fullPathHash == hit3_State ||
			   current_animator_state.fullPathHash == explode_State)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Hit1 is deliberately absent here. Only Hit2, Hit3, Explode, Stun and UsePortion count as
		/// stiffened.
		/// </summary>
		public virtual bool IsStiffen()
		{
			AnimatorStateInfo current_animator_state = animator.GetCurrentAnimatorStateInfo(0);
			if(current_animator_state.fullPathHash == usePortion_State ||
			   current_animator_state.fullPathHash == stun_State)
			{
				return true;
			}
			else if(current_animator_state.fullPathHash == hit2_State ||
			        current_animator_state.fullPathHash == hit3_State ||
			        current_animator_state.fullPathHash == explode_State)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Subclasses must override this; the base version always throws.
		/// </summary>
		public virtual bool IsAttacking()
		{
			throw new System.Exception("no define");
		}

		public virtual bool IsEvading()
		{
			return false;
		}

		public virtual void Hit(Affect_Damage affect, int hit_step, bool back_attack)
		{
		}

        public virtual void Die()
        {
            ClearAll();

            // ClearAll still runs, but Die is not replayed when it is already current, so the
            // death clip is not restarted.
            if(animator.GetCurrentAnimatorStateInfo(0).fullPathHash == die_State)
            {
                return;
            }
            animator.Play(die_State, 0);
        }

        public virtual void Groggy()
        {
        }

		public void Stun()
		{
			ClearAll();

			// The flag feeds the "Stun" parameter, and the state is also played directly so the
			// change is immediate.
			stun = true;
			animator.Play(stun_State, 0);
		}

		/// <summary>
		/// Only clears the flag and the command. The animator leaves Stun through its own
		/// transitions.
		/// </summary>
		public void ReleaseStun()
		{
			ClearAll();

			stun = false;
		}

		public virtual void WakeUp()
		{
		}

		public virtual void Idle()
		{
			// A dead owner is left in its current state. Note that owner.HP is dereferenced
			// without a null check here.
			if(!owner.HP.IsAlive)
			{
				return;
			}

			ClearAll();

			if(animator != null)
			{
				animator.Play(idle_State, 0);
			}
		}

		protected virtual void ResumeStamina(int resume)
		{
		}

		protected virtual void RecoverHP()
		{
			if(owner != null && owner.HP != null)
			{
				owner.RecoverHP();
			}
			else
			{
			}
		}

		private void ShakeCamera(float distance)
		{
			Util.ShakeCamera(distance);
		}

		/// <summary>
		/// Expects "distance,time", for example "3.5,0.2" gives ZoomInCamera(3.5, 0.2). Any other
		/// field count is ignored, and a non-numeric field makes Convert.ToSingle throw.
		/// </summary>
		private void ZoomIn(string param)
		{
			string[] temp = param.Split(new char[] {','});
			if(temp.Length == 2)
			{
				float distance = System.Convert.ToSingle(temp[0]);
				float time = System.Convert.ToSingle(temp[1]);
				owner.ZoomInCamera(distance, time);
			}
			else
			{
			}
		}

		/// <summary>
		/// Expects exactly one field, the zoom-out time. Any other count is ignored.
		/// </summary>
		private void ZoomOut(string param)
		{
			string[] temp = param.Split(new char[] {','});
			if(temp.Length == 1)
			{
				float time = System.Convert.ToSingle(temp[0]);
				owner.ZoomOutCamera(time);
			}
			else
			{
			}
		}

		private void PlaySound(string sound)
		{
            // The sound plays at this character's position. Only calls that return an AudioObject
            // are tracked.
            AudioObject audio_object = AudioController.Play(sound, cachedTrasform.position, null);
			if(audio_object != null)
			{
				audio_object.completelyPlayedDelegate += OnCompletePlaySound;
				audioObjects.Add(audio_object);
			}
		}

		private void OnCompletePlaySound(AudioObject audio_object)
		{
			if(audio_object == null)
			{
				return;
			}

			audio_object.completelyPlayedDelegate -= OnCompletePlaySound;
			audioObjects.Remove(audio_object);
		}

		/// <summary>
		/// Unhooks each sound before stopping it, so OnCompletePlaySound does not remove items from
		/// audioObjects while the loop is enumerating it.
		/// </summary>
		public virtual void StopAllEffects()
		{
			foreach(AudioObject audio_object in audioObjects)
			{
				if(audio_object != null)
				{
					audio_object.completelyPlayedDelegate -= OnCompletePlaySound;
					audio_object.Stop();
				}
			}

			audioObjects.Clear();
		}

		/// <summary>
		/// Only the first comma field is read: "Right", "Left" or "Both". Anything else does
		/// nothing, and a hand without a trail is skipped.
		/// </summary>
		private void StartWeaponTrail(string param)
		{
			string[] path = param.Split(new char[]{','});
			if(path.Length > 0)
			{
				string weapon_type = path[0];
				switch(weapon_type)
				{
				case "Right":
					if(weaponTrail_R != null)
					{
						weaponTrail_R.Emit = true;
					}
					break;
				
				case "Left":
					if(weaponTrail_L != null)
					{
						weaponTrail_L.Emit = true;
					}
					break;
				
				case "Both":
					if(weaponTrail_R != null)
					{
						weaponTrail_R.Emit = true;
					}
					if(weaponTrail_L != null)
					{
						weaponTrail_L.Emit = true;
					}
					break;
				
				default:
					break;
				}
			}
			else
			{
			}
		}

		/// <summary>
		/// Mirrors StartWeaponTrail and turns emission off for the named hand or hands.
		/// </summary>
		private void StopWeaponTrail(string param)
		{
			string[] path = param.Split(new char[]{','});
			if(path.Length > 0)
			{
				string weapon_type = path[0];
				switch(weapon_type)
				{
				case "Right":
					if(weaponTrail_R != null)
					{
						weaponTrail_R.Emit = false;
					}
					break;
				
				case "Left":
					if(weaponTrail_L != null)
					{
						weaponTrail_L.Emit = false;
					}
					break;
				
				case "Both":
					if(weaponTrail_R != null)
					{
						weaponTrail_R.Emit = false;
					}
					if(weaponTrail_L != null)
					{
						weaponTrail_L.Emit = false;
					}
					break;
				
				default:
					break;
				}
			}
			else
			{
			}
		}

		private void EndWeaponTrail()
		{
			if(weaponTrail_R != null)
			{
				weaponTrail_R.Emit = false;
			}
			if(weaponTrail_L != null)
			{
				weaponTrail_L.Emit = false;
			}
		}

		/// <summary>
		/// The parameter is a state name with or without the "Base Layer." prefix, for example
		/// "Idle" becomes "Base Layer.Idle". The state restarts from time 0 unless it is already
		/// current.
		/// </summary>
		protected void PlayWeaponAnimation(string param)
		{
			if(owner.HP == null || !owner.HP.IsAlive)
			{
				return;
			}

			if(weapon_L_Animator == null)
			{
				return;
			}

			string[] path = param.Split(new char[]{','});
			if(path.Length > 0)
			{
				string new_state_name = path[0];
				if(!new_state_name.StartsWith("Base Layer."))
				{
					new_state_name = Util.AppendString("Base Layer.", path[0]);
				}

				if(!IsPlayingWeaponAnimation(new_state_name))
				{
					weapon_L_Animator.Play(new_state_name, 0, 0);
				}
			}
			else
			{
			}
		}

		protected bool IsPlayingWeaponAnimation(string state_name)
		{
			if(weapon_L_Animator == null)
			{
				return false;
			}

			if(weapon_L_Animator.GetCurrentAnimatorStateInfo(0).IsName(state_name))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Because the flag is shared, ShowWeapon("Left") after hiding both hands leaves the flag
		/// false, and a following ShowWeapon("Right") returns early. An unknown hand name still
		/// flips the flag.
		/// </summary>
		protected void ShowWeapon(string param)
		{
			if(!hideWeapon)
			{
				return;
			}

			string[] path = param.Split(new char[]{','});
			if(path.Length > 0)
			{
				string weapon_type = path[0];
				switch(weapon_type)
				{
				case "Right":
					if(weapon_R != null)
					{
						weapon_R.gameObject.SetActive(true);
					}
					break;
				
				case "Left":
					if(weapon_L != null)
					{
						weapon_L.gameObject.SetActive(true);
					}
					break;
				
				case "Both":
					if(weapon_R != null)
					{
						weapon_R.gameObject.SetActive(true);
					}
					if(weapon_L != null)
					{
						weapon_L.gameObject.SetActive(true);
					}
					break;
				
				default:
					break;
				}

				hideWeapon = false;
			}
			else
			{
			}
		}

		/// <summary>
		/// The same shared-flag rule applies. After HideWeapon("Right"), a HideWeapon("Left")
		/// returns early until ShowWeapon runs.
		/// </summary>
		protected void HideWeapon(string param)
		{
			if(hideWeapon)
			{
				return;
			}

			string[] path = param.Split(new char[]{','});
			if(path.Length > 0)
			{
				string weapon_type = path[0];
				switch(weapon_type)
				{
				case "Right":
					if(weapon_R != null)
					{
						weapon_R.gameObject.SetActive(false);
					}
					break;
				
				case "Left":
					if(weapon_L != null)
					{
						weapon_L.gameObject.SetActive(false);
					}
					break;
				
				case "Both":
					if(weapon_R != null)
					{
						weapon_R.gameObject.SetActive(false);
					}
					if(weapon_L != null)
					{
						weapon_L.gameObject.SetActive(false);
					}
					break;
				
				default:
					break;
				}

				hideWeapon = true;
			}
			else
			{
			}
		}

		/// <summary>
		/// Plays only while the owner's GameObject is active and owner.IsSuperCombo() is true. It
		/// takes the same argument format as PlayParticle.
		/// </summary>
		private void PlaySuperComboParticle(string param)
		{
			if(!owner.gameObject.activeSelf)
			{
				return;
			}

			if(!owner.IsSuperCombo())
			{
				return;
			}

			PlayParticle(param);
		}

		/// <summary>
		/// The format is "name,dummy" or "name,dummy,attach". For example,
		/// "Parry_Success_01,ParticleDummy_Parry_01" spawns at that dummy without parenting. With
		/// four or more fields the dummy is ignored and the particle spawns at the owner's collider
		/// center.
		/// </summary>
		private void PlayParticle(string param)
		{
			if(!owner.gameObject.activeSelf)
			{
				return;
			}

			string[] path = param.Split(new char[]{','});
			if(path.Length > 1)
			{
				string particle_name = path[0];
				if(particlePrefabList.ContainsKey(particle_name))
				{
					Transform particle_transform = particlePrefabList[particle_name];
					if(particle_transform != null)
					{
						string dummy_name = string.Empty;
						bool attach = false;
						if(path.Length == 2)
						{
							dummy_name = path[1];
						}
						else if(path.Length == 3)
						{
							dummy_name = path[1];
							attach = System.Convert.ToBoolean(path[2]);
						}
						else
						{
						}

						Transform created_particle = CreateParticle(particle_transform,
						                                            dummy_name,
						                                            attach);
						if(created_particle != null)
						{
							// Fire-and-forget particles get a 3-second ObjectDestructor only if
							// they have none. An existing one keeps its own settings.
							ObjectDestructor detector = created_particle.GetComponent<ObjectDestructor>();
							if(detector == null)
							{
								detector = created_particle.gameObject.AddComponent<ObjectDestructor>();
								detector.SetTimeout(3f);
							}
						}
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}

		/// <summary>
		/// Same format as PlayParticle, but the instance is kept in particleInCharge. Starting a
		/// name that is still in charge makes Dictionary.Add throw.
		/// </summary>
		private void StartParticle(string param)
		{
			string[] path = param.Split(new char[]{','});
			if(path.Length > 1)
			{
				string particle_name = path[0];
				if(particlePrefabList.ContainsKey(particle_name))
				{
					Transform particle_transform = particlePrefabList[particle_name];
					if(particle_transform != null)
					{
						string dummy_name = string.Empty;
						bool attach = false;
						if(path.Length == 2)
						{
							dummy_name = path[1];
						}
						else if(path.Length == 3)
						{
							dummy_name = path[1];
							attach = System.Convert.ToBoolean(path[2]);
						}
						else
						{
						}

						Transform created_particle = CreateParticle(particle_transform,
						                                            dummy_name,
						                                            attach);
						if(created_particle != null)
						{
							particleInCharge.Add(particle_name, created_particle);
							
							ObjectDestructor detector = created_particle.GetComponent<ObjectDestructor>();
							// Removes an enabled destructor so the particle stays until
							// EndParticle or ClearAllParticleInCharge.
							if(detector != null && detector.enabled)
							{
								Destroy(detector);
							}
						}
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}

		/// <summary>
		/// Takes the bare particle name used in StartParticle. An unknown name is a no-op.
		/// </summary>
		private void EndParticle(string particle_name)
		{
			Transform particle_transform = null;
			if(!particleInCharge.TryGetValue(particle_name, out particle_transform))
			{
				return;
			}

			if(particle_transform != null)
			{
				particleInCharge.Remove(particle_name);

				Pools.Despawn(particle_transform.gameObject);
			}
			else
			{
			}
		}

		/// <summary>
		/// An empty or unregistered dummy name falls back to the owner's collider bounds center and
		/// rotation, with attach parenting to this transform. A registered dummy whose transform is
		/// null returns null.
		/// </summary>
		public Transform CreateParticle(Transform prefab, string dummy_name = "",
		                                bool attach = false)
		{
			if(string.IsNullOrEmpty(dummy_name))
			{
				return CreateParticle(prefab,
				                      owner.GetComponent<Collider>().bounds.center,
				                      owner.CachedTransform.rotation,
				                      (attach ? cachedTrasform : null));
			}
			else
			{
				Transform dummy_transform = null;
				if(dummyObjects.TryGetValue(dummy_name, out dummy_transform))
				{
					if(dummy_transform != null)
					{
						return CreateParticle(prefab,
						                      dummy_transform.position,
						                      dummy_transform.rotation,
						                      (attach ? dummy_transform : null));
					}
				}
				else
				{
					return CreateParticle(prefab,
				                      owner.GetComponent<Collider>().bounds.center,
				                      owner.CachedTransform.rotation,
				                      (attach ? cachedTrasform : null));
				}
			}

			return null;
		}

		/// <summary>
		/// Pulls an instance from the pool, activates it and sets its parent. A null parent leaves
		/// it at the scene root, so it does not follow the character.
		/// </summary>
		private Transform CreateParticle(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			GameObject obj = Pools.SpawnParticle(owner, prefab.gameObject, pos, rot);

			if(obj != null)
			{
				obj.SetActive(true);

				Transform obj_transform = obj.transform;
				obj_transform.parent = parent;
				return obj_transform;
			}

			return null;
		}

		/// <summary>
		/// Despawns every tracked particle and then empties the map. OnAnimatorTransitionIn,
		/// ClearDummyChild and OnDestroy all rely on this.
		/// </summary>
		protected void ClearAllParticleInCharge()
		{
			Dictionary<string, Transform>.Enumerator iter = particleInCharge.GetEnumerator();
			while(iter.MoveNext())
			{
				Pools.Despawn(iter.Current.Value.gameObject);
			}

			particleInCharge.Clear();
		}

		/// <summary>
		/// Takes "x,y,z" in the owner's local space. TransformDirection rotates it into world
		/// space, so "0,0,2" on an owner facing world +X moves by (2,0,0). Any other field count is
		/// ignored.
		/// </summary>
		private void Move(string param)
		{
			string[] move_param = param.Split(new char[] {','});
			if(move_param.Length == 3)
			{
				Vector3 move = Vector3.zero;
				move.x = System.Convert.ToSingle(move_param[0]);
				move.y = System.Convert.ToSingle(move_param[1]);
				move.z = System.Convert.ToSingle(move_param[2]);

				MoveTo(owner.CachedTransform.TransformDirection(move));
			}
		}

		protected virtual void MoveTo(Vector3 move)
		{
			if(owner != null)
			{
				owner.Move(move);
			}
		}

		protected virtual void Stop()
		{
			if(owner != null)
			{
				owner.Move(Vector3.zero);
			}
		}

		/// <summary>
		/// Exactly one field, the name passed to owner.Summon. Other counts are ignored.
		/// </summary>
		protected void Summon(string param)
		{
			string[] summon_param = param.Split(new char[] {','});
			if(summon_param.Length == 1)
			{
				if(owner != null)
				{
					owner.Summon(summon_param[0]);
				}
			}
			else
			{
			}
		}

		public virtual void Turn(float turn_speed)
		{
		}

		protected virtual void Teleport(string param)
		{
		}

		public virtual void Revive()
		{
		}

		public virtual void Falling()
		{
		}

		public virtual bool IsFalling()
		{
			return false;
		}

		public virtual void Encounter()
		{
		}

		/// <summary>
		/// Plays Wait directly. Entering Wait then runs ClearAll through the hook registered in
		/// SetMecanim.
		/// </summary>
		public virtual void WaitMotion()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			animator.Play(wait_State, 0);
		}

		private void PlayAction(string action_name)
		{
			if(owner != null)
			{
				owner.PlayAction(action_name);
			}
		}

		private void StartBodyAction(string action_name)
		{
			if(owner != null)
			{
				owner.StartBodyAction(action_name);
			}
		}

		private void EndBodyAction(string action_name)
		{
			if(owner != null)
			{
				owner.EndBodyAction(action_name);
			}
		}

        /// <summary>
        /// Back_Hold and Back_Release reset curCommand after playing their state, so a queued
        /// command does not drive the "Command" parameter out of it. Back_Attack leaves the command
        /// as is.
        /// </summary>
        public void Back_Hold()
        {
            if (!owner.HP.IsAlive)
            {
                return;
            }

            animator.Play(backHold_State, 0);

            curCommand = Command.None;
        }

        public void Back_Release()
        {
            if (!owner.HP.IsAlive)
            {
                return;
            }

            animator.Play(backRelease_State, 0);

            curCommand = Command.None;
        }

        public void Back_Attack()
        {
            if (!owner.HP.IsAlive)
            {
                return;
            }

            animator.Play(backAttack_State, 0);
        }

        private void EndBack_Attack()
        {
            if (owner != null)
            {
                owner.EndBack_Attack();
            }
        }

        protected virtual void StartCharge()
        {
        }

        protected virtual void AddCharge()
        {
        }

		public virtual void StopRage ()
		{
		}

        public void Parry_Attack()
        {
            if (!owner.HP.IsAlive)
            {
                return;
            }

            // The parry effect is spawned at its dummy before the 0.2-second crossfade into
            // Parry_Attack.
            PlayParticle("Parry_Success_01,ParticleDummy_Parry_01");

            if (parryAttack_State != 0)
            {
                animator.CrossFade(parryAttack_State, 0.2f);
            }
        }

		protected virtual void EnableCollider()
		{
		}

		protected virtual void DisableCollider()
		{
		}

        public virtual void Fatal_Attack(BreakablePart breakable_part)
        {
        }

        public virtual void Part_Attack()
        {
        }

        public virtual void Part_Hold(BreakablePart breakable_part)
        {
        }

        public virtual void Part_Hit(BreakablePart breakable_part)
        {
        }

        public virtual void Part_Release(BodyParts part)
        {
        }

        /// <summary>
        /// Tells the owner the part attack ended, then runs the full ClearAll cleanup.
        /// </summary>
        private void EndPart_Attack()
        {
            if (owner != null)
            {
                owner.EndPart_Attack();
            }

            ClearAll();
        }

		public void Mission_Success()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			animator.Play(missionSuccess_State, 0);
			curCommand = Command.None;
		}

		public void Mission_Fail()
		{
			if(!owner.HP.IsAlive)
			{
				return;
			}

			animator.Play(missionFail_State, 0);
			curCommand = Command.None;
		}

		public virtual void Pray()
		{
		}

		/// <summary>
		/// Both weapons are hidden first, and Gesture is played from normalized time 0. The base
		/// version always reports success.
		/// </summary>
		public virtual bool PlayGesture(int gesture_index)
		{
			HideWeapon ("Both");

			animator.Play (gesture_State, 0, 0f);
			
			return true;
		}

		/// <summary>
		/// The caller passes a name without the layer prefix. Clearing the command afterwards keeps
		/// "Command" from overriding the requested state.
		/// </summary>
		public void PlayAnimation(string state_name)
		{
			animator.Play("Base Layer." + state_name, 0);
			ClearCommand();
		}


		/// <summary>
		/// Read from machine's current state, not from the Animator.
		/// </summary>
		public string GetCurrentStateName()
		{
			return machine.state.stateName;
		}

		/// <summary>
		/// Returns 0 when there is no animator, otherwise the full-path hash comparable with the
		/// fields above.
		/// </summary>
		public int GetCurrentStateNameHash()
		{
			if(animator != null)
			{
				return animator.GetCurrentAnimatorStateInfo (0).fullPathHash;
			}

			return 0;
		}

		virtual protected void SetTransitionEvents()
		{		
		}

		protected virtual void ApplyAICommand()
		{
		}

		public virtual void UsePortion()
		{
		}

		/// <summary>
		/// World-space height of the "Bip001 Footsteps" bone cached in Awake, or 0 when that bone
		/// was not found.
		/// </summary>
		public float GetFootHeight()
		{
			if(this.bip001_Footsteps != null)
			{
				return this.bip001_Footsteps.position.y;
			}

			return 0f;
		}
	}
}
