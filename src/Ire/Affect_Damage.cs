/*
 * Works out a hit's damage when the affect acts: Act runs CalculateDamage and then passes this
 * object to target.OnDamage, which reads the results through the getters. CalculateDamage works in
 * a fixed order. It checks evade and parry, cuts attack and element power by level-based defense
 * and resist coefficients, and applies guard scaling. It then applies critical, super combo,
 * distance, berserker and Weak bonuses, floors the result, and derives abnormal, stability and
 * groggy values. Init zeroes every result field before base.Init. Subclasses override
 * CalculateDamage to swap the formula while keeping the getters.
 */
using UnityEngine;


namespace Ire
{
public class Affect_Damage : Affect {
	/// <summary>
	/// Value returned by target.TryGuard; any positive value means the hit was guarded, and
	/// IsGuarded reads only this field.
	/// </summary>
	protected int tryGuard;
	protected int guardLevel;
	protected float physicalDamage;
	protected float groggyDamage;
	/// <summary>
	/// One slot per abnormal type, indexed by the enum's integer value; CalculateDamage fills at
	/// most the slot for the creator's type.
	/// </summary>
	protected float[] abnormalDamage = new float[4];

    protected float stabilityDamage;

	protected bool isCritical;
	protected bool isSuperCombo;
	protected bool isEvaded;

	public Affect_Damage() {

	}

	/// <summary>
	/// Clears every result field before base.Init so values from an earlier calculation do not
	/// carry into this one.
	/// </summary>
	public override void Init(MoveController creator, MoveController target,ActionType action_type, SDataAffect affect_data, Vector3 attack_dir) {
		tryGuard = 0;
		guardLevel = 0;
		physicalDamage = 0;
        groggyDamage = 0;
        stabilityDamage = 0;
        for (int i = 0; i < abnormalDamage.Length; ++i) {
            abnormalDamage[i] = 0;
        }
		isCritical = false;
		isSuperCombo = false;

        isEvaded = false;

		base.Init(creator, target, action_type, affect_data, attack_dir);

	}

    protected virtual void CalculateDamage()
    {
        // Parry and invincibility checks run only for non-DoT hits; on either, the method returns
        // before any damage field is set, yet Act still calls OnDamage.
        if (!IsDot)
        {
            // Parry is tried only when the affect has exactly one dot and is marked parryable.
            if (affectData.NumDot == 1 && affectData.Parryable && target.TryParry(attackDir))
            {
                target.OnSuccessParry(creator);
                return;
            }            
            if (target.HP.IsInvincible)
            {                
                isEvaded = true;
				return;
			}

		}

		isSuperCombo = creator.IsSuperCombo();
		
        // Rates are in ten-thousandths: AttackRate 10000 uses the full attack power, 5000 uses
        // half.
        float weightedAttackPower = creator.GetAttackPower() * (affectData.AttackRate * 0.0001f);

        float defensePowerCoefficient = 0f;
        // Example: level 100 against defense 1000 gives 1000*1.05/(100*100+1000+300) ≈ 0.093,
        // clamped up to 0.1, so 90% passes. At level 400 or above, defense 10000 gives
        // 10000*0.75/(10000+10000) = 0.375.
        if (creator.Level < 400)
        {
            defensePowerCoefficient = target.GetDefensePower() * ((1.15f - creator.Level * 0.001f)) / ((125 - creator.Level * 0.25f) * creator.Level + target.GetDefensePower() + (400 - creator.Level));
        }
        else
        {
            defensePowerCoefficient = target.GetDefensePower() * 0.75f / (25 * creator.Level + target.GetDefensePower());
        }
        // The clamp lets at least 5% and at most 90% of the weighted power through.
        float clampedDefensePowerCoefficient = Mathf.Clamp(defensePowerCoefficient, 0.1f, 0.95f);
        
        float attackDamage = weightedAttackPower * (1 - clampedDefensePowerCoefficient);

		float weightedElementPower = creator.GetElementPower() * (affectData.ElementRate * 0.0001f);

        // Same level-based formula as the defense coefficient, using the target's resist to the
        // creator's element.
        float elementResistCoefficient = 0f;
        if (creator.Level < 400)
        {
            elementResistCoefficient = target.GetElementResist(creator.ElementType) * (1.15f - creator.Level * 0.001f) / ((125 - creator.Level * 0.25f) * creator.Level + target.GetElementResist(creator.ElementType) + (400 - creator.Level));
        }
        else
        {
            elementResistCoefficient = target.GetElementResist(creator.ElementType) * 0.75f / (25 * creator.Level + target.GetElementResist(creator.ElementType));
        }
        float clampedElementResistCoefficient = Mathf.Clamp(elementResistCoefficient, 0.1f, 0.95f);
        float elementDamage = weightedElementPower * (1 - clampedElementResistCoefficient);

		// guardLevel changes only on a successful guard; otherwise it keeps the 0 set by Init.
		tryGuard = 0;
		if(affectData.Defensible){
			tryGuard = target.TryGuard(attackDir);
			if(tryGuard > 0){
				// A higher attack guard level against a weaker guard lets more through:
				// GuardAttackLevel 3 against guard 1 gives level 2, intensity 0.1, so 10% lands.
				guardLevel = affectData.GuardAttackLevel - tryGuard;
				
				physicalDamage = (attackDamage + elementDamage) * GetIntensity(guardLevel);
			}
		}

		if(tryGuard <= 0){
            physicalDamage = attackDamage + elementDamage;
		}
		
		// Modifiers compound: 100 becomes 130 on a critical, then 195 on a super combo, before
		// distance and berserker scaling.
		if (Util.CheckProbability(creator.GetCriticalRate())) {
			physicalDamage += physicalDamage *0.3f;
			isCritical = true;
		}

		if (isSuperCombo) {
			physicalDamage += physicalDamage *0.5f;
		}	
		
		ApplyOptimalDistance(affectData.OptimalDistance);
		// Berserker power is added as a fraction, so 0.2 adds 20%.
		physicalDamage += physicalDamage * creator.GetBerserkerPower();

		// An active Weak abnormal on the target raises damage by its WeakRate in ten-thousandths.
		if (target.Status != null) {
			Abnormal abnormal = target.Status.GetAbnormal(AbnormalType.Weak);
			if (abnormal != null && abnormal.IsActivate) {
				SDataAffect data = abnormal.GetAffectData();
				if (data != null) {
					physicalDamage += (physicalDamage * (data.WeakRate * 0.0001f));
				}
			}
		}
        // Flooring comes before groggy is derived, so groggy uses the whole-number damage.
        physicalDamage = Mathf.Floor(physicalDamage);

        // A guarded hit applies no abnormal, stability or groggy damage. Those values are
        // cleared here.
        if (IsGuarded())
        {
            groggyDamage = 0;
            stabilityDamage = 0;
            for (int i = 0; i < abnormalDamage.Length; ++i) {
                abnormalDamage[i] = 0;
            }
            return;
        }

		// An immunity of 1 or more yields zero abnormal damage, because the ratio is kept from
		// going negative.
		float unabnormalRatio = 1 - target.GetAbnormalImmune(creator.AbnormalType);
		unabnormalRatio = Mathf.Max(0, unabnormalRatio);
		float damage = creator.GetAbnormalPower() * unabnormalRatio * (affectData.AbnormalRate * 0.0001f);
		// Types other than the four listed leave every slot at zero.
		switch (creator.AbnormalType) {
			case AbnormalType.Stun:
			case AbnormalType.Weak:
			case AbnormalType.Poison:
			case AbnormalType.Explosion:
				abnormalDamage[(int)creator.AbnormalType] = damage;
				break;

			default:
				break;
		}
		
		// Stability damage applies only with positive Force; a super combo triples it, so 10
		// becomes 30.
		if(affectData.Force > 0){
			stabilityDamage = creator.GetForce() + affectData.Force;

			if(isSuperCombo){
				stabilityDamage += stabilityDamage * 2f;
			}
		}

        CalculateGroggy(physicalDamage);		
	}
	
	/// <summary>
	/// Compares the gap between the two colliders with the optimal distance. The gap is the
	/// controller distance minus both colliders' x extents, floored at 0. A non-positive optimal
	/// distance skips scaling.
	/// </summary>
	private void ApplyOptimalDistance(float optimal_distance) {
        if (optimal_distance <= 0) return;
        
		float gap = Util.GetDistanceBetweenController(creator, target);
		gap -= creator.GetComponent<Collider>().bounds.extents.x;
		gap -= target.GetComponent<Collider>().bounds.extents.x;
        gap = Mathf.Max(gap, 0);

        float errorGap = Mathf.Abs(gap - optimal_distance);
        // Each 0.5 band of error removes 10%, down to 50%: optimal 3 with a gap of 1.2 gives error
        // 1.8 and ×0.7.
        if (errorGap < 0.5f)
        {
            physicalDamage = physicalDamage * 1f;
        }
        else if (errorGap < 1f)
        {
            physicalDamage = physicalDamage * 0.9f;
        }
        else if (errorGap < 1.5f)
        {
            physicalDamage = physicalDamage * 0.8f;
        }
        else if (errorGap < 2f)
        {
            physicalDamage = physicalDamage * 0.7f;
        }
        else if (errorGap < 2.5f)
        {
            physicalDamage = physicalDamage * 0.6f;
        }
        else
        {
            physicalDamage = physicalDamage * 0.5f;
        }
	}
	
	/// <summary>
	/// The AddGroggyPower skill value is in ten-thousandths: 2000 makes groggy 1.2 times the
	/// damage.
	/// </summary>
	protected void CalculateGroggy(float physical_damage) {
        float damage = physical_damage;

		damage *= 1.0f + (creator.Ability.GetSkillValue(SkillType.AddGroggyPower) * 0.0001f);

		this.groggyDamage = damage;
		
	}
    
	/// <summary>
	/// Maps guard level to the fraction of damage that passes a guard; zero or negative blocks
	/// everything, 10 and above passes half.
	/// </summary>
	protected float GetIntensity(int level) {
		if (level <= 0) {
			return 0;
		} else if (level == 1) {
			return 0.05f;
		} else if (level == 2) {
			return 0.1f;
		} else if (3 <= level && level <= 9) {
			return 0.2f;
		} else {
			return 0.5f;
		}
	}

	public bool IsGuarded(){
		if(tryGuard > 0){
			return true;
		}

		return false;
	}

    public int GetHitStep()
    {
        if (affectData != null)
        {
            return affectData.Hitanistep;
        }

        return 0;
    }

    public int GetRage()
    {
        if (affectData != null)
        {
            return affectData.Rage;
        }

        return 0;
    }

	public int GetGuardLevel(){
		return guardLevel;
	}
	
	public float GetPhysicalDamage() {
		return physicalDamage;
	}

	public bool IsCritical() {
		return isCritical;
	}

	public bool IsSuperCombo() {
		return isSuperCombo;
	}

    public bool IsEvaded()
    {
        return isEvaded;
    }

	public float GetStabilityDamage() {
		return stabilityDamage;
	}
    
	public float GetGroggyDamage() {
		return groggyDamage;
	}
	
	public float GetAbnormalDamage(AbnormalType type) {
		return abnormalDamage[(int)type];
	}
	
	/// <summary>
	/// Horizontal unit vector from target toward creator; when both share a horizontal position it
	/// returns Vector3.up instead.
	/// </summary>
	public Vector3 GetHitDirection() {
		Vector3 direction = creator.CachedTransform.position - target.CachedTransform.position; 
		direction.y = 0;
		if (direction == Vector3.zero) {
			direction = Vector3.up;
		}
		return direction.normalized;
	}

	/// <summary>
	/// Damage is computed at act time from the current stats of both controllers; a null target
	/// skips both steps.
	/// </summary>
	protected override void Act() {
		if(target != null) {
			CalculateDamage();
			target.OnDamage(this);
		}

	}
	
	/// <summary>
	/// When info is an Affect_Damage, copies the base state plus the physical, groggy and four
	/// abnormal values; other types are ignored.
	/// </summary>
	public override void Copy(Affect info) {
		Affect_Damage classInfo = info as Affect_Damage;
		if(classInfo != null){
			base.Copy(classInfo);
			this.physicalDamage = classInfo.physicalDamage;
			this.groggyDamage = classInfo.groggyDamage;
			for (int i = 0; i < 4; ++i) {
				this.abnormalDamage[i] = classInfo.abnormalDamage[i];
			}
		}
		
	}

    /// <summary>
    /// percent is in ten-thousandths: 5000 halves physical, groggy and each abnormal value, while
    /// stability damage is left as is.
    /// </summary>
    public void DecreaseDamage(int percent)
    {
        physicalDamage *= (percent * 0.0001f);
        groggyDamage *= (percent * 0.0001f);
        for (int i = 0; i < 4; ++i)
        {
            abnormalDamage[i] *= (percent * 0.0001f);
        }
    }

    /// <summary>
    /// True when physical damage exceeds 5% of the target's max health, such as 600 against 10000;
    /// false without a target or HP.
    /// </summary>
    public bool IsBigDamage()
    {
        bool isBigDamage = false;

        if (target != null && target.HP != null)
        {
            float dmgRatio = this.GetPhysicalDamage() / target.HP.maxHealth;
            if (dmgRatio > 0.05f)
            {
                isBigDamage = true;
            }
        }

        return isBigDamage;
    }

}
}
