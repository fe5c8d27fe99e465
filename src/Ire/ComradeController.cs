/*
 * Drives an AI-controlled humanoid fighter whose stats come from an equipment loadout.
 * SetCharacterInfo stores the name, level and items and picks the weapon, SetAbility then derives
 * layer, stats, HP, stamina, stability and abnormal caps, and SetActionDatas loads the actions for
 * the weapon type. A fatal hit from an enemy team does not remove the body: it is left groggy on
 * the "dead" layer so an opponent can grab a breakable part (OnPart_Hold), play a fatal attack and
 * finish it on release. Back and fatal attacks pause the behavior tree with HoldAI and resume it
 * when they end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Requires CharacterController, Stamina, Status and HP on the same object; Init caches
	/// Stamina, and SetAbility writes new maxima into HP, Stamina and Status.
	/// </summary>
	[RequireComponent(typeof(CharacterController))]
	[RequireComponent(typeof(Stamina))]
	[RequireComponent(typeof(Status))]
	[RequireComponent(typeof(HP))]
	public class ComradeController : MonsterController
	{
		/// <summary>
		/// Particle prefab that LoadAdditionalData puts in the particle pool and OnHPOrbPickup
		/// spawns.
		/// </summary>
		public Transform pickupEffectPrefab;
		public int defenseLevel = 4;
		public string characterName = string.Empty;
		
		/// <summary>
		/// First loadout item whose table entry has Weapon category; while null, Weapon_Type
		/// reports None and SetActionDatas loads nothing.
		/// </summary>
		private SDataItem weapon;
		public ItemType Weapon_Type
		{
			get
			{
				if( weapon != null )
					return weapon.Type;
				return ItemType.None;
			}
		}
		/// <summary>
		/// Holds the same list instance passed to SetCharacterInfo, not a copy; SetAbility does
		/// nothing while it is null.
		/// </summary>
		private List<InventoryData> equippedItems;
		public List<InventoryData> EquippedItems
		{
			get { return equippedItems; }
		}
		
		/// <summary>
		/// Filled by AddBuff; SetAbility applies each after rebuilding ability, Reset shows their
		/// effects, and OnDie stops and clears them.
		/// </summary>
		List<Buff> buffs = new List<Buff>();
		public List<Buff> Buffs
		{
			get { return buffs; }
		}
		
		/// <summary>
		/// HPRecover affect data fetched in SetAbility; RecoverHP and OnPart_Release each overwrite
		/// its AttackRate before use, so both share one instance.
		/// </summary>
		private SDataAffect hpRecover;
		private bool isBoss;
		public bool IsBoss
		{
			get { return isBoss; }
		}
		
		/// <summary>
		/// Stamina is cached after base init so SetAbility and TryGuard can read it.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			
			stamina = this.GetComponent<Stamina>();
			moveCapacity = 1.0f;
		}
		
		/// <summary>
		/// Element is taken from the weapon before base loading, and the pickup effect is pooled so
		/// OnHPOrbPickup can spawn it later.
		/// </summary>
		public override void LoadAdditionalData ()
		{
			if( weapon != null )
				elementType = weapon.Ability.ElementType;
			if( pickupEffectPrefab != null )
			{
				Pools.AddToParticlePool(this, pickupEffectPrefab.gameObject);
			}
			base.LoadAdditionalData ();
		}
		
		/// <summary>
		/// Comrades always use monster index 0; buff effects are shown again after base reset.
		/// </summary>
		protected override void Reset()
		{
			base.Reset();
			
			monsterIndex = 0;
			
			for (int i=0, iend=buffs.Count; i<iend; ++i)
			{
				buffs[i].ShowEffect();
			}
			
			// The call omits includeInactive, so only parts under active children are marked as
			// never breaking.
			BreakablePart[] parts = this.GetComponentsInChildren<BreakablePart>();
			for (int i=0, iend=parts.Length; i<iend; ++i)
			{
				parts[i].neverBreak = true;
			}
		}
		
		public void ResetAbility()
		{
			SetAbility();
		}
		
		protected override void Update()
		{
			base.Update();
			
			// While dead but groggy, held Groggy affects are ticked each frame; a copy of
			// holdingAffects is iterated because RemoveAffect changes the original, and an affect
			// is removed once Apply returns true.
			if( !hp.IsAlive && status.IsGroggy )
			{
				List<Affect> removeAffects = new List<Affect>(holdingAffects);
				for (int i=0, iend=removeAffects.Count; i<iend; ++i)
				{
					Affect aff = removeAffects[i];
					if( aff is Affect_Groggy )
					{
						bool ret = aff.Apply();
						if( ret )
						{
							this.RemoveAffect(aff);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The buff uses this controller as both source and target; SetAbility applies every buff
		/// after it rebuilds ability from the items.
		/// </summary>
		public void AddBuff(SDataSkill data)
		{
			Buff buff = new Buff();
			buff.Init(this, this, data);
			buffs.Add(buff);
		}
		
		/// <summary>
		/// Rebuilds derived stats in order: weapon element, abnormal and guard, base ability from
		/// items, buffs, level-table additions, then maxima that read the finished ability. Buffs
		/// and level values add to the fresh ability, so moving them before GetAbility would lose
		/// them.
		/// </summary>
		protected override void SetAbility()
		{
			if( equippedItems == null )
				return;
			
			// Blue team goes on the player layer; any other team becomes Nightmare tribe on the
			// nightmare layer, and the layer later selects the mask in GetHostileLayers.
			if( teamType == global::TeamType.Blue )
			{
				this.gameObject.layer = LayerMask.NameToLayer("player");
			}
			else
			{
				tribe = global::Tribe.Nightmare;
				this.gameObject.layer = LayerMask.NameToLayer("nightmare");
			}
			
			// A loadout without a weapon item keeps the current element, abnormal and guard values.
			if( weapon != null )
			{
				elementType = weapon.Ability.ElementType;
				abnormalType = weapon.Ability.AbnormalType;
				guardLevel = weapon.Ability.GuardLevel;
			}
			backAttackable = true;
			
			// The previous ability object is passed back to the calculator before a new one is
			// computed from the equipped items.
			AbilityCalculator.RefundAbilityVariable(ability);
			ability = AbilityCalculator.GetAbility(equippedItems);

			for (int i=0, iend=buffs.Count; i<iend; ++i)
			{
				buffs[i].Apply();
			}
			
			// When no level row exists, HP, stamina, speed, stability, abnormal caps and hpRecover
			// are all left as they were.
			SDataPlayer info = SystemDataMgr.Instance.PlayerMgr.Find(level);
			if( info != null )
			{
				ability.Force += info.Force;
				ability.Stability += info.Stability;
				ability.DecStability += info.DecStability;
				
				if( hp != null )
				{
					hp.maxHealth = AbilityCalculator.GetMaxHP(info, ability);
					hp.Reset();
					
					// Skill values scale by 0.0001: AutoRecovery 500 is 0.05, so 1000 max HP
					// yields 50 extra life.
					float lifeValue = hp.maxHealth * (ability.GetSkillValue(SkillType.AutoRecovery) * 0.0001f);
					hp.SetExtraLife(lifeValue);
				}
				
				if( stamina != null )
				{
					stamina.maxStamina = AbilityCalculator.GetMaxST(info, ability);
					stamina.maxRecoverPerSec = info.Max_ST_Recover;
					// Example: table recovery 10 per second with AddRecoveryST 2000 becomes 10 ×
					// 1.2 = 12.
					stamina.maxRecoverPerSec *= (1.0f + ability.GetSkillValue(SkillType.AddRecoveryST) * 0.0001f);
					stamina.Reset();
				}
				
				curMoveSpeed = moveSpeed;
				// Example: moveSpeed 4 with AddMoveSpeed 2500 gives 4 + 1 = 5 for running and 2.5
				// for walking.
				curMoveSpeed += moveSpeed * (ability.GetSkillValue(SkillType.AddMoveSpeed) * 0.0001f);
				speedRun = curMoveSpeed;
				speedWalk = curMoveSpeed / 2.0f;
				
				if( status != null )
				{
					status.MaxStability = ability.Stability * (1.0f+ability.GetSkillValue(SkillType.AddStability) * 0.0001f);
					// Stability decay per second scales with max HP: 2000 max HP and DecStability
					// 50 give 2000 × 0.005 = 10.
					status.MaxDecStabilityPerSec = hp.maxHealth * (ability.DecStability * 0.0001f);
					status.SetGroggyAffect(this.GetAffect(AffectType.Groggy.ToString()));
					// Each abnormal the status has gets its cap from the level row and its affect
					// from the player affect table; abnormals the status lacks are skipped.
					Abnormal stun = status.GetAbnormal(global::AbnormalType.Stun);
					if( stun != null )
					{
						stun.maxValue = info.StunResist;
						stun.SetAffectData(this.GetAffect(global::AbnormalType.Stun.ToString()));
					}
					Abnormal weak = status.GetAbnormal(global::AbnormalType.Weak);
					if( weak != null )
					{
						weak.maxValue = info.WeakResist;
						weak.SetAffectData(this.GetAffect(global::AbnormalType.Weak.ToString()));
					}
					Abnormal poison = status.GetAbnormal(global::AbnormalType.Poison);
					if( poison != null )
					{
						poison.maxValue = info.PoisonResist;
						poison.SetAffectData(this.GetAffect(global::AbnormalType.Poison.ToString()));
					}
					Abnormal explosion = status.GetAbnormal(global::AbnormalType.Explosion);
					if( explosion != null )
					{
						explosion.maxValue = info.ExplosionResist;
						explosion.SetAffectData(this.GetAffect(global::AbnormalType.Explosion.ToString()));
					}
					// Runs only after every cap and affect above has been set.
					status.Reset();
				}
				
				hpRecover = GetAffect(AffectType.HPRecover.ToString());
				if( hpRecover != null )
				{
					hpRecover.Init(this);
				}
			}
		}
		
		/// <summary>
		/// Must run before SetAbility and SetActionDatas, which do nothing until items and weapon
		/// exist. A null list keeps the earlier items and weapon; the search stops at the first
		/// Weapon-category item, so later weapons are ignored.
		/// </summary>
		public void SetCharacterInfo(bool is_boss, string name, int lv, List<InventoryData> items)
		{
			isBoss = is_boss;
			characterName = name;
			level = lv;
			if( items != null )
			{
				equippedItems = items;
				for( int i=0, iend=items.Count; i<iend; ++i ) 
				{
					InventoryData data = items[i];
					SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(data.item_index, false);
					if (item.Category == ItemCategory.Weapon)
					{
						weapon = item;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Looks affects up by name in the player affect table, so Groggy, Stun, Weak, Poison,
		/// Explosion and HPRecover all come from player data.
		/// </summary>
		public override SDataAffect GetAffect(string name)
		{
			return SystemDataMgr.Instance.PlayerAffectMgr.Find(name);
		}
		
		/// <summary>
		/// Without a weapon it returns before clearing, so existing actions and affects stay. For
		/// duplicate names only the first action is initialised and kept; SetAffects runs even when
		/// the weapon type has no list.
		/// </summary>
		protected override void SetActionDatas()
		{
			if( weapon == null )
				return;
			
			actionDatas.Clear();
			string weaponType = weapon.Type.ToString();
			List<SDataAction> list = SystemDataMgr.Instance.PlayerActionMgr.Find(weaponType);
			if( list != null )
			{
				for( int i=0, iend=list.Count; i<iend; ++i ) 
				{
					SDataAction data = list[i];
					if( !actionDatas.ContainsKey(data.Name) )
					{
						data.Init(this);
						actionDatas.Add(data.Name, data);
					}
				}
			}
			
			SetAffects();
		}
		
		/// <summary>
		/// Rate is 5000 plus AddRecoveryHP, so a skill value of 1000 gives 6000; the value is
		/// written into the shared hpRecover data before the affect is built.
		/// </summary>
		public override void RecoverHP()
		{
			if( hpRecover != null )
			{
				Affect_HPRecover affect = new Affect_HPRecover();
				hpRecover.AttackRate = 5000;
				hpRecover.AttackRate += (int)ability.GetSkillValue(SkillType.AddRecoveryHP);
				
				affect.Init(this, this, ActionType.Enclose, hpRecover, Vector3.zero);
				affect.Apply();
			}
		}
		
		/// <summary>
		/// Covers renderers under inactive children but skips disabled renderers. Reading material
		/// gives each renderer its own material instance, and with lighting on _Color comes from
		/// the game manager's player skin.
		/// </summary>
		public void SetRimMaterial(Color main_color, Color rim_color, float rim_power, float rim_intensity, float intensity)
		{
			if( gm == null )
				return;
			GameMgr.SkinMaterial skin = gm.playerMaterial;
			
			Renderer[] renderers = this.GetComponentsInChildren<Renderer>(true);
			for (int i=0, iend=renderers.Length; i<iend; ++i)
			{
				Renderer rend = renderers[i];
				if( !rend.enabled )
					continue;
				
				if( GameCore.UseLight )
				{
					if( rend.material.HasProperty("_Color") )
					{
						rend.material.SetColor("_Color", skin.mainColor);
					}
				}
				rend.material.SetColor("_RimColor", rim_color);
				rend.material.SetFloat("_RimPower", rim_power);
			}
		}
		
		/// <summary>
		/// Refuses while a back attack is running; otherwise starts one on the found target, which
		/// also pauses the AI through StartBack_Attack.
		/// </summary>
		public override bool TryBackAttack()
		{
			if( IsBackAttacking )
				return false;
			
			MoveController target = FindBackAttackTarget();
			if( target != null )
			{
				return StartBack_Attack(target);
			}
			return false;
		}
		
		/// <summary>
		/// Returns 0 for no guard, 1 when guarding without 50 stamina, or guardLevel plus 0 or 3
		/// from the AddGuardLevel roll; for example guardLevel 2 with a won roll gives 5. The guard
		/// counts only when the angle between attack direction and facing exceeds guardAngle.
		/// </summary>
		public override int TryGuard(Vector3 attack_dir)
		{
			if( characterAnimation != null && characterAnimation.IsGuarding() && attack_dir != Vector3.zero )
			{
				float angle = Vector3.Angle(attack_dir, cachedTransform.forward);
				
				if( Mathf.Abs(angle) > guardAngle )
				{
					if( stamina.IsEnough(50.0f) )
					{
						// With IsEnough(50) passing but stamina not above zero, the method falls
						// through to 0.
						if( stamina.stamina > 0.0f )
						{
							int grade = 0;
							// The skill value is the chance passed to CheckProbability; a win adds
							// 3 and shows the skill's particle effect.
							if( Util.CheckProbability((int)ability.GetSkillValue(SkillType.AddGuardLevel)) )
							{
								grade = 3;
								SDataSkill data = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(SkillType.AddGuardLevel);
								if( data != null )
								{
									data.ShowParticleEffect(this);
								}
							}
							
							return guardLevel + grade;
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
		/// After a successful base parry: one second of invincibility and a 30 skill cooldown
		/// started on the behavior tree.
		/// </summary>
		public override bool OnSuccessParry(MoveController attacker)
		{
			if( base.OnSuccessParry(attacker) )
			{
				hp.Invincible(1.0f);
				float timeMS = 30.0f;
				behaviorTree.OnUseSkill(timeMS);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Each spawn reruns Reset so buff effects and unbreakable parts are set again.
		/// </summary>
		public override void OnSpawned()
		{
			Reset();
		}
		
		/// <summary>
		/// Buffs always end on death. A fatal hit from an opposing team on a body not held or
		/// groggy keeps it in place: it moves to the dead layer, ends combat, actions and attacks,
		/// starts groggy and tells the killer through OnMakeFatal. Deaths from ReleaseGroggy fail
		/// the team test because their creator is this controller, so they take the base path.
		/// </summary>
		public override void OnDie(Affect_Damage affect)
		{
			for (int i=0, iend=buffs.Count; i<iend; ++i)
			{
				buffs[i].Stop();
			}
			buffs.Clear();
			
			if( affect.IsFatal() && partAttackBy == null && status != null && !status.IsGroggy && affect.Creator.TeamType != TeamType.None && teamType != affect.Creator.TeamType )
			{
				this.gameObject.layer = LayerMask.NameToLayer("dead");
				EndCombat();
				behaviorTree.OnDie(affect);
				if( status != null )
					status.OnDie();
				// A running back attack is ended properly; otherwise back-attack state is only
				// reset.
				if( backAttackTo != null )
				{
					EndBack_Attack();
				}
				else
				{
					ResetBack_Attack();
				}
				backAttackTo = null;
				if( partAttackTo != null )
				{
					EndPart_Attack();
				}
				partAttackTo = null;
				checkGroundTime = 0;
				ClearAniActions();
				ClearAffects();
				if( decalShadow != null )
					decalShadow.gameObject.SetActive(false);
				
				status.StartGroggy();
				
				ShakeCameraOnDie(affect);
				
				affect.Creator.OnMakeFatal(this);
			}
			else
			{
				base.OnDie(affect);
			}
		}
		
		/// <summary>
		/// On ExplosionFinished, each fragment the pool reports active gets light probes, a -90°
		/// turn about X and, when decay is set, a Dissolve copied from it; then this body's
		/// renderers are hidden.
		/// </summary>
		public override void OnExplosion(float timeMS, Exploder.ExploderObject.ExplosionState state)
		{
			switch( state )
			{
			case Exploder.ExploderObject.ExplosionState.ExplosionFinished:
				List<Exploder.Fragment> activeFragments = Exploder.FragmentPool.Instance.GetActiveFragments();
				for (int i=0, iend=activeFragments.Count; i<iend; ++i)
				{
					Exploder.Fragment fragment = activeFragments[i];
					fragment.meshRenderer.useLightProbes = true;
					fragment.transform.Rotate(new Vector3(1, 0, 0), -90);
					if( decay != null )
					{
						// An existing Dissolve is reused so repeated explosions do not stack
						// components.
						Dissolve dissolver = fragment.gameObject.GetComponent<Dissolve>();
						if( dissolver == null )
						{
							dissolver = fragment.gameObject.AddComponent<Dissolve>();
						}
						dissolver.dissolveShader = decay.dissolveShader;
						dissolver.dissolvePattern = decay.dissolvePattern;
						dissolver.dissolveEmissionColor = decay.dissolveEmissionColor;
						dissolver.dissolveSpeed = decay.dissolveSpeed;
						dissolver.dissolveThickness = decay.dissolveThickness;
						dissolver.DissolveIt();
					}
				}
				
				Util.SetRendererRecursively(cachedTransform, false);
				break;
			}
		}
		
		/// <summary>
		/// Blue-team comrades play the success animation; other teams are killed.
		/// </summary>
		public override void OnPlayerSuccess ()
		{
			if( teamType == global::TeamType.Blue )
			{
				if( characterAnimation != null )
					characterAnimation.Mission_Success();
			}
			else
			{
				if( hp != null )
					hp.KillMySelf(DestructionType.Normal);
			}
		}
		
		/// <summary>
		/// Mirror of OnPlayerSuccess: blue comrades die when the player fails, others play the
		/// success animation.
		/// </summary>
		public override void OnPlayerFail()
		{
			if( teamType == global::TeamType.Blue )
			{
				if( hp != null )
					hp.KillMySelf(DestructionType.Normal);
			}
			else
			{
				if( characterAnimation != null )
					characterAnimation.Mission_Success();
			}
		}
		
		/// <summary>
		/// The particle spawns at the point named Center, using the prefab pooled in
		/// LoadAdditionalData.
		/// </summary>
		public override void OnHPOrbPickup(float add)
		{
			if( hp != null )
			{
				hp.AddHP(add);
			}
			
			if( pickupEffectPrefab != null )
			{
				CreateParticle(pickupEffectPrefab, "Center", true);
			}
		}
		
		/// <summary>
		/// Mask follows the current layer set by SetAbility; any other layer, including dead, gives
		/// 0. Example: with nightmare 9, fallen 10 and giant 11, a player-layer comrade gets 512 |
		/// 1024 | 2048 = 3584.
		/// </summary>
		public override int GetHostileLayers()
		{
			int hostileLayers = 0;
			switch(LayerMask.LayerToName(this.gameObject.layer))
			{
			case "player":
				hostileLayers = 1 << LayerMask.NameToLayer("nightmare") | 
								1 << LayerMask.NameToLayer("fallen") | 
								1 << LayerMask.NameToLayer("giant");
				break;
				
			case "nightmare":
				hostileLayers = 1 << LayerMask.NameToLayer("player") | 
								1 << LayerMask.NameToLayer("fallen") | 
								1 << LayerMask.NameToLayer("giant");
				break;
			}
			
			return hostileLayers;
		}
		
		
		/// <summary>
		/// Succeeds only with a behavior tree that reports a skill ready; cool_time goes straight
		/// to OnUseSkill.
		/// </summary>
		public override bool StartSkillCoolTime(Command cmd, float cool_time)
		{
			if( behaviorTree != null )
			{
				if( !behaviorTree.IsSkillReady )
				{
					return false;
				}
				
				float TIME_MS = cool_time;
				
				behaviorTree.OnUseSkill(TIME_MS);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Accepts a grab only on a body left by OnDie's fatal path: not stiffened, other team, not
		/// alive, not already held. The attacker must be alive and not busy with another back or
		/// part attack; then groggy ends, movement stops and the attacker starts its fatal attack.
		/// </summary>
		public override bool OnPart_Hold(MoveController attacker, BreakablePart breakable_part)
		{
			if( characterAnimation.IsStiffen() )
				return false;
			
			if( this.teamType == attacker.TeamType )
				return false;
			
			if( hp.IsAlive )
				return false;
			
			if( partAttackBy != null )		//최초 충돌 발생으로 Fatal 발생시에 OnPart_Hold는 1회에 한하여 진입
				return false;
			
			if( attacker != null )
			{
				if( !attacker.HP.IsAlive )
					return false;
				
				if( attacker.IsBackAttacking || attacker.IsPartAttacking )
					return false;
				
				if( status != null )
					status.EndGroggy();
				this.Stop();
			
				characterAnimation.Part_Hold(breakable_part);
				partAttackBy = attacker;
				partAttackBy.StartFatal_Attack(this, breakable_part);
				if( gm != null )
					gm.OnPart_Hold();
				return true;
			}
			return false;
		}
		
		public override void OnPart_Hit(BreakablePart breakable_part)
		{
			characterAnimation.Part_Hit(breakable_part);
		}
		
		/// <summary>
		/// Finishes the held body with a non-defensible damage affect credited to the holder, using
		/// Blast destruction when gore is on and the body explodes on death. The holder then heals
		/// at rate 4000, and the hold is cleared last so both affects can still read it.
		/// </summary>
		public override void OnPart_Release(BreakablePart breakable_part)
		{
			SDataAffect affectData = new SDataAffect();
			if( affectData != null )
			{
				affectData.Type = AffectType.Damage;
				if( explodeOnDie && GameCore.UseGore )
				{
					affectData.DestructionType = DestructionType.Blast;
				}
				else
				{
					affectData.DestructionType = DestructionType.None;
				}
				// 10000 is the full rate on the 0.0001 scale used by the skill values above.
				affectData.AttackRate = 10000;
				affectData.ElementRate = 10000;
				affectData.AbnormalRate = 10000;
				affectData.DefenseRate = 10000;
				affectData.NormalAttackLevel = 1;
				affectData.GuardAttackLevel = 1;
				affectData.Defensible = false;
				affectData.NumDot = 1;
				affectData.EffectName = string.Empty;
				affectData.EffectDummyName = string.Empty;
				affectData.Fatal = false;
				
				Affect_Damage dieAff = new Affect_Damage();
				dieAff.Init(partAttackBy, this, ActionType.Enclose, affectData, Vector3.zero);
				
				OnDie(dieAff);
			}
			
			if( hpRecover != null )
			{
				Affect_HPRecover affect = new Affect_HPRecover();
				hpRecover.AttackRate = 4000;
				
				affect.Init(this, partAttackBy, ActionType.Enclose, hpRecover, Vector3.zero);
				affect.Apply();
			}
			
			partAttackBy = null;
		}
		
		/// <summary>
		/// Hands the victim to the behavior tree; EndPart_Attack clears it again.
		/// </summary>
		public override void OnMakeFatal(MoveController target)
		{
			if( behaviorTree != null )
			{
				behaviorTree.FatalTarget = target;
			}
		}
		
		/// <summary>
		/// Ignored when already groggy; otherwise navigation stops, the groggy animation plays and
		/// Red-team comrades notify the game manager before base handling.
		/// </summary>
		public override void MakeGroggy(float hold_time)
		{
			if( status.IsGroggy )
				return;
			
			DisableNaviAgent();
			
			characterAnimation.Groggy();
			
			if( gm != null && teamType == global::TeamType.Red )
				gm.OnMakeGroggy(this);
			
			base.MakeGroggy(hold_time);
		}
		
		/// <summary>
		/// Does nothing while held or not groggy. Otherwise groggy ends and the body is finished
		/// with a self-credited damage affect, so OnDie takes the base path.
		/// </summary>
		public override void ReleaseGroggy()
		{
			if( partAttackBy != null )
			{
				return;
			}
			
			if( status != null )
			{
				if( !status.IsGroggy )
				{
					
					return;
				}
				status.EndGroggy();
			}
			
			SDataAffect affectData = new SDataAffect();
			if( affectData != null )
			{
				affectData.Type = AffectType.Damage;
				affectData.DestructionType = DestructionType.None;
				affectData.AttackRate = 10000;
				affectData.ElementRate = 10000;
				affectData.AbnormalRate = 10000;
				affectData.DefenseRate = 10000;
				affectData.NormalAttackLevel = 1;
				affectData.GuardAttackLevel = 1;
				affectData.Defensible = false;
				affectData.NumDot = 1;
				affectData.EffectName = string.Empty;
				affectData.EffectDummyName = string.Empty;
				affectData.Fatal = false;
				
				Affect_Damage dieAff = new Affect_Damage();
				dieAff.Init(this, this, ActionType.Enclose, affectData, Vector3.zero);
				
				OnDie(dieAff);
			}
			partAttackBy = null;
			base.ReleaseGroggy();
		}
		
		/// <summary>
		/// The AI is paused only when the base accepts the back attack.
		/// </summary>
		public override bool StartBack_Attack(MoveController target)
		{
			if( base.StartBack_Attack(target) )
			{
				behaviorTree.HoldAI();
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns early without a target, so an unmatched call does not resume the AI.
		/// </summary>
		public override void EndBack_Attack()
		{
			if( backAttackTo == null )
				return;
			
			behaviorTree.ResumeAI();
			base.EndBack_Attack();
		}
		
		/// <summary>
		/// Ignored while another back or part attack runs. Facing is reversed for head grabs with
		/// every listed weapon but Gauntlet and for chest grabs with every listed weapon but Hammer
		/// and Lance; other parts keep the victim's facing. The attacker is then placed 0.01 units
		/// back along that facing from the victim's position.
		/// </summary>
		public override void StartFatal_Attack(MoveController target, BreakablePart breakable_part)
		{
			if( IsPartAttacking || IsBackAttacking )
			{
				return;
			}
			
			behaviorTree.HoldAI();
			partAttackTo = breakable_part;
			Vector3 forward = target.CachedTransform.forward;
			Vector3 position = target.CachedTransform.position;
			switch( breakable_part.part )
			{
			case BodyParts.Head:
				switch(Weapon_Type)
				{
				case ItemType.Gauntlet:
					break;
				
				case ItemType.Dual:
					forward = -forward;
					break;
				
				case ItemType.Hammer:
					forward = -forward;
					break;
				
				case ItemType.Lance:
					forward = -forward;
					break;
				
				case ItemType.Blade:
					forward = -forward;
					break;
				
				case ItemType.Tachi:
					forward = -forward;
					break;
				case ItemType.OneHand:
					forward = -forward;
					break;
				}
				break;
			case BodyParts.Chest:
				switch(Weapon_Type)
				{
				case ItemType.Gauntlet:
					forward = -forward;
					break;
				
				case ItemType.Dual:
					forward = -forward;
					break;
				
				case ItemType.Hammer:
					break;
				
				case ItemType.Lance:
					break;
				
				case ItemType.Blade:
					forward = -forward;
					break;
				
				case ItemType.Tachi:
					forward = -forward;
					break;
				case ItemType.OneHand:
					forward = -forward;
					break;
				}
				break;
			}
			
			cachedTransform.position = position - forward * 0.01f;
			cachedTransform.forward = forward;
			
			characterAnimation.Fatal_Attack(breakable_part);
			base.StartFatal_Attack(target, breakable_part);
		}
		
		/// <summary>
		/// Breaks the part and clears the fatal target; if this attacker died meanwhile, the AI
		/// stays paused and base cleanup is skipped.
		/// </summary>
		public override void EndPart_Attack()
		{
			if( partAttackTo != null )
			{
				if( behaviorTree != null )
				{
					behaviorTree.FatalTarget = null;
				}
				partAttackTo.Broken();
				partAttackTo = null;
				
				if( !hp.IsAlive )
					return;
				
				behaviorTree.ResumeAI();
				base.EndPart_Attack();
			}
		}
		
		/// <summary>
		/// Alive bodies take every affect. A dead body neither groggy nor held takes only Groggy
		/// affects, applied at once and stopped when Apply returns true or kept in holdingAffects
		/// for Update; all other affects on a dead body are dropped.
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
		
		/// <summary>
		/// Example: Force 100 with AddForce 1500 gives 100 × 1.15 = 115.
		/// </summary>
		public override float GetForce()
		{
			float force = ability.Force * (1.0f + ability.GetSkillValue(SkillType.AddForce)*0.0001f);
			return force;
		}
		
		public override int GetWeaponGrade()
		{
			if( weapon != null )
			{
				return weapon.Grade;
			}
			return base.GetWeaponGrade();
		}
		
		/// <summary>
		/// A positive viewHeight wins; otherwise the collider's top is used, or the transform's
		/// height when there is no collider.
		/// </summary>
		public override float GetViewHeight()
		{
			if( viewHeight <= 0.0f )
			{
				if( cachedCollider != null )
				{
					return cachedCollider.bounds.max.y;
				}
				return cachedTransform.position.y;
			}
			return viewHeight;
		}
	}
}
