/*
 * Runs one attack or skill object in the scene: it opens hit windows, filters what it touches and
 * turns each accepted hit into an Affect on the struck MoveController. Init caches the creator,
 * the back-attack pairing, the action data, a target layer mask and an optional Projectile.
 * Subclasses call StartAct, which switches the projectile on, spawns an effect parented to the
 * action and then calls Act to open a fresh victim list. Trigger callbacks route into OnHit, which
 * filters the collider before ApplyAffect and CreateAffect build the Affect. Destroy closes the
 * window, releases the projectile and effect, destroys the object and may chain a Floor action.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class ActionBase : MonoBehaviour
	{
        #region protected: members

        /// <summary>
        /// Owner of the action; it supplies the action and affect lookups, its hostile layers, its
        /// position and its back-attack pairing.
        /// </summary>
        protected MoveController creator;
		protected SDataAction actionData;
		/// <summary>
		/// Bitmask of the layers OnHit accepts; 0 makes Act leave victims null, so nothing can be
		/// hit.
		/// </summary>
		protected int target_Layers;
		/// <summary>
		/// Objects already hit in the current hit window, or null when no window is open; because
		/// OnTriggerStay fires every physics step, this list keeps each object from being affected
		/// more than once per window.
		/// </summary>
		protected List<GameObject> victims;
        protected Projectile projectile;
        protected GameObject effect;
        /// <summary>
        /// When set, ApplyAffect affects only this one target.
        /// </summary>
        MoveController backAttackTo;
		/// <summary>
		/// When set, ApplyAffect proceeds only if this equals the creator.
		/// </summary>
		MoveController backAttackBy;

        #endregion protected: members

        #region protected: members - 원본 데이터 복사

        protected Transform cachedTransform;

		public Transform CachedTransform {
			get { return cachedTransform; }
		}

        #endregion protected: members - 원본 데이터 복사

        #region public: method

		public virtual void Init(MoveController creator, MoveController target, SDataAction action_data)
		{
			this.creator = creator;
			backAttackTo = creator.BackAttackTo;
			if (target != null)
				backAttackBy = target.BackAttackBy;
			
			actionData = action_data;
			// SelectTargetLayers reads creator, so creator must already be assigned here.
			target_Layers = SelectTargetLayers(action_data.Target);

            projectile = gameObject.GetComponent<Projectile>();
            if (projectile != null)
                projectile.Init(creator);

			cachedTransform = transform;

		}

        protected virtual void Update()
        {
            
        }

        protected void StartAct()
        {
            if (projectile != null)
                projectile.On();

            GameObject prefab = actionData.GetEffectPrefab();
            if (prefab != null)
            {
                // The effect is parented at zero local offset so that it follows the action as it
                // moves.
                effect = Pools.SpawnParticle(creator, prefab, cachedTransform.position, cachedTransform.rotation);
                if (effect != null)
                {
                    Transform effect_transform = effect.transform;
                    effect_transform.parent = cachedTransform;
                    effect_transform.localPosition = Vector3.zero;
                    effect_transform.localRotation = Quaternion.identity;
                    effect.SetActive(true);
                }
            }

            Act();
        }

        protected virtual void Act()
        {
            // Each call replaces the list, which starts a new hit window in which earlier victims
            // can be hit again.
            if (target_Layers > 0)
                victims = new List<GameObject>();
            else
                victims = null;
        }

        protected void StopAct()
        {
            victims = null;
        }

        /// <summary>
        /// Order matters: hit detection stops first, then the projectile and effect are released,
        /// and only then is the object destroyed.
        /// </summary>
        public virtual void Destroy()
		{
            StopAct();

            if (projectile != null)
                projectile.Off();


            if (effect != null)
            {
                ObjectDestructor destructor = effect.GetComponent<ObjectDestructor>();
                // An effect with an ObjectDestructor is only detached and left to finish on its
                // own; any other effect goes back to the pool.
                if (destructor != null)
                    effect.transform.parent = null;
                else
                    Pools.Despawn(effect);
                effect = null;
            }

 			// Unity defers Object.Destroy to the end of the frame, so the chaining below can still
 			// read cachedTransform.
 			UnityEngine.Object.Destroy(gameObject);

			if (actionData.NextAction != string.Empty)
				CreateNextAction(actionData.NextAction);
		}

        #endregion public: method

        #region protected: method

        /// <summary>
        /// Only a next action of Floor type is spawned, and it is placed on the ground under this
        /// action's last position; other types are looked up and then ignored.
        /// </summary>
        protected void CreateNextAction(string action_name)
		{
			SDataAction next_action_data = creator.GetAction(action_name);
			if (next_action_data != null)
			{
				switch (next_action_data.Type)
				{
				case ActionType.Floor:
					FloorAction action = creator.CreateAction(next_action_data) as FloorAction;
					if (action != null)
						action.PutOnGround(cachedTransform.position);
						break;
				}
			}
		}

		/// <summary>
		/// Example: for ToMe with the creator on layer 8, the mask is 1 &lt;&lt; 8 = 256; ToEnemy
		/// adds the breakable layer's bit to the hostile mask, and the &amp; 31 keeps that shift
		/// within 0 to 31.
		/// </summary>
		protected int SelectTargetLayers(Target target)
		{
            int layers = 0;
			switch (target)
			{
				case Target.ToNone:
					break;

				case Target.ToMe:
					layers = 1 << creator.gameObject.layer;
					break;

				case Target.ToEnemy:
					layers = creator.GetHostileLayers();
                    layers |= 1 << (LayerMask.NameToLayer("breakable") & 31);
					break;

				default:
					break;
			}
			return layers;
        }

        private void OnTriggerEnter(Collider other)
		{
            OnHit(other);
		}

        private void OnTriggerStay(Collider other)
        {
            OnHit(other);
        }

        /// <summary>
        /// Checks run from cheapest to dearest: the window must be open, the layer must be in the
        /// mask, the object must be new, and then the self and enemy rules apply. ToMe accepts only
        /// the creator, and ToEnemy rejects the creator even when its layer is in the mask.
        /// </summary>
        protected virtual void OnHit(Collider other)
        {
            if (victims == null)
                return;

            int layer = 1 << other.gameObject.layer;
            if ((target_Layers & layer) == 0)
                return;

            if (victims.Contains(other.gameObject))
                return;

            if (actionData.Target == Target.ToMe && creator.gameObject != other.gameObject)
                return;

            if (actionData.Target == Target.ToEnemy && creator.gameObject == other.gameObject)
                return;

            victims.Add(other.gameObject);
            ApplyAffect(other);
        }

		/// <summary>
		/// Affects only a live MoveController, and only when an affect name is set and the
		/// back-attack pairing, if any, matches.
		/// </summary>
		protected void ApplyAffect(Collider other)
		{
			MoveController target = other.GetComponent<MoveController>();
			if (target != null)
            {
                if (target.HP != null && target.HP.IsAlive)
                {
                    if (actionData.AffectName != string.Empty) {
                        if (backAttackTo != null && backAttackTo != target)
                            return;
                        if (backAttackBy != null && backAttackBy != creator)
                            return;

                        Affect affect = CreateAffect(actionData, target);
                        if (affect != null)
                        {
                            target.AddAffect(affect);
                        }
					}
				}
			}
		}

        /// <summary>
        /// Maps the affect type to an Affect subclass; unknown types give null. Projectile types
        /// use this action's forward as the attack direction, Floor uses the line from the action
        /// to the target, and melee types use the line from the creator to the target. Any other
        /// type leaves the zero vector.
        /// </summary>
        protected Affect CreateAffect(SDataAction action_data, MoveController target)
        {
            SDataAffect affect_data = creator.GetAffect(action_data.AffectName);
            if (affect_data != null)
            {
                Affect instance = null;
                switch (affect_data.Type)
                {
                    case AffectType.Damage:
                        instance = new Affect_Damage();
                        break;

                    case AffectType.Invincible:
                        instance = new Affect_Invincible();
                        break;

                    case AffectType.PowerUp:
                        instance = new Affect_PowerUp();
                        break;

                    case AffectType.DefenseUp:
                        instance = new Affect_DefenseUp();
                        break;

                    case AffectType.Parry:
                        instance = new Affect_Parry();
                        break;

                    default:
                        return null;
                }

                if (instance != null)
                {
                    Vector3 attack_dir = Vector3.zero;
                    switch (actionData.Type)
                    {
                        case ActionType.Shot:
                        case ActionType.Throw:
                        case ActionType.Homming:
                            attack_dir = cachedTransform.forward;
                            break;

                        case ActionType.Floor:
                            attack_dir = target.CachedTransform.position - cachedTransform.position;
                            break;

                        case ActionType.Body:
                        case ActionType.Gesture:
                        case ActionType.Enclose:
                            attack_dir = target.CachedTransform.position - creator.CachedTransform.position;
                            break;
                    }

                    instance.Init(creator, target, action_data.Type, affect_data, attack_dir);
                }
                return instance;
            }
            return null;
        }
        #endregion protected: method
    }
}
