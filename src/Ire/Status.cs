/*
 * Keeps a character's combat gauges besides health: groggy build-up, the stability value that
 * decides knockback, the super combo gauge and a set of abnormal statuses. OnDamage charges the
 * combo gauge on evades and guards, adds groggy damage and starts a groggy affect once it exceeds
 * maxGroggy, and otherwise passes the hit to each abnormal. GetHitStep adds stability damage and
 * returns the hit's knockback step once stability exceeds maxStability. Update charges the combo
 * gauge passively and decays stability after a delay following the last hit. Reset must run before
 * the passive combo gain has a rate.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Ire
{
    public class Status : MonoBehaviour
	{
		[Serializable]
		public class AbnormalStatus
		{
            public AbnormalType Type = AbnormalType.None;
			public float maxValue = 1000;
		}

		/// <summary>
		/// Each entry sets up one Abnormal in Awake; when a type appears twice only the first entry
		/// is used.
		/// </summary>
		public AbnormalStatus[] abnormalStatus = new AbnormalStatus[4];

		// 그로기 상태 = 방어불능 체력 저하
		private float maxGroggy;
		private SDataAffect groggyAffectData;
		private float groggy;
		private Affect affectGroggy;

        // 안티스턴 = 경직 / 넉백
        private float maxStability;
        public float stability;
        /// <summary>
        /// Decay rate applied after the delay; decStabilityPerSec stays 0 while decay is paused.
        /// </summary>
        private float maxDecStabilityPerSec;
		private float decStabilityPerSec;
        private float decStabilityDelay = 2.0f;

		// 슈퍼아머 = 힛까지 보여줌
		private bool superArmor;

		private float maxSuperCombo = 100;
		/// <summary>
		/// Passive gain per second, set by Reset to maxSuperCombo / 30, about 3.33, so an empty
		/// gauge fills in 30 s; before Reset it is 0.
		/// </summary>
		private float add_SuperCombo;
		private float superCombo;

		private Dictionary<AbnormalType, Abnormal> abnormals = new Dictionary<AbnormalType, Abnormal>();

		protected HP hp;
		protected MoveController owner;

		public float MaxGroggy
		{
			get { return maxGroggy; }
			set { maxGroggy = value; }
		}

		public float NormalizeGroggy
		{
			get { return groggy / maxGroggy; }
		}

		public bool IsGroggy
		{
			// Groggy lasts from StartGroggy until EndGroggy clears the stored affect.
			get { return affectGroggy != null ? true : false; }
		}

		public float MaxStability
		{
			get { return maxStability; }
			set { maxStability = value; }
		}

		public float NormalizeStability
		{
			get { return stability / maxStability; }
		}
		public float MaxDecStabilityPerSec
		{
			set { maxDecStabilityPerSec = value; }
		}

		public float NormalizeSuperCombo
		{
			get { return superCombo / maxSuperCombo; }
		}

		void Awake()
		{
            hp = GetComponent<HP>();
			owner = GetComponent<MoveController>();

			ClearSuperComboGauge();

            foreach (AbnormalStatus item in abnormalStatus)
            {
                AbnormalType type = item.Type;
                if (abnormals.ContainsKey(type) == false)
				{
					Abnormal status = new Abnormal();
					if (status != null)
					{
						status.Init(owner, type, item.maxValue);
						abnormals.Add(type, status);
					}
				}
			}
		}
		
		public void Reset()
		{
			this.EndGroggy();

			this.stability = 0;
            add_SuperCombo = maxSuperCombo / 30;
            StopStabilityDec();

			foreach (Abnormal item in abnormals.Values)
			{
				item.Reset();
			}

			superArmor = false;
		}

		void Update()
		{
			if (owner == null || owner.CharacterAnimation == null)
			{
				return;
			}
			if(owner.HP.IsAlive == false)
			{
				return;
			}

			if(owner.IsSuperCombo())
			{
				return;
			}

			// The passive gain still runs during knockdown, groggy or explosion; those only pause
			// the stability decay below.
			AddSuperComboGauge(add_SuperCombo * Time.deltaTime, false);

			if(owner.CharacterAnimation.IsKnockdown()
				|| owner.CharacterAnimation.IsUntouchable())
			{
				return;
			}

			if (IsGroggy)
			{
				return;
			}

			if (IsAbnormalActivate(AbnormalType.Explosion))
			{
				return;
			}
            
			if (this.stability > 0)
			{
                this.stability -= this.decStabilityPerSec * Time.deltaTime;
				if (this.stability <= 0)
				{
					this.stability = 0;

                    this.StopStabilityDec();
				}
			}
		}

		public void SetGroggyAffect(SDataAffect affect)
		{
			groggyAffectData = affect;
		}

		public Abnormal GetAbnormal(AbnormalType type)
		{
			Abnormal value = null;

			abnormals.TryGetValue(type, out value);

			return value;
		}

		public bool IsAbnormalActivate(AbnormalType type)
		{
			Abnormal value = GetAbnormal(type);
			if (value != null && value.IsActivate == true)
			{
				return true;
			}

			return false;
		}

		public void ShowAllBreakablePart()
		{
			// Parts are shown only while groggy; the On argument is false for the Blue team and
			// true otherwise.
			if (IsGroggy == false)
			{
				return;
			}

			BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, count = parts.Length; i < count; ++i)
			{
				parts[i].On(owner.TeamType == TeamType.Blue ? false : true);
			}
		}

		/// <summary>
		/// Shows only the parts matching the given body part and hides the rest.
		/// </summary>
		public void ShowBreakablePart(BodyParts part_type)
		{
			if (IsGroggy == false)
			{
				return;
			}

			BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, count = parts.Length; i < count; ++i)
			{
				BreakablePart part = parts[i];
				if (part.part == part_type)
				{
					part.On(owner.TeamType == TeamType.Blue ? false : true);
				}
				else
				{
					part.Off();
				}
			}
		}

		public void StartGroggy()
		{
			if (IsGroggy == true)
			{
				return;
			}

			// The groggy affect is built from the data given to SetGroggyAffect and kept so
			// IsGroggy turns true.
			Affect affect = new Affect_Groggy();
			if (affect != null)
			{
				affect.Init(owner, owner, ActionType.None, groggyAffectData, Vector3.zero);
				owner.AddAffect(affect);

				affectGroggy = affect;
				groggy = 0;
			}
		}

		public void EndGroggy()
		{
			groggy = 0;
			affectGroggy = null;

			BreakablePart[] parts = GetComponentsInChildren<BreakablePart>();
			for (int i = 0, count = parts.Length; i < count; ++i)
			{
				parts[i].Off();
			}
		}

		public void OnDamage(Affect_Damage affect, bool is_suspend)
		{
			if (owner == null || owner.CharacterAnimation == null)
			{
				return;
			}
			if (owner.HP.IsAlive == false)
			{
				return;
			}

			// While groggy, hits charge nothing and add no groggy.
			if (IsGroggy)
			{
				return;
			}

			if(affect.IsEvaded() && owner.CharacterAnimation.IsEvading())
			{
				AddSuperComboGauge(20, true);
			}
			if (affect.IsGuarded())
			{
				int gl = affect.GetGuardLevel();
				// Guard level maps to gauge gain: 0 or less gives 3, 1 gives 5, 2 gives 7, 3 to 9
				// give 10, 10 and above give 15.
				if (gl <= 0)
				{
					AddSuperComboGauge(3, true);
				}
				else if(gl == 1)
				{
					AddSuperComboGauge(5, true);
				}
				else if(gl == 2)
				{
					AddSuperComboGauge(7, true);
				}
				else if(3 <= gl && gl <= 9)
				{
					AddSuperComboGauge(10, true);
				}
				else
				{
					AddSuperComboGauge(15, true);
				}
			}

			// With maxGroggy 0 nothing is added, so groggy stays 0 and never exceeds it.
			if (maxGroggy > 0 && is_suspend == false)
			{
				groggy += affect.GetGroggyDamage();
			}

			if (groggy > maxGroggy)
			{
				groggy = 0;

				StartGroggy();
			}
			else
			{
				if (owner.IsSuperCombo() || owner.CharacterAnimation.IsKnockdown())
				{
					return;
				}

				// Abnormals are skipped for suspended hits, during super combo and during
				// knockdown.
				if(is_suspend == false)
				{
					foreach (Abnormal item in abnormals.Values)
					{
						item.OnDamage(affect);
					}
				}
			}
		}

        // 넉백 단계를 계산한다.
		public int GetHitStep(Affect_Damage affect)
		{
			if (owner == null || owner.CharacterAnimation == null)
			{
				return 0;
			}

			if (owner.IsSuperCombo() 
				|| owner.CharacterAnimation.IsKnockdown()
				|| owner.CharacterAnimation.IsUntouchable())
			{
				return 0;
			}

			if (IsGroggy)
			{
				return 0;
			}

			if (IsAbnormalActivate(AbnormalType.Explosion)
				|| IsAbnormalActivate(AbnormalType.Stun))
			{
				return 0;
			}

			if (superArmor)
			{
				return 0;
			}

			// Stability only grows when maxStability is positive, but the decay delay restarts on
			// every call that reaches here.
			if (this.maxStability > 0)
			{
				this.stability += affect.GetStabilityDamage();
			}

            StopStabilityDec();
            Invoke("StartStabilityDec", decStabilityDelay);
			
            // 넉백 가능 수치 = 0 ~ 보이기 + 날리기 + 다운
			if (this.stability > maxStability)
			{
				// Stability is partly kept by step, e.g. maxStability 100 reached 110: step 1
				// leaves 40, step 2 leaves 20, step 3 leaves 0, and any other step leaves 110.
				int hitStep = affect.GetHitStep();
				switch (hitStep)
				{
                    case 1:
                        this.stability = this.maxStability * 0.4f;
						break;

                    case 2:
                        this.stability = this.maxStability * 0.2f;
						break;

                    case 3:
                        this.stability = 0;
						break;
				}
				
				return hitStep;
			}
				
			return 0;
		}
        
        /// <summary>
        /// Cancels a pending restart of decay and pauses it.
        /// </summary>
        void StopStabilityDec()
        {
            if (IsInvoking("StartStabilityDec"))
            {
                CancelInvoke("StartStabilityDec");
            }

            this.decStabilityPerSec = 0;
        }

        void StartStabilityDec()
        {
            if (this.stability <= 0)
            {
                this.decStabilityPerSec = 0;
            }
            else
            {
                this.decStabilityPerSec = this.maxDecStabilityPerSec;
            }
        }


		public void OnDie()
		{
			foreach (Abnormal item in abnormals.Values)
			{
				item.OnDie();
			}
		}

		void AddSuperComboGauge(float add, bool is_add)
		{
			// Once full the gauge ignores gains and does not notify the owner again.
			if (this.superCombo >= maxSuperCombo)
			{
				return;
			}

			this.superCombo += add;
			if (this.superCombo >= maxSuperCombo)
			{
				this.superCombo = maxSuperCombo;
			}

			owner.SetSuperComboGauge(NormalizeSuperCombo, is_add);
		}

		/// <summary>
		/// Sets the gauge from a 0-to-1 fraction, capped at full, and reports it to the owner as
		/// not an addition.
		/// </summary>
		public void SetSuperComboGauge(float normalize)
		{
			this.superCombo = maxSuperCombo * normalize;
			if (this.superCombo >= maxSuperCombo)
			{
				this.superCombo = maxSuperCombo;
			}
			owner.SetSuperComboGauge(NormalizeSuperCombo, false);
		}

		public void ClearSuperComboGauge()
		{
			this.superCombo = 0;
			owner.SetSuperComboGauge(NormalizeSuperCombo, false);
		}

		public void StartSuperArmor()
		{
			superArmor = true;
		}

		public void EndSuperArmor()
		{
			superArmor = false;
		}
	}
}
