/*
 * Drives an encounter zone through Idle, Detect, Attack, Respawn and End, firing bound events and
 * tracking which spawners are live. A Player-tagged collider entering the trigger starts
 * detection; CheckDistance then polls every half second, and coming within attack_distance moves
 * the zone to Attack. Spawners report back through DieSpawner, SuicideSpawner and EndSpawner. Once
 * spawned and died are both empty, the zone either respawns from RespawnQueue or ends and fires
 * DestroyMother. Reset returns any state to Idle, and cutscene-gated steps run their Play method
 * directly when gm.StartCutScene returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace Ire
{
	[Serializable()]
	[RequireComponent(typeof(Collider))]
	public class Mother : MonoBehaviour
	{
		/// <summary>
		/// Lifecycle states; curState stays None until Start sets Idle.
		/// </summary>
		public enum State
		{
			None = 0,
			Idle,
			Detect,
			Attack,
			Respawn,
			End,
		}

		/// <summary>
		/// Key zones register with the game manager in Awake and report their death and end to it.
		/// </summary>
		public bool is_key;
		public Transform destination;
		public bool auto_play;
		/// <summary>
		/// Guards OnPlayBGM and OnStopBGM so each calls the game manager only once per play/stop
		/// pair.
		/// </summary>
		private bool play_bgm;
		/// <summary>
		/// Squared XZ radii computed in Awake: coming within sqr_distance starts Attack, and a
		/// detector beyond sqr_outdistance is dropped.
		/// </summary>
		private float sqr_distance;
		private float sqr_outdistance;
		public float help_per;

		/// <summary>
		/// Each binding names a component and one of its public, parameterless instance methods,
		/// which BroadCastEvent calls through reflection.
		/// </summary>
		public ComponentBinding[] ResetEvent;
		public ComponentBinding[] InAttackDistance;
		public ComponentBinding[] InDetectedDistance;
		public ComponentBinding[] OutDetectDistance;
		public ComponentBinding[] OnHelpFriend;
		public ComponentBinding[] OnDieFriend;
		public ComponentBinding[] Respawn;
		public ComponentBinding[] DestroySpawner;
		public ComponentBinding[] DestroyMother;
		public MonoBehaviour[] OnHelpNearFriend;

		#region ComponentPrivateMembers
		/// <summary>
		/// Working copies of OnDieFriend, OnHelpFriend and OnHelpNearFriend. Each copy is nulled
		/// after it fires once, and Reset copies it again.
		/// </summary>
		private ComponentBinding[] dieFriend;
		private ComponentBinding[] helpFriend;
		/// <summary>
		/// The group most recently dequeued by OnRespawn; Reset resets its spawners.
		/// </summary>
		private ComponentBinding[] curRespawn;
		private MonoBehaviour[] nearFriend;
		public bool auto_respawn = true;
		/// <summary>
		/// Set in Awake when InAttackDistance holds a Mother; IsValidPath rechecks it.
		/// </summary>
		private bool validMother;
		private Mother.State curState;
		private GameMgr gm;
		private Transform cachedTransform;
		private bool unused;
		public BGM_Priority motherBGM = new BGM_Priority(string.Empty, 100);
		/// <summary>
		/// A value of -1 makes EndSpawner re-run InAttack indefinitely. Other values leave respawns
		/// to RespawnQueue, and OnSuicide forces 0.
		/// </summary>
		public int respawn_count = 1;
		public float respawn_time = 5f;
		public float attack_distance = 10f;
		/// <summary>
		/// Groups of Respawn bindings, split at null-component entries (see Awake).
		/// </summary>
		private Queue<ComponentBinding[]> RespawnQueue = new Queue<ComponentBinding[]>();
		private Collider cachedCollider;
		/// <summary>
		/// Cutscene ids; a negative value skips the cutscene.
		/// </summary>
		public int InAttackCutscene = -1;
		public int InDetectedCutscene = -1;
		public int OnHelpCutscene = -1;
		public int OnDieCutscene = -1;
		public int OnEndCutScene = -1;
		/// <summary>
		/// all holds the distinct ItemBaseSpawners found in InAttackDistance; spawned holds
		/// spawners counted as live; died holds spawners that died but have not yet called
		/// EndSpawner.
		/// </summary>
		private List<Spawner> all = new List<Spawner>();
		private List<Spawner> spawned = new List<Spawner>();
		private List<Spawner> died = new List<Spawner>();
		/// <summary>
		/// Player transforms inside the trigger. InAttack and OnHelpOnNear set this to null, which
		/// blocks OnTriggerEnter until Reset creates a new list.
		/// </summary>
		private List<Transform> detectors = new List<Transform>();
		private Tribe tribe = global::Tribe.None;
		#endregion

		#region ComponentProperties
		public State CurState
		{
			get
			{
				return this.curState;
			}
		}

		public Tribe Tribe
		{
			get
			{
				return this.tribe;
			}
			set
			{
				this.tribe = value;
			}
		}

		public Collider CachedCollider
		{
			get
			{
				return this.cachedCollider;
			}
		}

		public Transform CachedTransform
		{
			get
			{
				return this.cachedTransform;
			}
		}
		#endregion

		#region ComponentMethods
		private void Awake()
		{
			validMother = false;
            cachedCollider = GetComponent<Collider>();
			cachedTransform = transform;

			// Snaps the zone onto the ground before anything reads its position.
			Vector3 pos = cachedTransform.position;
			pos = Util.GetGroundContact(pos);
			cachedTransform.position = pos;

			gm = Util.GetGameManager();
			if (unused == true) {
				Destroy(gameObject);
			} else if (is_key == true) {
				gm.RegisterKeyMother(this);
			}

			// Splits Respawn into runs of bindings with non-null components; a run is queued only
			// once a null-component entry closes it. For example, [A, B, null, C, null] queues [A,
			// B] then [C], and a final run with no closing entry is not queued. Leading or
			// repeated nulls add nothing.
			if (Respawn != null && Respawn.Length > 0) {
				List<ComponentBinding> newBinding = new List<ComponentBinding>();
				int count = Respawn.Length;
				bool IsExist = false;
				for (int i = 0; i < count; i++) {
					if (Respawn [i].component != null) {
						IsExist = true;
						newBinding.Add (Respawn [i]);
					} else if (IsExist == true) {
						IsExist = false;
						RespawnQueue.Enqueue (newBinding.ToArray ());
						newBinding.Clear ();
					}
				}
			}

			// Copies are made so the one-shot arrays can be nulled after firing without losing the
			// inspector values.
			dieFriend = new ComponentBinding[OnDieFriend.Length];
			OnDieFriend.CopyTo (dieFriend, 0);

			helpFriend = new ComponentBinding[OnHelpFriend.Length];
			OnHelpFriend.CopyTo (helpFriend, 0);

			nearFriend = new MonoBehaviour[OnHelpNearFriend.Length];
			OnHelpNearFriend.CopyTo (nearFriend, 0);

			// For example, attack_distance 10 gives 121, so Attack starts within 11 units on the
			// XZ plane.
			sqr_distance = Mathf.Pow (attack_distance + 1f, 2f);

			// The leave radius is the sphere radius + 3, or the larger of box size x and z + 2,
			// squared. A sphere of radius 5 gives 64, and a 6×4 box also gives 64; other collider
			// types leave it at 0.
			if (GetComponent<Collider>() is SphereCollider) {
				SphereCollider _collider = GetComponent<Collider>() as SphereCollider;
				sqr_outdistance = Mathf.Pow (_collider.radius + 3f, 2f);
			} else if (GetComponent<Collider>() is BoxCollider) {
				BoxCollider _collider = GetComponent<Collider>() as BoxCollider;
				sqr_outdistance = _collider.size.x > _collider.size.z ? Mathf.Pow (_collider.size.x + 2f, 2f) : Mathf.Pow (_collider.size.z + 2f, 2f);
			}

			// Collects distinct ItemBaseSpawners from InAttackDistance into all; a Mother entry
			// sets validMother instead.
			int wait_count = InAttackDistance.Length;
			for (int i = 0; i < wait_count; i++) {
				ComponentBinding wait = InAttackDistance [i];
				if (wait.component != null) {
					Spawner _spawner = wait.component as ItemBaseSpawner;
					if (_spawner != null && !all.Contains(_spawner))
						all.Add (_spawner);
					else if (wait.component is Mother)
						validMother = true;
				}
			}
		}

		/// <summary>
		/// Drops a spawner from all. When none remain, a key zone reports its death, the state
		/// becomes End and the GameObject is destroyed.
		/// </summary>
		public void RemoveUnusedSpawner(Spawner spawner)
		{
			if (all.Contains (spawner))
				all.Remove (spawner);

			if (all.Count == 0) {
				if (is_key == true) {
					unused = true;
					gm = Util.GetGameManager();
					gm.KeyMotherDie(this);
				}

				curState = State.End;
				Destroy (gameObject);
			}
		}	

		private void Start()
		{
			curState = State.Idle;
		}

		/// <summary>
		/// Returns to Idle from any state. Each branch undoes its own state's spawns and events
		/// before the shared reset at the end; Idle returns at once.
		/// </summary>
		public void Reset()
		{
			if (curState == State.Idle)
				return;

			if (curState == State.Detect) {
				OnReset (InDetectedDistance);
				BroadCastEvent (OutDetectDistance);
				StopCoroutine (CheckDistance ());
			} else if (curState == State.Attack) {
				OnReset (InAttackDistance);
				OnReset (OnHelpFriend);
				nearFriend = new MonoBehaviour[OnHelpNearFriend.Length];
				OnHelpNearFriend.CopyTo (nearFriend, 0);
			} else if (curState == State.Respawn) {
				// Cancels any pending InAttack or OnRespawn Invoke scheduled by EndSpawner.
				CancelInvoke ();
				if (auto_respawn == true) {
					if (respawn_count == -1)
						OnReset (InAttackDistance);
					else {
						// Rebuilds RespawnQueue the same way Awake does, so the full respawn
						// sequence is available again.
						if (Respawn != null && Respawn.Length > 0) {
							RespawnQueue.Clear ();
							List<ComponentBinding> newBinding = new List<ComponentBinding> ();
							int count = Respawn.Length;
							bool IsExist = false;
							for (int i = 0; i < count; i++) {
								if (Respawn [i].component != null) {
									IsExist = true;
									newBinding.Add (Respawn [i]);
								} else if (IsExist == true) {
									IsExist = false;
									RespawnQueue.Enqueue (newBinding.ToArray ());
									newBinding.Clear ();
								}
							}
						}

						OnReset (curRespawn);
						curRespawn = null;
					}

					BroadCastEvent (OutDetectDistance);
				} else {
					OnReset (Respawn);
					BroadCastEvent (OutDetectDistance);
				}
			} else if (curState == State.End) {
				OnReset (InDetectedDistance);
				BroadCastEvent (OutDetectDistance);
				StopCoroutine (CheckDistance ());

				OnReset (InAttackDistance);
				OnReset (OnHelpFriend);
				OnReset (Respawn);

				if (Respawn != null && Respawn.Length > 0) {
					RespawnQueue.Clear ();
					List<ComponentBinding> newBinding = new List<ComponentBinding> ();
					int count = Respawn.Length;
					bool IsExist = false;
					for (int i = 0; i < count; i++) {
						if (Respawn [i].component != null) {
							IsExist = true;
							newBinding.Add (Respawn [i]);
						} else if (IsExist == true) {
							IsExist = false;
							RespawnQueue.Enqueue (newBinding.ToArray ());
							newBinding.Clear ();
						}
					}

					curRespawn = null;
				}
			}

			// Shared reset: restores the one-shot arrays, stops music, and gives detectors a fresh
			// list, since entering Attack set it to null.
			dieFriend = new ComponentBinding[OnDieFriend.Length];
			OnDieFriend.CopyTo (dieFriend, 0);

			helpFriend = new ComponentBinding[OnHelpFriend.Length];
			OnHelpFriend.CopyTo (helpFriend, 0);

			nearFriend = new MonoBehaviour[OnHelpNearFriend.Length];
			OnHelpNearFriend.CopyTo (nearFriend, 0);

			OnStopBGM ();
			curState = State.Idle;
			detectors = new List<Transform>();

			BroadCastEvent (ResetEvent);
		}

		/// <summary>
		/// Polls every 0.5 s while detectors remain, and stops as soon as PlayerDistance reports
		/// that it entered Attack or dropped a player.
		/// </summary>
		private System.Collections.IEnumerator CheckDistance()
		{
			while (detectors != null && detectors.Count > 0) {
				if (PlayerDistance ())
					break;

				yield return new WaitForSeconds (0.5f);
			}

			yield return 0;
		}

		/// <summary>
		/// Calls ResetState on each bound Spawner; those still in spawned are also despawned and
		/// removed. Components that are not spawners are ignored.
		/// </summary>
		private void OnReset(ComponentBinding[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				ComponentBinding newBinding = bindings [i];
				if (newBinding.component != null) {
					if (newBinding.component is Spawner) {
						Spawner _spawner = newBinding.component as Spawner;
						_spawner.ResetState ();
						if (spawned.Contains (_spawner)) {
							_spawner.ResetState ();
							_spawner.Despawn ();
							spawned.Remove (_spawner);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only records spawners in spawned, without duplicates; the spawners themselves are driven
		/// by BroadCastEvent or OnSummon.
		/// </summary>
		private void OnSpawn(ComponentBinding[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				ComponentBinding newBinding = bindings [i];
				if (newBinding.component != null) {
					Spawner _spawner = newBinding.component as Spawner;
					if (_spawner != null && !spawned.Contains (_spawner))
						spawned.Add (_spawner);
				}
			}
		}

		private void OnSpawn(MonoBehaviour[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				MonoBehaviour newBinding = bindings [i];
				if (newBinding != null) {
					Spawner _spawner = newBinding as Spawner;
					if (_spawner != null && !spawned.Contains (_spawner))
						spawned.Add (_spawner);
				}
			}
		}

		/// <summary>
		/// Removes the bound spawners from spawned without calling them.
		/// </summary>
		private void OnDespawn(ComponentBinding[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				ComponentBinding newBinding = bindings [i];
				if (newBinding.component != null) {
					Spawner _spawner = newBinding.component as Spawner;
					if (_spawner != null && spawned.Contains (_spawner))
						spawned.Remove (_spawner);
				}
			}
		}

		private void OnDespawn(MonoBehaviour[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				MonoBehaviour newBinding = bindings [i];
				if (newBinding != null) {
					Spawner _spawner = newBinding as Spawner;
					if (_spawner != null && spawned.Contains (_spawner))
						spawned.Remove (_spawner);
				}
			}
		}

		/// <summary>
		/// Only a detection from Idle counts. When a cutscene id is set and StartCutScene returns
		/// true, PlayInDetect is passed as its callback and is not called here.
		/// </summary>
		public void InDetect()
		{
			if (curState == State.Idle) {
				if (InDetectedCutscene >= 0) {
					if (!gm.StartCutScene(InDetectedCutscene, PlayInDetect)) {
						PlayInDetect();
					}
				} else {
					PlayInDetect();
				}
			}
		}

		private void PlayInDetect()
		{
			curState = State.Detect;
			OnSpawn (this.InDetectedDistance);
			BroadCastEvent (this.InDetectedDistance);
			// If PlayerDistance already acts (entering Attack or dropping a detector), no polling
			// starts; an attack_distance of 0 or less skips the check entirely.
			if (attack_distance > 0 && !PlayerDistance()) {
				StartCoroutine (CheckDistance());
			}
		}

		public void OutDetect()
		{
			if (curState == State.Detect) {
				curState = State.Idle;
				OnDespawn (this.InDetectedDistance);
				BroadCastEvent (this.OutDetectDistance);
				StopCoroutine (CheckDistance ());
			}
		}

		/// <summary>
		/// Ignored in Attack and End. Setting detectors to null ends polling and stops new trigger
		/// entries until Reset.
		/// </summary>
		public void InAttack()
		{
			if (curState == State.Attack)
				return;

			if (curState == State.End)
				return;

			if (curState == State.Detect)
				StopCoroutine (CheckDistance ());

			if (detectors != null) {
				detectors.Clear ();
				detectors = null;
			}

			if (InAttackCutscene >= 0) {
				if (!gm.StartCutScene(InAttackCutscene, PlayInAttack)) {
					PlayInAttack();
				}
			} else {
				PlayInAttack();
			}
		}

		private void PlayInAttack()
		{
			curState = State.Attack;
			if (InAttackDistance != null) {
				OnSpawn (InAttackDistance);
				BroadCastEvent (InAttackDistance);
			}
		}

		/// <summary>
		/// Music plays only when auto_play is set, and a zone still in Detect jumps straight to
		/// Attack.
		/// </summary>
		public void StartCombat()
		{
			if (auto_play == true) {
				OnPlayBGM ();
			}

			if (curState == State.Detect) {
				InAttack ();
			}
		}

		public void Hit(float remain_hp)
		{
			// Help fires once, when the remaining hp is above 0 and at most help_per. For example,
			// with help_per 0.3, a value of 0.25 triggers help, while 0.35 and 0 do not.
			if (helpFriend != null && helpFriend.Length > 0 && remain_hp > 0f && remain_hp <= help_per) {
				if (OnHelpCutscene >= 0) {
					if (!gm.StartCutScene(OnHelpCutscene, PlayOnHelp)) {
						PlayOnHelp();
					}
				} else {
					PlayOnHelp();
				}
			}
		}

		private void PlayOnHelp()
		{
			if (helpFriend != null) {
				OnSpawn (helpFriend);
				BroadCastEvent (helpFriend);
				helpFriend = null;
			}
		}

		/// <summary>
		/// Pulls this zone into Attack at pos without a cutscene. This works from Idle, Detect,
		/// Attack or Respawn; only End refuses.
		/// </summary>
		public void OnHelpOnNear(Vector3 pos)
		{
			if (curState == State.End)
				return;

			if (curState == State.Detect)
				StopCoroutine (CheckDistance ());

			if (detectors != null) {
				detectors.Clear ();
				detectors = null;
			}

			PlayOnHelpOnNear (pos);
		}

		/// <summary>
		/// Spawners in InAttackDistance are summoned at pos with their bound method name; other
		/// components get that method called by reflection.
		/// </summary>
		private void PlayOnHelpOnNear(Vector3 pos)
		{
			curState = State.Attack;
			if (InAttackDistance != null) {
				OnSpawn (InAttackDistance);
				int count = InAttackDistance.Length;
				for (int i = 0; i < count; i++) {
					ComponentBinding newBinding = InAttackDistance [i];
					if (newBinding.component != null) {
						if (newBinding.component is Spawner) {
							Spawner _spawner = newBinding.component as Spawner;
							_spawner.OnSummon (pos, newBinding.method);
						} else
							newBinding.component.GetType ().InvokeMember (newBinding.method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, newBinding.component, null);
					}
				}
			}
		}

		/// <summary>
		/// Fires OnHelpNearFriend once. Spawners are summoned at pos with OnAttack, and every other
		/// entry is cast to Mother and pulled in through OnHelpOnNear.
		/// </summary>
		public void PlaySummon(Vector3 pos)
		{
			if (nearFriend != null) {
				OnSpawn (nearFriend);

				int count = nearFriend.Length;
				for (int i = 0; i < count; i++) {
					MonoBehaviour newBinding = nearFriend [i];
					if (newBinding != null) {
						if (newBinding is Spawner) {
							Spawner _spawner = newBinding as Spawner;
							_spawner.OnSummon (pos, "OnAttack");
						} else {
							Mother _mother = newBinding as Mother;
							_mother.OnHelpOnNear (pos);
						}
					}
				}

				nearFriend = null;
			}
		}

		/// <summary>
		/// Runs only in Respawn. EndSpawner schedules it only while RespawnQueue has a group to
		/// dequeue.
		/// </summary>
		public void OnRespawn()
		{
			if (curState == State.Respawn) {
				curRespawn = RespawnQueue.Dequeue ();
				OnSpawn (curRespawn);
				BroadCastEvent (curRespawn);
			}
		}

		/// <summary>
		/// Ignores spawners that are not in spawned. The first death fires OnDieFriend once, then
		/// the spawner moves from spawned to died. The last live spawner leads to OnDieSpawner; any
		/// earlier death just broadcasts DestroySpawner.
		/// </summary>
		public void DieSpawner(Spawner spawner)
		{
			if (spawned.Contains (spawner)) {
				if (dieFriend != null) {
					OnSpawn (dieFriend);
					BroadCastEvent (dieFriend);
					dieFriend = null;
				}

				RemoveSpawner (spawner);
				died.Add (spawner);
				if (spawned.Count == 0)
					OnDieSpawner ();
				else
					PlayOnDie ();
			}
		}

		/// <summary>
		/// A suicide outside Attack ends the zone; unlike DieSpawner, it does not add the spawner
		/// to died.
		/// </summary>
		public void SuicideSpawner(Spawner spawner)
		{
			if (curState != State.Attack)
				curState = State.End;

			RemoveSpawner (spawner);

			if (spawned.Count == 0)
				OnDieSpawner ();
		}

		public void RemoveSpawner(Spawner spawner)
		{
			if (spawned.Contains(spawner))
				spawned.Remove (spawner);
		}

		/// <summary>
		/// Acts once nothing is live or pending. With respawn_count -1, InAttack re-runs after
		/// respawn_time; with groups still queued, OnRespawn runs; otherwise the zone ends, marks
		/// this spawner End and is destroyed. A zone already in End goes straight to destruction,
		/// and with auto_respawn off the state becomes Respawn but nothing is scheduled.
		/// </summary>
		public void EndSpawner(Spawner spawner)
		{
			died.Remove (spawner);
			if (spawned.Count == 0 && died.Count == 0) {
				if (curState != State.End) {
					if (respawn_count == -1) {
						curState = State.Respawn;
						if (auto_respawn)
							Invoke ("InAttack", respawn_time);
					} else if (RespawnQueue != null && RespawnQueue.Count > 0) {
						curState = State.Respawn;
						if (auto_respawn)
							Invoke ("OnRespawn", respawn_time);
					} else {
						curState = State.End;
						spawner.SetState(Spawner.State.End);
						OnDestroyMother ();
					}
				} else
					OnDestroyMother ();
			}
		}

		/// <summary>
		/// Forces End, drops all pending respawns and tells each live spawner to suicide. It
		/// iterates a snapshot, so removals from spawned during the loop do not disturb it.
		/// </summary>
		public void OnSuicide()
		{
			curState = State.End;
			if (respawn_count != 0) {
				respawn_count = 0;
				RespawnQueue.Clear ();
				CancelInvoke ();
			}

			List<Spawner> tmp = new List<Spawner> (spawned);
            int count = tmp.Count;
			if (count > 0) {
				for (int i = 0; i < count; i++) {
					tmp [i].OnSuicide ();
					tmp [i].SetState(Spawner.State.End);
				}
			} else
				OnDestroyMother ();
		}

		public void OnDelete()
		{
			// RemoveSpawner takes spawned[0] out on each pass, so the loop ends when the list is
			// empty.
			if (spawned.Count > 0) {
				while (spawned.Count > 0) {
					spawned[0].Despawn();
					RemoveSpawner(spawned[0]);
				}
			}

			OnStopBGM();
            OnDestroyMother();
		}

		/// <summary>
		/// While respawns remain, only DestroySpawner is broadcast. On the final wave, a key zone
		/// also reports its death and the optional die cutscene gates the broadcast.
		/// </summary>
		private void OnDieSpawner()
		{
			if (respawn_count == -1) {
				PlayOnDie ();
			} else if (RespawnQueue != null && RespawnQueue.Count > 0) {
				PlayOnDie ();
			} else {
				if (is_key == true)
					gm.KeyMotherDie (this);

				if (OnDieCutscene >= 0) {
					if (!gm.StartCutScene(OnDieCutscene, PlayOnDie)) {
						PlayOnDie ();
					}
				} else {
					PlayOnDie ();
				}
			}
		}

		private void PlayOnDie()
		{
			if (DestroySpawner != null)
				BroadCastEvent (DestroySpawner);
		}

		private void OnDestroyMother()
		{
			if (is_key == true)
				gm.KeyMotherEnd ();

			if (OnEndCutScene >= 0) {
				if (!gm.StartCutScene(OnEndCutScene, PlayOnDestroy)) {
					PlayOnDestroy();
				}
			} else {
				PlayOnDestroy();
			}
		}

		/// <summary>
		/// The GameObject is destroyed only in a CombatZone quest with a positive attack_distance.
		/// Unity defers Destroy to the end of the frame, so the lines after it still run.
		/// </summary>
		private void PlayOnDestroy()
		{
            BroadCastEvent(DestroyMother);
            if (attack_distance > 0f && gm.QuestData != null && gm.QuestData.QuestType == QuestType.CombatZone)
            {
                Destroy(gameObject);
            }

			OnStopBGM ();

			if (destination != null)
			{
				gm.ShowMeTheWay(destination);
			}
		}

		/// <summary>
		/// Compares positions on the XZ plane only. The first detector inside sqr_distance starts
		/// Attack; otherwise, while in Detect, the first one beyond sqr_outdistance is removed, and
		/// removing the last one calls OutDetect. Returns true when it acted or detectors is null,
		/// which ends CheckDistance; for example, with sqr_distance 121, a player 10 units away
		/// (100) starts Attack.
		/// </summary>
		private bool PlayerDistance()
		{
			if (detectors == null)
				return true;

			int count = detectors.Count;
			Vector3 pos = new Vector3(cachedTransform.position.x, 0f, cachedTransform.position.z);

			for (int i = 0; i < count; i++) {
				Transform detector = detectors[i];
				Vector3 detectPos = new Vector3(detector.position.x, 0f, detector.position.z);
				float distance = (pos - detectPos).sqrMagnitude;
			
				if (sqr_distance > 0 && distance <= sqr_distance)
				{
					InAttack();
					return true;
				}
				else if (distance > sqr_outdistance && curState == State.Detect && detectors != null)
				{
					if (detectors.Contains(detector))
						detectors.Remove(detector);

					if (detectors.Count == 0)
						OutDetect();

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Calls each non-null binding's named public instance method with no arguments via
		/// reflection; a name that does not match throws MissingMethodException.
		/// </summary>
		private void BroadCastEvent(ComponentBinding[] bindings)
		{
			if (bindings == null)
				return;

			int count = bindings.Length;
			for (int i = 0; i < count; i++) {
				ComponentBinding newBinding = bindings[i];
				if (newBinding.component != null) {
					newBinding.component.GetType ().InvokeMember (newBinding.method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, newBinding.component, null);
				}
			}
		}

		private void OnDrawGizmosSelected() 
		{
			// In the editor, draws a black cube at the centre and a red wire sphere with radius
			// attack_distance.
			Gizmos.color = Color.black;
			Gizmos.DrawCube(transform.position, Vector3.one);

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(transform.position, attack_distance);
		}

		private void OnTriggerEnter(Collider collider)
		{
			// Counts only Player-tagged colliders, only in Idle or Detect, only with detectors not
			// null and the game not ending; the first new detector starts InDetect.
			if (detectors != null && collider.CompareTag ("Player") == true && gm.CurProcess != GameMgr.GameProcess.WaitEnd && gm.CurProcess != GameMgr.GameProcess.End && (curState == State.Idle || curState == State.Detect)) {
				Transform detector = collider.transform;
				if (!detectors.Contains (detector)) {
					detectors.Add (detector);
					if (detectors.Count == 1)
						InDetect ();
				}
			}
		}

		public void OnPlayBGM()
		{
			if (play_bgm == false) {
				play_bgm = true;
				gm.PlayBGM (this, motherBGM.audio_id, motherBGM.priority);
			}
		}

		public void OnStopBGM()
		{
			if (play_bgm == true) {
				play_bgm = false;
				gm.StopBGM (this, motherBGM.audio_id);
			}
		}

		/// <summary>
		/// True while the zone still has spawners, no respawns, and is idle, detecting, or fighting
		/// with live spawners. Otherwise, while validMother is set, it rescans InAttackDistance for
		/// a Mother or ItemBaseSpawner; once validMother is false, it is never rescanned here.
		/// </summary>
		public bool IsValidPath()
		{
			if (cachedCollider != null && all.Count > 0 && respawn_count == 0) {
				if (curState == State.Idle || curState == State.Detect || (curState == State.Attack && spawned.Count > 0))
					return true;
			}

			if (validMother == true) {
				validMother = false;
				if (InAttackDistance != null) {
					int wait_count = InAttackDistance.Length;
					for (int i = 0; i < wait_count; i++) {
						ComponentBinding wait = InAttackDistance [i];
						if (wait.component != null) {
							if (wait.component is Mother || wait.component is ItemBaseSpawner)
								validMother = true;
						}
					}
				}
			}

			if (validMother == true)
				return true;

			return false;
		}
	}
	#endregion
}
