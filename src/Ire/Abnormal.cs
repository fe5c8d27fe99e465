using UnityEngine;

namespace Ire
{
	public class Abnormal
	{
		#region Fields
		public float maxValue = 1000;				//상태이상 발동까지의 최대 수치
		/// <summary>
		/// Counts down from maxValue as damage comes in; the abnormal fires when it drops below 0.
		/// </summary>
		protected float curValue = 1000;
		protected AbnormalType type = AbnormalType.None;

		protected MoveController owner = null;
		private Affect curAffect = null;			//affact class를 대입함

		private SDataAffect affectData = null;
		#endregion

		#region Properties
		public float CurValue
		{
			get
			{
				return curValue;
			}
		}

		public bool IsActivate
		{
			get
			{
				if(curAffect != null)
					return true;

				return false;
			}
		}
		#endregion

		#region Functions

        /// <summary>
        /// 초기화, 초기값 필수선언(대입)
        /// </summary>
        /// <param name="owner">주어진 ~컨포넌트</param>
        /// <param name="type">어브노멀 타입</param>
        /// <param name="max">최대 값인듯</param>
		public void Init(MoveController owner, AbnormalType type, float max)
		{
            this.owner = owner;
			this.type = type;               //이 어브노멀의 타입 설정
			maxValue = max;
		}

        /// <summary>
        /// 어브노말 리셋
        /// </summary>
		public void Reset()
		{
			DeActivate();				//현재 달고 있는 어브노멀 정보는 파괴                           
			curValue = maxValue;        //그리고 최대 값으로 돌림.
		}

        /// <summary>
        /// set affected data to param data
        /// </summary>
        /// <param name="affect_data"></param>
        public void SetAffectData( SDataAffect affect_data )
        {
            affectData = affect_data;

            if( null != affectData )
            {
                affectData.Init(owner);
            }
        }

        /// <summary>
        /// Get Affect Data object
        /// </summary>
        /// <returns></returns>
        public SDataAffect GetAffectData()
        {
            return affectData;
        }

		/// <summary>
		/// 강제로 어브노멀 활성화를 시켜줌
		/// </summary>
		/// <param name="creator"></param>
		public void Activate(MoveController creator)
		{
            //CreateAffect메소드로 만들어진 a, 그 타입이 affect
            //타입에 따라서 Affect_Stun, Affect_Weak, Affect_Poison, Affect_Explosion 중 하나가 대입됨.
            if (!owner.HP.IsAlive)                                  //HP가 없으면(죽었으면) 리턴
                return;

			Affect a = CreateAffect(creator, affectData);
			if(a != null)										//어펙트가 만들어졌으면	
			{
                // Replacing an active affect removes the old one from the owner first, so only one
                // affect from this abnormal is active at a time.
                if (curAffect != null)
                    owner.RemoveAffect(curAffect);

				// The counter is refilled only when an affect is actually made; with no affect
				// data it stays below 0, and each later hit tries again.
				curValue = maxValue;							//최대값으로 돌림
				curAffect = a;									//어펙트 클래스가 대입된 a를 대입

				owner.AddAffect(curAffect);						//owner에 현재 어펙트 추가

				owner.SetAbnormalHPGauge(type);
			}
		}

        /// <summary>
        /// 현재 소유한 어브노멀에 대한 릴리즈
        /// </summary>
		public void DeActivate()
		{
			// Clears only the reference and the gauge; the affect is not removed from the owner
			// here and the counter is not refilled.
			curAffect = null;
			owner.SetAbnormalHPGauge(AbnormalType.None);			//owner의 어브노멀 HP게이지를 초기화
		}

		private Affect CreateAffect(MoveController creator, SDataAffect affect_data)
		{
            //고른 어브노멀 타입에 따라 만들어지는 어펙트가 다르며, 주어진 sdataaffect 정보로 초기화함.
            if(affect_data != null)
			{
				Affect a = null;
				switch(type)
				{
					case AbnormalType.Stun:							//어브노멀타입을 스턴으로 하면
						a = new Affect_Stun();						//스턴 어펙트로 만들어짐
                        a.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
                        break;

					case AbnormalType.Weak:							//위크로 하면 어펙트X_위크로 바뀜o
						a = new Affect_Weak();
						a.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
						break;

					case AbnormalType.Poison:						//중독 골라주면	어펙트X_포이즈으로 바뀜o
						a = new Affect_Poison();
						a.Init(owner, owner, ActionType.None, affect_data, Vector3.zero);
						break;

                    case AbnormalType.Explosion:                                 //폭발
                        a = new Affect_Explosion();
                        // Only Explosion is credited to the creator; the other types use the owner
                        // as their own source.
                        a.Init(creator, owner, ActionType.None, affect_data, Vector3.zero);
                        break;
					default:
						return null;
				}

				return a;
			}


			return null;
		}

        /// <summary>
        /// 데미지를 받을 때 어브노멀 수치를 깎고, 0 미만이 되면 어브노멀을 발동함
        /// </summary>
        /// <param name="affect"></param>
		public void OnDamage(Affect_Damage affect)
		{
			// A maxValue of 0 or less turns this abnormal off.
			if(maxValue > 0)
			{
				curValue -= affect.GetAbnormalDamage(type);			//주어진 데미지 어펙트의 어브노멀 데미지만큼 현재 값에서 뺌

                // The check is strict, so reaching exactly 0 does not trigger; for example, 1000 −
                // 1000 = 0 needs one more hit.
                if(curValue < 0)
					Activate( affect.Creator );
			}
		}

		public void OnDie()
		{
			DeActivate();
		}
		#endregion
	}
}
