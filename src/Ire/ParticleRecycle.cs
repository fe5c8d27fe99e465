using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Sits on every pooled effect. Each time the effect is handed out for an owner it is set up
	/// again: its lights follow the graphics option and its particles start over.
	/// </summary>
	public class ParticleRecycle : MonoBehaviour
	{
		MoveController owner;

		public void SetParticleOptions(MoveController owner)
		{
			this.owner = owner;

			bool useLight = GameCore.UseLightEffect;
			Light[] lights = GetComponentsInChildren<Light>(true);
			for (int i = 0; i < lights.Length; ++i)
			{
				lights[i].enabled = useLight;
			}

			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < particles.Length; ++i)
			{
				particles[i].Clear(true);
				particles[i].Play(true);
			}
		}
	}
}
