namespace Ire
{
	/// <summary>
	/// Input and AI commands. The int value drives the Animator parameter "Command", and -1 ends a
	/// monster's command queue, so every value is 0 or more. Usep1..Usep5 must stay contiguous:
	/// ComradeAnimation tests the range.
	/// </summary>
	public enum Command
	{
		None = 0,
		Run,
		Attack1,
		Attack2,
		Skill1,
		UsePortion,
		Evade,
		Guard,
		ForwardStep,
		BackStep,
		LeftStep,
		RightStep,
		Usep1,
		Usep2,
		Usep3,
		Usep4,
		Usep5,
	}

	/// <summary>
	/// Passive skills. The value indexes Ability.SkillValues, which holds 41 entries, so the 40
	/// skills are 1..40 and MAX is the count. The name is a localization key.
	/// </summary>
	public enum SkillType
	{
		None = 0,
		AddAttackPower,
		AddCriticalRate,
		AddDarknessPower,
		AddDarknessResist,
		AddDefensePower,
		AddElectronicPower,
		AddElectronicResist,
		AddEvadeDistance,
		AddExplosionImmune,
		AddExplosionPower,
		AddFirePower,
		AddFireResist,
		AddForce,
		AddGroggyPower,
		AddGuardLevel,
		AddMaxHP,
		AddMaxST,
		AddMoveSpeed,
		AddPoisonImmune,
		AddPoisonPower,
		AddRage,
		AddRecoveryHP,
		AddRecoveryST,
		AddRewardExp,
		AddRewardGold,
		AddRewardItem,
		AddShootableAttackPower,
		AddStability,
		AddStunImmune,
		AddStunPower,
		AddWeakImmune,
		AddWeakPower,
		AddWindPower,
		AddWindResist,
		AutoRecovery,
		Berserker,
		DecSpecialAttackCoolTime,
		DecSpendST,
		Pickup,
		UpgradeEvade,
		MAX,
	}

	/// <summary>
	/// The name builds localization keys, icon names and the particle folder of an element.
	/// </summary>
	public enum ElementType
	{
		None = 0,
		Fire,
		Wind,
		Electronic,
		Darkness,
	}

	public enum ActionType
	{
		None = 0,
		General,
		Body,
		Break,
		Back,
		Shot,
		Throw,
		Homming,
		Floor,
		Gesture,
		Enclose,
	}

	/// <summary>
	/// The name is also the key of the affect data, e.g. GetAffect("Groggy").
	/// </summary>
	public enum AffectType
	{
		None = 0,
		Damage,
		Invincible,
		PowerUp,
		DefenseUp,
		Parry,
		Groggy,
		HPRecover,
		Explosion,
	}

	public enum DestructionType
	{
		None = 0,
		Normal,
		Slash,
		Cut,
		Blast,
	}

	/// <summary>
	/// None marks a part that can never be picked.
	/// </summary>
	public enum BodyParts
	{
		None = 0,
		Head,
		Chest,
		Tail,
	}

	/// <summary>
	/// The 10 real slots are 0..9: the inventory menus cast their index straight to a slot, in
	/// this order. The upper-cased name is a localization key.
	/// </summary>
	public enum EquipSlot
	{
		Weapons = 0,
		Head,
		Upper,
		Lower,
		Gloves,
		Boots,
		Cape,
		Necklace,
		Ring,
		Bracelet,
		None,
	}

	public enum ItemCategory
	{
		Weapon = 0,
		Armor,
		Accessory,
		Shard,
		Expendable,
		Currency,
	}

	/// <summary>
	/// Saved as an int under "OptionLanguage", in the order of the option menu. The name builds
	/// the localize table, bundle and title texture names.
	/// </summary>
	public enum GameLanguage
	{
		EN = 0,
		KR,
		JP,
		CS,
		CT,
		BR,
		DE,
		ES,
		RU,
		TH,
	}

	/// <summary>
	/// The int value is the number of stars shown.
	/// </summary>
	public enum QuestRank
	{
		None = 0,
		B,
		A,
		S,
	}

	public enum QuestType
	{
		Main = 0,
		Sub,
		Rift,
		CombatZone,
	}

	public enum Target
	{
		ToNone = 0,
		ToMe,
		ToEnemy,
	}

	/// <summary>
	/// A combo can only start on a Start (0) input.
	/// </summary>
	public enum ComboType
	{
		Start = 0,
		Mid,
		End,
	}

	public enum LocalizeType
	{
		Name = 0,
		Contents,
		ToolTip,
	}

	/// <summary>
	/// Key of the popup timing data. The code names no member; the values come with the data.
	/// </summary>
	public enum PopupType
	{
	}

	/// <summary>
	/// The hand name passed to CharacterAnimation.ShowWeapon, which also takes "Right" and "Left".
	/// </summary>
	public static class HardCodingEventName
	{
		public const string Both = "Both";
	}
}
