/*
 * Gathers the project's shared lookup values in one place: names for tags, layers and pools,
 * numeric limits, fixed table indices and the location of the data files. Every member is a
 * compile-time const except MaxPlayerLv and FILE_SYSTEM_DATA_PATH, so the const values are inlined
 * into the code that uses them, while those two are read at runtime.
 */
using UnityEngine;

//--------------------------------------------------------
// Define.cs
//--------------------------------------------------------
public class Define
{
	/// <summary>
	/// Tag strings must match tags defined in the project, because callers such as CutSceneTrigger
	/// pass them to CompareTag.
	/// </summary>
	public const string Tag_GameManager = "GameManager";
	public const string Tag_Particle = "Particle";
	public const string Tag_Player = "Player";
	public const string Tag_Monster = "Monster";
	public const string Tag_Breakable = "Breakable";
	public const string Tag_Mother = "Mother";
	public const string Tag_Gate = "Gate";
	public const string Tag_Exploder = "Exploder";
	public const string Tag_Navigation = "Navigation";					
	
	/// <summary>
	/// Layer names are lowercase strings and must match the layer names configured in the project.
	/// </summary>
	public const string Layer_Ground = "ground";
	public const string Layer_Wall = "wall";
	public const string Layer_Player = "player";
	public const string Layer_Nightmare = "nightmare";
	public const string Layer_Fallen = "fallen";
	public const string Layer_Giant = "giant";
	public const string Layer_Projectile = "projectile";
	public const string Layer_Dummy = "dummy";
	public const string Layer_Dead = "dead";
	public const string Layer_Debris = "debris";	
	public const string Layer_Zone = "zone";
	public const string Layer_Breakable = "breakable";
	public const string Layer_Trigger = "trigger";
	public const string Layer_PropShadows = "prop_shadows";
	public const string Layer_CastShadows = "cast_shadows";
	public const string Layer_ReceiveShadows = "receive_shadows";
	public const string Layer_PlayerShadows = "player_shadows";
	public const string Layer_ActorShadows = "actor_shadows";	
	public const string Layer_Picker = "picker";
	
	public const string Pool_Particle = "ParticlePool";
	public const string Pool_Monster = "MonsterPool";
	public const string Pool_UI = "UiPool";
	
	public const float SmallValue = .3f;
	public const float VerySmallValue = .01f;
	
	public const short MaxShardSlot = 3;
	
	public const float FadeLength = 0.07f;
	public const float StartDelay = 0.8f;
		
	public const float MaxPercent = 10000.0f;
	/// <summary>
	/// Computed at compile time as 1/10000 = 0.0001, so a stored percent such as 2500 multiplied by
	/// it gives 0.25.
	/// </summary>
	public const float NormalizePercent = 1.0f/MaxPercent;
	
	public const float NormalizeTime = 0.001f;
	public const float NormalizeDistance = 0.01f;
	
	public const int	MaxBreakblePart = 3;
	public const int 	MaxSkillTypePerItem = 3;
	
	public const int MaxMaterial = 3;
	public const int MaxSkillLv = 3;
	public const int MaxQuestLv = 4;
	
	/// <summary>
	/// Declared static rather than const, so it can be reassigned at runtime and readers see the
	/// current value instead of an inlined copy.
	/// </summary>
	public static int MaxPlayerLv = 75;
	
	public const float MaxCoolTime = 30.0f;
		
	public const int GoldRevive_Index = 95000;
	public const int GemRevive_Index  = 95001;	
	public const int Buff_Index = 96000;
	public const int Summon_Index = 96001;
	public const int Rescue_Index = 96008;	
	public const int Salvation_Index = 96002;
	public const int Hide_Index = 96005;
	public const int Shootable_Index = 96006;

	public const int SummonBone = 5;
	public const int BuffBone = 5;
	
	public const int FirstQuest = 20001;
	public const int LastQuest = 20063;
	
	public const int Max_SkillChargeCount = 3;
	
	public const float StepOffset = 0.1f;
	//ExcelTable
	public const string TABLE_NAME = "Table";
	/// <summary>
	/// Rebuilt on every read from Application.dataPath, which is the Assets folder when running in
	/// the editor, with the relative folder appended.
	/// </summary>
	public static string FILE_SYSTEM_DATA_PATH
    {
        get { return Application.dataPath + "/BM_Root/SystemData/Excel/";}
    }
}
