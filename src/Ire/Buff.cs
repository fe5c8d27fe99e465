/*
 * Applies a skill's stat bonus to a target. Init stores creator, target and skill data, Apply adds
 * the skill's Ability to the target's, and ShowEffect spawns its particle. Stop subtracts the same
 * Ability and releases the effect, so each Stop should follow exactly one Apply.
 */
namespace Ire
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Buff의 요약 설명
    /// </summary>
    public class Buff
    {
        public MoveController Creator
        {
            get
            {
                return creator;
            }
        }

        #region Field
        protected MoveController creator;			//스킬 쓴 플레이어(본인)
        protected MoveController target;			//대상 PC
        protected SDataSkill skillData;				//스킬 정보(SData)
        protected GameObject effect;				//버프 이펙트 오브젝트
        #endregion

        public void Init(MoveController creator, MoveController target, SDataSkill skill_data)
        {
            this.creator = creator;
            this.target = target;
            skillData = skill_data;
        }

        public void Apply()
        {
            target.Ability.Add(skillData.Ability);
        }

        public void ShowEffect()
        {
            effect = skillData.ShowParticleEffect(target);		//대상에 스킬 파티클 이펙트를 띄움
        }

        public void Stop()
        {
            target.Ability.Remove(skillData.Ability);

            if (effect != null)
            {
                var des = effect.GetComponent<ObjectDestructor>();

                // An effect with an ObjectDestructor is only detached from the target and left in
                // place; any other effect goes back to the pool.
                if (des != null)
                {
                    effect.transform.parent = null;
                }
                else
                {
                    Pools.Despawn(effect);
                }

                // Clearing the reference makes a repeated Stop skip the effect, though it still
                // subtracts the Ability again.
                effect = null;
            }
        }

        public SkillType GetSkllType()
        {
            return skillData.Type;
        }
    }
}
