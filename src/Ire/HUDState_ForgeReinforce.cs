/*
 * Lists the player's items for one equipment slot or for expendables, previews what the selected
 * item becomes when upgraded, and performs the upgrade. StateEnable links the inputs and rebuilds
 * the list through SetMenuInventorySlot. That method clears the old boxes, then fetches and sorts
 * the items, and CreateItemLists builds one box per entry and selects the first. SelectionItem is
 * the hub. It looks up the entry's static data, fills the preview box (which sets
 * m_reinforceItem), fills the recipe box (which sets the material, the needed count and the button
 * state), and then fills the stat list. ReinforceConfirm works only from the fields left by the
 * last selection, so a selection must come before it; it spends coins and materials, changes the
 * item's grade, saves, and reselects.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

namespace Ire
{
    /// <summary>
    /// Builds on the inventory screen's list, scroll, menu and stat widgets, and overrides list
    /// building and selection to add the upgrade preview and the material recipe.
    /// </summary>
    public class HUDState_ForgeReinforce : HUDState_Inventory
    {
        [Space(10.0f)]
        [Header("Reinforce")]
        public InvenItemBox m_boxItemReinforce;
        /// <summary>
        /// Shows the needed material and an owned/needed count; it is hidden at Step 5, for
        /// categories other than weapon and armor, and on an empty list.
        /// </summary>
        public InvenItemBox m_boxItemRecipe;

        /// <summary>
        /// SetRecipeItembox enables this only when both materials and coins suffice, and
        /// ReinforceConfirm reads its enabled state as its only gate.
        /// </summary>
        public HUDEventControlButton m_btReinforce;
        /// <summary>
        /// Shows the coin cost, which is the material's BuyPrice times the needed count, or "0"
        /// when no recipe applies.
        /// </summary>
        public UILabel m_labelReinforceCost;

        /// <summary>
        /// Material table for the current item's category, fetched again on every selection and
        /// indexed by Grade / 5.
        /// </summary>
        List<SDataItem> m_listUpgradeItems;

        /// <summary>
        /// Material picked for the current selection; its BuyPrice and UpgradeExp drive the cost
        /// and the needed count.
        /// </summary>
        SDataItem m_curRecipeItem;
        /// <summary>
        /// Static data of the selected list entry, looked up by its item_index.
        /// </summary>
        SDataItem m_selectItem;
        /// <summary>
        /// Preview target whose Index is compared against the entry in SetItemStatLists to choose
        /// between plain and comparison stats.
        /// </summary>
        SDataItem m_reinforceItem;

        /// <summary>
        /// The player's stack of the current material; it stays null when the player owns none,
        /// which counts as zero.
        /// </summary>
        InventoryData m_curRecipeInvenData;
        /// <summary>
        /// Number of materials one upgrade consumes for the current selection.
        /// </summary>
        int m_curRecipeCount;


        /// <summary>
        /// Names the state and builds the menu lists on Awake, so both exist before the manager
        /// calls Initialize or StateEnable.
        /// </summary>
        void Awake()
        {
            m_stateName = "ForgeReinforce";
            SetMenuLists();
        }

        /// <summary>
        /// Runs only once: m_bInitialize makes later calls return without touching the stored
        /// manager or state id.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize == true)
                return;
            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }

        /// <summary>
        /// Shows the fade sprite at full alpha, then hooks the inputs and rebuilds the list for the
        /// stored menu index m_indxMenu through the base coroutine helper.
        /// </summary>
        public override void StateEnable()
        {

            if (m_dragPreview != null)
                m_dragPreview.gameObject.SetActive(true);

            m_sprFadeFront.gameObject.SetActive(true);
            m_sprFadeFront.alpha = 1.0f;

            m_widget.gameObject.SetActive(true);

            LinkEventControls();

            StartCoroutine(WaitForMethod<int>(0.0f, SetMenuInventorySlot, m_indxMenu));

            if (m_widgetStatus != null)
                m_widgetStatus.gameObject.SetActive(false);

            // Applies the current input type right away so the pad prompts match the device
            // already in use when the screen opens.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }


        /// <summary>
        /// After the base cleanup, the pad-prompt state machine is always switched off so the
        /// prompts do not carry over to the next screen.
        /// </summary>
        public override void StateDisable()
        {
            // 부모호출
            base.StateDisable();

            m_hudMng.m_fsmPadControl.SendEvent("Event_ReinforceOff");
        }

        public override void UpdateProcessing()
        {
            // Only look-stick scrolling is polled each frame; every other input arrives through
            // the handlers linked in LinkEventControls.
            ProcessLookScroll();
        }

        public override void Destroy()
        {
            HUD_Destroy();
        }

        void HUD_Initialize()
        {
        }

        void HUD_Destroy()
        {
        }

        /// <summary>
        /// Each += here has a matching -= in UnLinkEventControls; adding a binding to one method
        /// and not the other would leave a handler attached, or detach one that was never added.
        /// Both the A action and the on-screen button lead to ReinforceConfirm.
        /// </summary>
        protected override void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnClickReinforce;
            m_hudMng.m_bindControls.OnActionB += OnClickBack;
            m_hudMng.m_bindControls.OnActionX += OnChangeGrade;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnLeftMenu;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnRightMenu;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPadDown += OnDownItem;
            m_hudMng.m_bindControls.OnPadUp += OnUpItem;
            m_hudMng.m_bindControls.OnLook += OnLookScroll;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnClickBack;

            m_btBack.OnEventClick += OnClickBack;

            m_btLeftMenu.OnEventClick += OnLeftMenu;
            m_btRightMenu.OnEventClick += OnRightMenu;

            m_btReinforce.OnEventClick += OnClickReinforce;

            m_rollMenu.OnEventPointUp += OnSelectMenu;

            m_btGrade.OnEventClick += OnChangeGrade;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        /// <summary>
        /// Must stay the exact mirror of LinkEventControls, with the same events and the same
        /// handlers.
        /// </summary>
        protected override void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnClickReinforce;
            m_hudMng.m_bindControls.OnActionB -= OnClickBack;
            m_hudMng.m_bindControls.OnActionX -= OnChangeGrade;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnLeftMenu;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnRightMenu;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPadDown -= OnDownItem;
            m_hudMng.m_bindControls.OnPadUp -= OnUpItem;
            m_hudMng.m_bindControls.OnLook -= OnLookScroll;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnClickBack;

            m_btBack.OnEventClick -= OnClickBack;

            m_btLeftMenu.OnEventClick -= OnLeftMenu;
            m_btRightMenu.OnEventClick -= OnRightMenu;

            m_btReinforce.OnEventClick -= OnClickReinforce;

            m_rollMenu.OnEventPointUp -= OnSelectMenu;

            m_btGrade.OnEventClick -= OnChangeGrade;

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        /// <summary>
        /// Pad prompts turn on only for a device binding whose active device exists and is named
        /// neither "Touch Input Device" nor "None"; keyboard, mouse and touch input turn them off.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            if (bindType != BindingSourceType.DeviceBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ReinforceOff");
            }
            else
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReinforceOn");
                else
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReinforceOff");
            }
        }

        void OnActionNone(object args)
        {
        }

        void OnNextScene(object args)
        {
            PlayerAction player = args as PlayerAction;
            if (player != null && player.WasPressed == true)
            {
            }
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
            }
        }

        /// <summary>
        /// Handlers take either a PlayerAction from the bindings, which acts only on the frame of
        /// the press through WasPressed, or a HUDEventControl from a clicked widget. Either one
        /// returns the player to "ForgeMain"; any other argument type does nothing.
        /// </summary>
        void OnClickBack(object args)
        {
            PlayerAction player = args as PlayerAction;
            if (player != null && player.WasPressed == true)
            {
                m_hudMng.SetState("ForgeMain");
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                m_hudMng.SetState("ForgeMain");
            }

        }

        /// <summary>
        /// Same two input sources as OnClickBack; both upgrade the entry at m_curItemIndx, the
        /// current selection.
        /// </summary>
        void OnClickReinforce(object args)
        {
            PlayerAction player = args as PlayerAction;
            if (player != null && player.WasPressed == true)
            {
                ReinforceConfirm(m_curItemIndx);
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                ReinforceConfirm(m_curItemIndx);
            }
        }

        /// <summary>
        /// Trusts the button state set by the last SetRecipeItembox call, so m_curRecipeItem,
        /// m_curRecipeCount and m_curRecipeInvenData must belong to the entry at indx. When the
        /// button is disabled, nothing is spent or saved.
        /// </summary>
        void ReinforceConfirm(int indx)
        {
            if (m_btReinforce.m_button.isEnabled == false)
                return;

            // Coins go first; for example, a BuyPrice of 100 and a count of 3 remove 300 coins.
            Player.Instance.Coin -= (m_curRecipeItem.BuyPrice * m_curRecipeCount);
            
            // The entry's static data is looked up again to read UpgradeIndex, the item it
            // becomes, and ChangeItemGrade moves the entry to that item.
            SDataItem orgItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[indx].item_index, false);
            Player.Instance.InvenMgr.ChangeItemGrade(m_listItems[indx], orgItem.UpgradeIndex);
            // The material stack is set to owned minus needed; for example, 5 owned and 3 needed
            // leave 2.
            Player.Instance.InvenMgr.ChangeItemCount(m_curRecipeInvenData, m_curRecipeInvenData.item_count - m_curRecipeCount);

            // The box is rebuilt from the changed entry, and SelectionItem(indx, indx) reruns the
            // preview, the recipe and the stats for the new grade. This also rechecks the button,
            // so a second press needs enough materials and coins left over.
            InvenItemBox invenBox = m_gridItemLists.transform.GetChild(indx).GetComponent<InvenItemBox>();
            invenBox.Init(m_listItems[indx]);
            SelectionItem(indx, indx);

            // The equipped marker is put back for an equipped entry (item_state 1), the same way
            // CreateItemLists marks it.
            if (m_listItems[indx].item_state == 1)
                invenBox.Equip(true);

            // The whole inventory is serialized and written together with the coin total before
            // SaveUserData flushes both, so the saved coins and materials reflect the same
            // upgrade.
            byte[] bytes = Util.ObjectToByteArray(Player.Instance.InvenMgr);
            SaveDataMgr.WriteUserData("UserInventory", bytes);
            SaveDataMgr.WriteUserData("keyUserCoin", Player.Instance.Coin);
            SaveDataMgr.SaveUserData();

            // Only the world HUD has the player-info state machine; under any other manager the
            // cast yields null and the refresh is skipped.
            HudWorldMng wldMng = m_hudMng as HudWorldMng;
            if (wldMng != null)
                wldMng.m_fsmPlayerInfo.SendEvent("Event_Init");

            // The upgrade particle is spawned at world position (0, 10, 0) with no parent.
            GameObject encounterObject = ResourcesMgr.LoadResource("Particle/UI/UI_Reinforce_01") as GameObject;
            GameObject.Instantiate(encounterObject,
                                                     Vector3.up * 10.0f,
                                                     Quaternion.identity);
        }


        /// <summary>
        /// Menu values below 10 are cast to EquipSlot and list that slot's items; 10 and above list
        /// expendables. The title reads "UPGRADE | " followed by the localized slot or category
        /// name.
        /// </summary>
        protected override void SetMenuInventorySlot(int menu)
        {
            // The equipped tracking and the grade button are reset before the rebuild;
            // CreateItemLists sets the equipped fields again if an entry is equipped.
            m_equippedItem = null;
            ResetGradeButton();

            DestroyItems();
            string title = Util.LocalizedNameString("UPGRADE");

            if (menu < 10)
            {
                EquipSlot index = (EquipSlot)menu;

                m_labelMenuTitle.text = Util.AppendString(title, " | ", Util.LocalizedNameString(index.ToString().ToUpper()));

                m_listItems = Player.Instance.InvenMgr.GetSlotItems(index);
                if (m_listItems != null)
                {
                    m_listItems.Sort(SortItemLists);
                }
            }
            else
            {
                m_labelMenuTitle.text = Util.AppendString(title, " | ", Util.LocalizedNameString("EXPENDABLES"));
                // When there are no expendables, m_listItems stays null because DestroyItems
                // cleared it, and CreateItemLists then shows the empty state.
                var categoryLists = Player.Instance.InvenMgr.GetCategoryItems(ItemCategory.Expendable);
                if (categoryLists != null)
                {
                    m_listItems = categoryLists.Values.ToDynList();
                    if (m_listItems != null)
                    {
                        m_listItems.Sort(SortItemLists);
                    }
                }
            }

            CreateItemLists(m_listItems);
        }

        /// <summary>
        /// Always takes child 0 and uses DestroyImmediate, because childCount drops only on an
        /// immediate destroy; with a deferred Destroy this loop would never end. The click handler
        /// is detached before each box goes.
        /// </summary>
        protected override void DestroyItems()
        {
            m_listItems = null;

            while (m_gridItemLists.transform.childCount != 0)
            {
                InvenItemBox box = m_gridItemLists.transform.GetChild(0).GetComponent<InvenItemBox>();
                box.m_button.OnEventClick -= OnSelectItem;
                GameObject.DestroyImmediate(box.gameObject);
            }

            // The wrap range is reset to 0..0 and the panel is moved back to its origin, so the
            // next list starts at the top.
            m_wrapItemLists.SortBasedOnScrollMovement();

            m_wrapItemLists.minIndex = 0;
            m_wrapItemLists.maxIndex = 0;
            m_gridItemLists.Reposition();
            m_scrollItemLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollItemLists.panel.clipOffset = Vector2.zero;
            m_scrollItemLists.UpdateScrollbars(false);

            m_gridItemLists.Reposition();
        }

        /// <summary>
        /// Starts the selection at 0 with no equipped entry. A null or empty list shows the empty
        /// state, disables the button and selects nothing, which keeps ReinforceConfirm blocked.
        /// </summary>
        protected override void CreateItemLists(List<InventoryData> lists)
        {
            m_curItemIndx = 0;
            m_equippedIndx = -1;
            if (lists == null || lists.Count == 0)
            {
                EmptyItem();
                m_btReinforce.SetDisable();
                return;
            }

            for (int i = 0; i < lists.Count; ++i)
            {
                // Each box is parented under the grid at unit scale, and button.data holds its
                // list index i so OnSelectItem can map a click back to m_listItems.
                GameObject instance = Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
                instance.transform.parent = m_gridItemLists.transform;
                instance.transform.localScale = Vector3.one;
                instance.transform.localRotation = Quaternion.identity;

                InvenItemBox box = instance.GetComponent<InvenItemBox>();
                box.m_dragScroll.scrollView = m_scrollItemLists;
                box.m_button.data = i;
                box.m_button.OnEventClick += OnSelectItem;
                box.Init(lists[i]);
                box.Select(false);

                // When more than one entry has item_state 1, the last one wins for m_equippedIndx
                // and m_equippedItem.
                if (lists[i].item_state == 1)
                {
                    m_equippedIndx = i;
                    m_equippedItem = lists[i];
                    box.Equip(true);
                }

            }

            m_wrapItemLists.SortBasedOnScrollMovement();

            // The wrap range runs from -(count - 1) to 0; for example, 4 items give -3..0.
            m_wrapItemLists.minIndex = -(lists.Count - 1);
            m_wrapItemLists.maxIndex = 0;
            m_gridItemLists.Reposition();
            m_scrollItemLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollItemLists.panel.clipOffset = Vector2.zero;
            m_scrollItemLists.UpdateScrollbars(false);

            m_gridItemLists.Reposition();

            // Selecting index 0 fills the preview, recipe and stats; SetTotalAmount runs after
            // that.
            SelectionItem(m_curItemIndx, m_curItemIndx);
            SetTotalAmount();
        }

        /// <summary>
        /// Hides this screen's preview and recipe boxes before the base empty-state handling.
        /// </summary>
        protected override void EmptyItem()
        {
            m_boxItemReinforce.gameObject.SetActive(false);
            m_boxItemRecipe.gameObject.SetActive(false);
            base.EmptyItem();
        }

        /// <summary>
        /// Step 5 is treated as the upgrade cap: no recipe, the button disabled and a cost of "0".
        /// Weapons and armor read separate material tables; any other category gets the same
        /// disabled result.
        /// </summary>
        void SetRecipeItembox(SDataItem item)
        {
            if (item.Step == 5)
            {
                m_boxItemRecipe.gameObject.SetActive(false);
                m_btReinforce.SetDisable();
                m_labelReinforceCost.text = "0";
                return;
            }

            m_boxItemRecipe.gameObject.SetActive(true);

            // 재료
            if (item.Category == ItemCategory.Weapon)
            {
                m_listUpgradeItems = SystemDataMgr.Instance.ItemMgr.FindByType(ItemType.WeaponUpgrade);
                // Grade / 5 picks the material tier: grades 0–4 use entry 0 and grades 5–9 use
                // entry 1, so grade 7 gives 1. The order comes from FindByType.
                int indx = item.Grade / 5;
                m_curRecipeItem = m_listUpgradeItems[indx];
                m_curRecipeInvenData = Player.Instance.InvenMgr.GetTypeItem(ItemType.WeaponUpgrade, m_curRecipeItem.Index);

                // Rounds up item.UpgradeExp / material UpgradeExp: 300/100 gives 3, while 250/100
                // gives 2 remainder 50 and so 3.
                m_curRecipeCount = (item.UpgradeExp % m_curRecipeItem.UpgradeExp == 0) ? (item.UpgradeExp / m_curRecipeItem.UpgradeExp) : (item.UpgradeExp / m_curRecipeItem.UpgradeExp + 1);          
                int invenCount = (m_curRecipeInvenData != null) ? m_curRecipeInvenData.item_count : 0;
                // The owned count is colored downColor when it is short of the need and greyColor
                // otherwise. The shared Util.sb is emptied after each AppendFormat so the next
                // format starts clean.
                string colorHeader = (m_curRecipeCount > invenCount) ? Util.ColorMarkup(downColor) : Util.ColorMarkup(greyColor);
                string invenString = Util.sb.AppendFormat(colorHeader, invenCount).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                string recipeString = Util.sb.AppendFormat(Util.ColorMarkup(greyColor), m_curRecipeCount).ToString();
                Util.sb.Remove(0, Util.sb.Length);

                // Joins the two parts as owned/needed, for example 2/3.
                string counting = Util.AppendString(invenString, "/", recipeString);

                m_boxItemRecipe.InitCounting(m_curRecipeItem, counting);

                // Both checks must pass. With 3 needed and 2 owned the button is disabled whatever
                // the coin total, and with enough materials but fewer coins than the cost it is
                // disabled too.
                int cost = m_curRecipeItem.BuyPrice * m_curRecipeCount; 
                if (m_curRecipeCount <= invenCount && cost <= Player.Instance.Coin)
                    m_btReinforce.SetEnable();
                else
                    m_btReinforce.SetDisable();

                m_labelReinforceCost.text = Util.ConvertNumberForm(cost);            
            }
            else if (item.Category == ItemCategory.Armor)
            {
                m_listUpgradeItems = SystemDataMgr.Instance.ItemMgr.FindByType(ItemType.ArmorUpgrade);
                int indx = item.Grade / 5;
                m_curRecipeItem = m_listUpgradeItems[indx];
                m_curRecipeInvenData = Player.Instance.InvenMgr.GetTypeItem(ItemType.ArmorUpgrade, m_curRecipeItem.Index);

                m_curRecipeCount = (item.UpgradeExp % m_curRecipeItem.UpgradeExp == 0) ? (item.UpgradeExp / m_curRecipeItem.UpgradeExp) : (item.UpgradeExp / m_curRecipeItem.UpgradeExp + 1);
                int invenCount = (m_curRecipeInvenData != null) ? m_curRecipeInvenData.item_count : 0;
                string colorHeader = (m_curRecipeCount > invenCount) ? Util.ColorMarkup(downColor) : Util.ColorMarkup(greyColor);
                string invenString = Util.sb.AppendFormat(colorHeader, invenCount).ToString();                
                Util.sb.Remove(0, Util.sb.Length);
                string recipeString = Util.sb.AppendFormat(Util.ColorMarkup(greyColor), m_curRecipeCount).ToString();
                Util.sb.Remove(0, Util.sb.Length);

                string counting = Util.AppendString(invenString, "/", recipeString);

                m_boxItemRecipe.InitCounting(m_curRecipeItem, counting);

                int cost = m_curRecipeItem.BuyPrice * m_curRecipeCount;
                if (m_curRecipeCount <= invenCount && cost <= Player.Instance.Coin)
                    m_btReinforce.SetEnable();
                else
                    m_btReinforce.SetDisable();

                m_labelReinforceCost.text = Util.ConvertNumberForm(cost);       
            }
            else
            {
                m_boxItemRecipe.gameObject.SetActive(false);
                m_btReinforce.SetDisable();
                m_labelReinforceCost.text = "0";
            }
            
        }

        /// <summary>
        /// An UpgradeIndex of 0 means there is no next item, so the preview shows the item itself
        /// and SetItemStatLists falls back to plain stats.
        /// </summary>
        void SetReinForceItembox(SDataItem item)
        {
            m_boxItemReinforce.gameObject.SetActive(true);
            if (item.UpgradeIndex == 0)
            {
                m_reinforceItem = item;
                m_boxItemReinforce.SetInfo(item);
            }
            else
            {
                m_reinforceItem = SystemDataMgr.Instance.ItemMgr.Find(item.UpgradeIndex, false);
                m_boxItemReinforce.SetInfo(m_reinforceItem);
            }
        }

        /// <summary>
        /// prev and indx are grid child indices in the same order as m_listItems, and they may be
        /// equal. SetReinForceItembox must run before SetItemStatLists, because the stats read
        /// m_reinforceItem.
        /// </summary>
        protected override void SelectionItem(int prev, int indx)
        {
            InvenItemBox prevBox = m_gridItemLists.transform.GetChild(prev).GetComponent<InvenItemBox>();
            InvenItemBox invenBox = m_gridItemLists.transform.GetChild(indx).GetComponent<InvenItemBox>();
            prevBox.Select(false);
            invenBox.Select(true);

            m_selectItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[indx].item_index, false);

            // Resets the description scroll to a one-unit offset from the origin each time the
            // selection changes.
            if (m_scrollDescription != null)
            {
                // 스크롤뷰 Description 초기화
                m_scrollDescription.panel.cachedTransform.localPosition = Vector3.zero - Vector3.up;
                m_scrollDescription.panel.clipOffset = Vector2.zero + Vector2.up;
                m_scrollDescription.UpdateScrollbars(false);
            }            

            SetReinForceItembox(m_selectItem);
            SetRecipeItembox(m_selectItem);

            // Selection Item
            m_sprItemSelector.gameObject.SetActive(true);
            // Moves the selector sprite onto the chosen box before the visibility check that
            // follows uses its position.
            m_sprItemSelector.transform.position = m_gridItemLists.transform.GetChild(indx).transform.position;

            // Dragscrollview
            float rate = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
            float itemPos = m_sprItemSelector.cachedTransform.position.y;
            float itemTop = m_sprItemSelector.cachedTransform.position.y - (m_sprItemSelector.height * rate);
            float scrollTopPos = m_widgetItemLists.cachedTransform.position.y + (m_widgetItemLists.height * 0.5f * rate);
            float scrollBottomPos = m_widgetItemLists.cachedTransform.position.y - (m_widgetItemLists.height * 0.5f * rate);

            if (itemTop < scrollBottomPos)
            {
                float fixValue = scrollBottomPos - itemTop;
                m_scrollItemLists.MoveRelative(new Vector2(0.0f, fixValue / rate));
                m_scrollItemLists.RestrictWithinBounds(false, true, false);
            }
            else if (itemPos > scrollTopPos)
            {
                float fixValue = itemPos - scrollTopPos;
                m_scrollItemLists.MoveRelative(new Vector2(0.0f, -(fixValue / rate)));
                m_scrollItemLists.RestrictWithinBounds(false, true, false);
            }

            // The stat list is filled last, after m_reinforceItem has been set for this entry.
            SetItemStatLists(m_listItems[indx], m_selectItem);
        }

        /// <summary>
        /// When the preview is the entry's own item (no upgrade), the base's plain stats are shown.
        /// Otherwise the entry's ability now and at m_reinforceItem.Index are compared, and each
        /// stat that is nonzero now is shown as current(+delta), with the delta in upColor.
        /// </summary>
        protected override void SetItemStatLists(InventoryData data, SDataItem item)
        {
            if (m_reinforceItem.Index == data.item_index)
            {
                base.SetItemStatLists(data, item);
                return;
            }

            DestroyStats();
            
            // For example, attack power 120 now and 150 after the upgrade shows "120(+30)"; a stat
            // that is zero now is left out even if the upgrade would raise it.
            Ability orgAbillity = AbilityCalculator.GetItemAbility(data);
            Ability nextAbility = AbilityCalculator.GetItemAbility(data, m_reinforceItem.Index);

            float delta = 0.0f;
            string headerString;
            string revertString;
            string statString;

            // Regular Stat
            if (orgAbillity.AttackPower != 0.0f)
            {
                delta = nextAbility.AttackPower - orgAbillity.AttackPower;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.AttackPower), revertString);
                AddStatBox(Util.LocalizedNameString("ATTACKPOWER"), "Icon_Stat_AttackPower", statString);
            }

            if (orgAbillity.ElementPower != 0.0f)
            {
                delta = nextAbility.ElementPower - orgAbillity.ElementPower;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.ElementPower), revertString);
                // Element and abnormal stats take their label from the item's type, and their icon
                // name is built as "Icon_Stat_" + type + "Power".
                AddStatBox(Util.LocalizedNameString(item.Ability.ElementType.ToString()), Util.AppendString("Icon_Stat_", item.Ability.ElementType, "Power"), statString);
            }

            if (orgAbillity.AbnormalPower != 0.0f)
            {
                delta = nextAbility.AbnormalPower - orgAbillity.AbnormalPower;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.AbnormalPower), revertString);
                AddStatBox(Util.LocalizedNameString(item.Ability.AbnormalType.ToString()), Util.AppendString("Icon_Stat_", item.Ability.AbnormalType, "Power"), statString);
            }
            
            if (orgAbillity.DefensePower != 0.0f)
            {
                delta = nextAbility.DefensePower - orgAbillity.DefensePower;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.DefensePower), revertString);
                AddStatBox(Util.LocalizedNameString("DEFENSEPOWER"), "Icon_Stat_DefensePower", statString);
            }

            // Critical rate is rounded to 2 digits through ReviseFloatError and shown with a
            // percent sign, for both the value and the delta.
            if (orgAbillity.CriticalRate != 0)
            {
                delta = nextAbility.CriticalRate - orgAbillity.CriticalRate;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.AppendString(Util.ReviseFloatError(delta, 2), '%'), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.AppendString(Util.ReviseFloatError(orgAbillity.CriticalRate, 2), '%'), revertString);
                AddStatBox(Util.LocalizedNameString("CRITICALRATE"), "Icon_Stat_CriticalRate", statString);
            }

            if (orgAbillity.Force != 0)
            {
                delta = nextAbility.Force - orgAbillity.Force;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.Force), revertString);
                AddStatBox(Util.LocalizedNameString("FORCE"), "AddForce", statString);
            }

            if (orgAbillity.Stability != 0)
            {
                delta = nextAbility.Stability - orgAbillity.Stability;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.Stability), revertString);
                AddStatBox(Util.LocalizedNameString("STABILITY"), "AddStability", statString);
            }

            if (orgAbillity.FireResist != 0.0f)
            {
                delta = nextAbility.FireResist - orgAbillity.FireResist;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.FireResist), revertString);
                AddStatBox(Util.LocalizedNameString("FIRERESIST"), "Icon_Stat_FireResist", statString);
            }

            if (orgAbillity.WindResist != 0.0f)
            {
                delta = nextAbility.WindResist - orgAbillity.WindResist;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.WindResist), revertString);
                AddStatBox(Util.LocalizedNameString("WINDRESIST"), "Icon_Stat_WindResist", statString);
            }

            if (orgAbillity.ElectronicResist != 0.0f)
            {
                delta = nextAbility.ElectronicResist - orgAbillity.ElectronicResist;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.ElectronicResist), revertString);
                AddStatBox(Util.LocalizedNameString("ELECTRONICRESIST"), "Icon_Stat_ElectronicResist", statString);
            }

            if (orgAbillity.DarknessResist != 0.0f)
            {
                delta = nextAbility.DarknessResist - orgAbillity.DarknessResist;
                headerString = Util.ColorMarkup(upColor);
                statString = Util.AppendString("(+", Util.ConvertNumberForm(delta), ")");
                revertString = Util.sb.AppendFormat(headerString, statString).ToString();
                Util.sb.Remove(0, Util.sb.Length);
                statString = Util.AppendString(Util.ConvertNumberForm(orgAbillity.DarknessResist), revertString);
                AddStatBox(Util.LocalizedNameString("DARKNESSRESIST"), "Icon_Stat_DarknessResist", statString);
            }
            
            // orgAbillity is handed back to the calculator after its last read.
            AbilityCalculator.RefundAbilityVariable(orgAbillity);

            // Skill Stat
            if (data.items_skill != null)
            {
                for (int i = 0; i < data.items_skill.Count; ++i)
                {
                    SkillData sData = data.items_skill[i];
                    SkillType index = (SkillType)sData.skill_index;
                    SDataSkill skill = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(index);
                    Ability skillAbility = AbilityCalculator.GetSkillAbility(skill, sData.skill_point);
                    if (skillAbility != null)
                    {
                        float statValue = skillAbility.GetSkillValue(index);
                        if (index == SkillType.UpgradeEvade)
                            AddStatBox(Util.LocalizedNameString(index.ToString()), skill.IconName, Util.AppendString(Util.ReviseFloatError(statValue, 3), "%"));
                        else
                            AddStatBox(Util.LocalizedNameString(index.ToString()), skill.IconName, Util.AppendString(Util.ReviseFloatError(statValue, 2), "%"));
                        // Each skill ability is handed back once its value has been read.
                        AbilityCalculator.RefundAbilityVariable(skillAbility);
                    }
                }
            }

            // Lays out the new stat boxes and scrolls the stat panel back to the top.
            m_gridStatLists.Reposition();
            m_scrollStatLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollStatLists.panel.clipOffset = Vector2.zero;
            m_scrollStatLists.UpdateScrollbars(false);

            m_gridStatLists.Reposition();
        }
    }
}
