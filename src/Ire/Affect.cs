/*
 * Holds the base of a timed effect applied to a MoveController: one or more ticks, each running
 * the subclass's Act. Init splits HoldTime into NumDot intervals, flattens the attack direction
 * and spawns an effect prefab on the target or on a named dummy bone. Apply is called repeatedly
 * and uses Time.deltaTime to advance; it returns true once the effect has finished. Stop cuts the
 * remaining ticks short and releases the effect, and Copy re-runs Init from another instance and
 * then takes over that instance's timer state.
 */
using UnityEngine;
using System;


namespace Ire
{
	public abstract class Affect
    {
		protected ActionType actionType = ActionType.None;
		protected Vector3 attackDir = Vector3.zero;

        protected MoveController creator;
        protected MoveController target;

		protected SDataAffect affectData;
		
		/// <summary>
		/// Ticks still to run; Stop sets it to -1.
		/// </summary>
		protected int dotCount;
		protected float hold_TimePerDot;
		protected float remainTime;

		protected GameObject effect;
		protected Transform effectTransform;

		public MoveController Creator {
			get {
				return creator;
			}
		}

        public string Name
        {
            get {
				if(affectData != null&&affectData.Name != null)
					return affectData.Name;
				return string.Empty;
            }
        }

        public bool IsDot
        {
            get {
				if(affectData.NumDot > 1)
					return true;
				return false;
            }
        }

        public virtual void Init(MoveController creator, MoveController target, ActionType action_type, SDataAffect affect_data, Vector3 attack_dir)
        {
            this.creator = creator;
            this.target = target;

			affectData = affect_data;
			actionType = action_type;

            // Example: HoldTime 3 with NumDot 3 gives one tick every 1 s; a HoldTime of 0 gives
            // one immediate tick.
            if (affectData.HoldTime > 0.0f) {
                dotCount = affectData.NumDot;
                hold_TimePerDot = affectData.HoldTime / dotCount;
            } else {
                dotCount = 1;
                hold_TimePerDot = 0.0f;
            }

			// The vector is normalized before y is cleared, so the horizontal length can fall
			// below 1: (0,1,1) becomes (0,0.707,0.707) and then (0,0,0.707).
			attackDir = attack_dir.normalized;
			attackDir.y = 0.0f;

			GameObject prefab = affectData.GetEffectPrefab();
			if (prefab != null) {
				Transform objTransform = target.CachedTransform;
				// Falls back to the target's root transform when the named dummy is not found.
				if(affectData.EffectDummyName != string.Empty && target.CharacterAnimation != null) {
					objTransform = target.CharacterAnimation.GetDummyObject(affectData.EffectDummyName);
					if(objTransform == null)
						objTransform = target.CachedTransform;
				}
				effect = Pools.SpawnParticle(creator, prefab, objTransform.position, objTransform.rotation);
				if(effect != null) {
					effectTransform = effect.transform;
					effectTransform.parent = objTransform;
					effectTransform.localPosition = Vector3.zero;
					effectTransform.localRotation = Quaternion.identity;
                    effect.SetActive(true);
				}
			}

        }

		/// <summary>
		/// Trace with HoldTime 2 and NumDot 2: the first call runs Act, leaving dotCount 1 and
		/// remainTime 1; later calls count down, then run Act again with dotCount 0 and remainTime
		/// 1; after one more second a call returns true. With HoldTime 0, the first call runs Act
		/// and returns true.
		/// </summary>
		public virtual bool Apply() {
            if (remainTime <= 0.0f) {
                if (dotCount > 0) {
                    dotCount--;
                    Act();
                    remainTime = hold_TimePerDot;

                    if (remainTime <= 0.0f && dotCount <= 0)
                        return true;
                }else
					return true;
            } else {
                remainTime -= Time.deltaTime;
            }

            return false;
        }

        public virtual void Stop()
        {
            // With dotCount -1, the next Apply returns true without running Act.
            dotCount = -1;
            remainTime = 0.0f;
            hold_TimePerDot = 0.0f;

			if (effect != null) {
				effectTransform.parent = null;

				ObjectDestructor destructor = effect.GetComponent<ObjectDestructor>();
                if (destructor == null)
					Pools.Despawn (effect);

                effect = null;
			}

        }

		public AffectType GetAffectType() {
			if(affectData!=null) {
				return affectData.Type;
			}
			return AffectType.None;
		}

		public ActionType GetActionType() {
			return actionType;
		}

		public DestructionType GetDestructionType() {
			if(affectData!=null) {
				return affectData.DestructionType;
			}
			return DestructionType.None;
		}

		public bool IsFatal() {
			if(affectData!=null) {
				return affectData.Fatal;
			}
			return false;
		}

        /// <summary>
        /// Init spawns a fresh effect for this instance; the timer fields are then overwritten so
        /// that progress carries over from info.
        /// </summary>
        public virtual void Copy(Affect info)
        {
			Init(info.creator, info.target, info.actionType, info.affectData, info.attackDir);

            dotCount = info.dotCount;
            hold_TimePerDot = info.hold_TimePerDot;
            remainTime = info.remainTime;
        }

		protected abstract void Act();
    }
}
