/*
 * Runs the forge sell screen. It has a list of inventory items for the chosen menu (one equipment
 * slot or the expendables) and a sell list of boxes keyed by inventory serial number. Choosing an
 * item toggles it in the sell list, except that expendables open a count popup, which calls back
 * into AddConfirm(int). The sell button opens a confirm popup, and that leads to SellConfirm.
 * SellConfirm pays out price times count, removes the items or shrinks their stacks, and saves the
 * inventory and coins. While a popup is opened from here, m_bAskSell makes the disable and enable
 * passes keep both lists instead of rebuilding them.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Ire
{
	public class HUDState_ForgeSell : HUDState_Inventory
	{
		#region Variables
		[Header("Sell"), Space(10)]
		public HUDEventControlButton m_btSell;                      // 판매 버튼
		/// <summary>
		/// Clicking toggles select-all; its UIToggle is only ever set from m_bCheckAll, never read
		/// back.
		/// </summary>
		public HUDEventControlButton m_checkAll;
		/// <summary>
		/// Shows the per-unit sell price of the highlighted item, set in SelectionItem.
		/// </summary>
		public UILabel m_labelCostSelect;
		/// <summary>
		/// Shows the sum of SellPrice times count over every sell-list box, set in SetCostValue.
		/// </summary>
		public UILabel m_labelCostTotal;

		public UIScrollView m_scrollSellLists;                      // 판매 목록 스크롤 뷰
		public UIGrid       m_gridSellLists;                        // 판매 목록 그리드
		public UIWrapContent m_wrapSellLists;                       // 판매 목록 랩

		/// <summary>
		/// Sell-list boxes keyed by inven_sn. Each box's m_itemCount may be less than the stack for
		/// a partial expendable sale. A non-empty dictionary enables the sell button.
		/// </summary>
		private Dictionary<long, InvenItemBox> m_dicSell = new Dictionary<long, InvenItemBox>();
		/// <summary>
		/// Item data of the highlighted inventory entry; AddConfirm reads its Category and Type.
		/// </summary>
		private SDataItem m_selectItem;
		/// <summary>
		/// Inventory-list boxes keyed by inven_sn, used to flip their sell marks; rebuilt by
		/// CreateItemLists and cleared by DestroyItems.
		/// </summary>
		private Dictionary<long, InvenItemBox> m_dicItem = new Dictionary<long, InvenItemBox>();
		/// <summary>
		/// While true, StateDisable skips saving and teardown and StateEnable skips the rebuild, so
		/// the sell list survives a popup round trip.
		/// </summary>
		private bool m_bAskSell = false;                            // sell 확인창이 활성화되었는지
		private bool m_bCheckAll = false;                           // all 체크박스 활성화
		/// <summary>
		/// Counts list entries that are either fully in the sell list or equipped; check-all turns
		/// on when it equals m_listItems.Count, e.g. 3 items with 1 equipped and 2 fully added
		/// gives 3.
		/// </summary>
		private int m_selMarkCount = 0;                             // 선택한 인벤 아이템 수

		private int m_curExpendableCount = 0;                       // 선택한 소모품 개수
		/// <summary>
		/// Holds the stack size offered to the count popup, as the upper bound for the chosen
		/// amount.
		/// </summary>
		public int CurExpendableCount { get { return m_curExpendableCount; } }
		#endregion

		#region Monobehaviour functions
		void Awake()
		{
			m_stateName = "ForgeSell";

			SetMenuLists();
		}
		#endregion

		#region Overrides from HUDState
		public override void Initialize(HudMng hudMng, int state)
		{
			// Repeated calls are ignored, so the first hudMng and state stay in place.
			if(m_bInitialize) return;
			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;			

			HUD_Initialize();
		}

		public override void StateEnable()
		{
			if(m_dragPreview != null) {
				m_dragPreview.gameObject.SetActive(true);
			}

			m_sprFadeFront.gameObject.SetActive(true);
			m_sprFadeFront.alpha = 1f;
			m_widget.gameObject.SetActive(true);
			
			LinkEventControls();

			// A fresh entry rebuilds the inventory for m_indxMenu after a zero-delay coroutine,
			// empties the sell list and resets the total; returning from a popup only clears the
			// flag.
			if(!m_bAskSell) {
				StartCoroutine(WaitForMethod(0f, SetMenuInventorySlot, m_indxMenu));               //처음 한번만 비추적 이기때문에 만들어진후에 걸리는 시간이 필요함.
				DestroySellLists();
				SetCostValue();
			}
			else {
				m_bAskSell = false;
			}

			// Applies the pad on/off state for the current input device at once, since no
			// device-change event may follow.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		public override void StateDisable()
		{
			// With no previous state to return to, the manager is cast to HudWorldMng and its
			// SessionChange is called.
			if(m_hudMng.GetPrevState() == null) {
				(m_hudMng as HudWorldMng).SessionChange();
			}

			// Inventory boxes and stats are kept while a popup is opened on top of this state.
			if(!m_bAskSell) {
				SaveUserData();
				DestroyItems();
				DestroyStats();	
			}

			if(m_dragPreview != null) {
				m_dragPreview.gameObject.SetActive(false);
			}

			UnLinkEventControls();
			m_widget.gameObject.SetActive(false);
			m_sprFadeFront.gameObject.SetActive(false);

			m_hudMng.m_fsmPadControl.SendEvent("Event_SellOff");
		}

		public override void UpdateProcessing()
		{
			// Only the right-stick scroll of the sell list is processed each frame.
			ProcessLookScroll();
		}

		public override void Destroy()
		{
			HUD_Destroy();
		}
		#endregion

		#region HUD functions
		private void HUD_Initialize()
		{
		}

		private void HUD_Destroy()
		{

		}

		protected override void LinkEventControls()
		{
			// Every subscription here has a matching removal in UnLinkEventControls. Change both
			// together, or handlers pile up across enable cycles and fire more than once.
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnClickAdd;
			m_hudMng.m_bindControls.OnActionB += OnClickBack;
			m_hudMng.m_bindControls.OnActionX += OnChangeGrade;
			m_hudMng.m_bindControls.OnActionY += OnClickSell;
			m_hudMng.m_bindControls.OnActionL1 += OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			m_hudMng.m_bindControls.OnPadDown += OnDownItem;
			m_hudMng.m_bindControls.OnPadUp += OnUpItem;
			m_hudMng.m_bindControls.OnPadRight += OnCheckAll;
			m_hudMng.m_bindControls.OnLook += OnLookScroll;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnClickBack;

			m_btBack.OnEventClick += OnClickBack;
			m_btLeftMenu.OnEventClick += OnLeftMenu;
			m_btRightMenu.OnEventClick += OnRightMenu;
			m_btSell.OnEventClick += OnClickSell;
			m_rollMenu.OnEventPointUp += OnSelectMenu;
			m_btGrade.OnEventClick += OnChangeGrade;
			m_checkAll.OnEventClick += OnCheckAll;
			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		protected override void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnClickAdd;
			m_hudMng.m_bindControls.OnActionB -= OnClickBack;
			m_hudMng.m_bindControls.OnActionX -= OnChangeGrade;
			m_hudMng.m_bindControls.OnActionY -= OnClickSell;
			m_hudMng.m_bindControls.OnActionL1 -= OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPadDown -= OnDownItem;
			m_hudMng.m_bindControls.OnPadUp -= OnUpItem;
			m_hudMng.m_bindControls.OnPadRight -= OnCheckAll;
			m_hudMng.m_bindControls.OnLook -= OnLookScroll;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnClickBack;

			m_btBack.OnEventClick -= OnClickBack;
			m_btLeftMenu.OnEventClick -= OnLeftMenu;
			m_btRightMenu.OnEventClick -= OnRightMenu;
			m_btSell.OnEventClick -= OnClickSell;
			m_rollMenu.OnEventPointUp -= OnSelectMenu;
			m_btGrade.OnEventClick -= OnChangeGrade;
			m_checkAll.OnEventClick -= OnCheckAll;
			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		private void OnActionNone(object args)
		{

		}

		private void OnNextScene(object args)
		{
			PlayerAction action = args as PlayerAction;
			if(action != null && action.WasPressed) {

			}

			HUDEventControl value = args as HUDEventControl;
			if(null != value) {
				
			}
		}

		/// <summary>
		/// Select-all toggles on m_bCheckAll. When off, it adds each unequipped, non-key item,
		/// using the full stack for expendables, and re-adds at full stack an entry already listed
		/// with a different count. When on, it removes every listed item.
		/// </summary>
		private void SelectAllItems()
		{
			if(m_listItems == null || m_listItems.Count == 0) return;

			// m_bCheckAll is not flipped here: CreateSellLists sets it once m_selMarkCount reaches
			// the list size, and DeleteSellLists clears it.
			if(!m_bCheckAll) {
				for(int i = 0; i < m_listItems.Count; i++) {
					if(!m_dicSell.ContainsKey(m_listItems[i].inven_sn)) {	//insert
						SDataItem dataItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[i].item_index);
						if(dataItem != null && m_listItems[i].item_state == 0 && dataItem.Type != ItemType.KeyItem) {
							if(dataItem.Category == ItemCategory.Expendable) {
								CreateSellLists(m_listItems[i], m_listItems[i].item_count);
							}
							else {
								CreateSellLists(m_listItems[i]);
							}
						}
					}
					else {   //modify
						if(m_dicSell[m_listItems[i].inven_sn].m_itemCount != m_listItems[i].item_count) {
							SDataItem dataItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[i].item_index);
							if(dataItem != null && m_listItems[i].item_state == 0) {
								if(dataItem.Category == ItemCategory.Expendable) {
									DeleteSellLists(m_listItems[i]);
									CreateSellLists(m_listItems[i], m_listItems[i].item_count);
								}
								else {
									CreateSellLists(m_listItems[i]);
								}
							}
						}
					}
				}
			}
			else {
				for(int i = 0; i < m_listItems.Count; i++) {
					if(m_dicSell.ContainsKey(m_listItems[i].inven_sn)) {    //delete
						DeleteSellLists(m_listItems[i]);
					}
				}
			}

			SetCostValue();
			SetStateButton();
		}

		private void OnCheckAll(object args)
		{
			// Each handler accepts either a PlayerAction from the bindings, acting only on the
			// press frame, or a HUDEventControl from a UI click.
			PlayerAction action = args as PlayerAction;
			if(action != null && action.WasPressed) {
				SelectAllItems();
			}

			HUDEventControl value = args as HUDEventControl;
			if(null != value) {
				SelectAllItems();
			}
		}

		private void OnClickBack(object args)
		{
			PlayerAction action = args as PlayerAction;
			if(action != null && action.WasPressed) {
				m_hudMng.SetState("ForgeMain");
			}

			HUDEventControl value = args as HUDEventControl;
			if(null != value) {
				m_hudMng.SetState("ForgeMain");
			}
		}

		private void OnClickSell(object args)
		{
			PlayerAction action = args as PlayerAction;
			if(action != null && action.WasPressed) {
				SellConfirmAsk();
			}

			HUDEventControl value = args as HUDEventControl;
			if(null != value) {
				SellConfirmAsk();
			}
		}

		// 판매 목록에 넣은 아이템을 보여 주며 판매할건지 확인하는 창 띄우기
		private void SellConfirmAsk()
		{
			// An empty sell list opens no confirm popup.
			if(m_dicSell.Count == 0) return;

			m_bAskSell = true;
			// m_bAskSell is set before NextState so a disable pass on this state keeps the lists.
			m_hudMng.NextState("PopupContinueSell");
			m_widget.gameObject.SetActive(true);
			m_sprFadeFront.cachedGameObject.SetActive(true);
		}

		private void CreateEffect()
		{
			GameObject effectNPC = ResourcesMgr.LoadResource("Particle/UI/UI_Get_Gold_02") as GameObject;
			// Spawns the gold particle at world (0, 10, 0); the instance is not kept.
			GameObject.Instantiate(effectNPC, Vector3.up * 10f, Quaternion.identity);
		}

		// 선택한 판매항목 판매 처리
		public void SellConfirm()
		{
			// 현재 소지금 정보를 갱신하고 판매 목록 메모리에서 지워준다.
			int cost = 0;
			// For example, a box with SellPrice 50 and count 3 adds 150. If the box covers the
			// whole stack, the inventory entry is removed; otherwise a stack of 10 selling 3 is
			// reduced to 7.
			foreach(InvenItemBox box in m_dicSell.Values) {
				cost += box.m_dataItem.SellPrice * box.m_itemCount;

				if(box.m_itemCount == box.m_dataInven.item_count) {
					Player.Instance.InvenMgr.RemoveItem(box.m_dataInven.inven_sn);
				}
				else {
					Player.Instance.InvenMgr.ChangeItemCount(box.m_dataInven, box.m_dataInven.item_count - box.m_itemCount);
				}
			}
			CreateEffect();
			// Coins are added once after the loop; then the whole inventory is serialized and
			// stored with the coin value before SaveUserData writes them out.
			Player.Instance.AddCoin(cost);
			byte[] inven = Util.ObjectToByteArray(Player.Instance.InvenMgr);
			SaveDataMgr.WriteUserData("UserInventory", inven);
			SaveDataMgr.WriteUserData("keyUserCoin", Player.Instance.Coin);
			SaveDataMgr.SaveUserData();

			// 판매 완료 화면 지우고 재조정하기
			HudWorldMng hudWorld = m_hudMng as HudWorldMng;
			if(hudWorld != null) {
				// Re-initializes the player info panel so it shows the new coin amount.
				hudWorld.m_fsmPlayerInfo.SendEvent("Event_Init");
			}

			// The sell list is cleared before the inventory is rebuilt so no box is re-marked;
			// then the total reads 0 and the sell button is disabled.
			DestroySellLists();
			SetMenuInventorySlot(m_indxMenu);
			SetCostValue();
			SetStateButton();
		}

		private void OnClickAdd(object args)
		{
			PlayerAction action = args as PlayerAction;
			if(action != null && action.WasPressed) {
				AddConfirm();
			}

			HUDEventControl value = args as HUDEventControl;
			if(null != value) {
				// A UI click carries the box's list index in data, so selection moves to that box
				// before the toggle.
				int prevIndx = m_curItemIndx;
				m_curItemIndx = (int) value.data;
				SelectionItem(prevIndx, m_curItemIndx);

                AddConfirm();
			}
		}

		private void SellCountAsk(int count)
		{
			// Flags the popup round trip and stores the stack size as the highest count the popup
			// may offer.
			m_bAskSell = true;
			m_curExpendableCount = count;
			m_hudMng.NextState("PopupSellCount");
			m_widget.gameObject.SetActive(true);
			m_sprFadeFront.cachedGameObject.SetActive(true);
		}

		public void AddConfirm(int count)
		{
			// A count of zero adds nothing. The item at m_curItemIndx is used, so the selection
			// must not change while the popup is open.
			if(count == 0) return;

			CreateSellLists(m_listItems[m_curItemIndx], count);

			SetCostValue();
			SetStateButton();
		}

		/// <summary>
		/// 판매 항목에 추가 처리. 선택한 항목에 마킹이 안되어 있는 상태에서는 판매 항목에 추가, 마킹되어 있으면 판매 항목에서 제거.
		/// 소모품의 경우 무조건 판매 항목에 추가.
		/// </summary>
		private void AddConfirm()
		{
			if(m_listItems == null || m_listItems.Count == 0) return;

			// A listed item is removed, whatever its category.
			if(m_dicSell.ContainsKey(m_listItems[m_curItemIndx].inven_sn)) {	//remove
				DeleteSellLists(m_listItems[m_curItemIndx]);
			}
			else {	//add
				//소모품일 경우 갯수 물어보고 창띄우기
				if(m_selectItem.Category == ItemCategory.Expendable) {	//add expended
					// Key items are never offered; either way it returns early, and the total and
					// button are updated later by AddConfirm(int).
					if(m_selectItem.Type != ItemType.KeyItem) {	//check to key item
						SellCountAsk(m_listItems[m_curItemIndx].item_count);
					}
					return;
				}
				else {	//add not expended
					// item_state 1 is the equipped state (see CreateItemLists), and equipped gear
					// is never added.
					if(m_listItems[m_curItemIndx].item_state == 0) {	//check to arm equipped
						CreateSellLists(m_listItems[m_curItemIndx]);
					}
				}
			}

			SetCostValue();
			SetStateButton();
		}

		protected override void SetMenuInventorySlot(int menu)
		{
			m_equippedItem = null;

			ResetGradeButton();
			DestroyItems();

            string title = Util.LocalizedNameString("SELL");
            // Menu values below 10 are cast to EquipSlot; 10 and above show the expendables.
            if (menu < 10)
            {
                EquipSlot slot = (EquipSlot)menu;
                m_labelMenuTitle.text = Util.AppendString(title,
                                                        " | ",
                                                        Util.LocalizedNameString(slot.ToString().ToUpper()));
                m_listItems = Player.Instance.InvenMgr.GetSlotItems(slot);

                if (m_listItems != null)
                    m_listItems.Sort(SortItemLists);
            }
            else
            {
                m_labelMenuTitle.text = Util.AppendString(title,
                                                        " | ",
                                                        Util.LocalizedNameString("EXPENDABLES"));
                Dictionary<long, InventoryData> dicSlot = Player.Instance.InvenMgr.GetCategoryItems(ItemCategory.Expendable);
                // Without an expendables dictionary, m_listItems stays null from DestroyItems, and
                // CreateItemLists shows the empty state.
                if (dicSlot != null)
                {
                    m_listItems = KGFUtility.ToDynList<InventoryData>(dicSlot.Values);

                    if (m_listItems != null)
                        m_listItems.Sort(SortItemLists);
                }
            }

            CreateItemLists(m_listItems);
		}

		// 해당 메뉴의 인벤토리 슬롯 생성
		protected override void CreateItemLists(List<InventoryData> lists)
		{
			// Check-all, selection and equipped index are reset on every rebuild, before the empty
			// check.
			m_bCheckAll = false;
			m_curItemIndx = 0;
			m_equippedIndx = -1;

			if(lists == null || lists.Count == 0) {
				EmptyItem();
				return;
			}

			m_selMarkCount = 0;

			for(int i = 0; i < lists.Count; i++) {
				GameObject newObj = GameObject.Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
				newObj.transform.parent = m_gridItemLists.transform;
				newObj.transform.localScale = Vector3.one;
				newObj.transform.localRotation = Quaternion.identity;

				InvenItemBox box = newObj.GetComponent<InvenItemBox>();
				box.m_dragScroll.scrollView = m_scrollItemLists;
				box.m_button.data = i;
				box.m_button.OnEventClick += OnClickAdd;

				box.Init(lists[i]);
				box.Select(false);
				// Items already in the sell list come back marked, so the marks survive a menu
				// switch.
				if(m_dicSell.ContainsKey(lists[i].inven_sn)) {
					box.SetMarking(true);
					if(lists[i].item_count == box.m_itemCount) {
						m_selMarkCount++;
					}
				}
				else {
					box.SetMarking(false);
				}
				// An equipped item counts towards m_selMarkCount so check-all can turn on although
				// it cannot be sold.
				if(lists[i].item_state == 1) {
					m_equippedIndx = i;
					box.Equip(true);
					m_selMarkCount++;
				}

				// Add throws if two entries share an inven_sn.
				m_dicItem.Add(lists[i].inven_sn, box);
			}

			if(lists.Count == m_selMarkCount) {
				m_bCheckAll = true;
			}
			UIToggle toggleCheckAll = m_checkAll.GetComponent<UIToggle>();
			if(toggleCheckAll != null) {
				toggleCheckAll.Set(m_bCheckAll);
			}

			m_wrapItemLists.SortBasedOnScrollMovement();
			// The wrap range runs from -(count-1) to 0, e.g. 5 items give -4 to 0.
			m_wrapItemLists.minIndex = -(lists.Count - 1);
			m_wrapItemLists.maxIndex = 0;

			m_gridItemLists.Reposition();
			// The scroll is reset to the top, with Reposition before and after the scrollbar
			// update.
			m_scrollItemLists.panel.cachedTransform.localPosition = Vector3.zero;
			m_scrollItemLists.panel.clipOffset = Vector2.zero;
			m_scrollItemLists.UpdateScrollbars(false);
			m_gridItemLists.Reposition();

			// Passing the same index twice just highlights the first box.
			SelectionItem(m_curItemIndx, m_curItemIndx);

			SetTotalAmount();
		}

		protected override void DestroyItems()
		{
			m_listItems = null;
			m_dicItem.Clear();

			// DestroyImmediate removes the child at once, so childCount shrinks each pass; a
			// deferred Destroy would leave it unchanged and never end the loop.
			while(m_gridItemLists.transform.childCount != 0) {
				InvenItemBox kill = m_gridItemLists.transform.GetChild(0).GetComponent<InvenItemBox>();
				// The click handler is removed before the box is destroyed.
				kill.m_button.OnEventClick -= OnClickAdd;
				GameObject.DestroyImmediate(kill.gameObject);
			}

			m_wrapItemLists.SortBasedOnScrollMovement();
			m_wrapItemLists.minIndex = 0;
			m_wrapItemLists.maxIndex = 0;

			m_gridItemLists.Reposition();
			m_scrollItemLists.panel.cachedTransform.localPosition = Vector3.zero;
			m_scrollItemLists.panel.clipOffset = Vector2.zero;
			m_scrollItemLists.UpdateScrollbars(false);
			m_gridItemLists.Reposition();
		}

		// 판매 항목 삭제
		private void DestroySellLists()
		{
			if(m_gridSellLists == null) return;

			m_dicSell.Clear();

			while(m_gridSellLists.transform.childCount != 0) {
				GameObject.DestroyImmediate(m_gridSellLists.transform.GetChild(0).gameObject);
			}

			ResetScrollSellLists();
		}

		private void ResetScrollSellLists()
		{
			m_wrapSellLists.SortBasedOnScrollMovement();
			// The range follows the sell-list size, e.g. 4 entries give -3 to 0.
			m_wrapSellLists.minIndex = -(m_dicSell.Count - 1);
			m_wrapSellLists.maxIndex = 0;

			m_gridSellLists.Reposition();
			m_scrollSellLists.panel.cachedTransform.localPosition = Vector3.zero;
			m_scrollSellLists.panel.clipOffset = Vector2.zero;
			m_scrollSellLists.UpdateScrollbars(false);
			m_gridSellLists.Reposition();
		}

		// 판매 항목 리스트에서 삭제
		private void DeleteSellLists(InventoryData data)
		{
			// The indexer throws for an unlisted serial, so callers check ContainsKey first.
			InvenItemBox killbox = m_dicSell[data.inven_sn];
			m_dicSell.Remove(data.inven_sn);
			// Only full-stack entries are subtracted, which mirrors the increment in
			// CreateSellLists.
			if(killbox.m_itemCount == data.item_count) {
				m_selMarkCount--;
			}

			GameObject.DestroyImmediate(killbox.gameObject);

			InvenItemBox box;
			if(m_dicItem.TryGetValue(data.inven_sn, out box)) {
				box.SetMarking(false);
			}

			ResetScrollSellLists();

			//CheckAll 표시 처리
			m_bCheckAll = false;
			UIToggle toggleCheckAll = m_checkAll.GetComponent<UIToggle>();
			if(toggleCheckAll != null) {
				toggleCheckAll.Set(m_bCheckAll);
			}
		}

		// 판매 항목 리스트 생성 - 해당 인벤 항목 전체를 판매할려고 할때
		private void CreateSellLists(InventoryData data, int count = 0)
		{
			GameObject newObj = GameObject.Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
			newObj.transform.parent = m_gridSellLists.transform;
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localRotation = Quaternion.identity;

			InvenItemBox box = newObj.GetComponent<InvenItemBox>();
			box.m_dragScroll.scrollView = m_scrollSellLists;

			UISprite widget = box.GetComponent<UISprite>();
			if(widget != null) {
				// Sell boxes are stretched to the clip width of the sell panel.
				widget.width = (int) m_scrollSellLists.panel.baseClipRegion.z;
			}

			// A count of 0 sells the whole entry through Init; any other count builds a partial
			// box through InitCounting.
			if(count == 0) {
				box.Init(data);
			}
			else {
				SDataItem dataItem = SystemDataMgr.Instance.ItemMgr.Find(data.item_index);
				box.InitCounting(data, dataItem, count);
			}

			//최종 체크표시 처리
			if(data.item_count == box.m_itemCount) {
				m_selMarkCount++;
			}
			if(m_selMarkCount == m_listItems.Count) {
				m_bCheckAll = true;
			}
			UIToggle toggleCheckAll = m_checkAll.GetComponent<UIToggle>();
			if(toggleCheckAll != null) {
				toggleCheckAll.Set(m_bCheckAll);
			}

			// Add throws if the serial is already in the sell list, so callers remove it first.
			m_dicSell.Add(data.inven_sn, box);

			InvenItemBox invenbox;
			// The inventory box is marked only if it is in the current menu's list.
			if(m_dicItem.TryGetValue(data.inven_sn, out invenbox)) {
				invenbox.SetMarking(true);
			}

			m_wrapSellLists.SortBasedOnScrollMovement();
			m_wrapSellLists.minIndex = -(m_dicSell.Count - 1);
			m_wrapSellLists.maxIndex = 0;

			m_gridSellLists.Reposition();
			m_scrollSellLists.panel.cachedTransform.localPosition = Vector3.zero;
			m_scrollSellLists.panel.clipOffset = Vector2.zero;
			m_scrollSellLists.UpdateScrollbars(false);
			m_gridSellLists.Reposition();
		}

		private void SetCostValue()
		{
			int cost = 0;
			foreach(InvenItemBox box in m_dicSell.Values) {
				// E.g. two potions at 30 plus a sword at 200 give 260.
				cost += box.m_dataItem.SellPrice * box.m_itemCount;
			}

			m_labelCostTotal.text = Util.ConvertNumberForm(cost);
		}

		protected override void SelectionItem(int prev, int indx)
		{
			// GetChild assumes the grid's child order matches m_listItems, as set by the data
			// index in CreateItemLists.
			InvenItemBox prevBox = m_gridItemLists.transform.GetChild(prev).GetComponent<InvenItemBox>();
			InvenItemBox view = m_gridItemLists.transform.GetChild(indx).GetComponent<InvenItemBox>();
			prevBox.Select(false);
			view.Select(true);

			m_selectItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[indx].item_index);

			m_sprItemSelector.gameObject.SetActive(true);
			m_sprItemSelector.transform.position = m_gridItemLists.transform.GetChild(indx).transform.position;
			m_labelCostSelect.text = Util.ConvertNumberForm(m_selectItem.SellPrice);

			//화면 아래 쪽에 어긋나는 문제 수정
			float rootScale = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
			float orgY = m_sprItemSelector.cachedTransform.position.y;
			float orgBottomY = m_sprItemSelector.cachedTransform.position.y - m_sprItemSelector.height * rootScale;
			float topY = m_widgetItemLists.cachedTransform.position.y + m_widgetItemLists.height * 0.5f * rootScale;
			float bottomY = m_widgetItemLists.cachedTransform.position.y - m_widgetItemLists.height * 0.5f * rootScale;
			if(orgBottomY < bottomY) {
				float bias = bottomY - orgBottomY;
				m_scrollItemLists.MoveRelative(new Vector2(0, bias / rootScale));
				m_scrollItemLists.RestrictWithinBounds(false, true, false);
			}
			else if(orgY > topY) {
				float bias = orgY - topY;
				m_scrollItemLists.MoveRelative(new Vector2(0, -(bias / rootScale)));
				m_scrollItemLists.RestrictWithinBounds(false, true, false);
			}

			// The sell button follows the sell list after each selection change.
			SetStateButton();
		}

		private void SetStateButton()
		{
			if(m_dicSell.Count == 0) {
				m_btSell.SetDisable();
			}
			else {
				m_btSell.SetEnable();
			}
		}

		// 해당 메뉴의 들어온 경우에 우측 패드 조정해서 스크롤
		protected override void ProcessLookScroll()
		{
			// The right stick scrolls the sell list at twice the stick's y value per second.
			if(m_vec2Look == Vector2.zero) return;

			float move = m_vec2Look.y * 2 * Time.deltaTime;
			m_scrollSellLists.Scroll(move);
		}

		void OnChangedDevice(InControl.BindingSourceType bindType)
		{
			// Mouse or no input turns the pad hints off; they turn on only for a device binding
			// from a real device that is neither touch nor "None".
			if(bindType == InControl.BindingSourceType.None
			|| bindType == InControl.BindingSourceType.MouseBindingSource) {
				m_hudMng.m_fsmPadControl.SendEvent("Event_SellOff");
			}
			else if(bindType == InControl.BindingSourceType.DeviceBindingSource) {
				if(m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
					m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
					m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None") {

					m_hudMng.m_fsmPadControl.SendEvent("Event_SellOn");
				}
				else {
					m_hudMng.m_fsmPadControl.SendEvent("Event_SellOff");
				}
			}
			else {
				m_hudMng.m_fsmPadControl.SendEvent("Event_SellOff");
			}
		}
		#endregion
	}
}
