// Enums in the global namespace: the behaviour tree tasks, which do not import Ire, use them, and
// Ire code names some of them as global::.

/// <summary>
/// Item types. The weapon types come first as 0..6: the Animator blend "WeaponType" is the value
/// over 6. The names are Resources folder names ("Player/" + type + "/Player") and player action
/// keys. OuterCover..Earings is a range the debug item list walks.
/// </summary>
public enum ItemType
{
	Gauntlet = 0,
	Blade,
	Lance,
	Dual,
	Hammer,
	Tachi,
	OneHand,
	Head,
	Upper,
	Lower,
	Gloves,
	Boots,
	Cape,
	OuterCover,
	Necklace,
	Ring,
	Bracelet,
	Earings,
	Gold,
	Gem,
	MemoryShard,
	SkillPoint,
	WeaponUpgrade,
	ArmorUpgrade,
	KeyItem,
	Revive,
	Ticket_Throw,
	Ticket_Character,
	Random_Box_Item,
	Sword,
	None,
}

/// <summary>
/// Stun, Weak, Poison and Explosion are 0..3: they index the four abnormal damage values. The
/// name is an affect key, a localization key and part of an icon name.
/// </summary>
public enum AbnormalType
{
	Stun = 0,
	Weak,
	Poison,
	Explosion,
	None,
}

public enum TeamType
{
	None = 0,
	Blue,
	Red,
	Neutral,
}

/// <summary>
/// Each tribe but None has a physics layer of the same name in lower case.
/// </summary>
public enum Tribe
{
	None = 0,
	Nightmare,
	Fallen,
	Giant,
}

/// <summary>
/// The camera view the game runs in; it takes precedence over UnityEngine.CameraType.
/// </summary>
public enum CameraType
{
	Third = 0,
}

/// <summary>
/// What a BM_Determine condition measures. LOOP_COUNT is 0, so the unused condition slots of
/// BM_NeedsBase, left at the default, test the loop count.
/// </summary>
public enum NeedsNumeric
{
	LOOP_COUNT = 0,
	NONE,
	TARGET_DISTANCE,
	TARGET_ANGLE,
	TARGET_ANGLE_ABS,
	MY_ANGLE_FROM_TARGET_ABS,
	MY_ANGLE_FROM_PLAYER_ABS,
	MY_HP,
	TARGET_HP,
	MY_HP_PER,
	TARGET_HP_PER,
	RANDOM_FLOAT_1,
	AM_I_FRIEND,
	FOUND_TARGET,
	PLAYER_DISTANCE,
	MY_LEVEL,
	TARGET_LEVEL,
	MY_STATUS,
	TARGET_STATUS,
	TARGET_IS_CHARACTER,
	MY_STANCE,
	IS_GAME_END,
	GAME_PROCESS,
	TRUE_COUNT,
	MY_STAMINA,
	SKILL_ENABLE,
	NEAR_ENEMY_COUNT,
	POTION_COUNT,
	TARGET_DEFENSE_POWER,
	TARGET_ATTACK_POWER,
	TARGET_IS_TARGET_ME,
	TARGET_IS_BOSS,
	TARGET_MON_INDEX,
	FATAL_TARGET,
}

/// <summary>
/// How a condition compares its measure with its value. BIGGER is 0: an unused slot compares the
/// loop count (1 or more) with its value 0, and so passes in AND mode.
/// </summary>
public enum NeedsCompare
{
	BIGGER = 0,
	BIGGER_OR_EQUAL,
	LESS,
	LESS_OR_EQUAL,
	EQUAL,
	NOT_EQUAL,
}
