/*
 * Rebuilds a character model from the local player's equipment so it looks like the player. Init
 * must be called with the GameMgr first: it removes the existing skinned meshes, combines the
 * PlayerSpawner's weapon with six equipment parts, then applies either the alternative material or
 * the skin colour. After that, each OnEnable sets the animator weapon type, the weapon grade
 * effects and the hand attachment, and moves every renderer onto the actor_shadows layer.
 */
using UnityEngine;
using System;

namespace Ire
{
	public class SetPlayerToActor : MonoBehaviour
	{
		public Material alternative = null;

		private GameMgr gameMgr;

		public void Init(GameMgr gm)
		{
			gameMgr = gm;
			if (gameMgr != null && gameMgr.playerSpawner != null)
			{
				PlayerSpawner ps = gameMgr.playerSpawner;

				SkinnedMeshRenderer[] elements = GetComponentsInChildren<SkinnedMeshRenderer>();
				foreach (SkinnedMeshRenderer element in elements)
				{
					// Old skinned meshes are destroyed so the combined parts replace the body
					// instead of overlaying it.
					Destroy(element.gameObject);
				}
				CombineCharacter combine = new CombineCharacter();
				combine.Combine(true, gameObject, ps.weapon, new int[] {ps.upper, ps.lower, ps.head, ps.gloves, ps.boots, ps.cape});

				GameMgr.SkinMaterial skin = gm.playerMaterial;
				Renderer[] renderers = GetComponentsInChildren<Renderer>();
				foreach (Renderer r in renderers)
				{
					if (alternative != null)
					{
						r.material = alternative;
					}
					else if (GameCore.UseLight && r.material.HasProperty("_Color"))
					{
						r.material.SetColor("_Color", skin.mainColor);
					}
				}
			}
		}

		void OnEnable()
		{
			if (gameMgr == null)
			{
				return;
			}

			SetWeapons();

			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer r in renderers)
			{
				r.gameObject.layer = LayerMask.NameToLayer("actor_shadows");
			}
		}

		protected void SetWeapons()
		{
			if (gameMgr == null || gameMgr.playerSpawner == null)
			{
				return;
			}

			PlayerSpawner ps = gameMgr.playerSpawner;

			SDataItem w = SystemDataMgr.Instance.ItemMgr.Find(ps.weapon, false);
			
			Animator animator = GetComponent<Animator>();
			if (animator != null && w != null)
			{
				// The weapon type is scaled by dividing by 6; for example, an enum value of 3
				// gives 0.5.
				float idx_f = (int)w.Type / 6.0f;
				animator.SetFloat("WeaponType", idx_f);
			}
			
			int gradeIdx = gameMgr.LocalPlayer.GetWeaponGrade();

			Transform rObj = Util.FindRecursively(this.transform, "Weapon_R");
			if (rObj != null)
			{
				// Any trail object already under the hand is removed before the grade effect is
				// applied.
				MeleeWeaponTrail mwt = rObj.GetComponentInChildren<MeleeWeaponTrail>();
				if (mwt != null)
				{
					Destroy(mwt.gameObject);
				}
				Util.SetWeaponGradeEffect(rObj, gradeIdx);

				// Swords are reparented to the G_Weapon_R bone and reset to its origin; other
				// types keep their current parent.
				if (w != null)
				switch (w.Type)
				{
				case ItemType.Sword:
					Transform rWeapon = Util.FindRecursively(this.transform, "G_Weapon_R");
					if (rWeapon != null)
					{
						rObj.parent = rWeapon;
						rObj.localPosition = Vector3.zero;
						rObj.localRotation = Quaternion.identity;
					}
					break;
				}
			}

			Transform lObj = Util.FindRecursively(this.transform, "Weapon_L");
			if (lObj != null)
			{
				MeleeWeaponTrail mwt = lObj.GetComponentInChildren<MeleeWeaponTrail>();
				if (mwt != null)
				{
					Destroy(mwt.gameObject);
				}
				Util.SetWeaponGradeEffect(lObj, gradeIdx);
				
				// Gauntlets and lances move the left-hand weapon onto G_Weapon_L in the same way.
				if (w != null)
				switch (w.Type)
				{
				case ItemType.Gauntlet:
				case ItemType.Lance:
					Transform rWeapon = Util.FindRecursively(this.transform, "G_Weapon_L");
					if (rWeapon != null)
					{
						lObj.parent = rWeapon;
						lObj.localPosition = Vector3.zero;
						lObj.localRotation = Quaternion.identity;
					}
					break;
				}
			}
		}
	}
}
