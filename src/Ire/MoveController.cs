/*
 * Base MonoBehaviour for a combat character that caches its sibling components in Awake and
 * restores a fresh state in Start through Reset. Each frame it reapplies the affects it holds. It
 * also handles damage, death, parry, back attacks and part attacks. Named SDataAction entries
 * become ActionBase components on cloned dummy transforms, and affects that do not finish on their
 * first Apply are kept and reapplied until Apply returns true. Death either decays the body or
 * explodes it with Exploder, and both paths end in OnEnd, which hands the object back to its
 * spawner or the pool. Back attacks, groggy and part attacks all share one position lock, made by
 * adding or removing a LockPosition component, and many virtual hooks are left empty for
 * subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class MoveController : MonoBehaviour
	{
		/// <summary>
		/// Filled by GenerateGUID only while it is still empty, so a value assigned before Awake is
		/// kept.
		/// </summary>
		[HideInInspector]
		public string GUID = string.Empty;
		public float guardAngle = 90f;
		/// <summary>
		/// TryParry compares the angle between the attack direction and this character's forward
		/// against this value, in degrees.
		/// </summary>
		public float parryAngle = 90f;

		public float moveSpeed = 3.5f;
		protected float curMoveSpeed = 0f;
		public float runSpeed = 8.0f;
		protected float curRunSpeed = 0f;

		/// <summary>
		/// In degrees; Init turns it into backAttackCos, which FindBackAttackTarget uses for both
		/// of its cone tests.
		/// </summary>
		public float backAttackAngle = 30f;

		public bool ragDollOnDie = true;
		public bool explodeOnDie = true;

		public float viewHeight = 0f;

		/// <summary>
		/// Raised by OnPart_Release, with the current spawner (possibly null) as the argument.
		/// </summary>
		public System.Action<object> OnEventPartsRelease;

		public MecanimEventData mecanimEventData = null;
		public GameObject audioPrefab = null;
		public Transform cutEffectPrefab = null;
		public Transform blastEffectPrefab = null;
		public Transform slashEffectPrefab = null;
		/// <summary>
		/// Holds the attached slash particle from a Slash death until SlashBody detaches it.
		/// </summary>
		private Transform slashEffect = null;
		protected GameMgr gm = null;
		protected Transform cachedTransform = null;
		protected Collider cachedCollider = null;
		protected CharacterAnimation characterAnimation = null;
		protected Ability ability = null;
		protected int guardLevel = 0;
		protected HP hp = null;
		protected Stamina stamina = null;
		protected Rage rage = null;
		protected Status status = null;
		protected Spawner spawner = null;
		/// <summary>
		/// Keyed by action name and read through GetAction; the base SetActionDatas only clears it,
		/// so subclasses are expected to fill it.
		/// </summary>
		protected Dictionary<string, SDataAction> actionDatas = new Dictionary<string, SDataAction>();
		/// <summary>
		/// Running actions keyed by name; StartBodyAction refuses a name that is already present
		/// here.
		/// </summary>
		protected Dictionary<string, ActionBase> aniActions = new Dictionary<string, ActionBase>();
		/// <summary>
		/// Affects whose first Apply returned false; Update keeps reapplying them until Apply
		/// returns true.
		/// </summary>
		protected List<Affect> holdingAffects = new List<Affect>();
		protected ElementType elementType = ElementType.None;
		protected AbnormalType abnormalType = AbnormalType.None;
		protected int level = -1;

		protected Decay decay = null;
		protected CharacterController characterController = null;
		protected MoveController targetController = null;

		protected Vector3 speed = Vector3.zero;
		protected bool targetable = true;
		/// <summary>
		/// A y of float.MaxValue is the "not falling" sentinel that IsFalling tests; StartFall
		/// stores the real position here.
		/// </summary>
		protected Vector3 startFallingPoint = new Vector3(0f, float.MaxValue, 0f);
		/// <summary>
		/// Maps each renderer to the layer it had before StartDecay moved it to "dead", so EndDecay
		/// can restore it.
		/// </summary>
		protected Dictionary<Renderer, int> saveRenderers = new Dictionary<Renderer, int>();

		protected bool backAttackable = false;
		protected MoveController backAttackBy = null;
		protected MoveController backAttackTo = null;
		/// <summary>
		/// Cosine of backAttackAngle, computed once in Init; for 30 degrees it is about 0.866.
		/// </summary>
		protected float backAttackCos = 0f;

		protected MoveController partAttackBy = null;
		protected BreakablePart partAttackTo = null;

		protected TeamType teamType = TeamType.None;

		/// <summary>
		/// Accumulates Time.deltaTime so CheckGround runs its ground test only after more than 0.5
		/// seconds have passed.
		/// </summary>
		protected float checkGroundTime = 0f;
		public float CurMoveSpeed
		{
			get { return curMoveSpeed; }
		}
		public float CurRunSpeed
		{
			get { return curRunSpeed; }
		}
		public Transform CachedTransform
		{
			get { return cachedTransform; }
		}
		public CharacterAnimation CharacterAnimation
		{
			get { return characterAnimation; }
		}
		public Ability Ability
		{
			get { return ability; }
		}
		public ElementType ElementType
		{
			get { return elementType; }
		}
		public AbnormalType AbnormalType
		{
			get { return abnormalType; }
		}
		public int Level
		{
			get { return level; }
		}
		public HP HP
		{
			get { return hp; }
		}
		public Stamina Stamina
		{
			get { return stamina; }
		}
		public Rage Rage
		{
			get { return rage; }
		}
		public Status Status
		{
			get { return status; }
		}
		public Spawner Spawner
		{
			get { return spawner; }
			set	{ spawner = value; }
		}
		public Vector3 Speed
		{
			get { return speed; }
		}
		public MoveController TargetController
		{
			get { return targetController; }
		}
		public bool IsBackAttackable
		{
			get { return backAttackable; }
		}
		public MoveController BackAttackBy
		{
			get { return backAttackBy; }
		}
		public MoveController BackAttackTo
		{
			get { return backAttackTo; }
		}
		/// <summary>
		/// True while this character is either the victim (backAttackBy) or the attacker
		/// (backAttackTo) of a back attack.
		/// </summary>
		public bool IsBackAttacking
		{
			get
			{
				if (backAttackBy != null || backAttackTo != null)
					return true;
				return false;
			}
		}
		public MoveController PartAttackBy
		{
			get { return partAttackBy; }
		}
		public BreakablePart PartAttackTo
		{
			get { return partAttackTo; }
		}
		public bool IsPartAttacking
		{
			get
			{
				if (partAttackBy != null || partAttackTo != null)
					return true;
				return false;
			}
		}
		public TeamType TeamType
		{
			get		{ return teamType; }
			set		{ teamType = value; }
		}
		public Vector3 StartFallingPoint		{ get { return startFallingPoint; } }
		/// <summary>
		/// Falling is recorded by StartFall and cleared by StopFall through the sentinel y value,
		/// not by reading the physics state.
		/// </summary>
		public bool IsFalling					{ get { return startFallingPoint.y != float.MaxValue ? true : false; } }

		public void GenerateGUID()
		{
			if (GUID == string.Empty)
				GUID = System.Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Init runs once per component instance; the per-spawn state is rebuilt by Reset, which
		/// Start calls.
		/// </summary>
		protected virtual void Awake()
		{
			Init();
		}

		protected virtual void Start()
		{
			Reset();
		}

		/// <summary>
		/// Registers shared assets once per type. The audio prefab is instantiated only if no child
		/// with its name exists under the "Sounds" object, so characters sharing a prefab share one
		/// instance.
		/// </summary>
		public virtual void LoadAdditionalData()
		{
			if (mecanimEventData != null)
			{
				GameMgr gameMgr = Util.GetGameManager();
				if (gameMgr != null)
					gameMgr.AddMecanimEventData(mecanimEventData);
			}
			if (audioPrefab != null)
			{
				GameObject go = GameObject.Find("Sounds");
				if (go == null)
					go = new GameObject("Sounds");
				if (go != null)
				{
					string name = audioPrefab.name;
					if (go.transform.FindChild(name) == null)
					{
						GameObject obj = Instantiate(audioPrefab) as GameObject;
						if (obj != null)
						{
							obj.name = name;
							obj.transform.parent = go.transform;
							AudioController audio_ctrl = obj.GetComponent<AudioController>();
							if (audio_ctrl != null)
								audio_ctrl.UnloadAudioClipsOnDestroy = true;
						}
					}
				}
			}
			if (cutEffectPrefab != null)
			{
				// Each effect prefab is registered with the particle pool together with this
				// controller.
				Pools.AddToParticlePool(this, cutEffectPrefab.gameObject);
			}
			if (blastEffectPrefab != null)
			{
				Pools.AddToParticlePool(this, blastEffectPrefab.gameObject);
			}
			if (slashEffectPrefab != null)
			{
				Pools.AddToParticlePool(this, slashEffectPrefab.gameObject);
			}
			if (hp != null)
				hp.SetParticlePrefabs();
		}

		/// <summary>
		/// Caches sibling components, configures the CharacterController, and precomputes
		/// backAttackCos.
		/// </summary>
		protected virtual void Init()
		{
			GenerateGUID();
			cachedTransform = transform;
			hp = GetComponent<HP>();
			cachedCollider = GetComponent<Collider>();
			status = GetComponent<Status>();
			characterAnimation = GetComponentInChildren<CharacterAnimation>();
			if (characterAnimation != null) characterAnimation.Init(this);
			decay = GetComponent<Decay>();
			// The "Shadow" child is found and placed here, but Reset destroys it again, so after
			// Start decalShadow is null.
			decalShadow = Util.FindRecursively(cachedTransform, "Shadow");
			if (decalShadow != null)
				decalShadow.localPosition = new Vector3(0f, 0.08f, 0f);
			characterController = GetComponent<CharacterController>();
			if (characterController != null)
			{
				characterController.slopeLimit = 55f;
				characterController.skinWidth = 0.1f;
				Vector3 center_pos = characterController.center;
				// Lifts the capsule so its bottom sits 0.1 above the pivot: a height of 2 gives
				// center.y = 1.1, and 1.1 - 1 = 0.1, which equals the skinWidth set above.
				center_pos.y = characterController.height * 0.5f + 0.1f;
				characterController.center = center_pos;
				// Zero friction with the Minimum combine mode means any contact resolves to zero
				// friction, because the lower of the two values is used.
				characterController.material.staticFriction = 0f;
				characterController.material.dynamicFriction = 0f;
				characterController.material.frictionCombine = PhysicMaterialCombine.Minimum;
			}
			gm = Util.GetGameManager();
			backAttackCos = Mathf.Cos(backAttackAngle * Mathf.Deg2Rad);
		}

		/// <summary>
		/// Restores a freshly spawned state. Leftover actions and affects are stopped before the
		/// ability is reinitialised, and the action data and animation are set up again.
		/// </summary>
		protected virtual void Reset()
		{
			Util.SetActiveRecursively(cachedTransform, true);
			Util.SetRendererRecursively(cachedTransform, true);

			ClearAniActions();
			ClearAffects();
			SetAbility();
			SetActionDatas();
			if (characterAnimation != null) {	characterAnimation.Reset();	}
			SetSkinMaterial();
			if (hp != null)
			{
				if (gm != null) hp.SetBlinkMaterial(gm.hpBlinkIntensity);
				hp.CheckIfBerserker();
			}
			if (decay != null)	decay.Init(cachedTransform);
			if (decalShadow != null)
			{
				Destroy(decalShadow.gameObject);
				decalShadow = null;
			}

			if (characterController != null)
			{
				characterController.enabled = true;
				characterController.detectCollisions = true;
			}
			
			// Both back-attack roles, the part attack, the ground timer and any fall are cleared,
			// so a reused object does not start half in an interaction.
			ClearTargetController();
			ResetBack_Attack();
			partAttackBy = null;
			partAttackTo = null;
			checkGroundTime = 0f;
			StopFall();
			// Unity's Destroy takes effect at the end of the frame, so childCount and the indices
			// stay valid while this loop runs.
			int counts = cachedTransform.childCount;
			for (int i = 0; i < counts; ++i)
			{
				Transform child = cachedTransform.GetChild(i);
				if (string.Equals(child.name, "BakeSkin"))
				{
					Destroy(child.gameObject);
				}
			}
			
			// Targetable also cancels a pending Invoke of itself, and UnlockPosition drops any
			// lock left from a previous life.
			Targetable();
			UnlockPosition();
		}

		protected virtual void SetSkinMaterial() { }

		/// <summary>
		/// Gives the ability object back to AbilityCalculator, which handed it out in
		/// InitAbilityVariable.
		/// </summary>
		protected virtual void OnDestroy()
		{			
			holdingAffects.Clear();
			aniActions.Clear();
			mecanimEventData = null;
			audioPrefab = null;
			cutEffectPrefab = null;
			blastEffectPrefab = null;
			slashEffectPrefab = null;
			slashEffect = null;
			actionDatas.Clear();
			AbilityCalculator.RefundAbilityVariable(ability);
		}

		protected virtual void SetAbility() { InitAbilityVariable();	}	// Ability 는 항상 기본 밸류 다시 처리

		protected virtual void SetActionDatas()
		{
			actionDatas.Clear();
		}

		/// <summary>
		/// For every action whose AffectName is non-empty, the affect is looked up through
		/// GetAffect and initialised for this character; the base GetAffect returns null, so
		/// nothing happens unless it is overridden.
		/// </summary>
		protected void SetAffects()
		{
			foreach (SDataAction action_data in actionDatas.Values)
			{
				if (action_data.AffectName != string.Empty)
				{
					SDataAffect affect = GetAffect(action_data.AffectName);
					if (affect != null)
						affect.Init(this);
				}
			}
		}

		/// <summary>
		/// Returns null when no action is registered under the name.
		/// </summary>
		public SDataAction GetAction(string name)
		{
			SDataAction action = null;
			if (actionDatas.TryGetValue(name, out action))
				return action;
			return null;
		}

		/// <summary>
		/// hp is dereferenced without a check, so an HP component is required; falling characters
		/// are never targetable.
		/// </summary>
		public virtual bool IsTargetable()
		{
			if (targetable == false)
				return false;
			if (hp.IsAlive == false)
				return false;
			if (IsFalling == true)
				return false;

			return true;
		}

		public virtual void SetTargetController(MoveController target)
		{
			targetController = target;
		}

		public virtual void ClearTargetController()
		{
			targetController = null;
		}

		public virtual bool IsAiming()
		{
			return false;
		}

		public void ChangeStance()
		{
			if (characterAnimation != null)	characterAnimation.ChangeStance();
		}

		/// <summary>
		/// Dead characters skip affect processing entirely.
		/// </summary>
		protected virtual void Update()
		{
			if (hp.IsAlive == false)
				return;

			// Iterates over a copy because RemoveAffect changes holdingAffects during the loop,
			// and the copy keeps the indices stable.
			List<Affect> copy_holdings = new List<Affect>(holdingAffects);
			for (int i = 0, imax = copy_holdings.Count; i < imax; ++i)
			{
				Affect hold = copy_holdings[i];
				bool end = hold.Apply();
				if (end == true)
					RemoveAffect (hold);
			}
			// Keeps the shadow decal at a fixed world rotation of (90, 0, 0) however the character
			// turns.
			if (decalShadow != null)
				decalShadow.rotation = Quaternion.Euler(90f, 0f, 0f);
		}

		/// <summary>
		/// Runs every 0.5 seconds. Grounded ends a fall; otherwise a fall starts only when a
		/// downward sphere cast of half the controller radius (0.25 for a 0.5 radius) finds no
		/// "ground" collider within 10 units.
		/// </summary>
		protected virtual void CheckGround()
		{
			checkGroundTime += Time.deltaTime;
			if (checkGroundTime > 0.5f)
			{
				if(characterController.isGrounded == true)
				{
					if (IsFalling == true)
						StopFall();
				}
				else
				{
					if (IsFalling == false)
					{
						// Builds a single-bit layer mask from the layer index of "ground".
						int ground_layer = 1 << LayerMask.NameToLayer("ground");
						RaycastHit hit_info;
						Vector3 center = GetCenter();
						float radius = characterController.radius * 0.5f;
						if ( Physics.SphereCast(center, radius, -Vector2.up, out hit_info, 10f, ground_layer) == false)
							StartFall();
					}
				}

				checkGroundTime = 0f;
			}
		}

		/// <summary>
		/// While falling, IsTargetable returns false and the game manager is asked to ignore world
		/// collision for this collider.
		/// </summary>
		protected virtual void StartFall()
		{
			startFallingPoint = cachedTransform.position;
			if (gm != null)
				gm.IgnoreWorldCollision(GetComponent<Collider>(), true);
		}
		/// <summary>
		/// Restores the sentinel and turns world collision back on.
		/// </summary>
		protected virtual void StopFall()
		{
			startFallingPoint = new Vector3(0f, float.MaxValue, 0f);
			if (gm != null)
				gm.IgnoreWorldCollision(GetComponent<Collider>(), false);
		}

		/// <summary>
		/// Builds a fall damage affect whose attacker and target are both this character, with
		/// Blast destruction, one dot and Defensible set to false.
		/// </summary>
		protected Affect_Fall FallDamage()
		{
			SDataAffect affect_data = new SDataAffect ();
			if (affect_data != null)
			{
				affect_data.Type = AffectType.Damage;
				affect_data.DestructionType = DestructionType.Blast;
				affect_data.AttackRate = 10000;
				affect_data.ElementRate = 10000;
				affect_data.AbnormalRate = 10000;
				affect_data.DefenseRate = 10000;
				affect_data.NormalAttackLevel = 1;
				affect_data.GuardAttackLevel = 1;
				affect_data.Defensible = false;
				affect_data.NumDot = 1;
				affect_data.EffectName = string.Empty;
				affect_data.EffectDummyName = string.Empty;
				Affect_Fall fall = new Affect_Fall();
				fall.Init(this, this, ActionType.Enclose, affect_data, Vector3.zero);
				return fall;
			}
			return null;
		}

		/// <summary>
		/// Looks the affect up by name through GetAffect, credits the damage to the pusher, and
		/// routes it through AddAffect, so pushes on a dead target are ignored.
		/// </summary>
		public void OnPushed(MoveController pusher, string push_affect)
		{
			SDataAffect affect = GetAffect(push_affect);
			if (affect != null)
			{
				Affect damage = new Affect_Damage();
				damage.Init(pusher, this, ActionType.Enclose, affect, Vector3.zero);
				AddAffect(damage);
			}
		}

		public virtual void SetCommand(Vector3 move_input, Command cmd, bool is_playerinput) { }
		/// <summary>
		/// Unlike StartBodyAction, this does not check aniActions, so the same action can be
		/// created again while an earlier copy is still running.
		/// </summary>
		public void PlayAction(string action_name)
		{
			if (hp.IsAlive == false)
				return;
			SDataAction action = GetAction(action_name);
			if (action != null)
			{
				CreateAction(action);
			}
		}

		public void StartBodyAction(string action_name)
		{
			if (hp.IsAlive == false)
				return;
			if (aniActions.ContainsKey(action_name) == true)
				return;

			SDataAction action = GetAction(action_name);
			if (action != null)
			{
				CreateAction(action);
			}
		}

		/// <summary>
		/// Destroys the named running action; this method does not remove its entry from aniActions
		/// itself.
		/// </summary>
		public void EndBodyAction(string action_name)
		{
			if (aniActions.Count <= 0)
				return;
			ActionBase action = null;
			if (aniActions.TryGetValue(action_name, out action) == false)
				return;
			if (action != null) {	action.Destroy(); }
		}

		/// <summary>
		/// Clones the dummy transform named by ProjectileName and attaches the ActionBase subclass
		/// for the action type. Body, Break, Back, Gesture and Enclose clones stay under the
		/// dummy's parent with its local scale. Shot, Throw, Homming and Floor clones are detached
		/// and take the lossyScale, so their world size matches. The owner defaults to
		/// targetController.
		/// </summary>
		public virtual ActionBase CreateAction(SDataAction action_data)
		{
			if (hp.IsAlive == false)	return null;
			if (action_data == null)	return null;
			Transform projectile = characterAnimation.GetDummyObject(action_data.ProjectileName);
			if (projectile != null)
			{
				Transform obj = Instantiate(projectile, projectile.position, projectile.rotation) as Transform;
				if (obj != null)
				{
					GameObject go = obj.gameObject;
					go.SetActive(true);
					MoveController owner = targetController;
					ActionBase action_script = null;
					switch (action_data.Type)
					{
					case ActionType.Body:
						obj.parent = projectile.parent;
						obj.localScale = projectile.localScale;
						action_script = go.AddComponent<BodyAction>();
						break;
					case ActionType.Break:
						obj.parent = projectile.parent;
						obj.localScale = projectile.localScale;
						// Break actions target the owner of the part being attacked; with no part
						// or no owner, no script is added and null is returned.
						owner = partAttackTo != null ? partAttackTo.GetOwner() : null;
						if (owner != null) action_script = go.AddComponent<BreakAction>();
						break;
					case ActionType.Back:
						if (backAttackTo != null)
						{
							obj.parent = projectile.parent;
							obj.localScale = projectile.localScale;
							// Back actions target the victim of the current back attack and get no
							// script when there is none.
							owner = backAttackTo;
							if (owner != null) action_script = go.AddComponent<BackAction>();
						}
						break;
					case ActionType.Shot:
						obj.parent = null;
						obj.localScale = projectile.lossyScale;
						action_script = go.AddComponent<ShotAction>();
						break;
					case ActionType.Throw:
						obj.parent = null;
						obj.localScale = projectile.lossyScale;
						action_script = go.AddComponent<ThrowAction>();
						break;
					case ActionType.Homming:
						obj.parent = null;
						obj.localScale = projectile.lossyScale;
						action_script = go.AddComponent<HommingAction>();
						break;
					case ActionType.Floor:
						obj.parent = null;
						obj.localScale = projectile.lossyScale;
						action_script = go.AddComponent<FloorAction>();
						break;
					case ActionType.Gesture:
						obj.parent = projectile.parent;
						obj.localScale = projectile.localScale;
						action_script = go.AddComponent<GestureAction>();
						break;
					case ActionType.Enclose:
						obj.parent = projectile.parent;
						obj.localScale = projectile.localScale;
                        if (action_data.Target == Target.ToMe)
                        {
                            // Actions aimed at this character itself are shrunk to 0.1 scale.
                            obj.localScale = new Vector3(.1f, .1f, .1f);
                        }
						action_script = go.AddComponent<EncloseAction>();
						break;
					default:
						return null;
					}
					if (action_script != null)
						action_script.Init(this, owner, action_data);
					return action_script;
				}
			}
			return null;
		}

		/// <summary>
		/// The first action registered under a name wins; later duplicates are ignored.
		/// </summary>
		public void AddAniAction(string action_name, ActionBase action)
		{
			if (aniActions.ContainsKey(action_name) == true)
				return;
			aniActions.Add(action_name, action);
		}
		public void RemoveAniAction(string action_name)
		{
			if (aniActions.ContainsKey(action_name) == false)
				return;
			aniActions.Remove(action_name);
		}
		public void ClearAniActions()
		{
			// Destroy is called on a copied list, so the dictionary is not enumerated while
			// actions are being destroyed.
			List<ActionBase> all_actions = new List<ActionBase>(aniActions.Values);
			for (int i = 0, imax = all_actions.Count; i < imax; ++i)
				all_actions[i].Destroy();
			aniActions.Clear();
		}
		
		/// <summary>
		/// Applies the affect once straight away. A true result means it has finished, and it is
		/// also stopped if that first hit killed the target; otherwise it is held for Update.
		/// </summary>
		public virtual void AddAffect(Affect affect)
		{
			if (hp.IsAlive == false)
				return;

			bool single_affect = affect.Apply();
			if (single_affect == true || hp.IsAlive == false)
				affect.Stop();
			else
				holdingAffects.Add(affect);
		}
		
		/// <summary>
		/// Only held affects are stopped and removed; one-shot affects were already stopped in
		/// AddAffect.
		/// </summary>
		public void RemoveAffect(Affect affect)
		{
			if (holdingAffects.Contains(affect) == true)
			{
				affect.Stop();
				holdingAffects.Remove(affect);
			}
		}

		protected void ClearAffects()
		{
			for (int i = 0, imax = holdingAffects.Count; i < imax; ++i)
				holdingAffects[i].Stop();
			holdingAffects.Clear();
		}

		/// <summary>
		/// Stops every held affect except PowerUp and DefenseUp; null entries are skipped.
		/// </summary>
		protected void ClearAbnormalAffects()
		{
			for (int i = 0, imax = holdingAffects.Count; i < imax; ++i)
			{
				Affect affect = holdingAffects[i];
				if (affect != null)
				{
					switch (affect.GetAffectType())
					{
					case AffectType.PowerUp:
					case AffectType.DefenseUp:
						break;
					default:
						affect.Stop();
						break;
					}
				}
			}
		}

		/// <summary>
		/// The base version knows no affects; subclasses supply the lookup by name.
		/// </summary>
		public virtual SDataAffect GetAffect(string name)	{ return null; }

		public Transform CreateParticle(Transform prefab, string dummy_name = "", bool attach = false)
		{
			if (characterAnimation != null)	return characterAnimation.CreateParticle(prefab, dummy_name, attach);
			return null;
		}

		public virtual int TryGuard(Vector3 attack_dir) { return 0 ; }

		/// <summary>
		/// Vector3.Angle returns a value from 0 to 180. If attack_dir points from the attacker
		/// toward this character, a head-on attack gives 180 &gt; 90 and is parried, while an
		/// attack from behind gives about 0 and is not. A zero direction, or Parry at 0 or below,
		/// never parries.
		/// </summary>
		public virtual bool TryParry (Vector3 attack_dir)
		{
			if (ability == null)
				return false;
			if (attack_dir != Vector3.zero && ability.Parry > 0f)
			{
				float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
				if (Mathf.Abs(angle) > parryAngle)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Pushes the attacker back with the "Push2" affect and turns this character to face the
		/// attacker. The y component is zeroed so the turn never tilts the body, and then the parry
		/// attack animation plays.
		/// </summary>
		public virtual bool OnSuccessParry(MoveController attacker)
		{
			if (hp == null)	return false;
			if (hp.IsAlive == false)	return false;
			if (characterAnimation == null)	return false;
			if (ability.Parry <= 0f)	return false;

			attacker.OnPushed(this, "Push2");
			Vector3 cp = attacker.CachedTransform.position - cachedTransform.position;
			cp.y = 0f;
			cachedTransform.forward = cp.normalized;
			characterAnimation.Parry_Attack();
			return true;
		}

		public virtual void OnHit(Affect_Damage affect)	{ }

		/// <summary>
		/// Reacts to CharacterController contacts by the layer of the object that was hit.
		/// </summary>
		protected virtual void OnControllerColliderHit(ControllerColliderHit hit)
		{
			string layerName = LayerMask.LayerToName(hit.gameObject.layer);
			switch (layerName)
			{
				case "breakable":
					Rigidbody b = hit.collider.attachedRigidbody;
					if (b == null || b.isKinematic == true)
						return;
					// A mostly downward move, such as landing on the object, does not shove it.
					if (hit.moveDirection.y < -0.3f)
						return;
					Vector3 target_dir = new Vector3(hit.moveDirection.x, 0.0f, hit.moveDirection.z);
					// Sets the velocity to twice the horizontal move direction, with the vertical
					// part dropped.
					b.velocity = target_dir * 2f;
					break;

				case "wall":
					if (characterAnimation != null && characterAnimation.IsHitState())
						Move(Vector3.zero);	// Check_A_S_000061
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// HP takes the damage first, so a killing blow skips status and hit reactions. The hit
		/// animation plays only when the character is not groggy, using the step from Status and a
		/// flag that says whether it is being back-attacked.
		/// </summary>
		public virtual void OnDamage(Affect_Damage affect)
		{
			if (hp != null)
				hp.OnDamage(affect, gm.IsSuspend);
			if (hp.IsAlive == false)
				return;
			
			if (status != null)
			{
				status.OnDamage(affect, gm.IsSuspend);
				if (status.IsGroggy == false)
				{
					int step = status.GetHitStep(affect);
					characterAnimation.Hit(affect, step, backAttackBy != null);
				}
			}
		}

		/// <summary>
		/// Moves the object to the "dead" layer and turns off controller collisions. It then ends
		/// any back attack or part attack, clears actions and affects, and picks a death
		/// presentation by destruction type.
		/// </summary>
		public virtual void OnDie(Affect_Damage affect)
		{
			gameObject.layer = LayerMask.NameToLayer("dead");
			if (characterController != null)
				characterController.detectCollisions = false;
			if (status != null)
				status.OnDie();

			// As the attacker, the victim is released properly; otherwise the back-attack state is
			// only cleared.
			if (backAttackTo != null)
				EndBack_Attack();
			else
				ResetBack_Attack();
			if (partAttackTo != null)
				EndPart_Attack();
			partAttackTo = null;
			checkGroundTime = 0f;
			ClearAniActions();
			ClearAffects();
			if (decalShadow != null)
				decalShadow.gameObject.SetActive(false);
			if (characterAnimation != null)
				characterAnimation.StopAllEffects();

			switch (affect.GetDestructionType())
			{
				case DestructionType.None:
					StartDecay();
					break;
				case DestructionType.Normal:
					if (characterAnimation != null) characterAnimation.Die();
					StartDecay();
					break;
				case DestructionType.Cut:
					// Gore needs an Exploder instance, explodeOnDie and the global gore setting;
					// without any one of them, Cut, Blast and Slash fall back to the die animation
					// and decay.
					if (gm.Explosive != null && explodeOnDie == true && GameCore.UseGore == true)
					{
						if (characterAnimation != null)	characterAnimation.ClearDummyChild();

						gameObject.tag = "Exploder";
						Vector3 center_pos = cachedTransform.position;
						gm.Explosive.Explode(DestructionType.Cut, center_pos, Vector3.zero, OnExplosion);
						if (cutEffectPrefab != null)
						{
							Transform cut_effect = CreateParticle(cutEffectPrefab, "Center");
							if (cut_effect != null)
								cut_effect.forward = affect.GetHitDirection();
						}
						// OnEnd runs after the Exploder deactivation timeout, which replaces the
						// decay path.
						Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
					}
					else
					{
						if (characterAnimation != null) characterAnimation.Die();
						StartDecay();
					}
					break;
				case DestructionType.Blast:
					if (gm.Explosive != null && explodeOnDie == true && GameCore.UseGore == true)
					{
						if (characterAnimation != null)	characterAnimation.ClearDummyChild();

						gameObject.tag = "Exploder";
						Vector3 center_pos = cachedTransform.position;
						// For example, a hit direction of (0, 0, 1) gives an impact direction of
						// (0, 1, -1).
						Vector3 impact_dir = -affect.GetHitDirection() + Vector3.up;	//위로 치솟히게
						gm.Explosive.Explode(DestructionType.Blast, center_pos, impact_dir, OnExplosion);
						if (blastEffectPrefab != null)
						{
							Transform blast_effect = CreateParticle(blastEffectPrefab, "Center");
							if (blast_effect != null)
								blast_effect.forward = affect.GetHitDirection();
						}
						Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
					}
					else
					{
						if (characterAnimation != null) characterAnimation.Die();
						StartDecay();
					}
					break;
					case DestructionType.Slash:
					if (gm.Explosive != null && explodeOnDie == true && GameCore.UseGore == true)
					{
						if (characterAnimation != null)	characterAnimation.Die();
						if (slashEffectPrefab != null)
						{
							// The effect is attached to the body, so it follows the dying
							// animation until SlashBody detaches it.
							slashEffect = CreateParticle(slashEffectPrefab, "Center", true);
							if (slashEffect != null)
								slashEffect.forward = affect.GetHitDirection();
						}
						// The body is cut 1.2 seconds later, which lets the die animation play
						// first.
						Invoke("SlashBody", 1.2f);
					}
					else
					{
						if (characterAnimation != null) characterAnimation.Die();
						StartDecay();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Detaches the slash effect and sets it upright, then explodes the body and schedules
		/// OnEnd just as the Cut and Blast paths do.
		/// </summary>
		void SlashBody()
		{
			if (slashEffect != null)
			{
				slashEffect.parent = null;
				slashEffect.transform.up = Vector3.up;
			}
			if (characterAnimation != null)	characterAnimation.ClearDummyChild();
			gameObject.tag = "Exploder";
			Vector3 center_pos = cachedTransform.position;
			gm.Explosive.Explode(DestructionType.Slash, center_pos, Vector3.zero, OnExplosion);
			Invoke("OnEnd", gm.Explosive.DeactivateTimeout);
		}

		/// <summary>
		/// Only ExplosionFinished is acted on. Every fragment the pool reports as active is rotated
		/// -90 degrees about x and set to use light probes. If a Decay component exists, each
		/// fragment also gets a Dissolve with the same settings. Finally this character's own
		/// renderers are hidden.
		/// </summary>
		public virtual void OnExplosion(float timeMS, Exploder.ExploderObject.ExplosionState state)
		{
			switch (state)
			{
				case Exploder.ExploderObject.ExplosionState.Exploding:
					break;
				case Exploder.ExploderObject.ExplosionState.DryRun:
					break;
				case Exploder.ExploderObject.ExplosionState.Inactive:
					break;
				case Exploder.ExploderObject.ExplosionState.Failed:
					break;
				case Exploder.ExploderObject.ExplosionState.ExplosionFinished:
					List<Exploder.Fragment> debris = Exploder.FragmentPool.Instance.GetActiveFragments();
					for (int i = 0, imax = debris.Count; i < imax; ++i)
					{
						Exploder.Fragment f = debris[i];
						f.meshRenderer.useLightProbes = true;
						f.transform.Rotate(new Vector3(1f, 0f, 0f), -90f);
						if (decay != null)
						{
							Dissolve deb_dissolve = f.gameObject.GetComponent<Dissolve>();
							if (deb_dissolve == null)
								deb_dissolve = f.gameObject.AddComponent<Dissolve>();
							deb_dissolve.dissolveShader = decay.dissolveShader;
							deb_dissolve.dissolvePattern = decay.dissolvePattern;
							deb_dissolve.dissolveEmissionColor = decay.dissolveEmissionColor;
							deb_dissolve.dissolveSpeed = decay.dissolveSpeed;
							deb_dissolve.dissolveThickness = decay.dissolveThickness;

							deb_dissolve.DissolveIt();
						}
					}

					Util.SetRendererRecursively(cachedTransform, false);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Moves valid mesh and skinned renderers to the "dead" layer and remembers their old
		/// layers. Without a Decay component it finishes at once through EndDecay.
		/// </summary>
		protected void StartDecay()
		{
			saveRenderers.Clear();
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0, imax = renderers.Length; i < imax; ++i)
			{
				Renderer r = renderers[i];
				if (Util.IsValidRenderer(r) == false)
					continue;

				if (r is MeshRenderer || r is SkinnedMeshRenderer)
				{
					// The map is cleared first and GetComponentsInChildren returns each renderer
					// once, so Add never sees a duplicate key.
					saveRenderers.Add(r, r.gameObject.layer);
					r.gameObject.layer = LayerMask.NameToLayer("dead");
				}
			}
			if (decay != null)	decay.StartDecay();
			else	EndDecay();
		}

		/// <summary>
		/// Puts every saved renderer back on its original layer before OnEnd, so the pooled object
		/// comes back with its layers intact.
		/// </summary>
		protected void EndDecay()
		{
			if (decay != null)
				decay.End();

			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0, imax = renderers.Length; i < imax; ++i)
			{
				Renderer r = renderers[i];
				if (saveRenderers.ContainsKey(r) == true)
					r.gameObject.layer = saveRenderers[r];
			}

			OnEnd();
		}

		protected virtual void OnEnd()
		{
			// A spawner takes over the end of life; without one the object goes back to Pools.
			if (spawner != null)
				spawner.OnSpawnedEnd(); // spawner 가 알아서 하기를...
			else
				Pools.Despawn(gameObject);
		}
		protected void Targetable()
		{
			// Cancels any pending Invoke of this method, so a delayed call cannot fire later.
			targetable = true;
			if (IsInvoking("Targetable"))
				CancelInvoke("Targetable");
		}
		
		// 일정시간동안 정지
		public virtual void MakeGroggy(float hold_time)
		{
			// The base version ignores hold_time; the lock stays until ReleaseGroggy.
			LockPosition();
		}
		
		// 그로키 복구되며 그로키 이후 세팅 기본화
		public virtual void ReleaseGroggy()
		{
			// After unlocking, the game manager is told the groggy state has ended.
			UnlockPosition();
			if (gm != null)
				gm.OnReleaseGroggy(this);
		}

		public virtual void Summon(string pos_option)
		{
			// Only a character with a spawner can summon. An unknown option, or "Player" with no
			// local player, summons at the world origin.
			if (spawner != null)
			{
				Vector3 pos = Vector3.zero;
				switch (pos_option)
				{
					case "Me":		pos = cachedTransform.position;	break;
					case "Player":
						if (gm != null && gm.LocalPlayer != null)
							pos = gm.LocalPlayer.CachedTransform.position;
						break;
					default:	break;
				}
				spawner.Summon(pos);
			}
		}
		
		public virtual void MakeStun(float hold_time) { }
		public virtual void ReleaseStun() { }

		public virtual bool StartSkillCoolTime(Command cmd, float cool_time) { return false; }

		public virtual void Move(Vector3 move)
		{
			if (status != null)
			{
				// A stunned or groggy character has its stored speed forced to zero.
				if (status.IsAbnormalActivate(AbnormalType.Stun) == true ||
						status.IsGroggy == true)
				{
					speed = Vector3.zero;
					return;
				}
			}
			speed = move;
		}		
		public virtual void Stop() { }

		public virtual void Teleport(float max_angle, float distance) { }

		public virtual bool ResumeStamina(float resume)
		{
			if (stamina != null)
			{
				float value = resume;
				// Reduces the amount by the DecSpendST skill value scaled by 0.0001: a skill value
				// of 2000 turns a request of 10 into 10 - 10 * 0.2 = 8. ability must be set
				// whenever stamina exists.
				value -= value * (ability.GetSkillValue(SkillType.DecSpendST) * 0.0001f);
				return stamina.Resume(value);
			}
			return false;
		}

		public virtual void RecoverHP()
		{
			if (hp != null)
			{
				// Heals by the full maxHealth, whatever the current health.
				float value = hp.maxHealth;
				hp.AddHP(value);
			}
		}

		public void Invincible(float delay)	// tick by second
		{
			if (hp != null && hp.IsAlive == true)
			{
				float value = delay;
				// Extends the duration by the UpgradeEvade value scaled by 0.001; a value of 500
				// adds 0.5.
				value += ability.GetSkillValue(SkillType.UpgradeEvade) * 0.001f;
				hp.Invincible(value);
			}
		}

		public float GetAttackPower()
		{
			return AbilityCalculator.GetAttackPower(ability);
		}

		public float GetBerserkerPower()
		{
			if (hp != null && ability != null)
			{
				if (hp.IsAlive == true)
				{
					// A normalized HP of exactly 0.3 still counts.
					if (hp.NormalizedHP <= 0.3f)	//30% 이하면 강해진다.
						return AbilityCalculator.GetBerserker(ability);
				}
			}
			return 0f;
		}

		public float GetDefensePower()
		{
			if (ability != null)
				return AbilityCalculator.GetDefensePower(ability);
			return 0f;
		}

		public int GetCriticalRate()
		{
			if (ability != null)
				return AbilityCalculator.GetCriticalRate(ability);
			return 0;
		}

		public float GetElementPower()
		{
			if (ability != null)
				return AbilityCalculator.GetElementPower(elementType, ability);
			return 0f;
		}

		public float GetElementResist(ElementType attack_element)
		{
			if (ability != null)
				return AbilityCalculator.GetResist(attack_element, ability);
			return 0f;
		}

		public float GetAbnormalPower()
		{
			if (ability != null)
				return AbilityCalculator.GetAbnormalPower(abnormalType, ability);
			return 0f;
		}

		public float GetAbnormalImmune(AbnormalType attack_abnormal)
		{
			if (ability != null)
				return AbilityCalculator.GetAbnormalImmune(attack_abnormal, ability);
			return 0f;
		}

		public virtual float GetForce()	{ return 0f; }		// 오브젝트에 부딪혔을때 다른 크리쳐는 밀림 값
		
		public virtual void Encounter()
		{
			// Meeting an enemy blocks back attacks for 5 seconds; EnableBack_Attack turns them
			// back on.
			if (backAttackable == true)
			{
				backAttackable = false;
				Invoke("EnableBack_Attack", 5f);
			}
		}

		public virtual void Patrol(GameObject[] patrol_points) {}

		/// <summary>
		/// Victim side of a back attack. It halts the character, stops held stun affects (they stay
		/// in the list), records the attacker and locks position. It fails when this character is
		/// dead or attacker is null.
		/// </summary>
		protected virtual bool OnBack_Hold(MoveController attacker)
		{
			if (hp.IsAlive == false)
				return false;

			Stop();
			int i, imax;
			for (i = 0, imax = holdingAffects.Count; i < imax; ++i)
			{
				Affect hold = holdingAffects[i];
				if (hold is Affect_Stun)
					hold.Stop();
			}
			backAttackBy = attacker;
			if (backAttackBy == null)
				return false;
			LockPosition();
			return true;
		}
		protected virtual void OnBack_Release()
		{
			// ResetBack_Attack cancels any pending EnableBack_Attack, so the 10-second cooldown
			// has to be scheduled after it.
			ResetBack_Attack();
			backAttackable = false;
			Invoke("EnableBack_Attack", 10f);
			if (hp.IsAlive == false)
				return;

			if (characterAnimation != null) characterAnimation.Back_Release();
			UnlockPosition();
		}

		void EnableBack_Attack()	//backAttackable 이 false면 지상기로 공격할 수 없다.
		{
			backAttackable = true;
		}

		/// <summary>
		/// Attacker side. Once the target accepts the hold, this character snaps to the ground one
		/// unit behind the target, faces the same way and locks position.
		/// </summary>
		public virtual bool StartBack_Attack(MoveController target)
		{
			if (target.OnBack_Hold(this) == true)
			{
				backAttackTo = target;
				Stop();
				if(backAttackTo == null)
					return false;
				cachedTransform.position = Util.GetGroundContact(backAttackTo.CachedTransform.position - backAttackTo.CachedTransform.forward * 1f);
				cachedTransform.forward = backAttackTo.CachedTransform.forward;
				LockPosition();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Releases the victim first, so both sides leave the back attack; a dead attacker stays
		/// locked.
		/// </summary>
		public virtual void EndBack_Attack()
		{
			if (backAttackTo == null)
				return;
			backAttackTo.OnBack_Release();
			ResetBack_Attack();
			if (hp.IsAlive == false)
				return;

			UnlockPosition();
		}

		protected void ResetBack_Attack()
		{
			if (IsInvoking("EnableBack_Attack"))
				CancelInvoke("EnableBack_Attack");
			backAttackBy = null;
			backAttackTo = null;
			// Move(Vector3.zero) also clears the stored speed.
			Move(Vector3.zero);
		}

		public virtual bool TryBackAttack() { return false; }	// 상대는 백어택 당해야 하며 나는 백어택 할수 있는 상황이어야만한다, 상대와 나의 거리와 방향을 봐서 나의앞에 상대의 등이 있어야 한다.
		
		/// <summary>
		/// Searches hostile colliders within 2 units; the base GetHostileLayers returns 0, so the
		/// result is null.
		/// </summary>
		public MoveController FindBackAttackTarget()
		{
			int targets = GetHostileLayers();
			if (targets > 0)
			{
				float oldDistMax = float.MaxValue;
				MoveController target = null;
				Collider[] results = Physics.OverlapSphere(cachedTransform.position, 2f, targets);
				for (int i = 0, imax = results.Length; i < imax; ++i)
				{
					Collider cu = results[i];
					MoveController m = cu.GetComponent<MoveController>();
					if (m != null)
					{
						Transform t = m.CachedTransform;
						if (CheckIfBackAttack(m) == true)
						{
							if (Vector3.Distance(t.position, cachedTransform.position) > 0.5f)                 
							{
							    // The offset is not normalized, so this compares a projected
							    // distance with a cosine. For example, a target 1.5 units straight
							    // ahead gives 1.5 > 0.866.
							    float my_front_target_front = Vector3.Dot(cachedTransform.forward, t.position - cachedTransform.position);
							    if(my_front_target_front > backAttackCos)
							    {
							        // Also requires the target to face roughly the same way, which
							        // puts its back toward this character.
							        float my_front_target_dir = Vector3.Dot(cachedTransform.forward, t.forward);
							        if ( my_front_target_dir > backAttackCos ) 
							        {
							            // Keeps the candidate with the smallest alignment value:
							            // forwards 10 degrees apart (0.985) and 25 degrees apart
							            // (0.906) select the 25-degree one.
							            if (my_front_target_dir < oldDistMax)
							            {
							                target = m;
							                oldDistMax = my_front_target_dir;
							            }
							        }
							    }
							}                        
						}
					}
				}
				return target;
			}
			return null;
		}

		/// <summary>
		/// A valid victim is not in a part or back attack, has back attacks enabled, has a live HP
		/// that is not invincible, is not groggy and is not untouchable; no HP component rejects
		/// it.
		/// </summary>
		protected bool CheckIfBackAttack(MoveController target)
		{
			if (target.IsPartAttacking == true)
				return false;
			if(target.IsBackAttacking == true || target.IsBackAttackable == false)
				return false;
			if (target.hp != null)
			{
				if(target.hp.IsAlive == false)
					return false;
				if(target.hp.IsInvincible == true)
					return false;
			}
			else
				return false;
			if(target.status != null && target.status.IsGroggy == true)
				return false;
			if(target.CharacterAnimation.IsUntouchable() == true)	// Check_A_S_000063
				return false;
			return true;
		}
		
		public virtual void SetCollider(bool enable) { }
		public virtual void NotEnoughStamina() { }

		// 공격 범위에 놓이면 타겟이 그로기 상태가 된다.
		public virtual bool OnPart_Hold(MoveController attacker, BreakablePart breakable_part)	{ return false; }
		public virtual void OnPart_Release(BreakablePart breakable_part)
		{
			// Unlocks first, then raises OnEventPartsRelease.
			UnlockPosition();

			if (OnEventPartsRelease != null)
				OnEventPartsRelease(spawner);
		}
		public virtual void OnPart_Hit(BreakablePart breakable_part)	{ }

		public virtual void OnMakeFatal(MoveController target) { }

		protected Transform decalShadow = null;
		public virtual void StartFatal_Attack(MoveController target, BreakablePart breakable_part)	//에너미가 잡혔을때 AI를 멈추게하고 위치잠금
		{
			LockPosition();
		}
		public virtual void StartPart_Attack(BreakablePart breakable_part)
		{
			LockPosition();
		}
		public virtual void EndPart_Attack()	//Lock 풀어주기
		{
			UnlockPosition();
		}

		public virtual void ZoomInCamera(float in_speed, float fov) { }
		public virtual void ZoomOutCamera(float out_speed) { }
		
		public virtual void OnPlayerSuccess() { }
		public virtual void OnPlayerFail() { }
		public virtual void OnPlayerCheck() { }
		public virtual void OnHPOrbPickup(float recover) { }
		public virtual void UseExtraLife()
		{
			// Only shows the AutoRecovery particle effect; no health is restored here.
			SDataSkill autorecovery = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(SkillType.AutoRecovery);
			if (autorecovery != null) autorecovery.ShowParticleEffect(this);
		}

		/// <summary>
		/// Falls back to the transform pivot when no collider is cached.
		/// </summary>
		public Vector3 GetCenter()
		{
			if (cachedCollider != null)
				return cachedCollider.bounds.center;
			return cachedTransform.position;
		}
        
        public virtual  float GetViewHeight()
        {
			// A viewHeight of 0 or less means "derive it": the top of the collider bounds in world
			// y, or the pivot's y. A positive value is returned as it is.
			if (viewHeight <= 0f)
			{
				if (cachedCollider != null)
					return cachedCollider.bounds.max.y;
				return cachedTransform.position.y;
			}
            return viewHeight;
        }

		public float GetRadius()
		{
			// Half the world-space bounds width along x.
			if (cachedCollider != null)
				return cachedCollider.bounds.extents.x;
			return 0f;
		}

		public virtual int GetHostileLayers()	{	return 0;	}
		public virtual void SetAbnormalHPGauge(AbnormalType type)	{	}
		public float GetTargetDistance()
		{
			// float.MaxValue stands for "no target", so any distance comparison fails.
			return targetController == null ? float.MaxValue : Util.GetDistanceBetweenController(this, targetController);
		}
		public virtual void SetCombo(ComboType combo_type, Command cmd, bool guard_stance)	{}
		public virtual void ClearCombo()	{}
		
		// super combo
		public virtual bool IsSuperCombo()	{ return false;	}
		public virtual void SetSuperComboGauge(float normalized_gauge, bool is_add) { }
		
		// charge combo
		public virtual void OnChargeSkill(int count) { }
		public virtual void OnFireSkill() { }
		
		// WeaponGrade
		static Dictionary<string, int> bfb = null;
		static Dictionary<string, int> bfc = null;
		public virtual int GetWeaponGrade() { return -1; }
		
		// 분노
		public virtual void StartRage() {}
		public virtual void StopRage() {}
		public virtual void EndRage() {}
		
		/// <summary>
		/// The ability object is taken from AbilityCalculator once and then reused through Clear on
		/// each Reset.
		/// </summary>
		protected void InitAbilityVariable()
		{
			if (ability == null)
				ability = AbilityCalculator.GetAbilityVariable();
			else ability.Clear();
		}

		/// <summary>
		/// Removes any lock component found before adding a new one.
		/// </summary>
		protected void LockPosition()	{ UnlockPosition(); gameObject.AddComponent<LockPosition>(); }
		protected void UnlockPosition()
		{
			LockPosition lock_script = GetComponent<LockPosition>();
			if (lock_script != null)
				Destroy(lock_script);
		}
	}
}
