/*
 * Plays a dissolve effect on a character's renderers. Init collects the renderers, and StartDecay
 * runs Play after dissolveDelay, which saves each renderer's material array and swaps in new
 * materials built from dissolveShader. Update then lowers _DissolvePower every frame and, below
 * 0.2, sends EndDecay to target or destroys this object. End restores the saved materials. A
 * non-null saveMaterials is what lets Update run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// Class that controls the Basic Dissolve shader that is provided with the pack.
	/// </summary>
	public class Decay : MonoBehaviour
	{
		public Shader dissolveShader;
		
		public Texture2D dissolvePattern;
		
		public float dissolveSpeed = 0.3f;
		
		public float dissolveThickness = 0.01f;
				
		public float cutOff = 0.05f;
		
		public Color dissolveEmissionColor;
		
		public string decaySound = string.Empty;
		
		public float dissolveDelay = 0.0f;
		
		/// <summary>
		/// Starts at 0 in Play and only decreases in Update.
		/// </summary>
		private float sliceAmount;		
		private Transform target;
		
		private List<Renderer> decayRenderers = new List<Renderer>();		
		/// <summary>
		/// One entry per decayRenderers element, in the same order, so End can restore by index;
		/// null renderers get empty arrays to keep the indices aligned.
		/// </summary>
		protected List<Material[]> saveMaterials;		

		public void Init(Transform target)
		{
			this.target = target;

			// Clearing first stops repeated Init calls from adding the same renderers twice.
			decayRenderers.Clear();
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for(int i=0, count=renderers.Length; i<count; ++i)
			{
				Renderer r = renderers[i];

				if(Util.IsValidRenderer(r) == false)
					continue;

				if( r is MeshRenderer || r is SkinnedMeshRenderer)
				{
					decayRenderers.Add( r );
				}
			}
		}
				
		void OnDestroy()
		{
			CancelInvoke();	
			
			dissolveShader = null;
			dissolvePattern = null;
			
			if(decayRenderers != null)
			{
				for(int i=0, count=decayRenderers.Count; i<count; ++i)
				{
					Renderer r = decayRenderers[i];
					if(r == null)
						continue;
					
					Destroy(r.material);
				}
			}	
			
			if(saveMaterials != null)
			{
				for(int i=0, count=saveMaterials.Count; i<count; ++i)
				{
					foreach(Material m in saveMaterials[i])
					{
						Destroy(m);
					}	
				}				
				saveMaterials.Clear();
				saveMaterials = null;
			}
		}
		
		public void StartDecay()
		{
			// Invoke looks Play up by name, so renaming Play silently stops the effect;
			// CancelInvoke in OnDestroy drops a pending call.
			Invoke("Play", dissolveDelay);
		}

		private void Play()
		{
			// Without a shader, Play returns before saveMaterials is created, so Update stays
			// idle.
			if(dissolveShader == null)
				return;

			sliceAmount = 0;
			
			saveMaterials = new List<Material[]>();
			for(int i=0, count=decayRenderers.Count; i<count; ++i)
			{
				Renderer r = decayRenderers[i];
				if(r == null)
				{
					saveMaterials.Add( new Material[0] );
					continue;
				}

				saveMaterials.Add( r.materials );
				
				Material[] newMaterials = new Material[r.materials.Length];
				for(int j=0, count2 = newMaterials.Length; j<count2; ++j)
				{
					Material newMaterial = new Material(dissolveShader);					
					
					// The color always comes from the renderer's first material, while the texture
					// comes from slot j.
					newMaterial.color = r.material.color;
					
					newMaterial.SetFloat("_DissolvePower", 1.0f);
					
					newMaterial.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
					newMaterial.SetFloat("_DissolveEmissionThickness", -dissolveThickness);		
					newMaterial.SetTexture("_DissolveTex", dissolvePattern);			
					newMaterial.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1.0f, 10.0f), Random.Range(1.0f, 10.0f)) );
					if(newMaterial.HasProperty("_CutOff"))
					{
						newMaterial.SetFloat("_CutOff", cutOff);			
					}
					newMaterial.mainTexture = r.materials[j].mainTexture;
					// When both properties exist, _NormalMap wins because it is assigned second.
					if(r.materials[j].HasProperty("_BumpMap"))
						newMaterial.SetTexture("_NormalMap", r.materials[j].GetTexture("_BumpMap"));
					if(r.materials[j].HasProperty("_NormalMap"))
						newMaterial.SetTexture("_NormalMap", r.materials[j].GetTexture("_NormalMap"));
					
					newMaterials[j] = newMaterial;
				}
				
				r.materials = newMaterials;				
			}		
						
			if(decaySound != string.Empty)
				AudioController.Play(decaySound, transform.position, null);
		}

		// Update is called once per frame
		void Update () 
		{
			if(saveMaterials == null)
				return;

			if(decayRenderers != null)
			{
				// Sin(0.9) is about 0.783, so power = 0.65 + 0.783 * sliceAmount. It drops below
				// 0.2 once sliceAmount is under about -0.575, which at speed 0.3 takes roughly 1.9
				// seconds.
				sliceAmount -= Time.deltaTime*dissolveSpeed;
				
				float dissolvePower = 0.65f + Mathf.Sin(0.9f) * sliceAmount;
				
				for(int i=0, count=decayRenderers.Count; i<count; ++i)
				{
					Renderer r = decayRenderers[i];
					if(r == null)
						continue;
					
					for(int j=0, count2 = r.materials.Length; j<count2; ++j)
					{
						r.materials[j].SetFloat("_DissolvePower", dissolvePower);
					}			
				}
				

				// Update keeps running while saveMaterials is set, so once below the threshold
				// this repeats every frame until End clears the list or the object is destroyed.
				if(dissolvePower < 0.2f)
				{
					if(target != null)
						target.SendMessage("EndDecay", SendMessageOptions.DontRequireReceiver);
					else
						Destroy(gameObject);
				}
			}
		}
		
		public void End()
		{
			// End must follow Play, since it indexes saveMaterials by renderer position.
			for(int i=0, count=decayRenderers.Count; i<count; ++i)
			{
				Renderer r = decayRenderers[i];
				if(r == null)
					continue;

				r.material.shader = null;
				r.materials = saveMaterials[i];
			}
			
			// Setting saveMaterials to null stops Update from touching the materials again.
			saveMaterials.Clear();
			saveMaterials = null;
		}
	}
} // namespace Ire 
