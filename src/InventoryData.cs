/*
 * Plain serializable records for item data: InventoryData describes one owned item and nests lists
 * of SkillData and SocketData, and DropData holds an index, a count and a bonus flag for a dropped
 * item.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

#region InventoryData
[System.Serializable]
public class SkillData
{
    public int skill_index;
    public int skill_point;
}

[System.Serializable]
public class SocketData
{
    public bool isfree;
    public int socket_arr;
    public int socket_index;
}

[System.Serializable]
public class InventoryData
{
	public int bonusabnormal;
	public int bonusattack;
	public int bonuselement;
	public int get_item_count;
	public long inven_sn;
	public bool is_lock;
	public bool mark_new;
	public int item_count;
	public int item_exp;
	public int item_index;
	public int item_state;
	public int item_type;
	/// <summary>
	/// The two lists stay null unless assigned; CharacterSpawner builds InventoryData with only
	/// item_index set.
	/// </summary>
	public List<SkillData> items_skill;
	public List<SocketData> items_socket;
	public int transcendence_exp;
	public int transcendence_level;
}

[System.Serializable]
public class DropData
{
	public int index;
	public int count;
	public bool bonus;
}
#endregion
