/*
 * Builds a character's look on an existing body. It looks up the weapon and part item ids in the
 * item data and loads their prefabs from Player/Parts/<Type>/<Prefab>. It grafts each part's
 * skinned mesh onto the body's skeleton and parents each weapon piece to the body bone it is named
 * after. For non-player bodies it also switches part and weapon-shadow materials to cached copies
 * that use the comrade rim-light shader. The material cache and itemsData carry over between
 * calls, so one instance keeps state from the body it last built.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
public class CombineCharacter
{
    /// <summary>
    /// Slot 0 holds the weapon shadow material. Slots 1..n hold one material per part renderer, in
    /// the order CombineBone returns them.
    /// </summary>
    private Material[] materials;
    private readonly string Comrade_Shader = "NorbeTixShaders/StandardRimLightPBR";
    
    /// <summary>
    /// Combine fills this with the weapon first, then each found part, including parts that have no
    /// prefab.
    /// </summary>
    protected List<SDataItem> itemsData = new List<SDataItem>();
    
    public CombineCharacter()
    {
    }

    /// <summary>
    /// Modifies and returns the same player_body. A part id of 0, or one missing from the item
    /// table, is skipped. A found part with an empty Prefab is still recorded in itemsData but adds
    /// no mesh.
    /// </summary>
    public GameObject Combine(bool is_player, GameObject player_body, int weapon, params int[] parts)
    {
        itemsData.Clear();

        SDataItem sdataItem = SystemDataMgr.Instance.ItemMgr.Find(weapon);

        itemsData.Add(sdataItem);
        GameObject kWeaponPrefab = ResourcesMgr.LoadResource("Player/Parts/" + sdataItem.Type + '/' + sdataItem.Prefab) as GameObject;
        
        List<GameObject> kPartsPrefab = new List<GameObject>();

        int count = parts.Length;
        for (int i = 0; i < count; ++i)
        {
            int item_id = parts[i];
            if(item_id == 0)
                continue;

            SDataItem find_itemData = SystemDataMgr.Instance.ItemMgr.Find(item_id);

            if(find_itemData == null)
                continue;

            itemsData.Add(find_itemData);

            if (!string.IsNullOrEmpty(find_itemData.Prefab))
            {
                kPartsPrefab.Add(ResourcesMgr.LoadResource("Player/Parts/" + find_itemData.Type + '/' + find_itemData.Prefab) as GameObject);
            }
        }

        List<SkinnedMeshRenderer> parts_instance = new List<SkinnedMeshRenderer>();
        
        // parts_instance receives one renderer per loaded part prefab, in order; index i here maps
        // to materials[i + 1].
        CombineBone(player_body, kPartsPrefab.ToArray(), ref parts_instance);
        
        kPartsPrefab.Clear();
        kPartsPrefab = null;

        // The material cache is sized on the first call and grown when a later call has more
        // parts than it holds.
        if (materials == null)
            materials = new Material[parts_instance.Count + 1];
        else if (materials.Length < parts_instance.Count + 1)
            System.Array.Resize(ref materials, parts_instance.Count + 1);

        if(!is_player)
        {
            count = parts_instance.Count;
            
            for (int i = 0; i < count; ++i)
            {
                var render_instance = parts_instance[i];
                
                // A new slot is copied from the renderer's material, while an existing slot is
                // refreshed from sharedMaterial, so repeated calls reuse the same Material
                // objects. Example: with 3 parts the cache has 4 slots, and the parts use slots 1
                // to 3.
                if (materials[i + 1] == null)
                {
                    materials[i + 1] = new Material(render_instance.material);
                }
                else
                {
                    materials[i + 1].CopyPropertiesFromMaterial(render_instance.sharedMaterial);
                }
                
                Material material = materials[i + 1];
                material.shader  = Shader.Find(Comrade_Shader);
                render_instance.material = material;
            }
        }
        
        parts_instance.Clear();
        parts_instance = null;

        Material shadow_material = null;

        // Each child of the weapon prefab is named after a body bone, and its first child is what
        // gets cloned and attached to that bone.
        Transform comrade_parts_trans = kWeaponPrefab.transform;

        int children_count = comrade_parts_trans.childCount;
        
        for (int i = 0; i < children_count; ++i)
        {
            Transform part_trans = comrade_parts_trans.GetChild(i);
            
            Transform bone_trans = Util.FindRecursively(player_body.transform, part_trans.name);
            Transform comrade_part_trans = (Transform)UnityEngine.Object.Instantiate(part_trans.GetChild(0));
            
            if (!is_player)
            {
                MeshRenderer[] mesh_render_list = comrade_part_trans.GetComponentsInChildren<MeshRenderer>();

                int mesh_render_count = mesh_render_list.Length;
                
                for (int j = 0; j < mesh_render_count; ++j)
                {
                    Renderer mesh_render = mesh_render_list[j];

                    if (mesh_render.gameObject.layer.Equals(LayerMask.NameToLayer("player_shadows")))
                    {
                        // The shadow material is created once, from the first shadow-layer
                        // renderer met. After that it is shared by every later shadow renderer and
                        // call without being refreshed.
                        if(materials[0] == null)
                        {
                            materials[0] = new Material(mesh_render.material);
                        }

                        shadow_material = materials[0];
                        shadow_material.shader = Shader.Find(Comrade_Shader);
                        mesh_render.material = shadow_material;
                    }
                }
            }

            // Zeroing the local transform snaps the clone onto the bone, so any offset has to come
            // from the clone's own children.
            comrade_part_trans.parent = bone_trans;
            comrade_part_trans.localPosition = Vector3.zero;
            comrade_part_trans.localRotation = Quaternion.identity;
            comrade_part_trans.localScale = Vector3.one;
        }
        
        kWeaponPrefab = null;

        return player_body;
    }

    /// 오리지널 계층구조에 맞추지 않는 것에서 수정된 부분.
    /// 조각으로 나누어질 때 다른 계층구조를 가지더라도 그대로 가져와 붙혀서 
    /// 눈에 띄는 오류가 없도록 수정하기 위함임.
    protected void CombineBone(GameObject player_body, GameObject[] parts, ref List<SkinnedMeshRenderer> parts_instance)
    {
        int nMeshTriangles = 0;

        int parts_count = parts.Length;
        
        for (int i = 0; i < parts_count; ++i)
        {
            GameObject part = (GameObject) UnityEngine.Object.Instantiate(parts[i], Vector3.zero, Quaternion.identity);

            Transform parent_trans = player_body.transform;
            
            // Only the first SkinnedMeshRenderer of each part is used. It is renamed to the
            // prefab's name so it can be told apart on the body.
            SkinnedMeshRenderer render_instance = part.GetComponentInChildren<SkinnedMeshRenderer>();
            render_instance.transform.parent = parent_trans;
            render_instance.name = parts[i].name;
            parts_instance.Add(render_instance);
            
            List<Transform> bone_list = new List<Transform>();
            Transform[] bones = render_instance.bones;

            int bones_count = bones.Length;
            
            for (int j = 0; j < bones_count; ++j)
            {
                Transform bone = bones[j];
                Transform trans = Util.FindRecursively(parent_trans, bone.name);

                // Bones with no match on the body are moved onto the body, under the match of
                // their parent, so the bone indices stay in place.
                if(trans == null)
                {
                    trans = bone;
                    Transform bone_parent = bone.parent != null ? Util.FindRecursively(parent_trans, bone.parent.name) : null;
                    trans.SetParent(bone_parent != null ? bone_parent : parent_trans, false);
                }
                bone_list.Add(trans);
            }

            render_instance.bones = bone_list.ToArray();
            // rootBone is remapped by name in the same way, looking under the body after any
            // missing bones have already been moved there.
            render_instance.rootBone = Util.FindRecursively(parent_trans, render_instance.rootBone.name);

            nMeshTriangles += render_instance.sharedMesh.subMeshCount;
            // Destroys what is left of the instance. The renderer and any moved bones were
            // reparented out of it beforehand, so they survive.
            UnityEngine.Object.DestroyImmediate(part, true);
        }
    }

    /// <summary>
    /// Only forces a garbage collection; the cached materials and itemsData stay as they are.
    /// </summary>
    public void Despawn()
    {
        System.GC.Collect();
    }
}
}
