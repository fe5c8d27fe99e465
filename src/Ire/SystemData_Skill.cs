/*
 * Holds serializable skill records, each able to show a particle effect for a MoveController. The
 * first ShowParticleEffect call loads a prefab from the resource path "SkillEffect/" plus
 * EffectName, caches it and registers it with the particle pool for that spawner. The call then
 * spawns an instance and attaches it either to a named dummy transform of the spawner's animation
 * or to the spawner itself. Clear drops the cached prefab, so the next show loads and registers it
 * again.
 */
using UnityEngine;
using System;
using Ire;
using C2TPro;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

namespace Ire
{
	[System.Serializable]
	public class SystemData_Skill : SystemData_Base
	{
		[SerializeField] public SDataSkill[] data;
	}

	[System.Serializable]
	public class SDataSkill
	{
		[SerializeField] public SkillType Type;
		[SerializeField] public int Grade;
		[SerializeField] public int MinValue;
		[SerializeField] public int MaxValue;
		[SerializeField] public int KeepTime;
		[SerializeField] public string EffectName;
		[SerializeField] public string EffectDummyName;

		[SerializeField] public Ability Ability = new Ability();

		[SerializeField] public string IconName;

		/// <summary>
		/// Private with no SerializeField, so Unity does not serialize it; it is filled only at
		/// runtime by Init.
		/// </summary>
		private GameObject particlePrefab = null;		// Particle Object
		
		public SDataSkill()
		{
		}

		/// <summary>
		/// Called only while no prefab is cached, so a failed load leaves the field null and every
		/// later ShowParticleEffect retries the load. The pool registration runs only after a
		/// successful load.
		/// </summary>
		private void Init(MoveController spawner)
		{
			if (this.EffectName != string.Empty)
			{
				if (this.particlePrefab == null)
				{
					string path = @"SkillEffect/" + this.EffectName;
					this.particlePrefab = ResourcesMgr.LoadResource(Util.AppendString(path)) as GameObject;
				}

				if (this.particlePrefab != null)
				{
					Pools.AddToParticlePool(spawner, this.particlePrefab);
				}
			}
			else
			{
				this.particlePrefab = null;
			}
		}

		public void Clear()
		{
			this.particlePrefab = null;
		}

		public GameObject GetEffectPrefab()
		{
			return this.particlePrefab;
		}

		/// <summary>
		/// The parent falls back to the spawner's CachedTransform when EffectDummyName is empty,
		/// when CharacterAnimation is null, or when the dummy lookup returns null.
		/// </summary>
		public GameObject ShowParticleEffect(MoveController spawner)
		{
			if (this.particlePrefab == null)
			{
				Init(spawner);
			}

			if (this.particlePrefab != null)
			{
				Transform parant = spawner.CachedTransform;
				if (this.EffectDummyName != string.Empty && spawner.CharacterAnimation != null)
				{
					parant = spawner.CharacterAnimation.GetDummyObject(this.EffectDummyName);
					if (parant == null)
					{
						parant = spawner.CachedTransform;
					}
				}

				GameObject particle = Pools.SpawnParticle(spawner, this.particlePrefab, parant.position, parant.rotation);
				if (particle != null)
				{
					// The particle is spawned at the parent's pose, then reparented with its local
					// pose zeroed so it follows that transform. It is activated only after it has
					// been positioned. The method returns null when no prefab could be loaded or
					// the pool returned nothing.
					Transform tr = particle.transform;
					tr.parent = parant;
					tr.localPosition = Vector3.zero;
					tr.localRotation = Quaternion.identity;
					particle.SetActive(true);
					return particle;
				}
			}

			return null;
		}
	}
}
