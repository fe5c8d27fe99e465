/*
 * Tracks a stamina pool that is spent through Resume and recovers in Update. Each spend stops
 * recovery and schedules StartRecover after recoverDelay, which sets the rate back to
 * maxRecoverPerSec. Recovery is scaled each frame by the owner's animation relax factor, and
 * exhausted is raised when a spend takes stamina below zero and cleared once stamina is back to
 * half the maximum.
 */
using UnityEngine;


namespace Ire
{
	public class Stamina : MonoBehaviour
	{        
		public float maxStamina = 1000;
		public float stamina;               // 현재 체력
		public float maxRecoverPerSec = 1000;      // 초당 스테미너 회복력
		private float recoverDelay = 0.1f;  // 회복 딜레이
		
		/// <summary>
		/// Zero while recovery is paused; StartRecover switches it to maxRecoverPerSec.
		/// </summary>
		private float recoverPerSec;  // 초당 회복력
		private bool exhausted;

		private MoveController owner;
		
		public float NormalizedST
		{
			get
			{
				if (this.stamina <= 0)
				{
					return 0;
				}
				return this.stamina / this.maxStamina;
			}
		}
		
		void Awake()
		{
			owner = GetComponent<MoveController>();
		}
		
		void Update()
		{
			if (owner.CharacterAnimation == null)
			{
				return;
			}

			float relax = owner.CharacterAnimation.GetRelax();
			if (this.stamina < this.maxStamina)
			{
				// Gain is rate times relax times frame time, so a relax of 0 stops recovery
				// without pausing it.
				this.stamina += recoverPerSec * relax *  Time.deltaTime;
				
				// at 50% or above, no longer exhausted.
				if (stamina >= maxStamina *0.5f)
				{
					exhausted = false;
				}

				if (this.stamina >= this.maxStamina)
				{
					this.stamina = this.maxStamina;
					StopRecover();
				}
			}
			
		}
		
		public void Reset()
		{
			stamina = maxStamina;
			StopRecover();
			exhausted = false;
		}

        /// <summary>
        /// Requires strictly more than min, and calls the owner's NotEnoughStamina when there is
        /// not.
        /// </summary>
        public bool IsEnough(float min)
        {
            if (stamina > min)
            {
                return true;
            }
            owner.NotEnoughStamina();
            return false;
        }

        public bool Resume(float resume)
        {
            if (this.stamina <= 0)
            {
                return false;
            }

            // Stamina can go below zero here; e.g. 30 minus 50 leaves -20, marks the character
            // exhausted, and recovery must climb back past 500 of 1000 to clear it.
            this.stamina -= resume;
            if (this.stamina < 0)
            {
                exhausted = true;
            }

            // Every spend restarts the delay, so recovery only begins after 0.1 s with no
            // spending.
            StopRecover();
            Invoke("StartRecover", recoverDelay);

            return true;
        }
		
		public bool IsExhausted()
		{
			return exhausted;
		}
		
		void StopRecover()
		{
			if (IsInvoking("StartRecover"))
			{
				CancelInvoke("StartRecover");
			}
			
			this.recoverPerSec = 0;
		}
		
		void StartRecover()
		{
			if (stamina >= maxStamina)
			{
				recoverPerSec = 0;
			}
			else
			{
				recoverPerSec = maxRecoverPerSec;
			}
		}		
	}
}
