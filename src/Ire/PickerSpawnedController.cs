/*
 * Breakable object with 1000 max health that forwards its death and end events to its spawner
 * after the base handling.
 */
using UnityEngine;

namespace Ire
{
	public class PickerSpawnedController : BreakableController
	{
        /// 重置
        protected override void Reset()
        {
            base.Reset();
            if (hp != null)
            {
                hp.maxHealth = 1000;
                // Runs after maxHealth is set, so the health reset uses the 1000 value.
                hp.Reset();
            }
        }

        public override void OnDie(Affect_Damage affect)
        {
            base.OnDie(affect);
            spawner.OnDie();
        }

        protected override void OnEnd()
        {
            base.OnEnd();
            spawner.OnEnd();
        }

    }
}
