/*
 * Shows a single player-style character built from the configured equipment. Init runs from Awake.
 * Spawn builds the character at most once and returns the existing one on repeat calls. Despawn
 * destroys it, so the next Spawn rebuilds it. Spawn also matches the character's lighting and skin
 * tint to the GameCore light setting. PlayCreateAni plays the creation animation on the Animator
 * that Spawn stored.
 */
using UnityEngine;

namespace Ire
{
	public class DummySpawner : PlayerBaseSpawner
	{
		public bool IsSpawned
		{
			get { return spawned != null; }
		}
		
		private Animator anim = null;
		
		protected override void Awake()
		{
			base.Awake();
			
			Init();
		}

		public override GameObject Spawn()
		{
			// Repeat calls reuse the live character.
			if(spawned != null)
			{
				return spawned;
			}
			
			SDataItem weapon_data = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
			
			GameObject original = ResourcesMgr.LoadResource(Util.AppendString("Player/", weapon_data.Type, "/Dummy")) as GameObject;
			
			GameObject dummy = Instantiate(original, cachedPosition, cachedRotation) as GameObject;
			
			if(dummy != null)
			{
				// With capes hidden, the parts array drops its sixth entry and Combine gets five
				// parts.
				if(GameCore.VisibleCape)
				{
					spawned = character.Combine(true, dummy, weapon, new int[]{upper, lower, head, gloves, boots, cape});
				}
				else
				{
					spawned = character.Combine(true, dummy, weapon, new int[]{upper, lower, head, gloves, boots});
				}
				
				spawned.SetActive(true);
				
				anim = spawned.GetComponentInChildren<Animator>();
				
				// Rebind resets the Animator for the freshly combined hierarchy.
				anim.Rebind();
	
				// Set Dummy Controller.
				DummyController dummy_controller = spawned.GetComponent<DummyController>();
				
				if(dummy_controller != null)
				{
					dummy_controller.SetWeapon(weapon_data);
					dummy_controller.LoadAdditionalData();
				}
								
				// The shadow child is destroyed outright.
				Transform shadow = Util.FindRecursively(spawned.transform, "Shadow");
				
				if(shadow != null)
				{
					Destroy(shadow.gameObject);
					shadow = null;
				}
				
				// 라이트 이펙트를 적용한다.
				Light light = spawned.GetComponentInChildren<Light>();
				
				// The spawner's own Light settings move onto the character's light, and the
				// spawner's light is switched off so only one shines. Without lighting, the
				// character's light is turned off instead.
				if(GetComponent<Light>() != null && GameCore.UseLight)
				{
					light.color = GetComponent<Light>().color;
					light.intensity = GetComponent<Light>().intensity;
					light.range = GetComponent<Light>().range;
					light.renderMode = GetComponent<Light>().renderMode;
					light.cullingMask = GetComponent<Light>().cullingMask;

					GetComponent<Light>().enabled = false;
				}
				else
				{
					light.enabled = false;
				}
				
				if(directionLight != null)
				{
					directionLight.gameObject.SetActive(GameCore.UseLight);
				}
				
				// Lit Mode가 있다면 Player에 Skin Color를 적용한다.
				if(GameCore.UseLight)
				{
					Renderer[] renderers = spawned.GetComponentsInChildren<Renderer>();
					
					foreach(Renderer render in renderers)
					{
						// render.material gives each renderer its own material copy, so the tint
						// leaves shared assets alone. Materials without _Color are skipped.
						if(render.material.HasProperty("_Color"))
						{
							render.material.SetColor("_Color", skinMaterial.mainColor);
						}
					}
				}
			}
			
			original = null;
						
			return spawned;
		}
		
		public override void Despawn()
		{
			if(spawned != null)
			{
				// Destroyed rather than pooled; nulling spawned lets the next Spawn build anew.
				Destroy(spawned);
				spawned = null;
				
				anim = null;
				character.Despawn();
			}
						
			if(directionLight != null)
			{
				directionLight.gameObject.SetActive(false);
			}
		}
		
		public void PlayCreateAni()
		{		
			if(anim != null)
			{
				// Jumps straight to the Create state on layer 0. Before Spawn, anim is null and
				// nothing plays.
				int targetState = Animator.StringToHash("Base Layer.Create");
				
				anim.Play(targetState, 0);
			}
		}
	}
}
