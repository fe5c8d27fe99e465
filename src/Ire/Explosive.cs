/*
 * Ties this object's Exploder.ExploderObject component to three preset destruction styles. Awake
 * lowers the fragment counts so none exceeds the component's fragment pool. Explode then moves the
 * object to the hit point and writes the chosen style's force, fragment count and velocity limits
 * onto the component before calling ExplodeRadius with the caller's callback. Both methods do
 * nothing when the component is absent.
 */
using UnityEngine;

namespace Ire
{   
	public class Explosive : MonoBehaviour
	{      
        // Force
        public float cutForce = 5f;
		public float blastForce = 5f;
        public float slashForce;

        // Fragments
        public int cutFragments = 5;
		public int blastFragments = 10;
        public int slashFragments = 4;

        // Velocity
        public float cutMaxVelocity = 100f;
		public float blastMaxVelocity = 100f;
        public float slashMaxVelocity = 100f;

		private Exploder.ExploderObject exploder;

        /// <summary>
        /// Returns the component's deactivate timeout only when its deactivate option is Timeout,
        /// otherwise 0, so callers can treat 0 as "no timed deactivation".
        /// </summary>
        public float DeactivateTimeout
        {
            get
            {
                if (exploder != null && exploder.DeactivateOptions == Exploder.DeactivateOptions.Timeout)
                {
                    return exploder.DeactivateTimeout;
                }
                return 0;
            }
        }

		void Awake()
		{
			exploder = GetComponent<Exploder.ExploderObject>();
            if (exploder != null)
            {
                // Each count is capped at the pool size, e.g. a pool of 8 turns blastFragments 10
                // into 8, while cut 5 and slash 4 stay as they are.
                if (this.cutFragments > exploder.FragmentPoolSize)
                {
                    this.cutFragments = exploder.FragmentPoolSize;
                }
                if (this.blastFragments > exploder.FragmentPoolSize)
                {
                    this.blastFragments = exploder.FragmentPoolSize;
                }
                if (this.slashFragments > exploder.FragmentPoolSize)
                {
                    this.slashFragments = exploder.FragmentPoolSize;
                }
            }
        }

		public void Explode(DestructionType type, Vector3 pos, Vector3 force_vector, Exploder.ExploderObject.OnExplosion callback)
		{
			if (exploder != null)
			{
                // The object is moved first, so the explosion happens at the given position rather
                // than where the object was.
                transform.position = pos;
                
                exploder.UseForceVector = true;
                // Only the direction is kept; the push strength comes from the per-type Force set
                // below.
                exploder.ForceVector = force_vector.normalized;
                
                // A type with no case here, such as Normal, leaves the force, fragment and
                // velocity settings from the previous call unchanged.
                switch (type)
				{
					case DestructionType.Cut:
						exploder.Force = this.cutForce;
						exploder.TargetFragments = this.cutFragments;
						exploder.FragmentOptions.MaxVelocity = this.cutMaxVelocity;
                        exploder.FragmentOptions.MaxAngularVelocity = 1;
                        exploder.FragmentOptions.AngularVelocity = 0;
                        exploder.FragmentOptions.RandomAngularVelocityVector = false;
						break;

					case DestructionType.Blast:
						exploder.Force = this.blastForce;
						exploder.TargetFragments = this.blastFragments;
						exploder.FragmentOptions.MaxVelocity = this.blastMaxVelocity;
                        exploder.FragmentOptions.MaxAngularVelocity = 100;
                        exploder.FragmentOptions.AngularVelocity = 10;
                        exploder.FragmentOptions.RandomAngularVelocityVector = true;
                        break;

                    case DestructionType.Slash:
                        exploder.Force = this.slashForce;
                        exploder.TargetFragments = this.slashFragments;
                        exploder.FragmentOptions.MaxVelocity = this.slashMaxVelocity;
                        exploder.FragmentOptions.MaxAngularVelocity = 100;
                        exploder.FragmentOptions.AngularVelocity = 1;
                        exploder.FragmentOptions.RandomAngularVelocityVector = false;
                        break;
				}

				exploder.ExplodeRadius(callback);
			}
		}
	}    
}
