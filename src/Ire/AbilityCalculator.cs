namespace Ire
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Ability calculator.
	/// </summary>
	public class AbilityCalculator
	{
		/// <summary>
		/// Shared static pool. Every Ability taken with GetAbilityVariable should be returned
		/// through RefundAbilityVariable.
		/// </summary>
		private static Queue<Ability> ability_pool = new Queue<Ability>();
		
		/// <summary>
		/// Gets the ability variable.
		/// </summary>
		/// <returns>The ability variable.</returns>
		public static Ability GetAbilityVariable()
		{
			if(ability_pool.Count > 0)
				return ability_pool.Dequeue();
			return new Ability();
		}

		/// <summary>
		/// Refunds the ability variable.
		/// </summary>
		/// <param name="ability">Ability.</param>
		public static void RefundAbilityVariable(Ability ability)
		{
			if(ability != null)
			{
				// Values are cleared before the object goes back in the pool, so reused objects
				// always start empty.
				ability.Clear();
				ability_pool.Enqueue(ability);
			}
		}
		
		/// <summary>
		/// Gets the ability.
		/// </summary>
		/// <returns>The ability.</returns>
		/// <param name="items">Items.</param>
		public static Ability GetAbility(List<InventoryData> items)
		{
			// The returned object comes from the pool, so the caller owns it and must refund it.
			Ability ret_ability = GetAbilityVariable();

			Dictionary<SkillType, int> skills_point = new Dictionary<SkillType, int>();
			Dictionary<SkillType, int> ability_point = new Dictionary<SkillType, int>();

			int items_count = items.Count;
			for(int i = 0; i < items_count; ++i)
			{
				InventoryData item = items[i];
				Ability item_ability = GetItemAbility(item); // 장비착용시 능력치
				ret_ability.Add(item_ability);
				// An item's stats are added into the total and then its temporary object is
				// refunded right away.
				RefundAbilityVariable(item_ability);

				GetSkillPoint(item, ref skills_point);
			}

			// Player ability levels are kept in their own dictionary so they are not capped
			// together with item skill points.
			GetPlayerAbilityPoint(Player.Instance, ref ability_point);

			// 플레이어 능력치
			Ability player_ability = GetSkillsAbility(ability_point);
			// player_ability is not refunded here, so this pooled object is never returned.
			ret_ability.Add(player_ability);

			// 아이템 능력치
			Ability skill_ability = GetSkillsAbility(skills_point);
			ret_ability.Add(skill_ability);
			RefundAbilityVariable(skill_ability);
			
			return ret_ability;
		}

		/// <summary>
		/// Gets the item ability.
		/// </summary>
		/// <returns>The item ability.</returns>
		/// <param name="item">Item.</param>
		public static Ability GetItemAbility(SDataItem item)
		{
			Ability item_ability = GetAbilityVariable();

			if(item.Ability != null)
				item_ability.Init(item.Ability.Ability);

			return item_ability;
		}
	
		/// <summary>
		/// Gets the item ability.
		/// </summary>
		/// <returns>The item ability.</returns>
		/// <param name="item">Item.</param>
		/// <param name="anotherIndx">Another index.</param>
		public static Ability GetItemAbility(InventoryData item, int anotherIndx)
		{
			Ability item_ability = GetAbilityVariable();
			
			// Stats come from the item at anotherIndx, while the bonus values still come from
			// item.
			SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(anotherIndx, false);
			
			if(item_data.Ability != null)
				item_ability.Init(item_data.Ability.Ability);
			
			item_ability.AttackPower += item.bonusattack;
			item_ability.ElementPower += item.bonuselement;
			item_ability.AbnormalPower += item.bonusabnormal;
			
			return item_ability;
		}
		/// <summary>
		/// Gets the item ability.
		/// </summary>
		/// <returns>The item ability.</returns>
		/// <param name="item">Item.</param>
		public static Ability GetItemAbility(InventoryData item)
		{
			Ability item_ability = GetAbilityVariable();

			SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);

			if(item_data.Ability != null)
				item_ability.Init(item_data.Ability.Ability);

			item_ability.AttackPower += item.bonusattack;
			item_ability.ElementPower += item.bonuselement;
			item_ability.AbnormalPower += item.bonusabnormal;

			return item_ability;
		}

		/// <summary>
		/// Gets the skill ability.
		/// </summary>
		/// <returns>The skill ability.</returns>
		/// <param name="skill">Skill.</param>
		/// <param name="point">Point.</param>
		public static Ability GetSkillAbility(SDataSkill skill, int point)
		{
			// Points below MinValue give nothing, and the caller receives null.
			if(skill != null && point >= skill.MinValue)
			{
				Ability skill_ability = GetAbilityVariable();
				// The skill's ability is added once per point, up to MaxValue. Example: MaxValue 5
				// with 7 points adds it 5 times.
				point = Mathf.Min(point, skill.MaxValue);
				for (int i = 0; i < point; ++i)
				{
					skill_ability.Add(skill.Ability);
				}
				return skill_ability;
			}
			return null;
		}



		/// <summary>
		/// Gets the skills ability.
		/// </summary>
		/// <returns>The skills ability.</returns>
		/// <param name="skills_point">Skills point.</param>
		private static Ability GetSkillsAbility(Dictionary<SkillType, int> skills_point)
		{
			Ability ret_ability = GetAbilityVariable();

			Dictionary<SkillType, int>.Enumerator skills_enumerator = skills_point.GetEnumerator();
			
			while (skills_enumerator.MoveNext())
			{
				SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(skills_enumerator.Current.Key);
				if(skill != null)
				{
					Ability skill_ability = GetSkillAbility(skill, skills_enumerator.Current.Value);
					if(skill_ability != null)
						ret_ability.Add(skill_ability);
					// skill_ability may be null here; RefundAbilityVariable does nothing when
					// given null.
					RefundAbilityVariable(skill_ability);
				}

			}

			return ret_ability;
		}
		
		/// <summary>
		/// Gets the skill points.
		/// </summary>
		/// <param name="item">Item.</param>
		public static void GetSkillPoint(SDataItem item, ref Dictionary<SkillType, int> skills_point)
		{
			for (int i = 0; i < item.Lookup.SkillPoints.Length; i++)
			{

				SDataItemLookup.SkillPoint item_skill = item.Lookup.SkillPoints[i];
				if (item_skill.Type != SkillType.None && item_skill.Value > 0)
				{

					SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(item_skill.Type);
					
					int skill_point = 0;
					skills_point.TryGetValue(item_skill.Type, out skill_point);
					skill_point += item_skill.Value;
					// The running total for each skill is capped at MaxValue each time points are
					// added, so summing across items never goes above the cap.
					skill_point = Mathf.Min(skill_point, skill.MaxValue);
					
					skills_point[item_skill.Type] = skill_point;
				}
			}
		}

		/// <summary>
		/// Gets the player ability point.
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="skill_point">Skill point.</param>
		public static void GetPlayerAbilityPoint(Player player, ref Dictionary<SkillType, int> skill_point)
		{
			for(int i = 0; i < player.ListAbilityLevels.Count; ++i)
			{
				SkillType type = player.ListAbilities[i];
				SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(type);
				// Points equal grade times level. Example: grade 2 at level 3 gives 6 points, with
				// no cap.
				int point = skill.Grade * player.ListAbilityLevels[i];
				// Dictionary.Add throws if the same skill type comes up twice in the player's
				// list.
				skill_point.Add(type, point);
			}
		}
		/// <summary>
		/// Gets the skill point.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="skills_point">Skills point.</param>
		public static void GetSkillPoint(InventoryData item, ref Dictionary<SkillType, int> skills_point)
		{
			SDataItem item_data = SystemDataMgr.Instance.ItemMgr.Find(item.item_index, false);
			GetSkillPoint(item_data, ref skills_point);
            // skill
			if (item.items_skill != null)
			{
				for(int i = 0; i < item.items_skill.Count; ++i)
				{
					SkillData skill_data = item.items_skill[i];
					SkillType skill_type = ((SkillType)skill_data.skill_index);

					SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(skill_type);

					// The lookup above runs before this check, so a None entry still triggers one
					// lookup.
					if (skill_type == SkillType.None)
					{
						continue;
					}
					int skill_point = 0;
					skills_point.TryGetValue(skill_type, out skill_point);
					skill_point += skill_data.skill_point;
					skill_point = Mathf.Min(skill_point, skill.MaxValue);
					
					skills_point[skill_type] = skill_point;
				}
			}
			
			// sockets
			if (item.items_socket != null)
			{
				for(int i = 0; i < item.items_socket.Count; ++i)
				{
					int socket = item.items_socket[i].socket_index;
					// A socket index of 0 means the socket is empty.
					if (socket == 0)
					{
						continue;
					}

					SDataItem socket_Data = SystemDataMgr.Instance.ItemMgr.Find(socket, false);

					
					// Only the first skill point entry of a socketed gem is counted.
					SDataItemLookup.SkillPoint socket_skill = socket_Data.Lookup.SkillPoints[0];

					SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(socket_skill.Type);
					
					int skill_point = 0;
					skills_point.TryGetValue(socket_skill.Type, out skill_point);
					skill_point += socket_skill.Value;
					skill_point = Mathf.Min(skill_point, skill.MaxValue);
					
					skills_point[socket_skill.Type] = skill_point;
				}
			}
		}


		/// <summary>
		/// Gets the max HP.
		/// </summary>
		/// <returns>The max HP.</returns>
		/// <param name="player">Player.</param>
		/// <param name="ability">Ability.</param>
		public static float GetMaxHP(SDataPlayer player, Ability ability)
		{
			// Skill values are in units of 0.01%. Example: a value of 2500 gives Max_HP × 1.25.
			return player.Max_HP * (1 + ability.GetSkillValue(SkillType.AddMaxHP) * 0.0001f);
		}

		/// <summary>
		/// Gets the max ST.
		/// </summary>
		/// <returns>The max ST.</returns>
		/// <param name="player">Player.</param>
		/// <param name="ability">Ability.</param>
		public static float GetMaxST(SDataPlayer player, Ability ability)
		{
			return player.Max_ST * (1 + ability.GetSkillValue(SkillType.AddMaxST) * 0.0001f);
		}

		/// <summary>
		/// Gets the attack power.
		/// </summary>
		/// <returns>The attack power.</returns>
		/// <param name="ability">Ability.</param>
		public static float GetAttackPower(Ability ability)
		{
			return ability.AttackPower * (1 + ability.GetSkillValue(SkillType.AddAttackPower) * 0.0001f);
		}
		/// <summary>
		/// Gets the element power.
		/// </summary>
		/// <returns>The element power.</returns>
		/// <param name="element">Element.</param>
		/// <param name="ability">Ability.</param>
		public static float GetElementPower(ElementType element, Ability ability)
		{
			float element_power = 0f;
			// An element with no case here gives 0 power.
			switch(element)
			{
			case ElementType.Fire:
				element_power = ability.ElementPower * (1 + ability.GetSkillValue(SkillType.AddFirePower) * 0.0001f);
				break;
			case ElementType.Wind:
				element_power = ability.ElementPower * (1 + ability.GetSkillValue(SkillType.AddWindPower) * 0.0001f);
				break;
			case ElementType.Electronic:
				element_power = ability.ElementPower * (1 + ability.GetSkillValue(SkillType.AddElectronicPower) * 0.0001f);
				break;
			case ElementType.Darkness:
				element_power = ability.ElementPower * (1 + ability.GetSkillValue(SkillType.AddDarknessPower) * 0.0001f);
				break;
			}
			return element_power;
		}

		/// <summary>
		/// Gets the abnormal power.
		/// </summary>
		/// <returns>The abnormal power.</returns>
		/// <param name="abnormal">Abnormal.</param>
		/// <param name="ability">Ability.</param>
		public static float GetAbnormalPower(AbnormalType abnormal, Ability ability)
		{
			float element_power = 0f;
			switch(abnormal)
			{
			case AbnormalType.Stun:
				element_power = ability.AbnormalPower * (1 + ability.GetSkillValue(SkillType.AddStunPower) * 0.0001f);
				break;
			case AbnormalType.Weak:
				element_power = ability.AbnormalPower * (1 + ability.GetSkillValue(SkillType.AddWeakPower) * 0.0001f);
				break;
			case AbnormalType.Poison:
				element_power = ability.AbnormalPower * (1 + ability.GetSkillValue(SkillType.AddPoisonPower) * 0.0001f);
				break;
			case AbnormalType.Explosion:
				element_power = ability.AbnormalPower * (1 + ability.GetSkillValue(SkillType.AddExplosionPower) * 0.0001f);
				break;
			}
			return element_power;
		}

		/// <summary>
		/// Gets the critical rate.
		/// </summary>
		/// <returns>The critical rate.</returns>
		/// <param name="ability">Ability.</param>
		public static int GetCriticalRate(Ability ability)
		{
			// The critical rate bonus is added as a flat amount and truncated to an int; it is not
			// a percentage multiplier.
			return ability.CriticalRate + (int)ability.GetSkillValue(SkillType.AddCriticalRate);
		}
		/// <summary>
		/// Gets the force.
		/// </summary>
		/// <returns>The force.</returns>
		/// <param name="player">Player.</param>
		/// <param name="ability">Ability.</param>
		public static float GetForce(SDataPlayer player, Ability ability)
		{
			return (player.Force + ability.Force) * (1 + ability.GetSkillValue(SkillType.AddForce) * 0.0001f);
		}

		/// <summary>
		/// Gets the stability.
		/// </summary>
		/// <returns>The stability.</returns>
		/// <param name="player">Player.</param>
		/// <param name="ability">Ability.</param>
		public static float GetStability(SDataPlayer player, Ability ability)
		{
			return (player.Stability + ability.Stability) * (1 + ability.GetSkillValue(SkillType.AddStability) * 0.0001f);
		}
		/// <summary>
		/// Gets the defense power.
		/// </summary>
		/// <returns>The defense power.</returns>
		/// <param name="ability">Ability.</param>
		public static float GetDefensePower(Ability ability)
		{
			return ability.DefensePower * (1 + ability.GetSkillValue(SkillType.AddDefensePower) * 0.0001f);
		}
		/// <summary>
		/// Gets the resist.
		/// </summary>
		/// <returns>The resist.</returns>
		/// <param name="type">Type.</param>
		/// <param name="ability">Ability.</param>
		public static float GetResist(ElementType type, Ability ability)
		{
			float element_power = 0f;
			switch(type)
			{
			case ElementType.Fire:
				element_power = ability.FireResist * (1 + ability.GetSkillValue(SkillType.AddFireResist) * 0.0001f);
				break;
			case ElementType.Wind:
				element_power = ability.WindResist * (1 + ability.GetSkillValue(SkillType.AddWindResist) * 0.0001f);
				break;
			case ElementType.Electronic:
				element_power = ability.ElectronicResist * (1 + ability.GetSkillValue(SkillType.AddElectronicResist) * 0.0001f);
				break;
			case ElementType.Darkness:
				element_power = ability.DarknessResist * (1 + ability.GetSkillValue(SkillType.AddDarknessResist) * 0.0001f);
				break;
			}
			return element_power;
		}

		/// <summary>
		/// Gets the abnormal immune.
		/// </summary>
		/// <returns>The abnormal immune.</returns>
		/// <param name="abnormal">Abnormal.</param>
		/// <param name="ability">Ability.</param>
		public static float GetAbnormalImmune(AbnormalType abnormal, Ability ability)
		{
			float element_power = 0f;
			switch(abnormal)
			{
			case AbnormalType.Stun:
				// Immunity is the skill value alone turned into a fraction, for example 5000 gives
				// 0.5, with no base value.
				element_power = ability.GetSkillValue(SkillType.AddStunImmune) * 0.0001f;
				break;
			case AbnormalType.Weak:
				element_power = ability.GetSkillValue(SkillType.AddWeakImmune) * 0.0001f;
				break;
			case AbnormalType.Poison:
				element_power = ability.GetSkillValue(SkillType.AddPoisonImmune) * 0.0001f;
				break;
			case AbnormalType.Explosion:
				element_power = ability.GetSkillValue(SkillType.AddExplosionImmune) * 0.0001f;
				break;
			}
			return element_power;
		}

		/// <summary>
		/// Gets the recovery HP.
		/// </summary>
		/// <returns>The recovery HP.</returns>
		/// <param name="ability">Ability.</param>
		public static float GetRecoveryHP(Ability ability)
		{
			return ability.GetSkillValue(SkillType.AddRecoveryHP) * 0.0001f;
		}
		public static float GetBerserker(Ability ability)
		{
			return ability.GetSkillValue(SkillType.Berserker) * 0.0001f;
		}
	}
}
