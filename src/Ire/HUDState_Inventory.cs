/*
 * Runs the inventory screen state. When the state is enabled, it spawns a preview dummy wearing
 * the player's equipped items, hooks gamepad and on-screen button events, and fills a scrolling
 * list of item boxes for the current menu slot. A menu index below 10 picks an equipment slot, and
 * any other index picks the expendables category. The list is sorted, can be filtered by grade, is
 * turned into boxes, and its first box is selected; selecting a box fills the description, the
 * stat boxes and a status panel that compares the loadout with and without that item. When the
 * state is disabled, it saves the inventory as bytes, destroys the generated boxes and unhooks
 * every event. m_listItems, m_curItemIndx and m_equippedIndx index both the data list and the
 * children of m_gridItemLists, so those must stay in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;


///-------------------------------------------------------------------------------------
// Filename  : HUDState_Invnetory
// desc      : HUD 상태 보관함(장착장비 및 아이템 관리)
///-------------------------------------------------------------------------------------



namespace Ire
{
    /// <summary>
    /// Uses members it does not declare, such as m_widget, m_hudMng, m_state, m_bInitialize,
    /// m_stateName, greyColor, downColor and upColor, which come from the base HUDState.
    /// </summary>
    public class HUDState_Inventory : HUDState
    {
        [Header("Resources")]
        [Space(10.0f)]
        public GameObject m_resItemBox;
        /// <summary>
        /// Prefab that AddStatBox instantiates once per stat row; it must carry an InvenItemStatBox
        /// component.
        /// </summary>
        public GameObject m_resStatBox;
        public GameObject m_resStatus;

        /// <summary>
        /// When m_spawnDummy is left unassigned, EquippedSpawn and StateDisable skip all preview
        /// spawning and despawning.
        /// </summary>
        [Header("Spawner")]
        public DummySpawner m_spawnDummy;

        /// <summary>
        /// The fade sprite is activated at full alpha on enable and hidden on disable, with no null
        /// check, so it must be assigned.
        /// </summary>
        [Space(10.0f)]
        public UISprite m_sprFadeFront = null;


        /// <summary>
        /// m_rollMenu reports a signed int through OnEventPointUp, which OnSelectMenu turns into a
        /// step left or right; while its IsRolling is true, the L1/R1 and button steps are ignored.
        /// </summary>
        [Header("Controls")]
        [Space(10.0f)]

        // 좌우 메뉴 롤링
        public HUDEventControlRoll m_rollMenu;

        // 아이템 선택자
        public UISprite m_sprItemSelector;

        // 메뉴 버튼들
        public HUDEventControlButton m_btBack;
        /// <summary>
        /// The left and right menu buttons feed the same handlers as the L1 and R1 pad actions.
        /// </summary>
        public HUDEventControlButton m_btLeftMenu;
        public HUDEventControlButton m_btRightMenu;

        /// <summary>
        /// The equip button is hidden by SetItemLists for empty slots and for expendables, so only
        /// non-empty equipment slots can be equipped from it.
        /// </summary>
        public HUDEventControlButton m_btEquip;
        public HUDEventControlButton m_btInfo;
        /// <summary>
        /// m_checkCape must carry a UIToggle that mirrors GameCore.VisibleCape; it is shown only
        /// while the cape slot is open and has something to toggle.
        /// </summary>
        public HUDEventControlButton m_checkCape;
        /// <summary>
        /// Each press of m_btGrade steps the grade filter; the first UILabel among its children
        /// shows the current filter.
        /// </summary>
        public HUDEventControlButton m_btGrade;

        // 인벤토리 메뉴 항목
        public UIGrid m_gridMenu;

        // 상태 항목들
        public UIWidget m_widgetStatus;
        /// <summary>
        /// The children of m_gridStatus are InvenStatusValue rows, and ViewStatus and
        /// ViewCompareStatus address them by fixed positions 0 to 13.
        /// </summary>
        public UIScrollView m_scrollStatus;
        public UIGrid m_gridStatus;

        // 각 슬롯의 보유 아이템
        public UILabel m_labelMenuTitle;

        /// <summary>
        /// The child order of m_gridItemLists matches m_listItems order; m_widgetItemLists provides
        /// the visible bounds that SelectionItem uses to keep the selector in view.
        /// </summary>
        public UIScrollView m_scrollItemLists;
        public UIGrid m_gridItemLists;
        public UIWrapContent m_wrapItemLists;
        public UIWidget m_widgetItemLists;

        /// <summary>
        /// The description scroll view is reset on every selection and on an empty list, so long
        /// descriptions always start at the top.
        /// </summary>
        public UIScrollView m_scrollDescription;
        public UILabel m_labelItemDescription;

        // 선택 아이템 스텟
        public UIScrollView m_scrollStatLists;
        /// <summary>
        /// The stat grid is rebuilt for each selection; m_scrollStatLists is also scrolled every
        /// frame by the right stick's vertical axis.
        /// </summary>
        public UIGrid m_gridStatLists;
        public UIWrapContent m_wrapStatLists;

        // 캐릭터 회전
        public HUDEventControlDrag m_dragPreview;

        // 인벤토리 계약 갯수
        public UILabel m_labelTotalAmount;


        /// <summary>
        /// Current menu index; it wraps between 0 and m_countMenu - 1 and is kept across disables,
        /// so reopening the screen shows the last slot viewed.
        /// </summary>
        protected int m_indxMenu = 0;
        /// <summary>
        /// Number of menu children, read once in SetMenuLists; LeftMenu and RightMenu use it as the
        /// wrap bound.
        /// </summary>
        protected int m_countMenu = 0;
        protected List<UISprite> m_listMenu = new List<UISprite>();

        // 장착 메뉴
        protected int m_equippedIndx = -1;
        /// <summary>
        /// The equipped entry of the open list, or null when the list has none; SetStatusInfo swaps
        /// the selected item in for this entry.
        /// </summary>
        protected InventoryData m_equippedItem;

        // 상태 정보 목록
        protected int m_curItemIndx;
        /// <summary>
        /// The items of the open slot; it is null after DestroyItems, and stays null when the
        /// category has no entries.
        /// </summary>
        protected List<InventoryData> m_listItems;
        /// <summary>
        /// Stat boxes created by AddStatBox; DestroyStats clears it together with the grid
        /// children.
        /// </summary>
        protected List<InvenItemStatBox> m_listStats = new List<InvenItemStatBox>();
        /// <summary>
        /// Status rows cached in Awake; their order must match the indices 0 to 13 used by the
        /// status views.
        /// </summary>
        protected List<InvenStatusValue> m_listStatus = new List<InvenStatusValue>();

        // 3D 리소스
        protected Transform m_trsPreview = null;
        /// <summary>
        /// The last preview rotation, restored by EquippedSpawn after a respawn so that the user's
        /// turning survives an equip or a cape toggle.
        /// </summary>
        protected Quaternion m_rotPreview;
        /// <summary>
        /// The last right-stick vector from OnLookScroll; ProcessLookScroll reads it each frame, so
        /// it keeps scrolling until a new zero vector arrives.
        /// </summary>
        protected Vector2 m_vec2Look = Vector2.zero;

        /// <summary>
        /// Grade filter value stepping 0, 5, 10 and so on up to 30, then back to 0; 0 means no
        /// filter.
        /// </summary>
        protected int m_selectGrade = 0;


        private void Awake()
        {
            // Sets the state name and caches the menu sprites and status rows once per object,
            // before any list is built.
            m_stateName = "Inventory";
            SetMenuLists();
            SetSatusLists();
        }

        // 인벤토리 슬롯 메뉴
        protected virtual void SetMenuLists()
        {
            // Fills m_listMenu from the children of m_gridMenu in order and resets the menu index
            // to the first slot.
            m_indxMenu = 0;
            m_countMenu = m_gridMenu.GetChildList().Count;

            for (int i = 0; i < m_countMenu; ++i)
            {
                // Each child is expected to carry a UISprite; LeftMenu and RightMenu index
                // m_listMenu by m_indxMenu.
                UISprite slot = m_gridMenu.GetChild(i).GetComponent<UISprite>();
                m_listMenu.Add(slot);
            }
        }


        // 상태 정보들 설정 
        protected virtual void SetSatusLists()
        {
            // Caches every child of m_gridStatus in order; the status views need at least 14 rows,
            // indexed from 0 to 13.
            for (int i = 0; i < m_gridStatus.transform.childCount; ++i)
            {
                m_listStatus.Add(m_gridStatus.transform.GetChild(i).GetComponent<InvenStatusValue>());
            }
        }


        // HUD 초기화 과정(Awake와 같음)
        public override void Initialize(HudMng hudMng, int state)
        {
            // The m_bInitialize guard makes repeat calls do nothing, so the first manager and
            // state value passed in are kept.
            if (m_bInitialize)
                return;

            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            HUD_Initialize();
        }


        /// <summary>
        /// Despawns any dummy, hands it the data of the currently equipped items and spawns a new
        /// one. The first spawn after StateDisable, which nulls m_trsPreview, keeps the spawned
        /// rotation. Later spawns restore m_rotPreview. EquipItem and CheckCape call this again so
        /// the preview reflects the new gear or cape visibility.
        /// </summary>
        private void EquippedSpawn()
        {
            if (m_spawnDummy != null)
            {
                m_spawnDummy.Despawn();

                List<SDataItem> data = Player.Instance.InvenMgr.GetEquippedItemsData();
                m_spawnDummy.SetItems(data);

                if (m_trsPreview == null)
                {
                    m_trsPreview = m_spawnDummy.Spawn().transform;
                }
                else
                {
                    m_trsPreview = m_spawnDummy.Spawn().transform;
                    m_trsPreview.rotation = m_rotPreview;
                }

                data.Clear();
                data = null;
            }
        }


        // 상태 활성화
        public override void StateEnable()
        {
            // The steps run in a set order: show the drag area, spawn the preview, show the fade
            // and widget, hook events, sync the cape toggle, build the list for m_indxMenu, hide
            // the status panel, then sync the pad FSM with the input device.
            if (m_dragPreview != null)
            {
                m_dragPreview.gameObject.SetActive(true);
            }

            EquippedSpawn();

            // Alpha is forced to 1 on every enable, so the fade starts fully opaque each time the
            // screen opens.
            m_sprFadeFront.gameObject.SetActive(true);
            m_sprFadeFront.alpha = 1.0f;

            m_widget.gameObject.SetActive(true);
            LinkEventControls();

            // The toggle is set from GameCore.VisibleCape with no click, so the widget matches the
            // saved cape mode.
            if ( m_checkCape != null)
            {
                UIToggle toggle =  m_checkCape.GetComponent<UIToggle>();
                if (toggle != null)
                {
                    toggle.Set(GameCore.VisibleCape, true);
                }
            }

            // The list is built through the WaitForMethod coroutine with a zero delay rather than
            // by a direct call, and uses the retained m_indxMenu.
            StartCoroutine(WaitForMethod<int>(0.0f, SetMenuInventorySlot, m_indxMenu));

            // The status panel starts hidden on every enable; ToggleStatusInfo opens it and fills
            // it at that moment.
            if (m_widgetStatus != null)
            {
                m_widgetStatus.gameObject.SetActive(false);
            }

            // Passes the last input type so the pad-control FSM receives Event_InvenOn or
            // Event_InvenOff at once.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }


        // 상태 비활성화
        public override void StateDisable()
        {
            // SessionChange is called on the manager, as a HudWorldMng, only when the manager
            // reports no previous state.
            if (m_hudMng.GetPrevState() == null)
            {
                (m_hudMng as HudWorldMng).SessionChange();
            }

            m_equippedItem = null;

            if (m_dragPreview != null)
            {
                m_dragPreview.gameObject.SetActive(false);
            }

            if (m_spawnDummy != null)
            {
                // Nulling m_trsPreview makes the next EquippedSpawn count as a first spawn, so the
                // preview reopens at its spawned rotation.
                m_trsPreview = null;
                m_spawnDummy.Despawn();
            }

            // The inventory is saved while the list still exists; DestroyItems then clears the
            // selected item's new mark and removes the boxes and their click handlers.
            SaveUserData();

            DestroyItems();
            DestroyStats();

            UnLinkEventControls();

            m_widget.gameObject.SetActive(false);
            m_sprFadeFront.gameObject.SetActive(false);

            // The pad FSM always receives Event_InvenOff on disable, whatever the current device.
            m_hudMng.m_fsmPadControl.SendEvent("Event_InvenOff");
        }


        // 가지고 있는 장비 아이템, 보유량 및 실행 변수 등에 대해 저장하는 함수.
        protected void SaveUserData()
        {
            // 인벤토리 데이터
            byte[] buf = Util.ObjectToByteArray(Player.Instance.InvenMgr);
            // Util.ObjectToByteArray serializes the whole InvenMgr object, which is stored under
            // the key "UserInventory"; SaveUserData then commits the user data store.
            SaveDataMgr.WriteUserData<byte>("UserInventory", buf);

            // 처리
            SaveDataMgr.SaveUserData();
        }


        // 프로세스
        public override void UpdateProcessing()
        {
            // The only per-frame work is the stick-driven scrolling of the stat list.
            ProcessLookScroll();
        }


        // 제거
        public override void Destroy()
        {
            HUD_Destroy();            
        }


        // -------------------------------------------------------------------------
        // 설명     : 랜덤 아이템 넣기(테스트용)
        // -------------------------------------------------------------------------
        private void PushRandomItems(int count)
        {
            // Runs count rounds. Each round builds a candidate list of item type values from
            // OuterCover through Earings, adds one extra value from 0 to 5 and three ticket or box
            // types, then asks Util.GenerateInvenRandomItem for an item of one candidate picked
            // uniformly.
            List<int> lists = new List<int>();

            for (int j = 0; j < count; ++j)
            {
                lists.Clear();

                // 장비 아이템 목록 중 랜덤
                for (int i = (int)ItemType.OuterCover; i <= (int)ItemType.Earings; ++i)
                {
                    lists.Add(i);
                }

                // 캐릭터 코스튬, 커스텀 코스튬은 당첨 확률 증가
                int type = Random.Range(0, 6);
                // Random.Range with int arguments excludes the upper bound, so this value is 0 to
                // 5; a type that is already in the list gets a second entry and therefore double
                // weight.
                lists.Add(type);
                lists.Add((int)ItemType.Ticket_Character);
                lists.Add((int)ItemType.Ticket_Throw);
                lists.Add((int)ItemType.Random_Box_Item);

                int seed = Random.Range(0, lists.Count);
                int indx = lists[seed];

                if (Util.GenerateInvenRandomItem((ItemType)indx) == false)
                {
                }
            }
        }


        // -------------------------------------------------------------------------
        // Desc     : HUD 설정 과정
        // -------------------------------------------------------------------------
        private void HUD_Initialize()
        {
            
        }


        // -------------------------------------------------------------------------
        // Desc     : HUD 제거 과정
        // -------------------------------------------------------------------------
        private void HUD_Destroy()
        {
            
        }


        // 아이템 박스 제거
        protected virtual void DestroyItems()
        {
            // The selected item's new mark is cleared here too, and its item_count is taken off
            // CountMarking, just as when SelectionItem moves away from it. The Count >
            // m_curItemIndx check skips this when the list is null or the index is past its end.
            if(m_listItems != null && m_listItems.Count > m_curItemIndx)
            {
                InvenItemBox box = m_gridItemLists.transform.GetChild(m_curItemIndx).GetComponent<InvenItemBox>();
                if (m_listItems[m_curItemIndx].mark_new == true)
                {
                    m_listItems[m_curItemIndx].mark_new = false;
                    Player.Instance.InvenMgr.CountMarking -= m_listItems[m_curItemIndx].item_count;
                    box.SetMarking(false);
                }
            }

            m_listItems = null;

                // Removes child 0 until none are left. DestroyImmediate is needed because
                // childCount only drops at once with an immediate destroy; with Destroy the loop
                // would never end within the frame.
                while (m_gridItemLists.transform.childCount != 0)
                {
                    InvenItemBox box = m_gridItemLists.transform.GetChild(0).GetComponent<InvenItemBox>();

                    // Unhooks OnSelectItem before destroying the box, so that no handler is left
                    // on the destroyed button.
                    box.m_button.OnEventClick -= OnSelectItem;

                    DestroyImmediate(box.gameObject);
                }


            // With no items, the wrap range collapses to 0..0 and the scroll panel returns to its
            // origin; the grid is repositioned both before and after the panel reset.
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
        /// Returns early when no stat grid is assigned; otherwise it clears m_listStats and removes
        /// every stat box with the same immediate-destroy loop, then resets the stat scroll view to
        /// its origin.
        /// </summary>
        protected virtual void DestroyStats()
        {
            if (m_gridStatLists == null)
                return;

            m_listStats.Clear();

            while (m_gridStatLists.transform.childCount != 0)
            {
                DestroyImmediate(m_gridStatLists.transform.GetChild(0).gameObject);
            }

            m_gridStatLists.Reposition();

            m_scrollStatLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollStatLists.panel.clipOffset = Vector2.zero;
            m_scrollStatLists.UpdateScrollbars(false);

            m_gridStatLists.Reposition();
        }


        /// <summary>
        /// Clears the cached status rows and destroys them; after this, the status views would
        /// index an empty m_listStatus.
        /// </summary>
        private void DestroyStatus()
        {
            m_listStatus.Clear();

            while (m_gridStatus.transform.childCount != 0)
            {
                DestroyImmediate(m_gridStatus.transform.GetChild(0).gameObject);
            }
        }


        // 아이템 목록
        protected virtual void CreateItemLists(List<InventoryData> lists)
        {
            // Resets the selection to the first entry and the equipped index to -1 before
            // building. A null or empty list goes to EmptyItem and leaves the total label and the
            // status panel as they were.
            m_curItemIndx = 0;
            m_equippedIndx = -1;

            if (lists == null || lists.Count == 0)
            {
                EmptyItem();
                return;
            }

            bool hasEquipped = false;

            for (int i = 0; i < lists.Count; ++i)
            {
                GameObject obj = Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
                // Assigning transform.parent keeps the world transform, so scale and rotation are
                // reset in local space afterwards to undo the UI root's scaling.
                obj.transform.parent = m_gridItemLists.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.identity;


                // 기본 정보 셋팅
                InvenItemBox box = obj.GetComponent<InvenItemBox>();
                // The drag is routed to the list's scroll view so that dragging a box scrolls the
                // list.
                box.m_dragScroll.scrollView = m_scrollItemLists;
                // The button stores its list index, which OnSelectItem reads back, so box order
                // must equal m_listItems order.
                box.m_button.data = i;
                box.m_button.OnEventClick += OnSelectItem;
                box.Init(lists[i]);
                box.Select(false);


                // item_state 1 marks the equipped entry; if several entries have it, the last one
                // wins m_equippedIndx and m_equippedItem.
                if (lists[i].item_state == 1)
                {
                    m_equippedIndx = i;
                    m_equippedItem = lists[i];
                    box.Equip(true);
                    hasEquipped = true;
                }


                if (lists[i].mark_new == true)
                {
                    box.SetMarking(true);
                }
                else
                {
                    box.SetMarking(false);
                }
            }

            // 망토의 장착 아이템이 없다면 토글 버튼을 해제
            if(hasEquipped == false)
            {
                // SetItemLists has already hidden the toggle for non-cape slots; this also hides
                // it for the cape slot when nothing there is equipped.
                SetActiveCape(false);
            }
            

            m_wrapItemLists.SortBasedOnScrollMovement();
            // The wrap indices run from -(Count - 1) to 0; for example, 5 items give minIndex -4
            // and maxIndex 0.
            m_wrapItemLists.minIndex = -(lists.Count - 1);
            m_wrapItemLists.maxIndex = 0;

            m_gridItemLists.Reposition();

            m_scrollItemLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollItemLists.panel.clipOffset = Vector2.zero;
            m_scrollItemLists.UpdateScrollbars(false);

            // The first entry is then selected with prev equal to indx, so no new mark is cleared
            // by that first selection, and the total label is refreshed.
            m_gridItemLists.Reposition();


            // 아이템 선택
            SelectionItem(m_curItemIndx, m_curItemIndx);

            // 아이템 총 보유량

            SetTotalAmount();
        }

        protected void SetTotalAmount()
        {

            // Util.sb is one shared builder, so every AppendFormat is followed by clearing it;
            // forgetting to clear would prepend stale text to the next use.
            string goalAmount = Util.sb.AppendFormat(Util.ColorMarkup(greyColor), GameCore.m_totalInventory.ToString()).ToString();
            Util.sb.Remove(0, Util.sb.Length);

            string playerAmount;
            // The player's count is grey while it is below GameCore.m_totalInventory and drawn in
            // downColor once it reaches it; for example, 40 of 50 shows grey "40/50", while 50 of
            // 50 colours the 50.
            if (Player.Instance.InvenMgr.InventoryCount < GameCore.m_totalInventory)
            {
                playerAmount = Util.sb.AppendFormat(Util.ColorMarkup(greyColor), Player.Instance.InvenMgr.InventoryCount).ToString();
                Util.sb.Remove(0, Util.sb.Length);
            }
            else
            {
                playerAmount = Util.sb.AppendFormat(Util.ColorMarkup(downColor), Player.Instance.InvenMgr.InventoryCount).ToString();
                Util.sb.Remove(0, Util.sb.Length);
            }

            m_labelTotalAmount.text = Util.AppendString(playerAmount, "/", goalAmount);
        }

        // 망토 가시 버튼
        private void SetActiveCape(bool flag)
        {
            // Does nothing when no cape toggle is assigned; otherwise it shows or hides the
            // toggle's GameObject.
            if (m_checkCape == null)
                return;

            m_checkCape.gameObject.SetActive(flag);
        }


        // 아이템 목록 설정
        private void SetItemLists(int menu)
        {
            // The cape toggle is hidden first and shown again only for EquipSlot.Cape.
            SetActiveCape(false);

            // Values below 10 are cast straight to EquipSlot; any other value opens the
            // expendables category.
            if (menu < 10)
            {
                EquipSlot slot = (EquipSlot)menu;

                if (slot == EquipSlot.Cape)
                {
                    SetActiveCape(true);
                }

                // The title key is the slot's enum name in upper case; for example, EquipSlot.Cape
                // looks up "CAPE".
                m_labelMenuTitle.text = Util.LocalizedNameString(slot.ToString().ToUpper());
                // The slot list is sorted with SortItemLists, so equipped items come first, then
                // higher grades.
                m_listItems = Player.Instance.InvenMgr.GetSlotItems(slot);

                if(m_listItems != null)
                {
                    m_listItems.Sort(SortItemLists);
                }

                // 장착 버튼
                if (m_btEquip != null)
                {
                    // The equip button is visible only when the slot has at least one item.
                    if (m_listItems == null || m_listItems.Count == 0)
                    {
                        m_btEquip.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_btEquip.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                m_labelMenuTitle.text = Util.LocalizedNameString("EXPENDABLES");

                Dictionary<long, InventoryData> data = Player.Instance.InvenMgr.GetCategoryItems(ItemCategory.Expendable);
                if(data != null)
                {
                    // The category dictionary's values are copied into a list and sorted; when the
                    // category returns null, m_listItems stays null because both callers run
                    // DestroyItems first.
                    m_listItems = data.Values.ToDynList<InventoryData>();

                    if (m_listItems != null)
                    {
                        m_listItems.Sort(SortItemLists);
                    }
                }

                if (m_btEquip != null)
                {
                    m_btEquip.gameObject.SetActive(false);
                }
            }
        }


        // 인벤토리 슬롯 설정
        protected virtual void SetMenuInventorySlot(int menu)
        {
            // The order matters: the grade filter and total label are reset, the old boxes are
            // torn down while m_listItems still holds the old slot (DestroyItems reads it), and
            // only then is the new list loaded and built.
            m_equippedItem = null;

            ResetGradeButton();

            DestroyItems();
            SetItemLists(menu);

            CreateItemLists(m_listItems);
        }


        // 아이템 없음(비우기)
        protected virtual void EmptyItem()
        {
            // Used when a list is empty: the description is blanked, the selector and cape toggle
            // are hidden and the stat boxes are removed; the status panel keeps its previous rows.
            if(m_scrollDescription != null)
            {
                m_scrollDescription.panel.cachedTransform.localPosition = Vector3.zero;
                m_scrollDescription.panel.clipOffset = Vector2.zero;
                m_scrollDescription.UpdateScrollbars(false);
            }

            if (m_labelItemDescription != null)
            {
                m_labelItemDescription.text = string.Empty;
            }

            m_sprItemSelector.gameObject.SetActive(false);
            SetActiveCape(false);
            DestroyStats();
        }


        // 아이템 선택
        protected virtual void SelectionItem(int prev, int indx)
        {
            // prev and indx each index both m_listItems and the grid children. The previous box is
            // deselected first and the new one selected second, so when they are equal the box
            // ends up selected.
            SDataItem data = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[indx].item_index, false);
            InvenItemBox selectBox = m_gridItemLists.transform.GetChild(prev).GetComponent<InvenItemBox>();
            InvenItemBox box = m_gridItemLists.transform.GetChild(indx).GetComponent<InvenItemBox>();

            selectBox.Select(false);
            box.Select(true);

            // Moving off an item marked new clears the mark, subtracts that item's item_count from
            // CountMarking and hides the box marker.
            if (prev != indx && m_listItems[prev].mark_new == true)
            {
                m_listItems[prev].mark_new = false;
                Player.Instance.InvenMgr.CountMarking -= m_listItems[prev].item_count;
                selectBox.SetMarking(false);
            }

            if (m_scrollDescription != null)
            {
                // The description panel is placed one unit off its origin, down in position and up
                // in clip offset, rather than at zero.
                m_scrollDescription.panel.cachedTransform.localPosition = Vector3.zero - Vector3.up;
                m_scrollDescription.panel.clipOffset = Vector2.zero + Vector2.up;
                m_scrollDescription.UpdateScrollbars(false);
            }


            // 망토 및 악세사리 특수처리
            if (m_labelItemDescription != null)
            {
                // For accessories, the localized description is a format string whose {0} receives
                // the value of the first skill point. UpgradeEvade uses 3 decimals and other
                // skills 2. If the first skill point's type is None, {0} is filled with an empty
                // string.
                if (data.Category == ItemCategory.Accessory)
                {
                    string temp = Util.LocalizedContentsString(data.Localize);
                    string val = string.Empty;

                    // Indexing SkillPoints[0] requires every accessory lookup to have at least one
                    // skill point entry.
                    SDataItemLookup.SkillPoint skill = data.Lookup.SkillPoints[0];
                    if (skill.Type != SkillType.None)
                    {
                        SDataSkill skillData = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(skill.Type);
                        Ability skillAbility = AbilityCalculator.GetSkillAbility(skillData, skill.Value);

                        // 특수한 회피 수치 처리
                        if (skillData.Type == SkillType.UpgradeEvade)
                        {
                            val = Util.ReviseFloatError(skillAbility.GetSkillValue(skillData.Type), 3);
                        }
                        else
                        {
                            val = Util.ReviseFloatError(skillAbility.GetSkillValue(skillData.Type), 2);
                        }
                    }

                    m_labelItemDescription.text = Util.sb.AppendFormat(temp, val).ToString();
                    Util.sb.Remove(0, Util.sb.Length);
                    
                }
                else
                {
                    m_labelItemDescription.text = Util.LocalizedContentsString(data.Localize);
                }

            }

            m_sprItemSelector.gameObject.SetActive(true);
            // The selector is moved to the world position of the selected box.
            m_sprItemSelector.transform.position = m_gridItemLists.transform.GetChild(indx).transform.position;
        

            // World-space positions are compared, so the widget heights, which are in UI units,
            // are multiplied by the root panel's y scale. maxPos is the selector's y, and curPos
            // is its y minus its scaled height.
            float myScale = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
            float maxPos = m_sprItemSelector.cachedTransform.position.y;
            float curPos = m_sprItemSelector.cachedTransform.position.y - (m_sprItemSelector.height * myScale);

            float innerUpper = m_widgetItemLists.cachedTransform.position.y + ((m_widgetItemLists.height * 0.5f) * myScale);
            float innerLower = m_widgetItemLists.cachedTransform.position.y - ((m_widgetItemLists.height * 0.5f) * myScale);

            // If the selector's lower edge is below the list's lower bound, the list moves up by
            // the gap converted back to UI units. For example, at scale 0.002 with bounds ±0.5 and
            // a selector at -0.45 with height 100, curPos is -0.65, the gap is 0.15 and the move
            // is 75.
            if (curPos < innerLower)
            {
                float temp = innerLower - curPos;
                m_scrollItemLists.MoveRelative(new Vector2(0.0f, temp / myScale));
                m_scrollItemLists.RestrictWithinBounds(false, true, false);
            }
            else if (maxPos > innerUpper)
            {
                float temp = maxPos - innerUpper;
                m_scrollItemLists.MoveRelative(new Vector2(0.0f, -(temp / myScale)));
                m_scrollItemLists.RestrictWithinBounds(false, true, false);
            }


            // 스텟 
            SetItemStatLists(m_listItems[indx], data);
            // After moving the selector, the stat boxes and the status comparison are rebuilt for
            // the newly selected item.
            SetStatusInfo();
        }


        // 아이템 스텟
        protected virtual void SetItemStatLists(InventoryData data, SDataItem item)
        {
            // Rebuilds the stat boxes from the item's computed ability. Only non-zero values get a
            // row, and the rows follow a fixed order: attack, element, abnormal, defense,
            // critical, force, stability, then the four resists.
            DestroyStats();

            Ability ability = AbilityCalculator.GetItemAbility(data);

            // 특수 옵션(장비)
            if (ability.AttackPower != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("ATTACKPOWER"), "Icon_Stat_AttackPower", Util.ConvertNumberForm(ability.AttackPower));
            }

            // 특수 속성
            if (ability.ElementPower != 0.0f)
            {
                // The element row's name and icon come from the item's element type name; for
                // example, Fire gives the icon "Icon_Stat_FirePower".
                AddStatBox(Util.LocalizedNameString(item.Ability.ElementType.ToString()),
                    Util.AppendString("Icon_Stat_", item.Ability.ElementType.ToString(), "Power"), Util.ConvertNumberForm(ability.ElementPower));
            }

            // 특수 이상
            if (ability.AbnormalPower != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString(item.Ability.AbnormalType.ToString()),
                    Util.AppendString("Icon_Stat_", item.Ability.AbnormalType.ToString(), "Power"), Util.ConvertNumberForm(ability.AbnormalPower));
            }

            // 방어력
            if (ability.DefensePower != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("DEFENSEPOWER"), "Icon_Stat_DefensePower", Util.ConvertNumberForm(ability.DefensePower));
            }


            // 크리티컬 확률
            if (ability.CriticalRate != 0)
            {
                // The critical rate is shown with 2 decimals and a '%' suffix.
                AddStatBox(Util.LocalizedNameString("CRITICALRATE"), "Icon_Stat_CriticalRate", Util.AppendString(Util.ReviseFloatError(ability.CriticalRate, 2), '%'));
            }

            // 발동확률(원래 여러가지로 나누어 저장)
            if (ability.Force != 0)
            {
                AddStatBox(Util.LocalizedNameString("FORCE"), "AddForce", Util.ConvertNumberForm(ability.Force));
            }

            // 안정성(원래 여러가지로 나누어 저장)
            if (ability.Stability != 0)
            {
                AddStatBox(Util.LocalizedNameString("STABILITY"), "AddStability", Util.ConvertNumberForm(ability.Stability));
            }

            // 상성 데미지저항
            if (ability.FireResist != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("FIRERESIST"), "Icon_Stat_FireResist", Util.ConvertNumberForm(ability.FireResist));
            }

            if (ability.WindResist != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("WINDRESIST"), "Icon_Stat_WindResist", Util.ConvertNumberForm(ability.WindResist));
            }

            if (ability.ElectronicResist != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("ELECTRONICRESIST"), "Icon_Stat_ElectronicResist", Util.ConvertNumberForm(ability.ElectronicResist));
            }

            if (ability.DarknessResist != 0.0f)
            {
                AddStatBox(Util.LocalizedNameString("DARKNESSRESIST"), "Icon_Stat_DarknessResist", Util.ConvertNumberForm(ability.DarknessResist));
            }

            

            // The ability is handed to RefundAbilityVariable only after its last read.
            AbilityCalculator.RefundAbilityVariable(ability);


            // 아이템의 고유 스킬 정보(망토, 악세사리 등)
            if (data.items_skill != null)
            {
                // Each item skill is looked up by casting skill_index to SkillType. A null ability
                // from the calculator skips that skill. The localized tooltip is a format string
                // filled with the value, using 3 decimals for UpgradeEvade and 2 otherwise. These
                // rows have an empty value and bSkill set to true.
                for (int i = 0; i < data.items_skill.Count; ++i)
                {
                    SkillData skillInfo = data.items_skill[i];
                    SkillType type = (SkillType)skillInfo.skill_index;
                    SDataSkill skillData = SystemDataMgr.Instance.PlayerSkillMgr.FindSkill(type);

                    Ability skillAbility = AbilityCalculator.GetSkillAbility(skillData, skillInfo.skill_point);

                    if (skillAbility != null)
                    {
                        float value = skillAbility.GetSkillValue(type);
                        string temp = Util.LocalizedTooltipString(type.ToString());
                        string result;

                        if (type == SkillType.UpgradeEvade)
                        {
                            result = Util.AppendString(Util.ReviseFloatError(value, 3));
                            result = Util.sb.AppendFormat(temp, result).ToString();
                            Util.sb.Remove(0, Util.sb.Length);
                            AddStatBox(result, skillData.IconName, string.Empty, true);
                        }
                        else
                        {
                            result = Util.AppendString(Util.ReviseFloatError(value, 2));
                            result = Util.sb.AppendFormat(temp, result).ToString();
                            Util.sb.Remove(0, Util.sb.Length);
                            AddStatBox(result, skillData.IconName, string.Empty, true);
                        }

                        AbilityCalculator.RefundAbilityVariable(skillAbility);
                    }                    
                }
            }

            // The stat grid is repositioned once all rows exist, and the scroll view returns to
            // the top.
            m_gridStatLists.Reposition();

            m_scrollStatLists.panel.cachedTransform.localPosition = Vector3.zero;
            m_scrollStatLists.panel.clipOffset = Vector2.zero;
            m_scrollStatLists.UpdateScrollbars(false);

            m_gridStatLists.Reposition();

        }

        protected virtual void AddStatBox(string name, string icon, string value, bool bSkill = false)
        {
            // 항목 설정하기
            GameObject obj = Instantiate(m_resStatBox, Vector3.zero, Quaternion.identity) as GameObject;
            // The new box is parented to the stat grid, with its local scale and rotation reset;
            // the caller's Reposition sets its place in the grid.
            obj.transform.parent = m_gridStatLists.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;

            InvenItemStatBox box = obj.GetComponent<InvenItemStatBox>();
            box.Init(name, icon, value, bSkill);

            m_listStats.Add(box);
        }


        // 상태정보비교
        private void ViewCompareStatus(Ability ability, Ability equippedAbility, SDataPlayer player, ElementType elementType, AbnormalType abnormalType)
        {
            // ability is the loadout with the selected item swapped in, and equippedAbility is the
            // current loadout. Each row shows the candidate value in downColor when it is lower
            // than the current one, grey when equal and upColor when higher; for example, an HP of
            // 120 against 100 shows "120" in upColor.
            if (player == null)
                return;

            if (ability == null)
                return;


            // 변화가 없는 수치
            ability.Force += player.Force;
            // The player's base Force, Stability and DecStability are added to both abilities,
            // which changes the objects passed in.
            ability.Stability += player.Stability;
            ability.DecStability += player.DecStability;


            // 변화가 없는 수치
            equippedAbility.Force += player.Force;
            equippedAbility.Stability += player.Stability;
            equippedAbility.DecStability += player.DecStability;

            // EXP, 캐릭터 기본베이스임으로 비교하지 않는다.
            string temp = Util.AppendString(Player.Instance.EXP.ToString(), "/", player.End_Exp.ToString());
            // The EXP row shows current EXP over the level's End_Exp and is never compared.
            m_listStatus[0].Init("EXP", temp, greyColor);


            // HP
            float valueA = AbilityCalculator.GetMaxHP(player, ability);
            float valueB = AbilityCalculator.GetMaxHP(player, equippedAbility);
            Color color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            string val = Util.ConvertNumberForm(valueA);
            m_listStatus[1].Init("HP", val, color);



            // ST
            valueA = AbilityCalculator.GetMaxST(player, ability);
            valueB = AbilityCalculator.GetMaxST(player, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[2].Init("ST", val, color);


            // 공격력
            valueA = AbilityCalculator.GetAttackPower(ability);
            valueB = AbilityCalculator.GetAttackPower(equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[3].Init("ATTACKPOWER", val, color);


            // 속성공격력
            valueA = AbilityCalculator.GetElementPower(elementType, ability);
            valueB = AbilityCalculator.GetElementPower(elementType, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            // The element and abnormal rows prefix the value with the localized type name, so the
            // row also shows which type the equipped weapon carries.
            val = Util.AppendString(Util.LocalizedNameString(elementType.ToString()), " ", Util.ConvertNumberForm(valueA));
            m_listStatus[4].Init("ELEMENTPOWER", val, color);


            // 이상공격력
            valueA = AbilityCalculator.GetAbnormalPower(abnormalType, ability);
            valueB = AbilityCalculator.GetAbnormalPower(abnormalType, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.AppendString(Util.LocalizedNameString(abnormalType.ToString()), " ", Util.ConvertNumberForm(valueA));
            m_listStatus[5].Init("ABNORMALPOWER", val, color);


            // 치명타 확률
            valueA = AbilityCalculator.GetCriticalRate(ability);
            valueB = AbilityCalculator.GetCriticalRate(equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.AppendString(Util.ReviseFloatError(valueA, 2), '%');
            m_listStatus[6].Init("CRITICALRATE", val, color);


            // 밀어내는 힘
            valueA = AbilityCalculator.GetForce(player, ability);
            valueB = AbilityCalculator.GetForce(player, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[7].Init("FORCE", val, color);

            // 방어력
            valueA = AbilityCalculator.GetDefensePower(ability);
            valueB = AbilityCalculator.GetDefensePower(equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[8].Init("DEFENSEPOWER", val, color);

            // 안정성
            valueA = AbilityCalculator.GetStability(player, ability);
            valueB = AbilityCalculator.GetStability(player, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[9].Init("STABILITY", val, color);

            // 불 저항
            valueA = AbilityCalculator.GetResist(ElementType.Fire, ability);
            valueB = AbilityCalculator.GetResist(ElementType.Fire, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[10].Init("FIRERESIST", val, color);

            // 바람 저항
            valueA = AbilityCalculator.GetResist(ElementType.Wind, ability);
            valueB = AbilityCalculator.GetResist(ElementType.Wind, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[11].Init("WINDRESIST", val, color);

            // 전기 저항
            valueA = AbilityCalculator.GetResist(ElementType.Electronic, ability);
            valueB = AbilityCalculator.GetResist(ElementType.Electronic, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[12].Init("ELECTRONICRESIST", val, color);

            // 암흑 저항
            valueA = AbilityCalculator.GetResist(ElementType.Darkness, ability);
            valueB = AbilityCalculator.GetResist(ElementType.Darkness, equippedAbility);
            color = valueA < valueB ? downColor : (valueA == valueB ? greyColor : upColor);
            val = Util.ConvertNumberForm(valueA);
            m_listStatus[13].Init("DARKNESSRESIST", val, color);
        }


        // 상태 정보 보이기
        private void ViewStatus(Ability ability, SDataPlayer player, ElementType elementType, AbnormalType abnormalType)
        {
            // Used when the selected item is the equipped one: it fills the same 14 rows as
            // ViewCompareStatus, all grey, after adding the player's base Force, Stability and
            // DecStability to ability.
            if (player == null)
                return;

            if (ability == null)
                return;

            // 변화가 없는 수치
            ability.Force += player.Force;
            ability.Stability += player.Stability;
            ability.DecStability += player.DecStability;
            

            // EXP, 캐릭터 기본 베이스 임으로 ability 값이 필요하지 않는다.
            string temp = Util.AppendString(Player.Instance.EXP.ToString(), "/", player.End_Exp.ToString());
            m_listStatus[0].Init("EXP", temp, greyColor);

            // HP
            string value = Util.ConvertNumberForm(AbilityCalculator.GetMaxHP(player, ability));
            m_listStatus[1].Init("HP", value, greyColor);

            // ST
            value = Util.ConvertNumberForm(AbilityCalculator.GetMaxST(player, ability));
            m_listStatus[2].Init("ST", value, greyColor);
            
            // 공격력
            value = Util.ConvertNumberForm(AbilityCalculator.GetAttackPower(ability));
            m_listStatus[3].Init("ATTACKPOWER", value, greyColor);

            // 속성공격력
            value = Util.AppendString(Util.LocalizedNameString(elementType.ToString()), " ", Util.ConvertNumberForm(AbilityCalculator.GetElementPower(elementType, ability)));
            m_listStatus[4].Init("ELEMENTPOWER", value, greyColor);

            // 이상공격력
            value = Util.AppendString(Util.LocalizedNameString(abnormalType.ToString()), " ", Util.ConvertNumberForm(AbilityCalculator.GetAbnormalPower(abnormalType, ability)));
            m_listStatus[5].Init("ABNORMALPOWER", value, greyColor);

            // 치명타 확률
            value = Util.AppendString(Util.ReviseFloatError(AbilityCalculator.GetCriticalRate(ability), 2), '%');
            m_listStatus[6].Init("CRITICALRATE", value, greyColor);

            // 밀어내는 힘
            value = Util.ConvertNumberForm(AbilityCalculator.GetForce(player,ability));
            m_listStatus[7].Init("FORCE", value, greyColor);

            // 방어력
            value = Util.ConvertNumberForm(AbilityCalculator.GetDefensePower(ability));
            m_listStatus[8].Init("DEFENSEPOWER", value, greyColor);

            // 안정성
            value = Util.ConvertNumberForm(AbilityCalculator.GetStability(player, ability) );
            m_listStatus[9].Init("STABILITY", value, greyColor);

            // 불 저항
            value = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Fire, ability));
            m_listStatus[10].Init("FIRERESIST", value, greyColor);

            // 바람 저항
            value = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Wind, ability));
            m_listStatus[11].Init("WINDRESIST", value, greyColor);

            // 전기 저항
            value = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Electronic, ability));
            m_listStatus[12].Init("ELECTRONICRESIST", value, greyColor);

            // 암흑 저항
            value = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Darkness, ability));
            m_listStatus[13].Init("DARKNESSRESIST", value, greyColor);
        }


        // 상태정보 비교
        private void SetStatusInfo()
        {
            // Does nothing without a status widget or with an empty list. It runs even while the
            // panel is hidden, so the rows are current whenever the panel is opened.
            if (m_widgetStatus == null)
                return;


            if (m_listItems == null || m_listItems.Count == 0)
                return;


            ElementType elemType = ElementType.None;
            AbnormalType abnorType = AbnormalType.None;
            int level = 0;


            InventoryData equipped = m_equippedItem;
            InventoryData current = m_listItems[m_curItemIndx];
            // Expendable and currency items return here and leave the previously shown rows in
            // place.
            SDataItem current_data = SystemDataMgr.Instance.ItemMgr.Find(current.item_index, false);

            // 아이템 종류별 따른 스테이터스에 대한 처리
            if (current_data.Category == ItemCategory.Expendable || current_data.Category == ItemCategory.Currency)
                return;

            List<InventoryData> tempCompare = Player.Instance.InvenMgr.GetEquippedItems();
            // goalStatus is computed before tempCompare is changed below, so it reflects the
            // current equipped set.
            Ability goalStatus = AbilityCalculator.GetAbility(tempCompare);

            // isDiffData is true when the selected index differs from the equipped index,
            // including when the list has no equipped entry (-1).
            bool isDiffData = (m_equippedIndx == m_curItemIndx) ? false : true;

            if (isDiffData && equipped == null)
            {
                // With nothing equipped in this slot, the candidate is simply added to the
                // equipped set.
                tempCompare.Add(current);
            }

            for (int i = 0; i < tempCompare.Count; ++i)
            {
                InventoryData data = tempCompare[i];
                SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(data.item_index, false);

                // 무기의 속성과 상태 이상 가져오기
                if (item.Category == ItemCategory.Weapon)
                {
                    // Element, abnormal type and level come from whichever weapon is in the set
                    // being compared.
                    elemType = item.Ability.ElementType;
                    abnorType = item.Ability.AbnormalType;
                    level = item.Ability.GuardLevel;
                }

                // 장착중인 아이템 바꾸기
                if (isDiffData && equipped != null)
                {
                    // The equipped entry, matched by inven_sn, is removed and the candidate is
                    // appended; i is stepped back so the element that shifted into slot i is not
                    // skipped.
                    if (equipped.inven_sn == data.inven_sn)
                    {
                        tempCompare.RemoveAt(i);
                        tempCompare.Add(current);
                        --i;
                    }
                }
            }

            // 플레이어 기본 수치 가져오기
            SDataPlayer player = SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);


            if (isDiffData)
            {
                Ability currentStatus = AbilityCalculator.GetAbility(tempCompare);

                // 무기의 속성과 상태 이상 가져오기
                if (current_data.Category == ItemCategory.Weapon)
                {
                    // A selected weapon overrides the element and abnormal types taken from the
                    // loop.
                    elemType = current_data.Ability.ElementType;
                    abnorType = current_data.Ability.AbnormalType;
                    level = current_data.Ability.GuardLevel;
                }

                ViewCompareStatus(currentStatus, goalStatus, player, elemType, abnorType);
            }
            else
            {
                ViewStatus(goalStatus, player, elemType, abnorType);
            }

        }


        // 상태 정보 토글
        private void ToggleStatusInfo()
        {
            // The panel is refreshed only when opened; hiding it leaves its rows as they are.
            if(m_widgetStatus.gameObject.activeSelf)
            {
                m_widgetStatus.gameObject.SetActive(false);
            }
            else
            {
                m_widgetStatus.gameObject.SetActive(true);
                SetStatusInfo();
            }
        }


        // 이벤트 연결
        protected virtual void LinkEventControls()
        {
            // Every subscription here must have a matching removal in UnLinkEventControls, because
            // StateEnable calls this each time the screen opens and a missing removal would make a
            // handler fire twice. Pad actions and on-screen buttons share handlers, and the
            // handlers tell them apart by argument type.
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnEquipItem;
            m_hudMng.m_bindControls.OnActionB += OnClickBack;
            m_hudMng.m_bindControls.OnActionX += OnChangeGrade;
            m_hudMng.m_bindControls.OnActionY += OnInfoStatus;

            m_hudMng.m_bindControls.OnActionL1 += OnLeftMenu;
            // L2, R2 and Pause are routed to OnNextScene.
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnRightMenu;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;

            m_hudMng.m_bindControls.OnPadDown += OnDownItem;
            m_hudMng.m_bindControls.OnPadUp += OnUpItem;
            m_hudMng.m_bindControls.OnPadRight += OnCheckCape;

            m_hudMng.m_bindControls.OnLook += OnLookScroll;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnClickBack;

            m_btBack.OnEventClick += OnClickBack;
            m_btLeftMenu.OnEventClick += OnLeftMenu;
            m_btRightMenu.OnEventClick += OnRightMenu;
            m_btEquip.OnEventClick += OnEquipItem;
            m_btInfo.OnEventClick += OnInfoStatus;
            m_checkCape.OnEventClick += OnCheckCape;


            m_rollMenu.OnEventPointUp += OnSelectMenu;
            m_dragPreview.OnEventDragging += OnDragPreview;
            m_btGrade.OnEventClick += OnChangeGrade;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }


        // 이벤트 연결 해제
        protected virtual void UnLinkEventControls()
        {
            // Mirrors LinkEventControls line for line and is called from StateDisable.
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnEquipItem;
            m_hudMng.m_bindControls.OnActionB -= OnClickBack;
            m_hudMng.m_bindControls.OnActionX -= OnChangeGrade;
            m_hudMng.m_bindControls.OnActionY -= OnInfoStatus;

            m_hudMng.m_bindControls.OnActionL1 -= OnLeftMenu;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnRightMenu;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;

            m_hudMng.m_bindControls.OnPadDown -= OnDownItem;
            m_hudMng.m_bindControls.OnPadUp -= OnUpItem;
            m_hudMng.m_bindControls.OnPadRight -= OnCheckCape;

            m_hudMng.m_bindControls.OnLook -= OnLookScroll;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnClickBack;

            m_btBack.OnEventClick -= OnClickBack;
            m_btLeftMenu.OnEventClick -= OnLeftMenu;
            m_btRightMenu.OnEventClick -= OnRightMenu;
            m_btEquip.OnEventClick -= OnEquipItem;
            m_btInfo.OnEventClick -= OnInfoStatus;
            m_checkCape.OnEventClick -= OnCheckCape;

            m_rollMenu.OnEventPointUp -= OnSelectMenu;
            m_dragPreview.OnEventDragging -= OnDragPreview;
            m_btGrade.OnEventClick -= OnChangeGrade;
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }


        // 이벤트 내용들
        private void OnActionNone(object args)
        {
        }


        // 아이템 미리보기
        private void OnDragPreview(object args)
        {
            // The control's data holds a Vector2 drag delta. The preview turns about world up by
            // -delta.x × 60 × deltaTime degrees; for example, delta.x 10 at deltaTime 1/60 turns
            // it -10 degrees. The new rotation is stored in m_rotPreview for later respawns.
            HUDEventControl obj = args as HUDEventControl;
            if (obj != null)
            {
                Vector2 delta = (Vector2)obj.data;
                if (m_trsPreview != null)
                {
                    m_trsPreview.Rotate(-Vector3.up * delta.x * 60.0f * Time.deltaTime, Space.World);
                    m_rotPreview = m_trsPreview.rotation;
                }
            }
        }



        // 인벤토리 메뉴 처리
        protected void LeftMenu()
        {
            --m_indxMenu;
            // Wraps below 0 to the last slot; for example, with 6 slots, index 0 goes to 5. The
            // roll is then dragged right and the list is rebuilt.
            if (m_indxMenu < 0) m_indxMenu = m_countMenu - 1;

            Vector3 pos = m_listMenu[m_indxMenu].cachedTransform.position;

            m_rollMenu.OnDrag(Vector2.right);
            m_rollMenu.SetRolling();

            SetMenuInventorySlot(m_indxMenu);
        }

        protected void RightMenu()
        {
            ++m_indxMenu;
            // Wraps past the last slot back to 0; for example, with 6 slots, index 5 goes to 0.
            // The roll is then dragged left and the list is rebuilt.
            if (m_indxMenu > m_countMenu - 1) m_indxMenu = 0;

            Vector3 pos = m_listMenu[m_indxMenu].cachedTransform.position;

            m_rollMenu.OnDrag(Vector2.left);
            m_rollMenu.SetRolling();

            SetMenuInventorySlot(m_indxMenu);
        }


        // 아이템 선택 처리
        protected void UpItem()
        {
            // At the top, the index is clamped to 0 and nothing is reselected, so SelectionItem
            // runs only when the index actually changes.
            if (m_listItems == null || m_listItems.Count == 0)
                return;

            int prev = m_curItemIndx;
            --m_curItemIndx;
            if (m_curItemIndx < 0)
            {
                m_curItemIndx = 0;
                return;
            }

            SelectionItem(prev, m_curItemIndx);
        }


        protected void DownItem()
        {
            if (m_listItems == null || m_listItems.Count == 0)
                return;

            int prev = m_curItemIndx;
            ++m_curItemIndx;
            // At the bottom, the index is clamped to Count - 1 with no reselect.
            if (m_curItemIndx > m_listItems.Count - 1)
            {
                m_curItemIndx = m_listItems.Count - 1;
                return;
            }

            SelectionItem(prev, m_curItemIndx);
        }


        protected void EquipItem()
        {
            if (m_listItems == null || m_listItems.Count == 0)
                return;

            InventoryData data = m_listItems[m_curItemIndx];

            // The equip goes to the inventory manager by inven_sn; the box marks, the cached
            // equipped fields, the status panel and the preview are updated after it.
            Player.Instance.InvenMgr.EquipItem(data.inven_sn);

            InvenItemBox prevBox = m_equippedIndx >= 0 ? m_gridItemLists.transform.GetChild(m_equippedIndx).GetComponent<InvenItemBox>() : null;
            InvenItemBox currBox = m_gridItemLists.transform.GetChild(m_curItemIndx).GetComponent<InvenItemBox>();

            if (prevBox != null)
            {
                prevBox.Equip(false);
            }

            // The old equipped box, if any, is unmarked and the selected box is marked; selecting
            // a cape also shows the cape toggle.
            currBox.Equip(true);

            if(currBox.m_dataItem.Type == ItemType.Cape)
            {
                SetActiveCape(true);
            }

            // The equipped fields are updated before SetStatusInfo, so that call sees the selected
            // index equal to the equipped index and shows the plain status view.
            m_equippedIndx = m_curItemIndx;
            m_equippedItem = data;


            SetStatusInfo();


            // 더미캐릭터 재생성
            EquippedSpawn();
        }


        protected void OnLookScroll(object args)
        {
            InControl.PlayerTwoAxisAction action = args as InControl.PlayerTwoAxisAction;
            if (action != null)
            {
                // The stick vector is stored for ProcessLookScroll and passed through
                // SetVector2Epsilon. Its x turns the preview by -x × 150 × deltaTime degrees per
                // call; for example, x = 1 at deltaTime 0.02 gives -3 degrees.
                m_vec2Look = action.Vector;
                SetVector2Epsilon(ref m_vec2Look);

                if (m_trsPreview != null)
                {
                    m_trsPreview.Rotate(-Vector3.up * m_vec2Look.x * 150.0f * Time.deltaTime, Space.World);
                    m_rotPreview = m_trsPreview.rotation;
                }
            }
        }



        protected void OnSelectItem(object args)
        {
            HUDEventControl box = args as HUDEventControl;
            if (box != null)
            {
                int prev = m_curItemIndx;
                // data is the list index that CreateItemLists stored on the box's button.
                m_curItemIndx = (int)box.data;

                SelectionItem(prev, m_curItemIndx);
            }
        }


        protected void OnUpItem(object args)
        {
            // A PlayerAction acts only on the frame WasPressed is true, so holding the button does
            // not repeat; a HUDEventControl from an on-screen button always acts. The other input
            // handlers below follow the same pattern.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                UpItem();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                UpItem();
            }
        }

        protected void OnDownItem(object args)
        {
            // Same press-or-click pattern as OnUpItem, moving the selection down.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                DownItem();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                DownItem();
            }
        }

        protected void OnLeftMenu(object args)
        {
            // 회전 중에는 버튼을 받지 않는다.
            if (m_rollMenu.IsRolling == true)
                return;



            // Menu steps are blocked while the roll is still animating, so that the list is not
            // rebuilt mid-roll.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                LeftMenu();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                LeftMenu();
            }
        }

        protected void OnRightMenu(object args)
        {
            // 회전 중에는 버튼을 받지 않는다.
            if (m_rollMenu.IsRolling == true)
                return;



            // Same rolling guard and press-or-click pattern as OnLeftMenu, stepping right.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                RightMenu();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                RightMenu();
            }
        }


        protected void OnSelectMenu(object args)
        {
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                // A positive value steps left and a negative value steps right; zero does nothing.
                int value = (int)control.data;

                if(value > 0)
                {
                    LeftMenu();
                }
                else if(value < 0)
                {
                    RightMenu();
                }
            }
        }


        protected void OnEquipItem(object args)
        {
            // Both a pad press and a button click equip the selected item.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                EquipItem();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                EquipItem();
            }
        }


        private void OnInfoStatus(object args)
        {
            // Both a pad press and a button click toggle the status panel.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                ToggleStatusInfo();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                ToggleStatusInfo();
            }
        }


        private void CheckCape()
        {
            // Flips the global cape flag and saves it as application data under "VisibleCapeMode",
            // separate from the user inventory save, then respawns the preview so the change is
            // shown.
            GameCore.VisibleCape = !GameCore.VisibleCape;

            SaveDataMgr.WriteApplicationData<bool>("VisibleCapeMode", GameCore.VisibleCape);
            SaveDataMgr.SaveApplicationData();

            EquippedSpawn();
        }


        private void OnCheckCape(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                CheckCape();

                // Only the pad path sets the UIToggle, because on the click path the toggle itself
                // was the control that was clicked.
                UIToggle toggle = m_checkCape.GetComponent<UIToggle>();
                if(toggle != null)
                {
                    toggle.Set(GameCore.VisibleCape, true);
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckCape();
            }
        }


        protected void OnChangeGrade(object args)
        {
            // Both a pad press and a button click step the grade filter.
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                ChangeGradeLists();
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                ChangeGradeLists();
            }
        }



        // 아이템 목록 정렬 
        protected int SortItemLists(InventoryData x, InventoryData y)
        {
            // Higher item_state comes first, so equipped entries lead. Ties are broken by higher
            // table grade, then higher table Index, and the negated CompareTo gives descending
            // order. For example, two unequipped items with grades 10 and 5 list the grade 10 item
            // first.
            if (x.item_state == y.item_state)
            {
                SDataItem xItem = SystemDataMgr.Instance.ItemMgr.Find(x.item_index, false);
                SDataItem yItem = SystemDataMgr.Instance.ItemMgr.Find(y.item_index, false);

                if (xItem.Grade == yItem.Grade)
                {
                    return -xItem.Index.CompareTo(yItem.Index);
                }

                return -xItem.Grade.CompareTo(yItem.Grade);
            }

            return -x.item_state.CompareTo(y.item_state);
        }

        private void ChangeGradeLists()
        {
            // Steps the filter: 0, 5, 10, 15, 20, 25, 30, then 35 exceeds 30 and wraps to 0.
            m_selectGrade += 5;
            if (m_selectGrade > 30)
                m_selectGrade = 0;

            DestroyItems();
            // The full slot list is reloaded each time, so every filter starts from all items
            // rather than from the previous filter.
            SetItemLists(m_indxMenu);

            string gradeString = Util.GetItemGradeString(m_selectGrade, 0);

            // Items are kept when their grade string equals the string for m_selectGrade, so the
            // filter compares grade buckets from Util.GetItemGradeString rather than exact grade
            // numbers.
            if (m_selectGrade != 0 && m_listItems != null && m_listItems.Count != 0)
            {
                List<InventoryData> temp = new List<InventoryData>();

                for (int i = 0; i < m_listItems.Count; ++i)
                {
                    SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[i].item_index, false);
                    string itemGradeString = Util.GetItemGradeString(item.Grade, 0);

                    if (itemGradeString == gradeString)
                    {
                        temp.Add(m_listItems[i]);
                    }                    
                }

                m_listItems = temp;

                if (m_listItems != null)
                {
                    m_listItems.Sort(SortItemLists);
                }
            }

            // The boxes are rebuilt from the filtered list; an empty result goes through
            // EmptyItem.
            CreateItemLists(m_listItems);

            UILabel GradeLabel = m_btGrade.GetComponentInChildren<UILabel>();
            if (GradeLabel != null)
            {
                // Filter 0 shows the ALLITEMS text; any other filter shows the grade string
                // coloured with its grade colour inside the Equipment_Level format.
                if (m_selectGrade == 0)
                {
                    GradeLabel.text = Util.LocalizedNameString("ALLITEMS");
                }
                else
                {
                    Color32 color = Util.GetItemGradeColor(m_selectGrade);
                    string grade = Util.sb.AppendFormat(Util.ColorMarkup(color), gradeString).ToString();
                    Util.sb.Remove(0, Util.sb.Length);

                    GradeLabel.text = Util.sb.AppendFormat(Util.LocalizedNameString("Equipment_Level"), grade).ToString();
                    Util.sb.Remove(0, Util.sb.Length);
                }
            }
        }


        protected void ResetGradeButton()
        {
            // Sets the filter back to 0, relabels the grade button with ALLITEMS and refreshes the
            // total label; it runs on every slot change.
            m_selectGrade = 0;
            UILabel GradeLabel = m_btGrade.GetComponentInChildren<UILabel>();
            if (GradeLabel != null)
            {
                GradeLabel.text = Util.LocalizedNameString("ALLITEMS");
            }

            SetTotalAmount();
        }


        private void OnNextScene(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
            }
        }


        private void OnClickBack(object args)
        {
            // Both a pad press and a button click ask the manager to switch to the state named
            // "World".
            PlayerAction action = args as PlayerAction;
            if (action != null && action.WasPressed == true)
            {
                m_hudMng.SetState("World");
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                m_hudMng.SetState("World");
            }
        }


        // 비늘스크롤 설정
        protected virtual void ProcessLookScroll()
        {
            // Does nothing while the stick is centred. Otherwise it scrolls the stat list by y × 2
            // × deltaTime; for example, y = 0.5 at deltaTime 0.016 gives 0.016.
            if (m_vec2Look == Vector2.zero)
                return;


            float lookYspeed = (m_vec2Look.y * 2.0f * Time.deltaTime);
            m_scrollStatLists.Scroll(lookYspeed);
        }

        // 장치 변경
        private void OnChangedDevice(BindingSourceType bindType)
        {
            // Event_InvenOn is sent only for a device binding whose active device exists and is
            // named neither "Touch Input Device" nor "None"; every other input type or device
            // sends Event_InvenOff.
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {                
                m_hudMng.m_fsmPadControl.SendEvent("Event_InvenOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_InvenOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_InvenOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_InvenOff");
            }
        }


    }
}
