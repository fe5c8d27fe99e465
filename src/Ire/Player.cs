/*
 * Keeps the player's progress in one lazily created instance: currencies, skill points, experience
 * and level, ability levels, cleared quests, play rounds, deaths, play time and the inventory.
 * Initialize loads each part from SaveDataMgr under its own key, writes a default for most parts
 * when nothing is stored, and then calls SaveDataMgr.SaveUserData. The currency and point setters
 * ignore negative values, and the Add methods sum with overflow checking before passing through
 * those setters. Setting EXP clamps it, re-derives the level from the experience table, raises a
 * level-up flag and grants points. IsLevelUp and PlayerDie clear themselves when read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
    [Serializable]
    public class Player
    {
        [NonSerialized] public const int AbilityMaxLevel = 10;

        /// <summary>
        /// Starts at 1; PlayRounds reports at most 4 of it while VisableRounds gives the raw count,
        /// so a stored 7 reads as 4 and 7 respectively.
        /// </summary>
        int playRounds = 1;
        int remainpoint;
        int gem;
        int coin;
        int memoryshard;
        [NonSerialized] int bone;
        [NonSerialized] int mileage;

        long exp;

        /// <summary>
        /// Set by the EXP setter when the derived level changes, and cleared by the first read of
        /// IsLevelUp.
        /// </summary>
        [NonSerialized] bool isLevelUp;
        [NonSerialized] bool salvation;
        [NonSerialized] bool crack;
        [NonSerialized] int diedCount;
        [NonSerialized] float playTime;

        /// <summary>
        /// Cached level; zero means not yet derived, so Level fills it from the experience table on
        /// first read.
        /// </summary>
        [NonSerialized] int level;
        [NonSerialized] bool playerDie;
        bool isAltar;
        bool isInitialize;
        [NonSerialized] string name = string.Empty;

        [NonSerialized] InventoryMgr inventoryMgr = new InventoryMgr();
        /// <summary>
        /// Its count decides how many zero levels InitAbilitiesData creates; while it is empty,
        /// ability loading is skipped entirely.
        /// </summary>
        [NonSerialized] public List<SkillType> ListAbilities = new List<SkillType>();
        public List<int> ListAbilityLevels = new List<int>();
        public Dictionary<long, int> DicQuestCleared = new Dictionary<long, int>();

        /// <summary>
        /// Item ids that DefaultEquipment looks up and equips for a fresh inventory.
        /// </summary>
        [NonSerialized] int DefaultWeapon = 755000;
        [NonSerialized] int DefaultUpper = 63000;
        [NonSerialized] int DefaultLower = 68000;
        [NonSerialized] int DefaultHead = 58000;
        [NonSerialized] int DefaultGloves = 73000;
        [NonSerialized] int DefaultBoots = 78000;

        // defaultTickets
        int defaultReviveTicket = 95001;
        /// <summary>
        /// Number of revive tickets granted alongside the default equipment.
        /// </summary>
        int defaultReviveTicketCount = 3;

        // defaultCurrencies
        int defaultGoldCount = 100;
        /// <summary>
        /// Like defaultGoldCount, used by InitCurrency only when nothing is stored under its key.
        /// </summary>
        int defaultMemoryshardCount = 100;
        int defaultGemCount = 10;
        // ------------------------------------

        static Player m_Instance = null;

        public static Player Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new Player();
                }

                return m_Instance;
            }
        }

        public int PlayRounds
        {
            get
            {
                if (playRounds <= 4)
                    return playRounds;
                else
                    return 4;
            } 
        }

        public int VisableRounds
        {
            get { return playRounds; }
            // Values below 1 or above 99 are ignored and the old count stays; for example, setting
            // 0 or 100 leaves playRounds unchanged.
            set
            {
                if (value < 1)
                    return;

                if (value > 99)
                    return;

                try
                {
                    playRounds = value;
                    
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int RemainPoint
        {
            get { return remainpoint; }
            set
            {
                // A negative value is dropped without error, which keeps AddSkillPoint from taking
                // the total below zero.
                if (value < 0)
                    return;

                try
                {
                    remainpoint = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int Gem
        {
            get { return gem; }
            set
            {
                if (value < 0)
                    return;

                try
                {
                    gem = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int Coin
        {
            get { return coin; }
            set
            {
                if (value < 0)
                    return;

                try
                {
                    coin = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int Memoryshard
        {
            get { return memoryshard; }
            set
            {
                if (value < 0)
                    return;

                try
                {
                    memoryshard = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int Bone
        {
            get { return bone; }
            set
            {
                if (value < 0)
                    return;

                try
                {
                    bone = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public int Mileage
        {
            get { return mileage; }
            set
            {
                if (value < 0)
                    return;

                try
                {
                    mileage = value;
                }
                catch (OverflowException ex)
                {
                }
            }
        }

        public long EXP
        {
            get { return exp; }
            set
            {
                // Experience is capped at End_Exp of the entry PlayerMgr.Find(80) returns; larger
                // values are clamped to that cap.
                long max_exp = SystemDataMgr.Instance.PlayerMgr.Find(80).End_Exp;
                if (value > max_exp)
                {
                    exp = max_exp;
                }
                else
                {
                    exp = value;
                }
                
                // The level is re-derived from the clamped value through GetPlayerData, so a
                // single set can cross several levels.
                int new_level = GetPlayerData().Level;
                if (level != new_level)
                {
                    // Example: moving from level 3 to 5 grants (5 - 3) * 2 = 4 points. A move to a
                    // lower level makes the change negative, and the RemainPoint setter ignores
                    // the result if it would fall below zero.
                    isLevelUp = true;

                    // 한번에 여러렙업하는 경우도 처리.
                    RemainPoint += (new_level - level) * (2);

                    // Only the final level is reported, once per set, even when several levels
                    // were crossed.
                    AchievementMgr.OnLevelUp(new_level);
                }

                level = new_level;
            }
        }

        public bool IsLevelUp
        {
            get
            {
                // Reading returns the flag and clears it, so only the first reader after a
                // level-up sees true.
                bool state = isLevelUp;
                isLevelUp = false;
                return state;
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        public bool Salvation
        {
            get
            {
                return salvation;
            }
            set
            {
                salvation = value;
            }
        }

        public bool Crack
        {
            get
            {
                return crack;
            }
            set
            {
                crack = value;
            }
        }

        public int DiedCount
        {
            get { return diedCount; }
            set { diedCount = value; }
        }

        public float PlayTime
        {
            get { return playTime; }
            set { playTime = value; }
        }

        public float NormalizedEXP
        {
            get
            {
                SDataPlayer player_data = GetPlayerData();
                // Progress through the current level's experience range, counting End_Exp as part
                // of it; for example, Start_Exp 100, End_Exp 199 and EXP 150 give 50 / 100 = 0.5.
                return (float)(EXP - player_data.Start_Exp) / (float)(player_data.End_Exp + 1 - player_data.Start_Exp);
            }
        }

        public int Level
        {
            get
            {
                // Zero counts as not cached; InitLevel also fills the field directly.
                if (level == 0)
                {
                    level = GetPlayerData().Level;
                }

                return level;
            }

            set
            {
                // Setting a level moves experience to that level's Start_Exp through EXP, so the
                // level-up flag and point grant follow; an unknown level changes nothing.
                SDataPlayer player_data = SystemDataMgr.Instance.PlayerMgr.Find(value);
                if (player_data != null)
                {
                    EXP = player_data.Start_Exp;
                }
            }
        }


        public bool PlayerDie
        {
            get
            {
                // Same read-and-clear pattern as IsLevelUp: only the first read after the flag is
                // set reports true.
                var dieState = playerDie;
                playerDie = false;

                return dieState;
            }
            set
            {
                playerDie = value;
            }
        }

        public InventoryMgr InvenMgr { get { return inventoryMgr; } }

        public bool IsAltar
        {
            get { return isAltar; }
            set { isAltar = value; }
        }

        // ----------------------------------------

        public SDataPlayer GetPlayerData()
        {
            // The row is looked up from the raw exp field, not from the cached level.
            return SystemDataMgr.Instance.PlayerMgr.FindByExp(exp);
        }

        public void GetAbility(out Ability ability)
        {
            // Recomputed from the currently equipped items on every call; nothing is cached.
            ability = AbilityCalculator.GetAbility(InvenMgr.GetEquippedItems());
        }

        public void AddExp(long add)
        {
            long exp = EXP;

            try
            {
                // If the sum overflows long, the catch keeps the current experience and EXP is
                // reassigned its old value.
                exp = checked(exp + add);
            }
            catch (OverflowException ex)
            {
            }

            EXP = exp;
 
        }

        public void AddCoin(int add)
        {
            int gold = Coin;

            try
            {
                // Example: with 100 coins, AddCoin(-200) yields -100, which the Coin setter
                // ignores, so 100 remains; an int overflow also keeps the old total.
                gold = checked(gold + add);
            }
            catch (OverflowException ex)
            {
            }

            Coin = gold;

        }

        public void AddGem(int add)
        {
            int gem = Gem;

            try
            {
                // Same checked-add pattern as AddCoin: a negative result or an overflow leaves the
                // gem count unchanged.
                gem = checked(gem + add);
            }
            catch (OverflowException ex)
            {
            }

            Gem = gem;
        }

        public void AddMemoryshard(int add)
        {
            int memoryshard = Memoryshard;

            try
            {
                memoryshard = checked(memoryshard + add);
            }
            catch (OverflowException ex)
            {
            }

            Memoryshard = memoryshard;
        }

        public void AddSkillPoint(int add)
        {
            int point = RemainPoint;

            try
            {
                // A negative add that would take points below zero, or an overflow, leaves
                // RemainPoint as it was.
                point = checked(point + add);
            }
            catch (OverflowException ex)
            {
            }

            RemainPoint = point;
        }

        public bool IsInitialize
        {
            get { return isInitialize; }
            set { isInitialize = value; }
        }

        void DefaultEquipment()
        {
            SDataItem sdata = null;

            InvenMgr.InitInventory();
            
            // Each default item gets a new serial number and is equipped only when SetItem reports
            // it was added.
            long sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultWeapon);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultUpper);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultLower);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultHead);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultGloves);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            sn = Util.GenerateSerialNumber();
            sdata = SystemDataMgr.Instance.ItemMgr.Find(DefaultBoots);

            if (InvenMgr.SetItem(sn, sdata, 1, Util.GenerateSkillData(sdata)) == true)
                InvenMgr.EquipItem(sn);

            // Revive tickets go in through Util.GenerateInvenItem rather than SetItem and are not
            // equipped.
            Util.GenerateInvenItem(defaultReviveTicket, defaultReviveTicketCount);
        }
        // --------------


        public void Initialize()
        {
            // Once isInitialize is true, later calls do nothing; the flag is public, so setting it
            // false allows a full reload.
            if (isInitialize == true)
            {
                return;
            }

            // Level
            InitLevel();

            // Inventory
            InitInventoryData();

            // Abilities
            InitAbilitiesData();

            // Remain Points
            InitRemainPoints();

            // Quest Clear Data
            InitQuestCleared();

            // Play Round
            InitPlayRounds();

            // Gold Count
            InitCurrency();

            // Died Count
            InitDiedCount();

            // Play Time
            InitPlayTime();

            // isInitialize is set only after every step and this save return, so an exception on
            // the way leaves it false and the next call runs all steps again.
            SaveDataMgr.SaveUserData();

            isInitialize = true;
        }

        void InitInventoryData()
        {
            byte[] bits;

            // A stored blob that does not deserialize as an InventoryMgr is treated like no save:
            // default equipment is built and written over it.
            if (SaveDataMgr.LoadUserArrayData("UserInventory", out bits) == true)
            {
                InventoryMgr invenMgr = Util.ByteArrayToObject(bits) as InventoryMgr;
                if (invenMgr != null)
                {
                    inventoryMgr = null;
                    GC.Collect();

                    inventoryMgr = invenMgr;
                }
                else
                {
                    DefaultEquipment();

                    bits = Util.ObjectToByteArray(inventoryMgr);

                    SaveDataMgr.WriteUserData("UserInventory", bits);
                }
            }
            else
            {

                DefaultEquipment();

                bits = Util.ObjectToByteArray(inventoryMgr);

                SaveDataMgr.WriteUserData("UserInventory", bits);
            }
        }

        void InitAbilitiesData()
        {
            // With no ability types listed, no levels are loaded, created or written.
            if (ListAbilities == null || ListAbilities.Count == 0)
                return;

            byte[] bits;

            if (SaveDataMgr.LoadUserArrayData("UserAbilities", out bits) == true)
            {
                List<int> checkList = Util.ByteArrayToObject(bits) as List<int>;
                if (checkList != null)
                {
                    ListAbilityLevels = null;
                    GC.Collect();

                    // A stored empty list is replaced by one zero level per ability type and
                    // written back.
                    if (checkList == null || checkList.Count == 0)
                    {
                        ListAbilityLevels = new List<int>();

                        for (int i = 0; i < ListAbilities.Count; ++i)
                        {
                            ListAbilityLevels.Add(0);
                        }

                        bits = Util.ObjectToByteArray(ListAbilityLevels);
                        SaveDataMgr.WriteUserData("UserAbilities", bits);
                    }
                    else
                    {
                        ListAbilityLevels = checkList;
                    }
                }
                else
                {
                    // If the stored data does not deserialize as List<int>, one zero is appended
                    // to the existing list per ability type, and the list is saved.
                    for (int i = 0; i < ListAbilities.Count; ++i)
                    {
                        ListAbilityLevels.Add(0);
                    }

                    bits = Util.ObjectToByteArray(ListAbilityLevels);
                    SaveDataMgr.WriteUserData("UserAbilities", bits);
                }
            }
            else
            {
                for (int i = 0; i < ListAbilities.Count; ++i)
                {
                    ListAbilityLevels.Add(0);
                }

                bits = Util.ObjectToByteArray(ListAbilityLevels);
                SaveDataMgr.WriteUserData("UserAbilities", bits);

            }
        }

        void InitRemainPoints()
        {
            int point;
            if (SaveDataMgr.LoadUserData<int>("UserRemainPoints", out point) == true)
            {
                RemainPoint = point;
            }
            else
            {
                point = 0;
                RemainPoint = point;

                SaveDataMgr.WriteUserData("UserRemainPoints", RemainPoint);
            }
        }

        void InitQuestCleared()
        {
            // Cleared first, so when nothing is stored or the data fails to deserialize, the
            // dictionary stays empty and nothing is written.
            DicQuestCleared.Clear();

            byte[] bits;

            if (SaveDataMgr.LoadUserArrayData("UserQuestClear", out bits) == true)
            {
                // Check 
                Dictionary<long, int> checkDict = Util.ByteArrayToObject(bits) as Dictionary<long, int>;
                if (checkDict != null)
                {
                    DicQuestCleared = null;
                    GC.Collect();

                    DicQuestCleared = checkDict;
                }
            }
        }

        void InitPlayRounds()
        {
            int round;
            if (SaveDataMgr.LoadUserData("UserPlayRounds", out round) == true)
            {
                // A stored value outside 1 to 99 is ignored by VisableRounds, leaving playRounds
                // as it was.
                VisableRounds = round;
            }
            else
            {
                round = 1;
                VisableRounds = round;

                // The default is written through PlayRounds, the reading capped at 4, which is 1
                // at this point.
                SaveDataMgr.WriteUserData("UserPlayRounds", PlayRounds);
            }
        }

        void InitLevel()
        {
            long exp;
            if (SaveDataMgr.LoadUserData("UserExp", out exp) == true)
            {
                // Assigned to the field rather than through EXP, so loading neither clamps, flags
                // a level-up nor grants points.
                this.exp = exp;
                level = GetPlayerData().Level;
            }
            else
            {
                exp = 0;
                this.exp = exp;
                level = GetPlayerData().Level;

                SaveDataMgr.WriteUserData("UserExp", EXP);
            }
        }

        void InitDiedCount()
        {
            int diedCount;
            if (SaveDataMgr.LoadUserData<int>("UserDiedCount", out diedCount) == true)
            {
                DiedCount = diedCount;
            }
            else
            {
                diedCount = 0;
                DiedCount = diedCount;

                SaveDataMgr.WriteUserData("UserDiedCount", DiedCount);
            }
        }

        void InitPlayTime()
        {
            // A nonzero play time already in memory is kept; when none is stored, nothing is
            // written.
            if (PlayTime != 0) return;

            float playTime;
            if (SaveDataMgr.LoadUserData<float>("UserPlayTime", out playTime) == true)
            {
                PlayTime = playTime;
            }
            else
            {
                playTime = 0f;
                PlayTime = playTime;
            }
        }

        public void InitCurrency()
        {
            int coin;

            // Changing any of these key strings makes existing stored values unreachable, and the
            // defaults are then written in their place.
            if (SaveDataMgr.LoadUserData("keyUserCoin", out coin) == true)
            {
                Coin = coin;
            }
            else
            {
                // A missing coin value starts the player at defaultGoldCount and stores it, so the
                // default is applied only once.
                coin = defaultGoldCount;
                Coin = coin;

                SaveDataMgr.WriteUserData("keyUserCoin", Coin);
            }

            int gem;

            if (SaveDataMgr.LoadUserData("UserGem", out gem) == true)
            {
                Gem = gem;
            }
            else
            {
                gem = defaultGemCount;
                Gem = gem;

                SaveDataMgr.WriteUserData("UserGem", Gem);
            }

            int memoryshard;
            if (SaveDataMgr.LoadUserData("UserMemoryshard", out memoryshard) == true)
            {
                Memoryshard = memoryshard;
            }
            else
            {
                memoryshard = defaultMemoryshardCount;
                Memoryshard = memoryshard;

                SaveDataMgr.WriteUserData("UserMemoryshard", Memoryshard);
            }
        }

    }
}
