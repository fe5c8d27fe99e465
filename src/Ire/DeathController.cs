/*
 * Trigger volume that hits any MoveController entering it with a non-defensible Blast damage
 * affect. Init turns the required box collider into an enabled trigger, Reset fills the affect
 * data, and each OnTriggerEnter builds a new Affect_Damage from that data and adds it to the
 * target.
 */
using UnityEngine;


namespace Ire
{
	[RequireComponent(typeof(BoxCollider))]
	public class DeathController : MoveController
	{
		protected SDataAffect affectData = new SDataAffect();
		
		protected override void Init ()
		{
			base.Init();
			if( cachedCollider != null)
			{
				cachedCollider.isTrigger = true;
				cachedCollider.enabled = true;
			}
		}
		
		protected override void Reset ()
		{
			SetAbility();
			
			if( affectData != null )
			{
				affectData.Type = AffectType.Damage;
				affectData.DestructionType = DestructionType.Blast;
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
			}
		}
		
		/// <summary>
		/// Attack power is float.MaxValue, the largest value a float can hold.
		/// </summary>
		protected override void SetAbility ()
		{
			InitAbilityVariable();
			ability.AttackPower = float.MaxValue;
		}
		
		/// <summary>
		/// Empty override keeps the base per-frame logic from running for this static volume.
		/// </summary>
		protected override void Update()
		{
			
		}
		
		void OnTriggerEnter(Collider other)
		{
			MoveController mc = other.GetComponent<MoveController>();
			if( mc != null )
			{
				Affect aff = CreateAffect(mc);
				if( aff != null )
				{
					mc.AddAffect(aff);
				}
			}
		}
		
		/// <summary>
		/// Every affect created shares the one affectData instance filled in Reset.
		/// </summary>
		protected Affect CreateAffect(MoveController target)
		{
			if( affectData != null )
			{
				Affect aff = new Affect_Damage();
				aff.Init(this, target, ActionType.Enclose, affectData, Vector3.zero);
				return aff;
			}
			return null;
		}
	}
}
