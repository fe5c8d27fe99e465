// The start: the World scene's gear screens as the scene wires them: the inventory, the character's abilities, the
// forge (main, reinforce, disassemble, sell) and their popups (sell count, ability reset), with their list prefabs.
using System.Collections.Generic;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    /// <summary>
    /// Builds the World scene's gear screens. Each public method returns one HUD state. Private
    /// helpers supply the shared list layout, the scrolling wrap grids, the status rows and the box
    /// prefabs.
    /// </summary>
    public static class WorldGearScreens
    {
        /// <summary>The slot menus in their index order (EquipSlot 0..9, then the expendables).</summary>
        static readonly string[] Slots = { "Weapons", "Head", "Upper", "Lower", "Gloves", "Boots", "Cape", "Necklace", "Ring", "Bracelet", "Expendables" };

        /// <summary>The ability slots of each tab (tab 1 opens at level 10, tab 2 at 20).</summary>
        static readonly SkillType[][] Abilities =
        {
            new[] { SkillType.AddAttackPower, SkillType.AddMaxHP, SkillType.AddDefensePower },
            new[] { SkillType.AddMaxST, SkillType.AddForce },
            new[] { SkillType.AddStability, SkillType.AddRewardGold },
        };

        // ---------------- inventory and forge lists ----------------
        public static HUDState_Inventory Inventory(Transform parent)
        {
            // Inventory takes the shared layout from Lists, then adds equip, status and
            // cape-toggle buttons and a status panel whose grid Status fills.
            var s = Lists<HUDState_Inventory>(parent, "Inventory", out var w);
            s.m_btEquip = Button(w, "m_btEquip", "Equip");
            s.m_btInfo = Button(w, "m_btInfo", "Status");
            s.m_checkCape = Button(w, "m_checkCape", "Show Cape", toggle: true);
            s.m_widgetStatus = Add<UIWidget>("m_widgetStatus", w, false);
            s.m_scrollStatus = Add<UIScrollView>("m_scrollStatus", s.m_widgetStatus.transform);
            s.m_gridStatus = Add<UIGrid>("m_gridStatus", s.m_scrollStatus.transform);
            Status(s.m_gridStatus);
            return s;
        }

        public static HUDState_ForgeReinforce Reinforce(Transform parent)
        {
            // Both boxes come from ItemBox with a parent, so they are scene objects. The list
            // prefab is the same box built with no parent.
            var s = Lists<HUDState_ForgeReinforce>(parent, "ForgeReinforce", out var w);
            s.m_boxItemReinforce = ItemBox(w, "m_boxItemReinforce");
            s.m_boxItemRecipe = ItemBox(w, "m_boxItemRecipe");
            s.m_btReinforce = Button(w, "m_btReinforce", "Reinforce");
            s.m_labelReinforceCost = Label(w, "m_labelReinforceCost", "");
            return s;
        }

        public static HUDState_ForgeDisassemble Disassemble(Transform parent)
        {
            // Disassemble adds two more Grid lists to the shared ones: the items being
            // disassembled and the results.
            var s = Lists<HUDState_ForgeDisassemble>(parent, "ForgeDisassemble", out var w);
            s.m_btDisassemble = Button(w, "m_btDisassemble", "Disassemble");
            s.m_checkAll = Button(w, "m_checkAll", "All", toggle: true);
            s.m_labelCostTotal = Label(w, "m_labelCostTotal", "");
            s.m_gridDisassembleLists = Grid(w, "m_scrollDisassembleLists", "m_gridDisassembleLists", out s.m_scrollDisassembleLists, out s.m_wrapDisassembleLists);
            s.m_gridResults = Grid(w, "m_scrollResults", "m_gridResults", out s.m_scrollResults, out s.m_wrapResults);
            return s;
        }

        public static HUDState_ForgeSell Sell(Transform parent)
        {
            // Sell shows two cost labels, one for the current selection and one for the total.
            // Disassemble shows only the total.
            var s = Lists<HUDState_ForgeSell>(parent, "ForgeSell", out var w);
            s.m_btSell = Button(w, "m_btSell", "Sell");
            s.m_checkAll = Button(w, "m_checkAll", "All", toggle: true);
            s.m_labelCostSelect = Label(w, "m_labelCostSelect", "");
            s.m_labelCostTotal = Label(w, "m_labelCostTotal", "");
            s.m_gridSellLists = Grid(w, "m_scrollSellLists", "m_gridSellLists", out s.m_scrollSellLists, out s.m_wrapSellLists);
            return s;
        }

        /// <summary>What the inventory and the three forge lists share: the rolling slot menu, the item list with its
        /// selector, the description, the selected item's stats, the grade filter and the total count.</summary>
        static T Lists<T>(Transform parent, string name, out Transform w) where T : HUDState_Inventory
        {
            // T must derive from HUDState_Inventory, so the inventory and every forge list state
            // here have the same list fields. The window comes back through w so callers can add
            // their own buttons to it.
            var s = Add<T>(name, parent);
            w = Window(s);
            // Each Prefab call takes a path and a factory. The item box factory is a lambda that
            // calls ItemBox with no parent and returns its game object.
            s.m_resItemBox = Prefab("Prefabs/InvenItemBox", () => ItemBox(null, "InvenItemBox").gameObject);
            s.m_resStatBox = Prefab("Prefabs/InvenItemStatBox", StatBox);
            s.m_labelMenuTitle = Label(w, "m_labelMenuTitle", "");
            s.m_btLeftMenu = Button(w, "m_btLeftMenu", "<");
            s.m_btRightMenu = Button(w, "m_btRightMenu", ">");
            // the slot menu rolls one slot per step and recentres on the nearest slot when done
            s.m_rollMenu = Add<HUDEventControlRoll>("m_rollMenu", w);
            s.m_rollMenu.scrollView = Add<UIScrollView>("m_scrollMenu", s.m_rollMenu.transform);
            s.m_gridMenu = Add<UIGrid>("m_gridMenu", s.m_rollMenu.scrollView.transform);
            // UICenterOnChild sits on the menu grid's object, next to the grid it centres.
            s.m_gridMenu.gameObject.AddComponent<UICenterOnChild>();
            // Eleven sprites, one per Slots entry and in its order. For example, index 4 is named
            // "Gloves" and uses the sprite "Icon_Menu_Gloves".
            foreach (var slot in Slots) Add<UISprite>(slot, s.m_gridMenu.transform).spriteName = "Icon_Menu_" + slot;
            s.m_widgetItemLists = Add<UIWidget>("m_widgetItemLists", w);
            s.m_widgetItemLists.height = 400;
            // The item list, the stat list and every other list in this file come from Grid, so
            // each gets a scroll view, a vertical 80-unit grid and a wrap.
            s.m_gridItemLists = Grid(w, "m_scrollItemLists", "m_gridItemLists", out s.m_scrollItemLists, out s.m_wrapItemLists);
            s.m_sprItemSelector = Sprite(w, "m_sprItemSelector", "Selector", false);
            s.m_scrollDescription = Add<UIScrollView>("m_scrollDescription", w);
            s.m_labelItemDescription = Label(s.m_scrollDescription.transform, "m_labelItemDescription", "");
            s.m_gridStatLists = Grid(w, "m_scrollStatLists", "m_gridStatLists", out s.m_scrollStatLists, out s.m_wrapStatLists);
            s.m_btGrade = Button(w, "m_btGrade", "");
            s.m_labelTotalAmount = Label(w, "m_labelTotalAmount", "");
            s.m_btBack = Button(w, "m_btBack", "Back");
            return s;
        }

        /// <summary>
        /// Builds a scroll view, a vertical grid under it with 80-unit cells, and a UIWrapContent
        /// on the grid's object. It returns the grid and hands back the scroll view and wrap
        /// through out parameters for the caller's fields.
        /// </summary>
        static UIGrid Grid(Transform parent, string scroll, string grid, out UIScrollView scrollView, out UIWrapContent wrap)
        {
            scrollView = Add<UIScrollView>(scroll, parent);
            var g = Add<UIGrid>(grid, scrollView.transform);
            g.arrangement = UIGrid.Arrangement.Vertical;
            g.cellHeight = 80f;
            wrap = g.gameObject.AddComponent<UIWrapContent>();
            return g;
        }

        /// <summary>The 14 status rows (EXP, HP, ST, attack, element, abnormal, critical, force, defense, stability,
        /// the four resists), each a name and a value.</summary>
        static void Status(UIGrid grid)
        {
            // The count of 14 is fixed and must match the status rows named above. The rows are
            // named Status0 to Status13, and each gets empty name and value labels.
            for (int i = 0; i < 14; i++)
            {
                var v = Add<InvenStatusValue>("Status" + i, grid.transform);
                v.m_labelName = Label(v.transform, "m_labelName", "");
                v.m_labelValue = Label(v.transform, "m_labelValue", "");
            }
        }

        /// <summary>An item box (the list prefab, or a preview box in the scene): the box is its own button.</summary>
        static InvenItemBox ItemBox(Transform parent, string name)
        {
            // The button is created without a caption. Its own object then receives the
            // InvenItemBox, so one object is both the box and its button.
            var b = Button(parent, name);
            var box = b.gameObject.AddComponent<InvenItemBox>();
            var t = box.transform;
            box.m_button = b;
            // The background is whatever UISprite is found on the button's own object.
            box.m_sprItemBack = b.GetComponent<UISprite>();
            // UIDragScrollView passes drags that start on a box on to the scroll view, so dragging
            // across the items scrolls the list.
            box.m_dragScroll = b.gameObject.AddComponent<UIDragScrollView>();
            box.m_sprItem = Add<UISprite>("m_sprItem", t);
            box.m_labelName = Label(t, "m_labelName", "");
            box.m_labelGrade = Label(t, "m_labelGrade", "");
            box.m_labelLevel = Label(t, "m_labelLevel", "");
            box.m_labelAmount = Label(t, "m_labelAmount", "");
            box.m_sprEquipped = Sprite(t, "m_sprEquipped", "Equipped");
            box.m_sprMarking = Sprite(t, "m_sprMarking", "NewMark");
            box.m_sprUnselect = Sprite(t, "m_sprUnselect", "Unselect");
            return box;
        }

        static GameObject StatBox()
        {
            // Builds the stat-row prefab: the background sprite sits on the root object, with
            // icon, name and value children under it.
            var box = new GameObject("InvenItemStatBox").AddComponent<InvenItemStatBox>();
            box.m_background = box.gameObject.AddComponent<UISprite>();
            box.m_sprIcon = Add<UISprite>("m_sprIcon", box.transform);
            box.m_labelName = Label(box.transform, "m_labelName", "");
            box.m_labelValue = Label(box.transform, "m_labelValue", "");
            return box.gameObject;
        }

        // ---------------- the forge's menu and popups ----------------
        public static HUDState_ForgeMain ForgeMain(Transform parent)
        {
            var s = Add<HUDState_ForgeMain>("ForgeMain", parent);
            var w = Window(s);
            s.m_btReinforce = Button(w, "m_btReinforce", "Reinforce");
            s.m_btSell = Button(w, "m_btSell", "Sell");
            s.m_btDisassemble = Button(w, "m_btDisassemble", "Disassemble");
            s.m_btBack = Button(w, "m_btBack", "Back");
            s.m_sprSelector = Sprite(w, "m_sprSelector", "Selector");
            // Effects receives three effect names, and its result is not stored on the state.
            Effects("UI_Reinforce_01", "UI_Salvation_Reward_01", "UI_Get_Gold_02");
            return s;
        }

        public static HUDState_PopupSellCount SellCount(Transform parent)
        {
            // Besides Cancel and OK, the count popup has step buttons (- and +) and jump buttons
            // (Min and Max) around an empty count label.
            var s = Add<HUDState_PopupSellCount>("PopupSellCount", parent);
            var w = Window(s);
            s.m_labelCount = Label(w, "m_labelCount", "");
            s.m_btDown = Button(w, "m_btDown", "-");
            s.m_btUp = Button(w, "m_btUp", "+");
            s.m_btMin = Button(w, "m_btMin", "Min");
            s.m_btMax = Button(w, "m_btMax", "Max");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btConfirm = Button(w, "m_btConfirm", "OK");
            return s;
        }

        // ---------------- the character ----------------
        public static HUDState_Character Character(Transform parent)
        {
            var s = Add<HUDState_Character>("Character", parent);
            var w = Window(s);
            // The passive-box prefab is built by PassiveBox, which the Prefab call receives as its
            // factory.
            s.m_resPassiveBox = Prefab("Prefabs/CharacterPassiveBox", PassiveBox);
            s.m_labelRemainPoint = Label(w, "m_labelRemainPoint", "");
            // the menu tabs (abilities, status and passives); the grid's last child is left out of the menu
            s.m_gridMenu = Add<UIGrid>("m_gridMenu", w);
            // These two menu buttons are not kept in fields; only their order under the grid
            // places them.
            Button(s.m_gridMenu.transform, "Menu_Abilities", "Abilities");
            Button(s.m_gridMenu.transform, "Menu_Status", "Status");
            Node("Menu_End", s.m_gridMenu.transform);
            s.m_btLeftMenu = Button(w, "m_btLeftMenu", "<");
            s.m_btRightMenu = Button(w, "m_btRightMenu", ">");
            // Index 0 is the Abilities container and index 1 is the Status container, matching
            // page 0 and page 1 built below.
            s.m_listMenuContainer = new List<UIWidget> { Add<UIWidget>("Abilities", w), Add<UIWidget>("Status", w, false) };

            // page 0: the ability tabs, the selected ability, its next level and cost
            var a = s.m_listMenuContainer[0].transform;
            // One grid per ability tab, named Tab0 to Tab2, each holding a button per SkillType of
            // its Abilities row. For example, Tab1 holds AddMaxST and AddForce.
            s.m_gridAbilitySets = new UIGrid[Abilities.Length];
            for (int i = 0; i < Abilities.Length; i++)
            {
                s.m_gridAbilitySets[i] = Add<UIGrid>("Tab" + i, a);
                foreach (var type in Abilities[i])
                {
                    // Each button is named after its SkillType. Its CharacterAbilityStat keeps
                    // that type, the button, an icon, a point label and a Max sprite.
                    var b = Button(s.m_gridAbilitySets[i].transform, type.ToString());
                    var stat = b.gameObject.AddComponent<CharacterAbilityStat>();
                    stat.m_typeSkill = type;
                    stat.m_button = b;
                    stat.m_sprIcon = Add<UISprite>("m_sprIcon", b.transform);
                    stat.m_labelPoint = Label(b.transform, "m_labelPoint", "");
                    stat.m_sprMax = Sprite(b.transform, "m_sprMax", "Max");
                }
            }
            // Lock sprites and captions exist only for tabs 1 and 2, while tab 0 has none.
            s.m_sprUnlock10 = Sprite(a, "m_sprUnlock10", "Lock");
            s.m_labelUnlock10 = Label(a, "m_labelUnlock10", "Tab 1 opens at Lv. 10");
            s.m_sprUnlock20 = Sprite(a, "m_sprUnlock20", "Lock");
            s.m_labelUnlock20 = Label(a, "m_labelUnlock20", "Tab 2 opens at Lv. 20");
            s.m_sprSelector = Sprite(a, "m_sprSelector", "Selector");
            s.m_sprIconAbility = Add<UISprite>("m_sprIconAbility", a);
            s.m_labelNameAbility = Label(a, "m_labelNameAbility", "");
            s.m_labelCurrentLevel = Label(a, "m_labelCurrentLevel", "");
            s.m_labelCurrentDescription = Label(a, "m_labelCurrentDescription", "");
            s.m_containerNextLevel = Add<UIWidget>("m_containerNextLevel", a);
            s.m_labelNextLevel = Label(s.m_containerNextLevel.transform, "m_labelNextLevel", "");
            s.m_labelNextDescription = Label(s.m_containerNextLevel.transform, "m_labelNextDescription", "");
            s.m_labelRequired = Label(a, "m_labelRequired", "Required");
            s.m_labelRequiredPoint = Label(a, "m_labelRequiredPoint", "");
            s.m_btConfirm = Button(w, "m_btConfirm", "Learn"); // outside the pages: a page's hiding would re-enable it
            s.m_btReset = Button(a, "m_btReset", "Reset");

            // page 1: the status with the equipment and abilities, and every passive bonus
            var p = s.m_listMenuContainer[1].transform;
            // The status page reuses Status, so it has the same 14 rows as the inventory's status
            // panel.
            s.m_gridStatus = Add<UIGrid>("m_gridStatus", p);
            Status(s.m_gridStatus);
            s.m_gridPassiveLists = Grid(p, "m_scrollPassiveLists", "m_gridPassiveLists", out s.m_scrollPassiveLists, out s.m_wrapPassiveLists);
            s.m_btBack = Button(w, "m_btBack", "Back");
            return s;
        }

        /// <summary>
        /// Builds the passive-bonus row prefab: icon, name, description and a lock sprite, all
        /// children of the box.
        /// </summary>
        static GameObject PassiveBox()
        {
            var box = new GameObject("CharacterPassiveBox").AddComponent<CharacterPassiveBox>();
            box.m_sprIcon = Add<UISprite>("m_sprIcon", box.transform);
            box.m_labelName = Label(box.transform, "m_labelName", "");
            box.m_labelDescription = Label(box.transform, "m_labelDescription", "");
            box.m_sprUnlock = Sprite(box.transform, "m_sprUnlock", "Lock");
            return box.gameObject;
        }

        public static HUDState_PopupReset Reset(Transform parent)
        {
            var s = Add<HUDState_PopupReset>("PopupReset", parent);
            var w = Window(s);
            // This title label is not kept in a field, and its text is fixed here, unlike the
            // empty value label.
            Label(w, "m_labelTitle", "Reset the abilities for memory shards?");
            s.m_labelValue = Label(w, "m_labelValue", "");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btConfirm = Button(w, "m_btConfirm", "Reset");
            return s;
        }

        // ---------------- helpers ----------------
    }
}
