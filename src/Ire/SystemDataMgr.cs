/*
 * Holds every static game-data table manager in one lazily created singleton and fills them from
 * asset bundles or a prefab list. The tables form two groups: a default set loaded from one bundle
 * and gated by isDefaultInit, and a game set loaded from another bundle and gated by
 * isInitialized. Initialize(GameObject) instead loads both groups plus localization from a
 * ComSDataPrefabList component, and it shares the isInitialized flag with the game-set loader. The
 * clear methods empty tables and reset the matching flag, so the next load call runs again.
 */
using UnityEngine;

namespace Ire
{
    public class SystemDataMgr
        {
        /// <summary>
        /// Created on first read of Instance; the private constructor keeps other code from making
        /// further instances.
        /// </summary>
        private static volatile SystemDataMgr instance = null;

        /// <summary>
        /// isInitialized gates both InitializeGameData and Initialize(GameObject), while
        /// isDefaultInit gates only InitializeDefaultData. Both have public setters, so outside
        /// code can mark loading as done or undone.
        /// </summary>
        bool isInitialized = false;
        bool isDefaultInit = false;

        /// <summary>
        /// Each manager exists from construction and stays empty until one of the Initialize paths
        /// fills it.
        /// </summary>
        SDataPlayerActionMgr playerActionMgr = new SDataPlayerActionMgr();
        SDataMonsterActionMgr monsterActionMgr = new SDataMonsterActionMgr();
        SDataMonsterMgr monsterMgr = new SDataMonsterMgr();
        SDataMonsterAffectMgr monsterAffectMgr = new SDataMonsterAffectMgr();
        SDataPlayerAffectMgr playerAffectMgr = new SDataPlayerAffectMgr();
        SDataPlayerMgr playerMgr = new SDataPlayerMgr();
        SDataNPCMgr npcMgr = new SDataNPCMgr();
        SDataSkillMgr playerSkillMgr = new SDataSkillMgr();
        SDataRandomSkillMgr randomSkillMgr = new SDataRandomSkillMgr();
        SDataItemMgr itemMgr = new SDataItemMgr();
        SDataPopupMgr popupMgr = new SDataPopupMgr();
        SDataQuestMgr questMgr = new SDataQuestMgr();
        SDataBoxDropMgr boxDropMgr = new SDataBoxDropMgr();
        SDataLocalizeMgr localizeMgr = new SDataLocalizeMgr();
        SDataComboAttackMgr comboAttackMgr = new SDataComboAttackMgr();

        SystemDataMgr()
        {
        }

        public static SystemDataMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SystemDataMgr();
                }

                return instance;
            }
        }

        public SDataPlayerActionMgr PlayerActionMgr { get { return playerActionMgr; } }
        public SDataMonsterActionMgr MonsterActionMgr { get { return monsterActionMgr; } }
        public SDataMonsterMgr MonsterMgr { get { return monsterMgr; } }
        public SDataMonsterAffectMgr MonsterAffectMgr { get { return monsterAffectMgr; } }
        public SDataPlayerAffectMgr PlayerAffectMgr { get { return playerAffectMgr; } }
        public SDataPlayerMgr PlayerMgr { get { return playerMgr; } }
        public SDataNPCMgr NPCMgr { get { return npcMgr; } }
        public SDataSkillMgr PlayerSkillMgr { get { return playerSkillMgr; } }
        public SDataRandomSkillMgr RandomSkillMgr { get { return randomSkillMgr; } }
        public SDataItemMgr ItemMgr { get { return itemMgr; } }
        public SDataPopupMgr PopupMgr { get { return popupMgr; } }
        public SDataQuestMgr QuestMgr { get { return questMgr; } }
        public SDataBoxDropMgr BoxDropMgr { get { return boxDropMgr; } }
        public SDataLocalizeMgr LocalizeMgr { get { return localizeMgr; } }
        public SDataComboAttackMgr ComboAttackMgr { get { return comboAttackMgr; } }
        public bool IsInitialized
        {
            get { return isInitialized; }
            set { isInitialized = value; }
        }
        public bool IsDefaultInit
        {
            get { return isDefaultInit; }
            set { isDefaultInit = value; }
        }

        /// <summary>
        /// Loads eight default tables from the default bundle: item, monster, player, player skill,
        /// random skill, popup, quest and box drop. Each manager's Initialize result is ignored,
        /// and isDefaultInit is set at the end regardless.
        /// </summary>
        public void InitializeDefaultData()
        {
            if (isDefaultInit)
                return;

            const string default_data_bundle_filename = "defaultdata.telrenix";

            // The as cast gives null for a missing or mistyped asset. The following .data access
            // would then throw before isDefaultInit is set, so a later call starts over from the
            // first table.
            SystemData_Item item = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_Item") as SystemData_Item;
            itemMgr.Initialize(item.data);

            SystemData_Monster monster = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_Monster") as SystemData_Monster;
            monsterMgr.Initialize(monster.data);

            SystemData_Player player = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_Player") as SystemData_Player;
            playerMgr.Initialize(player.data);

            // The asset is named SystemData_PlayerSkill but is cast to SystemData_Skill and fed to
            // playerSkillMgr.
            SystemData_Skill skill = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_PlayerSkill") as SystemData_Skill;
            playerSkillMgr.Initialize(skill.data);

            SystemData_RandomSkill randomSkill = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_RandomSkill") as SystemData_RandomSkill;
            randomSkillMgr.Initialize(randomSkill.data);

            SystemData_Popup popup = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_Popup") as SystemData_Popup;
            popupMgr.Initialize(popup.data);

            SystemData_Quest quest = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_Quest") as SystemData_Quest;
            questMgr.Initialize(quest.data);

            SystemData_BoxDrop boxDrop = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_BoxDrop") as SystemData_BoxDrop;
            boxDropMgr.Initialize(boxDrop.data);

            isDefaultInit = true;
        }

        /// <summary>
        /// Clears default tables and resets isDefaultInit, so InitializeDefaultData will reload
        /// them on its next call.
        /// </summary>
        public void ClearAllData()
        {
            // ClearGameData runs first, so both flags end up false and the prefab Initialize path
            // will also run again.
            ClearGameData();

            itemMgr.Clear();
            monsterMgr.Clear();
            playerMgr.Clear();
            playerSkillMgr.Clear();
            randomSkillMgr.Clear();
            popupMgr.Clear();
            questMgr.Clear();
            boxDropMgr.Clear();

            isDefaultInit = false;
        }

        /// <summary>
        /// Loads six game tables from the game bundle and stops at the first manager whose
        /// Initialize returns false. In that case isInitialized stays false, while tables loaded
        /// before the failure keep their data. Returns true at once if isInitialized is already
        /// set, including when Initialize(GameObject) set it.
        /// </summary>
        public bool InitializeGameData()
        {
            if (isInitialized == true)
                return true;

            const string default_data_bundle_filename = "gamedata.telrenix";

            SystemData_MonsterAction monsterAction = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_MonsterAction") as SystemData_MonsterAction;
            if (!monsterActionMgr.Initialize(monsterAction.data))
            {
                return false;
            }

            SystemData_MonsterAffect monsterAffect = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_MonsterAffect") as SystemData_MonsterAffect;
            if (!monsterAffectMgr.Initialize(monsterAffect.data))
            {
                return false;
            }

            SystemData_NPC npc = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_NPC") as SystemData_NPC;
            if (!npcMgr.Initialize(npc.data))
            {
                return false;
            }

            SystemData_PlayerAction playerAction = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_PlayerAction") as SystemData_PlayerAction;
            if (!playerActionMgr.Initialize(playerAction.data))
            {
                return false;
            }

            SystemData_PlayerAffect playerAffect = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_PlayerAffect") as SystemData_PlayerAffect;
            if (!playerAffectMgr.Initialize(playerAffect.data))
            {
                return false;
            }

            SystemData_ComboAttack comboAttack = ResourcesMgr.GetAssetBundle(default_data_bundle_filename, "SystemData_ComboAttack") as SystemData_ComboAttack;
            if(!comboAttackMgr.Initialize(comboAttack.data))
            {
                return false;
            }

            // Set only after all six succeed, which also makes Initialize(GameObject) return
            // early.
            isInitialized = true;

            return true;
        }

        /// <summary>
        /// Empties only the six game tables and leaves the default tables loaded. Resetting
        /// isInitialized also lets Initialize(GameObject) run again, and that path reloads all
        /// fourteen of its tables.
        /// </summary>
        public void ClearGameData()
        {
            monsterActionMgr.Clear();
            monsterAffectMgr.Clear();
            npcMgr.Clear();
            playerActionMgr.Clear();
            playerAffectMgr.Clear();
            comboAttackMgr.Clear();

            isInitialized = false;
        }

        /// <summary>
        /// Loads fourteen tables from the prefab's ComSDataPrefabList, covering both default and
        /// game tables plus localization, and returns false at the first failing manager. The
        /// random skill manager is the one it does not load, and isDefaultInit is left untouched.
        /// </summary>
        public bool Initialize(GameObject dataPrefabs)
        {
            if (isInitialized == true)
                return true;

            ComSDataPrefabList sDataPrefabList = dataPrefabs.GetComponent<ComSDataPrefabList>();

            if (!itemMgr.Initialize(sDataPrefabList.item.data))
            {
                return false;
            }

            if (!monsterMgr.Initialize(sDataPrefabList.monster.data))
            {
                return false;
            }

            if (!monsterActionMgr.Initialize(sDataPrefabList.monsterAction.data))
            {
                return false;
            }

            if (!monsterAffectMgr.Initialize(sDataPrefabList.monsterAffect.data))
            {
                return false;
            }

            if (!playerMgr.Initialize(sDataPrefabList.player.data))
            {
                return false;
            }

            if (!npcMgr.Initialize(sDataPrefabList.npc.data))
            {
                return false;
            }

            if (!playerActionMgr.Initialize(sDataPrefabList.playerAction.data))
            {
                return false;
            }

            if (!playerAffectMgr.Initialize(sDataPrefabList.playerAffect.data))
            {
                return false;
            }

            if (!playerSkillMgr.Initialize(sDataPrefabList.playerSkill.data))
            {
                return false;
            }

            if (!popupMgr.Initialize(sDataPrefabList.popup.data))
            {
                return false;
            }

            if (!questMgr.Initialize(sDataPrefabList.quest.data))
            {
                return false;
            }

            if (!comboAttackMgr.Initialize(sDataPrefabList.comboattack.data))
            {
                return false;
            }

            if (!boxDropMgr.Initialize(sDataPrefabList.boxdrop.data))
            {
                return false;
            }

            if (!localizeMgr.Initialize(sDataPrefabList.localize.data))
            {
                return false;
            }

            // Shared flag: after this, InitializeGameData also returns true without loading from
            // its bundle.
            isInitialized = true;

            return true;
        }
    }
}
