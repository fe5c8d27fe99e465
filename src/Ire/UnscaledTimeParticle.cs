/*
 * Advances the child particle systems every frame by unscaled delta time, so they keep animating
 * when Time.timeScale is slowed or zero. The systems are collected once in Start, so ones added
 * later are not driven.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class UnscaledTimeParticle : MonoBehaviour
	{
		private List<ParticleSystem> particleSystems;

		void Start()
		{
			particleSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
		}

		void Update()
		{
			if (particleSystems == null)
			{
				return;
			}

			foreach (ParticleSystem p in particleSystems)
			{
				p.Simulate(Time.unscaledDeltaTime, false, false);
			}
		}
	}
}
