/*
 * A monster that shatters when it dies: its render mesh is cut by three random planes into debris
 * pieces with rigidbodies, its own renderer and collider are hidden, and StartDecay is scheduled.
 * Init caches components and stores the original render and collider meshes. Reset puts those
 * meshes back, re-enables rendering and collision, and rebuilds the hull that Split cuts, so Split
 * does nothing until Reset has run. Split turns the world-space planes into local space,
 * CreateNewHulls cuts the hull into pieces, and CreateNewGameObjects turns each piece into a
 * physics object under the first child.
 */
namespace Ire
{
	using ShatterToolkit;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class SealStoneController : MonsterController
	{
		/// <summary>
		/// Built from the current render mesh in Reset; Split returns early while it is null or
		/// empty.
		/// </summary>
		private ShatterToolkit.IHull hull;
		protected ShatterToolkit.UvMapper uvMapper;
		protected ShatterToolkit.ColorMapper colorMapper;
		protected MeshFilter meshFilter;
		protected MeshCollider meshCollider;
		protected NavMeshObstacle nav_obstacle;
		protected Renderer child_renderer;

		/// <summary>
		/// Total mass shared out among the debris pieces in proportion to their bounding-box
		/// volumes.
		/// </summary>
		public float mass = 100.0f;
		/// <summary>
		/// Length of the random horizontal impulse given to each debris piece.
		/// </summary>
		public float force = 100.0f;

		/// <summary>
		/// Seconds between death and the StartDecay call.
		/// </summary>
		public float holdTime = 3.0f;

		/// <summary>
		/// Mesh bounds centre rotated -90 degrees about X; added to the position to give the point
		/// every cut plane passes through.
		/// </summary>
		private Vector3 meshOffset = Vector3.zero;
		/// <summary>
		/// Kept so that Reset can restore the meshes that CreateNewGameObjects sets to null when
		/// the stone shatters.
		/// </summary>
		private Mesh originalMesh;
		private Mesh originalColliderMesh;

		protected override void Awake()
		{
			GenerateGUID();
			Init();
		}

		protected override void Init()
		{
			cachedTransform = transform;
			cachedCollider = GetComponent<Collider>();

			hp = GetComponent<HP>();

			characterAnimation = GetComponentInChildren<CharacterAnimation>();
			if (characterAnimation != null)
				characterAnimation.Init(this);

			decay = GetComponent<Decay>();

			gm = Util.GetGameManager();

            if(cachedCollider != null)
                cachedCollider.enabled = true;

			uvMapper = GetComponent<ShatterToolkit.UvMapper>();
			colorMapper = GetComponent<ShatterToolkit.ColorMapper>();

			nav_obstacle = GetComponent<NavMeshObstacle>();
			if (nav_obstacle != null)
				nav_obstacle.carving = true;

			meshFilter = GetComponentInChildren<MeshFilter>();
			meshCollider = GetComponentInChildren<MeshCollider>();
			child_renderer = GetComponentInChildren<Renderer>();
			// Because of the null checks, only the first Init stores the meshes, so a later Init
			// after a shatter cannot store the cleared null mesh.
			if (originalMesh == null && meshFilter != null)
				originalMesh = meshFilter.sharedMesh;
			if (originalColliderMesh == null && meshCollider != null)
				originalColliderMesh = meshCollider.sharedMesh;

			if (center == null)
				center = Util.FindRecursively(cachedTransform, "Center");
			if (hpGaugeDummy == null)
				hpGaugeDummy = Util.FindRecursively(cachedTransform, "HPGauge_Dummy");	// the HUD hangs its gauge there
		}

		protected override void Reset()
		{
			gameObject.tag = "Monster";

			SetAbility();

			if(hp != null)
				hp.SetBlinkMaterial(gm.hpBlinkIntensity);
            Targetable();
			backAttackable = false;

			if(gm != null)
				gm.RegisterEnemy(this);

			if(blastEffectPrefab != null)
				Pools.AddToParticlePool(this, blastEffectPrefab.gameObject);

			if(characterAnimation != null)
				characterAnimation.Reset();

			// The mesh has to be restored before the hull below is built, because after a shatter
			// sharedMesh is null.
			MeshFilter meshFilter = GetComponentInChildren<MeshFilter>();
			if (meshFilter.sharedMesh == null)
				meshFilter.sharedMesh = originalMesh;
			if (meshCollider != null && meshCollider.sharedMesh == null)
				meshCollider.sharedMesh = originalColliderMesh;
			if (child_renderer != null)
				child_renderer.enabled = true;
			if (cachedCollider != null)
				cachedCollider.enabled = true;
			Mesh mesh = meshFilter.sharedMesh;
			hull = new FastHull(mesh);
			meshOffset = Quaternion.Euler(-90, 0, 0) * mesh.bounds.center;
		}

		protected override void OnDestroy()
		{
			holdingAffects.Clear();
			aniActions.Clear();
			mecanimEventData = null;
            audioPrefab = null;
            blastEffectPrefab = null;
			actionDatas.Clear();

			if(gm != null)
				gm.RemoveEnemy(this);

			// The pooled Ability goes back to AbilityCalculator, which clears it and queues it for
			// reuse; a null value is ignored there.
			AbilityCalculator.RefundAbilityVariable(ability);
		}

		public override bool IsTargetable()
		{
			// Targetable only while the targetable flag is set and the HP component reports the
			// stone alive.
			if(targetable == false)
				return false;
			if(hp.IsAlive == false)
				return false;

			return true;
		}

		/// <summary>
		/// Empty override with no base call, so no per-frame logic runs for this object.
		/// </summary>
		protected override void Update()
		{
		}

		public override void OnDamage(Affect_Damage affect)
		{
			if(hp != null)
				hp.OnDamage(affect, false);
			if(hp.IsAlive == false)
				return;
		}

		public override void OnDie(Affect_Damage affect)
		{
			if(blastEffectPrefab != null){
				CreateParticle(blastEffectPrefab, "Center", false);
			}
			BreakAll();

			if(spawner != null)
				spawner.OnSpawnedDie();

			// Unity's Invoke looks StartDecay up by name and runs it on this component holdTime
			// seconds later.
			Invoke("StartDecay", holdTime);
		}

		private void BreakAll()
		{
			// Turning off carving and the obstacle removes the stone's cut-out from the navmesh
			// once it breaks.
			if (nav_obstacle != null) {
				nav_obstacle.carving = false;
				nav_obstacle.enabled = false;
			}
			// Making the rigidbody kinematic means physics stops moving the broken stone's own
			// body.
			if(GetComponent<Rigidbody>() != null)
			{
				GetComponent<Rigidbody>().isKinematic = true;
			}
			
			// All three random planes pass through the same point, so the cut yields at most eight
			// pieces: 1, then 2, then 4, then 8.
			Plane[] planes = new Plane[3];
			
			Vector3 worldspaceImpactPoint = cachedTransform.position + meshOffset;
			for (int i = 0; i < planes.Length; i++)
			{
				planes[i] = new Plane(UnityEngine.Random.onUnitSphere, worldspaceImpactPoint);
			}

			Split(planes);

			if(decay != null)
				decay.Init(cachedTransform);
		}

		private void Split(Plane[] planes)
		{
			if (planes == null) return;
			if (planes.Length < 1) return;
			if (hull == null) return;
			if (hull.IsEmpty) return;
			
			// Convert planes into localspace
			Vector3[] localspacePoints, localspaceNormals;
			ConvertPlanesToLocalspace(planes, out localspacePoints, out localspaceNormals);

			List<IHull> newHulls;
			CreateNewHulls(uvMapper, colorMapper, localspacePoints, localspaceNormals, 
			                      out newHulls);

			GameObject[] newGameObjects;
			CreateNewGameObjects(newHulls, out newGameObjects);
		}

		private void ConvertPlanesToLocalspace(Plane[] planes, 
		                                       out Vector3[] points, out Vector3[] normals)
		{
			points = new Vector3[planes.Length];
			normals = new Vector3[planes.Length];
			
			for (int i = 0; i < planes.Length; i++)
			{
				Plane plane = planes[i]; // Planes are stored in worldspace
				
				// For a Unity Plane, normal * -distance is the point on the plane nearest the
				// world origin; that point is then moved into local space.
				Vector3 localPlanePoint = cachedTransform.InverseTransformPoint(plane.normal * -plane.distance);
				Vector3 localPlaneNormal = cachedTransform.InverseTransformDirection(plane.normal);
				localPlaneNormal.Scale(cachedTransform.localScale); // Account for local scale
				localPlaneNormal.Normalize(); // Re-normalize
				
				points[i] = localPlanePoint;
				normals[i] = localPlaneNormal;
			}
		}

		private void CreateNewHulls(UvMapper uvMapper, ColorMapper colorMapper,
		                            Vector3[] points, Vector3[] normals,
		                            out List<IHull> newHulls)
		{
			newHulls = new List<IHull>();
			
			// Add the current hull to the list
			newHulls.Add(hull);
			
			// Split hulls until we've used up all planes
			for (int i = 0; i < points.Length; i++)
			{
				// The count is read before splitting because the new halves are added at the end
				// of the list. In this way each pass takes index 0 repeatedly and cuts only the
				// hulls left by the previous plane. For example, after two planes four hulls
				// exist, and the third pass splits exactly those four.
				int newHullsCount = newHulls.Count;
				for (int k = 0; k < newHullsCount; k++)
				{
					IHull newHull = newHulls[0]; // Split hull at index 0, as we remove it every iteration of this loop
					
					IHull newHullA, newHullB;
					newHull.Split(points[i], normals[i], true,
					              uvMapper, colorMapper,
					              out newHullA, out newHullB);
					newHulls.Remove(newHull);
					
					// We cannot assume a split succeeded, empty hulls are sent back in failed split
					if (!newHullA.IsEmpty) newHulls.Add(newHullA);
					if (!newHullB.IsEmpty) newHulls.Add(newHullB);
				}
			}
		}
		
		private void CreateNewGameObjects(IList<IHull> newHulls,
		                                  out GameObject[] newGameObjects)
		{
			int hullsCount = newHulls.Count;
			Mesh[] newMeshes = new Mesh[hullsCount];
			float[] newMeshVolumes = new float[hullsCount];
			float meshVolume = 0;
			
			// Convert hulls to meshes
			for (int i = 0; i < hullsCount; i++)
			{
				Mesh newMesh = newHulls[i].GetMesh();
				
				// Calculate approximate bounding volume - saves us potentially expensive/unreliable convex hull calculation, as we've already got chull's
				Vector3 meshSize = newMesh.bounds.size;
				float meshVol = meshSize.x * meshSize.y * meshSize.z;
				
				newMeshes[i] = newMesh;
				newMeshVolumes[i] = meshVol;
				meshVolume += meshVol;
			}
			
			// Clearing the shared meshes hides the intact shape; Reset restores it from the stored
			// originals.
			meshFilter.sharedMesh = null;
			if(meshCollider != null)
				meshCollider.sharedMesh = null;
			// Create new GameObjects to contain meshes
			newGameObjects = new GameObject[hullsCount];
			for (int i = 0; i < hullsCount; i++)
			{
				Mesh newMesh = newMeshes[i];
				float meshVol = newMeshVolumes[i];
				
				// An empty mesh is skipped, which leaves a null entry at that index in
				// newGameObjects.
				if (newMesh.vertexCount <= 0) continue;
				
				GameObject go = new GameObject();
				
				if(go != null)
				{
					go.layer = LayerMask.NameToLayer("debris");
					
					MeshFilter currMeshFilter = go.AddComponent<MeshFilter>();
					if( currMeshFilter != null )
						currMeshFilter.sharedMesh = newMesh;

					if (child_renderer != null)
					{
						MeshRenderer currMeshRenderer = go.AddComponent<MeshRenderer>();
						if( currMeshRenderer != null )
						{
							currMeshRenderer.sharedMaterial = child_renderer.sharedMaterial;
							currMeshRenderer.useLightProbes = true;
						}

					}
					
					MeshCollider currMeshCollider = go.AddComponent<MeshCollider>();
					if( currMeshCollider != null )
					{
						currMeshCollider.sharedMesh = newMesh;
						currMeshCollider.convex = true;
					}
					
					Rigidbody currRigidbody = go.AddComponent<Rigidbody>();
					if(currRigidbody != null)
					{
						// Example: with mass 100 and two pieces whose box volumes are 1 and 3, the
						// pieces get masses 25 and 75.
						currRigidbody.mass = mass * (meshVol / meshVolume); // Mass is proportionate to volume
						if(currRigidbody.isKinematic == false)
						{
							// A newly added Rigidbody is not kinematic, so this impulse is
							// applied. Setting y to zero makes it horizontal, with a length of at
							// most force.
							Vector3 newPos = UnityEngine.Random.onUnitSphere * force;
							newPos.y = 0.0f;
							currRigidbody.AddForce(newPos, ForceMode.Impulse);
						}
					}
					

					Transform goTransform = go.transform;
					// Each piece is placed under the first child with that child's rotation, zero
					// local position and unit local scale.
					Transform parent= cachedTransform.GetChild(0);
					goTransform.rotation = parent.rotation;
					goTransform.parent = parent;
					goTransform.localPosition = Vector3.zero;
					goTransform.localScale = Vector3.one;
					
					newGameObjects[i] = go;
				}
			}
			// Hiding the original renderer and collider leaves only the debris visible and solid;
			// Reset turns both back on.
			if (child_renderer != null)
				child_renderer.enabled = false;

			if (cachedCollider != null)
				cachedCollider.enabled = false;
		}

		protected override void OnEnd()
		{
			// Tells the spawner this object has ended; OnDie reports the death to the spawner
			// separately through OnSpawnedDie.
			if (spawner != null)
				spawner.OnSpawnedEnd();
		}
	}
}
