/*
 * Holds a rage meter that fills from AddRage while idle and drains at decRagePerSec while raging.
 * StartRage begins the drain in Update; when ResumeRage takes it to zero, StopRage clears the flag
 * and tells the owning MoveController.
 */
using UnityEngine;

namespace Ire
{
	public class Rage : MonoBehaviour
	{        
		public float maxRage = 1000;
		public float rage;
		public float decRagePerSec = 100f;     // 격앙 유지비 = 초당 비용
		
		private MoveController owner;
		private bool raging;

		public float NormalizedRage
		{
			get
			{
				if (this.rage <= 0)
				{
					return 0;
				}
				return this.rage / this.maxRage;
			}
		}

		void Awake()
		{
			owner = GetComponent<MoveController>();
		}

		void Update()
		{
			if (raging == false)
			{
				return;
			}

			// Drain per frame is decRagePerSec times frame time, e.g. 100 per second at 0.02 s
			// removes 2.
			if (this.rage > 0)
			{
				float resume = this.decRagePerSec * Time.deltaTime;
				this.ResumeRage(resume);
			}
		}
		
		public void Reset()
		{
			this.rage = 0;
			raging = false;
		}

		public void FillRage()
		{
			AddRage(maxRage);
		}

		/// <summary>
		/// Gains are dropped while raging and capped at maxRage otherwise.
		/// </summary>
		public void AddRage(float value)
		{
			if (raging == true)
			{
				// 사용중일 떄는 충전하지 않는다.
				return;
			}

			this.rage += value;
			if (this.rage > this.maxRage)
			{
				this.rage = this.maxRage;
			}
		}

		/// <summary>
		/// Returns false without changing anything when the meter is already empty; otherwise
		/// subtracts and stops rage when the result reaches zero or below.
		/// </summary>
		public bool ResumeRage(float value)
		{
			if (this.rage <= 0)
			{
				return false;
			}

			this.rage -= value;
			if (this.rage <= 0)
			{ 
				StopRage();
				this.rage = 0;
			}
			
			return true;
		}

		public void StartRage()
		{
			raging = true;
		}

		public void StopRage()
		{
			raging = false;
			owner.StopRage();
		}

		/// <summary>
		/// Reports full only while not raging, and only when rage equals maxRage exactly, which the
		/// cap in AddRage produces.
		/// </summary>
		public bool IsFull()
		{
			if (raging == true)
			{
				return false;
			}
			
			return (this.rage == this.maxRage);
		}

		public bool IsRaging()
		{
			return raging;
		}

	}    
}
