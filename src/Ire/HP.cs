/*
 * Keeps a character's health and the visual feedback for taking damage. OnDamage lowers health and
 * either plays hit effects, uses a one-time extra life, or hands death to OnDie, which resets the
 * blink, invincibility and berserker effect before calling the owning MoveController. Hits make
 * the character's renderers glow: SetBlinkMaterial must run first to cache each renderer's
 * emission colour, after which PlayDamageEffect starts a timer that UpdateBlink fades each frame.
 * Damage particles go into the owner's pool through SetParticlePrefabs and are spawned through the
 * owner. A berserker particle stays attached while the owner reports berserker power and is
 * despawned when it drops to zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	public class HP : MonoBehaviour
	{
		/// <summary>
		/// Upper bound for health; AddHP and the extra-life revive clamp to it, and NormalizedHP
		/// divides by it.
		/// </summary>
		public float maxHealth = 1000;      // 최대 HP
		public float health;                // 현재 체력
		public float blinkTime = 0.2f;
		public Color blinkColor = Color.yellow;

		private bool invincible;
	
		public Transform smallDamagePrefab;
		public Transform bigDamagePrefab;
		public Transform fireDamagePrefab;
		public Transform windDamagePrefab;
		public Transform electronicDamagePrefab;
		public Transform darknessDamagePrefab;

		private MoveController owner;
		private float blinkIntensity;
		private GameObject berserker;
		private Dictionary<Renderer, SaveMaterial> blinkMaterials;
		private float curBlinkTime;
		/// <summary>
		/// Zero means unset; a positive value is the health restored on the next fatal hit, and -1
		/// after it has been used.
		/// </summary>
		private float extraLife;

		class SaveMaterial
		{
			public Color color;
		}

		public bool IsInvincible
		{
			get { return invincible; }
		}

		public bool IsAlive
		{
			get 
			{
				// Exactly zero counts as dead, which is what OnDie and the fatal branch of
				// OnDamage store.
				if (health > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public float NormalizedHP
		{
			get { return this.health / this.maxHealth; }
		}

		
		void Awake()
		{
			owner = GetComponent<MoveController>();
		}

		/// <summary>
		/// Registers each assigned damage prefab with the owner's particle pool; owner is looked up
		/// again in case this runs before Awake.
		/// </summary>
		public void SetParticlePrefabs()
		{
			if (owner == null)
			{
				owner = GetComponent<MoveController>();
			}

			if (smallDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, smallDamagePrefab.gameObject);
			}

			if (bigDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, bigDamagePrefab.gameObject);
			}

			if (fireDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, fireDamagePrefab.gameObject);
			}

			if (windDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, windDamagePrefab.gameObject);
			}

			if (electronicDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, electronicDamagePrefab.gameObject);
			}

			if (darknessDamagePrefab != null)
			{
				Pools.AddToParticlePool(owner, darknessDamagePrefab.gameObject);
			}
		}

		void OnDestroy()
		{
			smallDamagePrefab = null;
			bigDamagePrefab = null;
			fireDamagePrefab = null;
			windDamagePrefab = null;
			electronicDamagePrefab = null;
			darknessDamagePrefab = null;

			// Returns a live berserker particle to the pool so it is not left behind after this
			// component is destroyed.
			DestroyBerserkerEffect();
		}
		
		/// <summary>
		/// Refills health and removes the berserker effect and invincibility; extraLife is left as
		/// it is.
		/// </summary>
		public void Reset()
		{
			health = maxHealth;

			DestroyBerserkerEffect();
			UnInvincible();
		}

		void Update()
		{
			UpdateBlink();
		}
		
		/// <summary>
		/// Does nothing until SetBlinkMaterial has built the renderer cache.
		/// </summary>
		void UpdateBlink()
		{
			if (blinkMaterials == null)
			{
				return;
			}

			if (curBlinkTime > 0)
			{
				float intensity = 1;
				Color color = Color.white;

				curBlinkTime -= Time.deltaTime;
				if (curBlinkTime > 0)
				{
					foreach (var item in blinkMaterials)
					{
						// Intensity falls linearly from blinkIntensity to 0 over blinkTime; e.g.
						// blinkTime 0.2 with 0.05 left gives 1 - 0.25 = 0.75, so 25% of
						// blinkIntensity.
						intensity = Mathf.Lerp(blinkIntensity, 0, 1 - (curBlinkTime / blinkTime));
						color = blinkColor;

						SetBlink(item.Key, intensity, color);
					}
				}
				else
				{
					ClearBlink();
				}
			}
		}

		/// <summary>
		/// Writes each cached renderer's saved emission colour scaled by zero and sets the timer to
		/// 0 so UpdateBlink stops.
		/// </summary>
		void ClearBlink()
		{
			if (blinkMaterials == null)
			{
				return;
			}

			foreach (var item in blinkMaterials)
			{
				SetBlink(item.Key, 0, item.Value.color);
			}
			
			curBlinkTime = 0;
		}
		
		void SetBlink(Renderer r, float intensity, Color color)
		{
			// Disabled or destroyed renderers are skipped so a hidden part does not get its
			// material touched.
			if (r == null || r.enabled == false)
			{
				return;
			}

			if (r.enabled && r.material != null)
			{
				r.material.EnableKeyword("_EMISSION");
				r.material.SetColor("_EmissionColor", color * intensity);
			}
		}

		/// <summary>
		/// On the first call caches every valid mesh or skinned mesh renderer under this object
		/// with its current emission colour, giving one an _EmissionColor of black if it lacks the
		/// property. Later calls keep the cache and only reset each entry. A blinkTime of 0 or less
		/// turns the whole blink off.
		/// </summary>
		public void SetBlinkMaterial(float blink_intensity)
		{
			if (blinkTime <= 0)
			{
				return;
			}

			if (blinkMaterials == null)
			{
				blinkMaterials = new Dictionary<Renderer, SaveMaterial>();

				Renderer[] rs = GetComponentsInChildren<Renderer>();
				for (int i = 0, count = rs.Length; i < count; ++i)		
				{
					Renderer m = rs[i];

					if (Util.IsValidRenderer(m) == false)
					{
						continue;
					}

					if ((m is MeshRenderer)
						|| (m is SkinnedMeshRenderer))
					{						
						m.material.EnableKeyword("_EMISSION");

						SaveMaterial save = new SaveMaterial();
						if (m.material.HasProperty("_EmissionColor") == false)
						{
							m.material.SetColor("_EmissionColor", Color.black);
						}

						save.color = m.material.GetColor("_EmissionColor");

						blinkMaterials.Add(m, save);
					}
				}
			}
			else
			{
				foreach (var item in blinkMaterials)
				{
					SetBlink(item.Key, 0, item.Value.color);
				}
			}
			
			blinkIntensity = blink_intensity;
			// The timer starts stopped; only PlayDamageEffect starts a blink.
			curBlinkTime = 0;
		}

		public void OnDamage(Affect_Damage affect, bool is_suspend)
		{
			if (IsAlive == false)
			{
				return;
			}

			// Only the physical part of the affect is subtracted here, and a suspended hit
			// subtracts nothing but can still trigger effects below.
			float damage = affect.GetPhysicalDamage();

			if (is_suspend)
			{
				damage = 0;
			}

			health -= damage;
			if (health <= 0)
			{
				PlayDamageEffect(affect);

				// The extra life is used once: health becomes the stored amount clamped to
				// maxHealth, and -1 blocks SetExtraLife from arming it again.
				if(extraLife > 0)
				{
					health = Mathf.Clamp(extraLife, 0, maxHealth);
					extraLife = -1;
					owner.UseExtraLife();
					CheckIfBerserker();
				}
				else
				{
					// 죽음
					health = 0;
					OnDie(affect);
				}
			}
			else
			{
				// While invincible the damage is still taken; only the hit effect and berserker
				// check are skipped.
				if (invincible == false)
				{
					PlayDamageEffect(affect);
					CheckIfBerserker();
				}
			}
		}

		/// <summary>
		/// The blink timer is started before the guard check, so guarded hits still flash but spawn
		/// no particles.
		/// </summary>
		void PlayDamageEffect(Affect_Damage affect)
		{
			curBlinkTime = blinkTime;
			if (affect.GetGuardLevel() > 0)
			{
				// 방어 용인 때에는 파티클을 생성하지 않는다.
				return;
			}

			bool is_big_damage = affect.IsBigDamage();
			if (is_big_damage)
			{  
				if (bigDamagePrefab != null)
				{
					owner.CreateParticle(bigDamagePrefab, "Center", false);
				}
			}
			else
			{
				if (smallDamagePrefab != null)
				{
					owner.CreateParticle(smallDamagePrefab, "Center", false);
				}
			}

			if (affect.GetActionType() != ActionType.None)
			{
				Transform t = null;
				// An element resistance of 3000 or more suppresses that element's particle; an
				// owner without Ability always gets it.
				float min_resist = 3000;
				
				switch (affect.Creator.ElementType)
				{
					case ElementType.Fire:					
						if (owner.Ability == null || owner.Ability.FireResist < min_resist)
						{
							t = fireDamagePrefab;
						}
						break;

					case ElementType.Wind:
						if (owner.Ability == null || owner.Ability.WindResist < min_resist)
						{
							t = windDamagePrefab;
						}
						break;

					case ElementType.Electronic:
						if (owner.Ability == null || owner.Ability.ElectronicResist < min_resist)
						{
							t = electronicDamagePrefab;
						}
						break;

					case ElementType.Darkness:
						if (owner.Ability == null || owner.Ability.DarknessResist < min_resist)
						{
							t = darknessDamagePrefab;
						}
						break;
				}
				
				if (t != null)
				{
					owner.CreateParticle(t, "Center", true);
				}
			}
		}

		public void OnDie(Affect_Damage affect)
		{
			health = 0;
			
			ClearBlink();
			UnInvincible();
			DestroyBerserkerEffect();
			
			owner.OnDie(affect);
		}

		/// <summary>
		/// Builds a damage affect with full rates that cannot be defended and passes it straight to
		/// OnDie, so health goes to 0 without running OnDamage or the extra life.
		/// </summary>
		public void KillMySelf(DestructionType destruction_type = DestructionType.Normal)
		{           
			if (IsAlive == false)
			{
				return;
			}

			Affect_KillMySelf affect = null;
			SDataAffect sDataAffect = new SDataAffect();
			if (sDataAffect != null)
			{
				sDataAffect.Type = AffectType.Damage;
				sDataAffect.DestructionType = destruction_type;
				sDataAffect.AttackRate = 10000;
				sDataAffect.ElementRate = 10000;
				sDataAffect.AbnormalRate = 10000;
				sDataAffect.DefenseRate = 10000;
				sDataAffect.NormalAttackLevel = 1;
				sDataAffect.GuardAttackLevel = 1;
				sDataAffect.Defensible = false;
				
				sDataAffect.NumDot = 1;
				sDataAffect.EffectName = string.Empty;
				sDataAffect.EffectDummyName = string.Empty;
				
				sDataAffect.Fatal = false;

				affect = new Affect_KillMySelf();
				affect.Init(owner, owner, ActionType.Enclose, sDataAffect, Vector3.zero);

				OnDie(affect);
			}
		}

		/// <summary>
		/// A pending UnInvincible call is not extended: a second call while invincible keeps the
		/// first delay.
		/// </summary>
		public void Invincible(float delay)
		{
			if (IsAlive == false)
			{
				return;
			}

			if (IsInvoking("UnInvincible") == false)
			{
				invincible = true;
				Invoke("UnInvincible", delay);
			}
		}

		public void UnInvincible()
		{
			CancelInvoke("UnInvincible");
			invincible = false;
		}

		public void AddHP(float add)
		{
			if (IsAlive == false)
			{
				return;
			}

			this.health += add;
			this.health = Mathf.Clamp(this.health, 0, this.maxHealth);

			CheckIfBerserker();
		}

		/// <summary>
		/// Only arms the extra life when none is pending and it has not been used; non-positive
		/// amounts are ignored.
		/// </summary>
		public void SetExtraLife(float extra_life)
		{
			if (extra_life <= 0)
			{
				return;
			}

			if(extraLife == 0)
			{
				extraLife = extra_life;
			}
		}

		/// <summary>
		/// Creates the berserker skill's particle once while the owner has berserker power and
		/// removes it when the power is zero or less.
		/// </summary>
		public void CheckIfBerserker()
		{ 
			if(owner.GetBerserkerPower() > 0)
			{
				if(berserker == null)
				{
					SDataSkill skillData = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(SkillType.Berserker);
					if (skillData != null)
					{
						berserker = skillData.ShowParticleEffect(owner);
					}
				}
			}
			else
			{
				DestroyBerserkerEffect();
			}
		}

		void DestroyBerserkerEffect()
		{
			if(berserker != null)
			{
				Pools.Despawn(berserker);				
			}
			berserker = null;
		}
	}
}
