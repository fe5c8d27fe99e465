/*
 * Runs the forge screen where the player picks inventory items to break down into reward materials
 * for coin. The main list shows the items of one equipment slot or of the expendables. Picking an
 * entry adds a box to the disassemble list and merges its reward into the results list, and the
 * cost label and check-all toggle update with each pick. Three dictionaries keep those lists in
 * step. The confirm step runs through a popup state: m_bAskDisassemble keeps the lists alive while
 * the popup is shown, and DisassembleConfirm then changes the inventory, pays coin and saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using InControl;

namespace Ire
{
	// HUD State : Forge Disassemble
	public class HUDState_ForgeDisassemble : HUDState_Inventory
	{
		#region Properties
		// Disassemble
		[Header("Disassemble")][Space(10f)]
		public HUDEventControlButton m_btDisassemble;

		// Check All
		public HUDEventControlButton m_checkAll;

		// Total Cost
		public UILabel 		m_labelCostTotal;
		/// <summary>
		/// Scroll view, grid and wrap for the selected boxes; the wrap's index range is reset to
		/// -(count-1)..0 after every change, e.g. -3..0 for four boxes.
		/// </summary>
		public UIScrollView m_scrollDisassembleLists;
		public UIGrid 		m_gridDisassembleLists;
		public UIWrapContent m_wrapDisassembleLists;

		// Result Materials
		public UIScrollView m_scrollResults;
		/// <summary>
		/// Grid and wrap for the merged reward materials, kept in step with m_dicResults the same
		/// way.
		/// </summary>
		public UIGrid 		m_gridResults;
		public UIWrapContent m_wrapResults;
		
		/// <summary>
		/// Selected boxes keyed by inventory serial (inven_sn); a key here means that inventory
		/// entry is queued for disassembly.
		/// </summary>
		private Dictionary<long, InvenItemBox> m_dicDisassemble = new Dictionary<long, InvenItemBox>();
		/// <summary>
		/// Reward boxes keyed by reward item Index, so rewards from different selections that share
		/// an Index stack in one box.
		/// </summary>
		private Dictionary<long, InvenItemBox> m_dicResults 	= new Dictionary<long, InvenItemBox>();
		/// <summary>
		/// Rows of the main item list keyed by inven_sn, used to switch an entry's selection mark
		/// on or off.
		/// </summary>
		private Dictionary<long, InvenItemBox> m_dicItem 		= new Dictionary<long, InvenItemBox>();
		/// <summary>
		/// Data of the entry under the cursor, set by SelectionItem; AddConfirm reads its Category
		/// to refuse expendable, accessory, currency and shard items.
		/// </summary>
		private SDataItem m_selectItem;
		/// <summary>
		/// True while the confirm popup is up; StateDisable and StateEnable check it so that the
		/// selection survives the popup.
		/// </summary>
		private bool  m_bAskDisassemble 	= false;
		private bool  m_bCheckAll 			= false;
		/// <summary>
		/// Count of main-list entries that are either equipped or selected with their whole stack;
		/// when it equals the list count the check-all toggle is set on.
		/// </summary>
		private int   m_selMarkCount 		= 0;
		private int   m_curExpendableCount 	= 0;
		/// <summary>
		/// Trigger input for the results scroll: x comes from L2 and y from R2, and each is cleared
		/// when its trigger is released.
		/// </summary>
		private Vector2 m_vec2Result		= Vector2.zero;
		
		public int CurExpendableCount
		{
			get { return m_curExpendableCount; }
		}
		#endregion

		#region Member Methods
				
		/// <summary>
		/// Sets the state name and builds the menu entries before Initialize is called.
		/// </summary>
		private void Awake()
		{
			// Initialize for State of Forge
			m_stateName = "ForgeDisassemble";
			SetMenuLists();
		}
		#endregion
		
		#region HUDState Override Methods
		//////////////////////////////////////////////////////////////////////////
		public override void Initialize(HudMng hudMng, int state)
		{
			// Runs only once; later calls return early and keep the first manager and state.
			if (m_bInitialize)
				return;

			m_bInitialize 	= true;
			m_hudMng 		= hudMng;
			m_state 		= state;

			HUD_Initialize();
		}
		
		//////////////////////////////////////////////////////////////////////////
		public override void StateEnable()
		{
			// Turns the screen on. Whether the lists are rebuilt depends on how the screen was
			// reached.
			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(true);

			m_sprFadeFront.gameObject.SetActive(true);
			m_sprFadeFront.alpha = 1f;
			m_widget.gameObject.SetActive(true);
			
			LinkEventControls();

			// Coming back from the confirm popup keeps the current lists; the flag is cleared here
			// so that the next normal entry rebuilds them.
			if (m_bAskDisassemble)
			{
				m_bAskDisassemble = false;
			}
			else
			{
				// Otherwise the item list for the current menu is rebuilt through WaitForMethod
				// with a 0 delay, the old selection and results are cleared, and the cost label is
				// reset.
				StartCoroutine(WaitForMethod<int>(0f, SetMenuInventorySlot, m_indxMenu));
				DestroyDisassembleLists();
				SetCostValue();
			}

			// Applies the current input device at once so the pad hints match it without waiting
			// for a device change.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}
		//////////////////////////////////////////////////////////////////////////
		public override void StateDisable()
		{
			// With no previous state to go back to, the world HUD manager is told the session
			// changes; this cast assumes the manager is a HudWorldMng.
			if(m_hudMng.GetPrevState()== null)
			{
				(m_hudMng as HudWorldMng).SessionChange();
			}

			// Saving and clearing are skipped while the confirm popup is open, because the
			// selection must still be there when the popup returns.
			if (!m_bAskDisassemble)
			{
				SaveUserData();
				DestroyItems();
				DestroyStats();
			}

			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(false);

			// Unlinks every handler that LinkEventControls added, so a later StateEnable does not
			// register them twice.
			UnLinkEventControls();
			
			m_widget.gameObject.SetActive(false);
			m_sprFadeFront.gameObject.SetActive(false);
			m_hudMng.m_fsmPadControl.SendEvent("Event_DisOff");
		}
		//////////////////////////////////////////////////////////////////////////
		public override void UpdateProcessing()
		{
			// Each frame, the right stick scrolls the disassemble list and the triggers scroll the
			// results list.
			ProcessLookScroll();
			ProcessScrollResult();
		}
		//////////////////////////////////////////////////////////////////////////
		public override void Destroy()
		{
			// Finalize..
			HUD_Destroy();
		}
		#endregion
		
		//////////////////////////////////////////////////////////////////////////
		private void HUD_Initialize()
		{
		}
		//////////////////////////////////////////////////////////////////////////
		private void HUD_Destroy()
		{
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void LinkEventControls()
		{
			// Pad and HUD handlers. Each += here must have a matching -= in UnLinkEventControls,
			// or handlers pile up on each enable.
			m_hudMng.m_bindControls.OnActionNone 	+= OnActionNone;
			m_hudMng.m_bindControls.OnActionA 		+= OnClickAdd;
			m_hudMng.m_bindControls.OnActionB 		+= OnClickBack;
			m_hudMng.m_bindControls.OnActionX 		+= OnChangeGrade;
			m_hudMng.m_bindControls.OnActionY 		+= OnClickDisassemble;
			m_hudMng.m_bindControls.OnActionL1 		+= OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 		+= OnLeftTrigger;
			m_hudMng.m_bindControls.OnActionR1 		+= OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 		+= OnRightTrigger;
			m_hudMng.m_bindControls.OnPadDown 		+= OnDownItem;
			m_hudMng.m_bindControls.OnPadUp 		+= OnUpItem;
			// Pad right toggles check-all, the same as clicking the check-all control.
			m_hudMng.m_bindControls.OnPadRight 		+= OnCheckAll;
			m_hudMng.m_bindControls.OnLook 			+= OnLookScroll;
			m_hudMng.m_bindControls.OnPause		 	+= OnNextScene;
			m_hudMng.m_bindControls.OnBack		 	+= OnClickBack;
			// Event Controls
			m_btBack.OnEventClick					+= OnClickBack;
			m_btLeftMenu.OnEventClick				+= OnLeftMenu;
			m_btRightMenu.OnEventClick				+= OnRightMenu;
			m_btDisassemble.OnEventClick			+= OnClickDisassemble;
			m_rollMenu.OnEventPointUp				+= OnSelectMenu;
			m_btGrade.OnEventClick					+= OnChangeGrade;
			m_checkAll.OnEventClick					+= OnCheckAll;
			m_hudMng.m_bindControls.OnChangedDevice	+= OnChangedDevice;
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void UnLinkEventControls()
		{
			// Mirrors LinkEventControls one for one.
			m_hudMng.m_bindControls.OnActionNone 	-= OnActionNone;
			m_hudMng.m_bindControls.OnActionA 		-= OnClickAdd;
			m_hudMng.m_bindControls.OnActionB 		-= OnClickBack;
			m_hudMng.m_bindControls.OnActionX 		-= OnChangeGrade;
			m_hudMng.m_bindControls.OnActionY 		-= OnClickDisassemble;
			m_hudMng.m_bindControls.OnActionL1 		-= OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 		-= OnLeftTrigger;
			m_hudMng.m_bindControls.OnActionR1 		-= OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 		-= OnRightTrigger;
			m_hudMng.m_bindControls.OnPadDown 		-= OnDownItem;
			m_hudMng.m_bindControls.OnPadUp 		-= OnUpItem;
			m_hudMng.m_bindControls.OnPadRight 		-= OnCheckAll;
			m_hudMng.m_bindControls.OnLook 			-= OnLookScroll;
			m_hudMng.m_bindControls.OnPause		 	-= OnNextScene;
			m_hudMng.m_bindControls.OnBack		 	-= OnClickBack;
			// Event Controls
			m_btBack.OnEventClick					-= OnClickBack;
			m_btLeftMenu.OnEventClick				-= OnLeftMenu;
			m_btRightMenu.OnEventClick				-= OnRightMenu;
			m_btDisassemble.OnEventClick			-= OnClickDisassemble;
			m_rollMenu.OnEventPointUp				-= OnSelectMenu;
			m_btGrade.OnEventClick					-= OnChangeGrade;
			m_checkAll.OnEventClick					-= OnCheckAll;
			m_hudMng.m_bindControls.OnChangedDevice	-= OnChangedDevice;
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnActionNone(object args)
		{
			// Bound to OnActionNone so that input does nothing on this screen.
			return;
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnLeftTrigger(object args)
		{
			// L2 sets the x part of m_vec2Result to the trigger value while held and back to 0 on
			// release; ProcessScrollResult turns it into scrolling.
			PlayerAction binding = args as PlayerAction;

			if (binding != null)
			{
				if (binding.State)
				{
					m_vec2Result.Set(binding.Value, m_vec2Result.y);
				}
				
				if(binding.WasReleased)
				{
					m_vec2Result.Set(0.0f, m_vec2Result.y);
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnRightTrigger(object args)
		{
			// R2 does the same for the y part, which scrolls the results the other way.
			PlayerAction binding = args as PlayerAction;

			if (binding != null)
			{
				if (binding.State)
				{
					m_vec2Result.Set(m_vec2Result.x, binding.Value);
				}
				
				if(binding.WasReleased)
				{
					m_vec2Result.Set(m_vec2Result.x, 0.0f);
				}
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnNextScene(object args)
		{
			PlayerAction binding = args as PlayerAction;
			if (binding != null)
			{
				if (binding.WasPressed)
				{
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnClickBack(object args)
		{
			// A pad action leaves only on the press frame; a HUD control leaves on any click. Both
			// go back to the forge main state.
			PlayerAction binding = args as PlayerAction;
			if (binding != null)
			{
				if (binding.WasPressed)
				{
					m_hudMng.SetState("ForgeMain");
				}
			}

			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				m_hudMng.SetState("ForgeMain");
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnClickDisassemble(object args)
		{
			// Accepts a pad press or a HUD click, then asks for confirmation.
			PlayerAction binding = args as PlayerAction;
			if (binding != null)
			{
				if (binding.WasPressed)
				{
					DisassembleConfirmAsk();
				}
			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				DisassembleConfirmAsk();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void DisassembleConfirmAsk()
		{
			// Nothing is asked when no entry is selected.
			if (m_dicDisassemble.Count == 0)
			 	return;

			// The flag is set before NextState so that StateDisable, if it runs during the switch,
			// neither saves nor destroys the lists, and StateEnable later clears the flag instead
			// of rebuilding.
			m_bAskDisassemble = true;
			m_hudMng.NextState("PopupContinueDisassemble");
			// Turns the widget and front fade back on after the switch to the popup state.
			m_widget.gameObject.SetActive(true);
			m_sprFadeFront.cachedGameObject.SetActive(true);
		}
		//////////////////////////////////////////////////////////////////////////
		private void CreateEffect()
		{
			// Create Particle Effect : UI_Salvation_Reward_01 (alpha)
			GameObject resObj 					= ResourcesMgr.LoadResource("Particle/UI/UI_Salvation_Reward_01") as GameObject;
			// Spawns the reward particle 10 units above the origin.
			GameObject particleObj				= Instantiate(resObj, Vector3.up * 10f, Quaternion.identity) as GameObject;
		}
		//////////////////////////////////////////////////////////////////////////
		public void DisassembleConfirm()
		{
			// Carries out the disassembly. Each selected box adds its DisassemblePrice once,
			// whatever its m_itemCount is.
			int costTotal = 0;
			foreach (InvenItemBox box in m_dicDisassemble.Values)
			{
				costTotal += box.m_dataItem.DisassemblePrice;
				// A box that covers the whole stack removes the inventory entry; otherwise the
				// stack shrinks. For example, 3 chosen from a stack of 5 leaves 2.
				if (box.m_itemCount == box.m_dataInven.item_count)
				{
					Player.Instance.InvenMgr.RemoveItem(box.m_dataInven.inven_sn);
				}
				else
				{
					Player.Instance.InvenMgr.ChangeItemCount(box.m_dataInven, box.m_dataInven.item_count - box.m_itemCount);
				}
			}

			// Particle Effect : UI_Salvation_Reward_01 (alpha)
			CreateEffect();

			// One inventory item is created per merged reward box, with the summed amount, and a
			// toss text is shown for it.
			foreach (InvenItemBox box in m_dicResults.Values)
			{
				Util.GenerateInvenItem(box.m_dataItem.Index, box.m_itemCount);
				HudMng.AddTossTextBottom(box.m_dataItem, box.m_itemCount);
			}

			Player.Instance.AddCoin(costTotal);

			// The whole inventory is serialized and written together with the coin total, then the
			// save is committed, so both change in a single save.
			byte[] invenByte = Util.ObjectToByteArray(Player.Instance.InvenMgr);
			SaveDataMgr.WriteUserData("UserInventory", invenByte);
			SaveDataMgr.WriteUserData("keyUserCoin", Player.Instance.Coin);
			SaveDataMgr.SaveUserData();

			// The player info display is refreshed only when the manager is a world HUD.
			HudWorldMng hudWorldMng = m_hudMng as HudWorldMng;
			if (hudWorldMng != null)
				hudWorldMng.m_fsmPlayerInfo.SendEvent("Event_Init");

			// Clears the selection and results, then rebuilds the item list from the changed
			// inventory.
			DestroyDisassembleLists();
			SetMenuInventorySlot(m_indxMenu);
			SetCostValue();
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnClickAdd(object args)
		{
			// A pad press acts on the entry under the cursor. A HUD click first moves the cursor
			// to the clicked row, whose index is stored in the button data by CreateItemLists, and
			// then toggles that entry.
			PlayerAction binding = args as PlayerAction;
			if (binding != null)
			{
				if (binding.WasPressed)
				{
					AddConfirm();
				}
			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				int temp = m_curItemIndx;
				m_curItemIndx = (int)eventControl.data;
				SelectionItem(temp, m_curItemIndx);
				AddConfirm();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		public void AddConfirm(int count)
		{
			// Adds only part of the stack under the cursor: a count of 0 adds nothing, and any
			// other count goes through InitCounting in CreateDisassembleLists.
			if (count == 0) return;

			CreateDisassembleLists(m_listItems[m_curItemIndx], count);
			SetCostValue();
			SetStateButton();
		}
		//////////////////////////////////////////////////////////////////////////
		private void AddConfirm()
		{
			// Toggles the entry under the cursor in or out of the disassemble list, then updates
			// the cost and the button state.
			if (m_listItems == null || m_listItems.Count == 0)
				return;

			// These categories can't be added one at a time; SelectAllItems skips them as well.
			if (m_selectItem.Category == ItemCategory.Expendable || m_selectItem.Category == ItemCategory.Accessory
				|| m_selectItem.Category == ItemCategory.Currency || m_selectItem.Category == ItemCategory.Shard)
				return;

			// is Already select?
			if (m_dicDisassemble.ContainsKey(m_listItems[m_curItemIndx].inven_sn))
			{
				// A second press on a selected entry removes it and takes its reward back out of
				// the results.
				DeleteDisassembleLists(m_listItems[m_curItemIndx]);
			}
			else
			{
				// only items that are not equipped
				if (m_listItems[m_curItemIndx].item_state == 0)
				{
					// Only entries with item_state 0 can be added; equipped entries (state 1) are
					// left as they are.
					CreateDisassembleLists(m_listItems[m_curItemIndx]);
				}
			}

			SetCostValue();
			SetStateButton();
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void SetMenuInventorySlot(int menu)
		{
			// Rebuilds the main list for one menu. The disassemble selection is not cleared here,
			// so picks made under one menu stay queued when the menu changes.
			m_equippedItem = null;
			ResetGradeButton();
			DestroyItems();
			string strTitle 	= Util.LocalizedNameString("DISASSEMBLE");
			// Values below 10 are read as an EquipSlot; any other value shows the expendable
			// items.
			if (menu < 10)
			{
				EquipSlot slot = (EquipSlot)menu;
				m_labelMenuTitle.text 	= Util.AppendString(strTitle, " | ", Util.LocalizedNameString(slot.ToString().ToUpper()));
				m_listItems = Player.Instance.InvenMgr.GetSlotItems(slot);
                // The slot list is sorted in place with SortItemLists before any rows are built.
                if (m_listItems != null)
                    m_listItems.Sort(SortItemLists);
			}
			else
			{
				m_labelMenuTitle.text 	= Util.AppendString(strTitle, " | ", Util.LocalizedNameString("EXPENDABLES"));
				Dictionary<long, InventoryData> dicCategory = Player.Instance.InvenMgr.GetCategoryItems(ItemCategory.Expendable);
				// With no expendables, m_listItems stays null from DestroyItems, and
				// CreateItemLists shows the empty state.
				if (dicCategory != null)
				{
					m_listItems = KGFUtility.ToDynList(dicCategory.Values);
					if (m_listItems != null)
					{
						m_listItems.Sort(SortItemLists);
					}
				}
			}

			CreateItemLists(m_listItems);
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void CreateItemLists(List<InventoryData> lists)
		{
			// Resets the cursor and the equipped index. m_bCheckAll starts false, so a list that
			// is empty leaves the toggle unchanged.
			m_bCheckAll 	= false;
			m_curItemIndx 	= 0;
			m_equippedIndx 	= -1;

			if (lists == null || lists.Count == 0)
			{
				EmptyItem();
				return;
			}

			m_selMarkCount = 0;

			for(int i = 0; i < lists.Count; i++)
			{
				GameObject resObj = Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
				resObj.transform.parent 			= m_gridItemLists.transform;
				resObj.transform.localScale 		= Vector3.one;
				resObj.transform.localRotation 		= Quaternion.identity;
				
				InvenItemBox box 					= resObj.GetComponent<InvenItemBox>();
				box.m_dragScroll.scrollView 		= m_scrollItemLists;
				// The row's index goes into the button data; OnClickAdd reads it back to move the
				// cursor to that row.
				box.m_button.data 					= i;
				box.m_button.OnEventClick 			+= OnClickAdd;
				box.Init(lists[i]);
				box.Select(false);
				
				// Entries already queued keep their mark, but only a whole-stack pick counts
				// toward check-all.
				if (m_dicDisassemble.ContainsKey(lists[i].inven_sn))
				{
					box.SetMarking(true);
					if (lists[i].item_count == box.m_itemCount)	// - Equiped Item is not multiple count...
						m_selMarkCount++;
				}
				else
				{
					box.SetMarking(false);
				}

				// An equipped entry counts as marked because it can never be added; without this
				// check-all could never be reached on a list that holds one.
				if (lists[i].item_state == 1)
				{
					m_equippedIndx 	= i;
					box.Equip(true);
					m_selMarkCount++;
				}

				m_dicItem.Add(lists[i].inven_sn, box);
			}

			// For example, 3 entries with 1 equipped and 2 picked as whole stacks give 3 == 3, so
			// the toggle is shown on.
			if (lists.Count == m_selMarkCount)
			{
				m_bCheckAll = true;
			}
			
			UIToggle toggle = m_checkAll.GetComponent<UIToggle>();
			if (toggle != null)
			{
				toggle.Set(m_bCheckAll);
			}

			// Resets the wrap range to -(n-1)..0, scrolls back to the top, and selects the first
			// row.
			m_wrapItemLists.SortBasedOnScrollMovement();
			m_wrapItemLists.minIndex = -(lists.Count-1);
			m_wrapItemLists.maxIndex = 0;
			m_gridItemLists.Reposition();
			
			m_scrollItemLists.panel.cachedTransform.localPosition 	= Vector3.zero;
			m_scrollItemLists.panel.clipOffset 						= Vector2.zero;
			m_scrollItemLists.UpdateScrollbars(false);
			m_gridItemLists.Reposition();
			
			SelectionItem(m_curItemIndx, m_curItemIndx);
			SetTotalAmount();
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void DestroyItems()
		{
			// Clears the list data and the row map before the rows themselves are destroyed.
			m_listItems = null;
			m_dicItem.Clear();
			// DestroyImmediate detaches the child at once, so childCount goes down on each pass; a
			// deferred Destroy would keep this loop running forever.
			while (m_gridItemLists.transform.childCount != 0)
			{
				InvenItemBox obj = m_gridItemLists.transform.GetChild(0).GetComponent<InvenItemBox>();
				// The click handler is removed before the row is destroyed.
				obj.m_button.OnEventClick -= OnClickAdd;
				DestroyImmediate(obj.gameObject);
			}
			
			m_wrapItemLists.SortBasedOnScrollMovement();
			m_wrapItemLists.minIndex = 0;
			m_wrapItemLists.maxIndex = 0;
			m_gridItemLists.Reposition();
			
			m_scrollItemLists.panel.cachedTransform.localPosition 	= Vector3.zero;
			m_scrollItemLists.panel.clipOffset 						= Vector2.zero;
			m_scrollItemLists.UpdateScrollbars(false);
			m_gridItemLists.Reposition();
		}
		//////////////////////////////////////////////////////////////////////////
		private void DestroyDisassembleLists()
		{
			// Results are cleared first because they are derived from the selection.
			DestroyResultLists();

			// The grid reference can be missing, so this returns before clearing; the dictionary
			// is left as it is in that case.
			if (m_gridDisassembleLists == null)
				return;

			m_dicDisassemble.Clear();
			while (m_gridDisassembleLists.transform.childCount != 0)
			{
				DestroyImmediate(m_gridDisassembleLists.transform.GetChild(0).gameObject);
			}

			ResetScrollDisassembleLists();
		}
		//////////////////////////////////////////////////////////////////////////
		private void ResetScrollDisassembleLists()
		{
			m_wrapDisassembleLists.SortBasedOnScrollMovement();
			// With an empty dictionary this gives minIndex 1 and maxIndex 0.
			m_wrapDisassembleLists.minIndex = -(m_dicDisassemble.Count-1);
			m_wrapDisassembleLists.maxIndex = 0;
			m_gridDisassembleLists.Reposition();
			
			m_scrollDisassembleLists.panel.cachedTransform.localPosition 	= Vector3.zero;
			m_scrollDisassembleLists.panel.clipOffset 						= Vector2.zero;
			m_scrollDisassembleLists.UpdateScrollbars(false);
			m_gridDisassembleLists.Reposition();
		}
		//////////////////////////////////////////////////////////////////////////
		private void DeleteDisassembleLists(InventoryData data)
		{
			// Callers check ContainsKey first, because the indexer throws when the key is absent.
			InvenItemBox box 		= m_dicDisassemble[data.inven_sn];
			m_dicDisassemble.Remove(data.inven_sn);

			// Undoes the whole-stack count that CreateDisassembleLists added.
			if (box.m_itemCount == data.item_count)
				m_selMarkCount--;
			
			DestroyImmediate(box.gameObject);
			
			InvenItemBox origBox;
			if (m_dicItem.TryGetValue(data.inven_sn, out origBox))
			{
				origBox.SetMarking(false);
			}

			// Takes out the same reward amount that CreateDisassembleLists put in, using the
			// reward index stored on the box's item data.
			SDataItem item 	= SystemDataMgr.Instance.ItemMgr.Find(box.m_dataItem.DisassembleRewardIndex, false);
			DeleteResultLists(item, box.m_dataItem.DisassembleRewardAmount);
			ResetScrollDisassembleLists();

			// Removing any entry means not everything is selected any more, so the toggle is
			// turned off.
			m_bCheckAll 	= false;
			UIToggle toggle = m_checkAll.GetComponent<UIToggle>();
			if (toggle != null)
			{
				toggle.Set(m_bCheckAll);
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void CreateDisassembleLists(InventoryData data, int count = 0)
		{
			// Builds one selected box and sizes it to the width of the scroll view's clip region.
			GameObject resObj 			= Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
			resObj.transform.parent 	= m_gridDisassembleLists.transform;
			resObj.transform.localScale = Vector3.one;
			resObj.transform.localRotation = Quaternion.identity;
			
			InvenItemBox box 				= resObj.GetComponent<InvenItemBox>();
			box.m_dragScroll.scrollView	= m_scrollDisassembleLists;

			// Set width to scrollView's baseClipRegion width
			UISprite sprItemBase = box.GetComponent<UISprite>();
			if (sprItemBase != null)
				sprItemBase.width = (int)m_scrollDisassembleLists.panel.baseClipRegion.z;
			
			SDataItem item 	= SystemDataMgr.Instance.ItemMgr.Find(data.item_index, false);
			// A count of 0 takes the whole stack through Init; a positive count takes only that
			// many through InitCounting.
			if (count == 0)
				box.Init(data);
			else
				box.InitCounting(data, item, count);

			// Only a whole-stack pick raises m_selMarkCount, which matches the check in
			// CreateItemLists.
			if (data.item_count == box.m_itemCount)
				m_selMarkCount++;

			// m_listItems must be set, because this compares against its Count.
			if (m_selMarkCount == m_listItems.Count)
			{
				m_bCheckAll = true;
			}
			
			UIToggle toggle = m_checkAll.GetComponent<UIToggle>();
			if (toggle != null)
			{
				toggle.Set(m_bCheckAll);
			}
			
			// Add throws on a duplicate inven_sn, so callers must check that the entry is not
			// queued yet.
			m_dicDisassemble.Add(data.inven_sn, box);

			InvenItemBox origBox;
			if (m_dicItem.TryGetValue(data.inven_sn, out origBox))
			{
				origBox.SetMarking(true);
			}

			// Each pick adds the item's DisassembleRewardAmount of its reward item to the results;
			// a reward index that is not found adds nothing.
			SDataItem resItem 	= SystemDataMgr.Instance.ItemMgr.Find(item.DisassembleRewardIndex, false);
			CreateResultLists(resItem, item.DisassembleRewardAmount);

			m_wrapDisassembleLists.SortBasedOnScrollMovement();
			m_wrapDisassembleLists.minIndex = -(m_dicDisassemble.Count-1);
			m_wrapDisassembleLists.maxIndex = 0;
			m_gridDisassembleLists.Reposition();
			
			m_scrollDisassembleLists.panel.cachedTransform.localPosition 	= Vector3.zero;
			m_scrollDisassembleLists.panel.clipOffset 						= Vector2.zero;
			m_scrollDisassembleLists.UpdateScrollbars(false);
			m_gridDisassembleLists.Reposition();
		}
		//////////////////////////////////////////////////////////////////////////
		private void CreateResultLists(SDataItem item, int count)
		{
			// Merges rewards by item Index. For example, two picks that both give reward A, with 2
			// and 3, leave one box showing 5.
			if (item == null) return;

			InvenItemBox box;
			// An existing box only gets a new count, so the scroll position stays the same.
			if (m_dicResults.TryGetValue(item.Index, out box))
			{
				box.InitCounting(item, box.m_itemCount + count);
			}
			else
			{
				// A new reward gets its own box, sized to the results clip width, and the results
				// scroll is reset to the top.
				GameObject resObj 				= Instantiate(m_resItemBox, Vector3.zero, Quaternion.identity) as GameObject;
				resObj.transform.parent 		= m_gridResults.transform;
				resObj.transform.localScale 	= Vector3.one;
				resObj.transform.localRotation 	= Quaternion.identity;
				
				box 							= resObj.GetComponent<InvenItemBox>();
				box.m_dragScroll.scrollView		= m_scrollResults;

				// Set width to scrollView's baseClipRegion width
				UISprite sprItemBase = box.GetComponent<UISprite>();
				if (sprItemBase != null)
					sprItemBase.width = (int)m_scrollResults.panel.baseClipRegion.z;
				
				box.InitCounting(item, count);
				m_dicResults.Add(item.Index, box);

				m_wrapResults.SortBasedOnScrollMovement();
				m_wrapResults.minIndex = -(m_dicResults.Count-1);
				m_wrapResults.maxIndex = 0;
				m_gridResults.Reposition();
				
				m_scrollResults.panel.cachedTransform.localPosition 	= Vector3.zero;
				m_scrollResults.panel.clipOffset 						= Vector2.zero;
				m_scrollResults.UpdateScrollbars(false);
				m_gridResults.Reposition();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void DestroyResultLists()
		{
			// Returns early when the grid reference is missing, so the reset below is not run.
			if (m_gridResults == null) 	// because, reference exception
				return;

			m_dicResults.Clear();
			while (m_gridResults.transform.childCount != 0)
			{
				DestroyImmediate(m_gridResults.transform.GetChild(0).gameObject);
			}
			
			ResetScrollResultLists();
		}
		//////////////////////////////////////////////////////////////////////////
		private void ResetScrollResultLists()
		{
			m_wrapResults.SortBasedOnScrollMovement();
			m_wrapResults.minIndex = -(m_dicResults.Count-1);
			m_wrapResults.maxIndex = 0;
			m_gridResults.Reposition();
			
			m_scrollResults.panel.cachedTransform.localPosition 	= Vector3.zero;
			m_scrollResults.panel.clipOffset 						= Vector2.zero;
			m_scrollResults.UpdateScrollbars(false);
			m_gridResults.Reposition();
		}
		//////////////////////////////////////////////////////////////////////////
		private void DeleteResultLists(SDataItem item, int count)
		{
			if (item == null) return;
			
			// The indexer expects the reward to be present; this matches the CreateResultLists
			// call made for the same pick.
			InvenItemBox box = m_dicResults[item.Index];

			// A box with 5 reduced by 3 keeps 2; reduced by 5 or more it is removed and the scroll
			// is reset.
			if (box.m_itemCount-count > 0)
			{
				box.InitCounting(item, box.m_itemCount-count);
			}
			else
			{
				m_dicResults.Remove(item.Index);
				DestroyImmediate(box.gameObject);
			
				ResetScrollResultLists();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void SetCostValue()
		{
			// Adds up the DisassemblePrice of the selected boxes once each; for example, prices
			// 150 and 250 show 400.
			int costTotal = 0;
			foreach (InvenItemBox box in m_dicDisassemble.Values)
			{
				costTotal += box.m_dataItem.DisassemblePrice;
			}

			m_labelCostTotal.text = Util.ConvertNumberForm(costTotal);
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void SelectionItem(int prev, int indx)
		{
			// Moves the highlight from prev to indx. Both must be valid child indices of the item
			// grid, in the same order as m_listItems.
			InvenItemBox prevBox = m_gridItemLists.transform.GetChild(prev).GetComponent<InvenItemBox>();
			InvenItemBox currBox = m_gridItemLists.transform.GetChild(indx).GetComponent<InvenItemBox>();
			
			prevBox.Select(false);
			currBox.Select(true);
			
			m_selectItem = SystemDataMgr.Instance.ItemMgr.Find(m_listItems[indx].item_index, false);
			
			// Item Selector position assign..
			m_sprItemSelector.gameObject.SetActive(true);
			m_sprItemSelector.transform.position = m_gridItemLists.transform.GetChild(indx).transform.position;
			
			// scroll, Calc previosItem y+ ~ nextItem y-...
			float fScale 		= m_hudMng.m_panelRoot.cachedTransform.localScale.y;
			float fStatN 		= m_sprItemSelector.cachedTransform.position.y;
			float fStatP 		= m_sprItemSelector.cachedTransform.position.y - m_sprItemSelector.height * fScale;
			float fPanelUp 		= m_widgetItemLists.cachedTransform.position.y + m_widgetItemLists.height * 0.5f * fScale;
			float fPanelDown 	= m_widgetItemLists.cachedTransform.position.y - m_widgetItemLists.height * 0.5f * fScale;
			
			// If the selector is below the panel, the list scrolls up by the overlap in local
			// units. For example, with fPanelDown -1.0, fStatP -1.2 and scale 0.002, the list
			// moves 0.2/0.002 = 100 units.
			if(fStatP < fPanelDown)
			{
				float diff = fPanelDown - fStatP;
				m_scrollItemLists.MoveRelative(new Vector2(0f, diff/fScale));
				m_scrollItemLists.RestrictWithinBounds(false, true, false);
			}
			else if(fStatN > fPanelUp)
			{
				float diff = fStatN - fPanelUp;
				m_scrollItemLists.MoveRelative(new Vector2(0f, -(diff/fScale)));
				m_scrollItemLists.RestrictWithinBounds(false, true, false);
			}

			SetStateButton();
		}
		//////////////////////////////////////////////////////////////////////////
		private void SetStateButton()
		{
			// The disassemble button is enabled only while at least one entry is queued.
			if (m_dicDisassemble.Count == 0)
			{
				m_btDisassemble.SetDisable();
			}
			else
			{
				m_btDisassemble.SetEnable();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		protected override void ProcessLookScroll()
		{
			// The right stick scrolls the disassemble list at twice its y value per second; for
			// example, y 0.5 at a deltaTime of 0.016 scrolls 0.016.
			if (m_vec2Look == Vector2.zero)
				return;
			
			float cal = (m_vec2Look.y * 2.0f) * Time.deltaTime;
			m_scrollDisassembleLists.Scroll(cal);
		}
		//////////////////////////////////////////////////////////////////////////
		private void ProcessScrollResult()
		{
			if (m_vec2Result == Vector2.zero)
				return;
			
			// L2 minus R2 gives the direction, so holding both equally does not scroll; L2 held
			// fully on its own scrolls 1 per second.
			float cal = ((m_vec2Result.x - m_vec2Result.y) * 1.0f) * Time.deltaTime;
			m_scrollResults.Scroll(cal);
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnCheckAll(object args)
		{
			PlayerAction binding = args as PlayerAction;
			if (binding != null)
			{
				if (binding.WasPressed)
				{
					SelectAllItems();
				}
			}
			
			HUDEventControl eventControl = args as HUDEventControl;
			if (eventControl != null)
			{
				SelectAllItems();
			}
		}
		//////////////////////////////////////////////////////////////////////////
		private void SelectAllItems()
		{
			// Selects or clears everything depending on the current check-all state, then updates
			// the cost and the button.
			if (m_listItems == null || m_listItems.Count == 0)
				return;

			if (m_bCheckAll == false)
			{
				for (int i = 0; i < m_listItems.Count; i++)
				{
					SDataItem item 	= SystemDataMgr.Instance.ItemMgr.Find(m_listItems[i].item_index, false);
                    // Skips the same categories that AddConfirm refuses.
                    if (item.Category == ItemCategory.Expendable || item.Category == ItemCategory.Accessory
                        || item.Category == ItemCategory.Currency || item.Category == ItemCategory.Shard)
                        continue;
                    // Adds only entries that are not queued yet and not equipped, each as a whole
                    // stack.
                    if (!m_dicDisassemble.ContainsKey(m_listItems[i].inven_sn) && m_listItems[i].item_state == 0)
						CreateDisassembleLists(m_listItems[i]);
				}
			}
			else
			{
				for (int i = 0; i < m_listItems.Count; i++)
				{
					// Removes every queued entry; each removal also turns the check-all toggle
					// off.
					if (m_dicDisassemble.ContainsKey(m_listItems[i].inven_sn))
						DeleteDisassembleLists(m_listItems[i]);
				}
			}

			SetCostValue();
			SetStateButton();
		}
		//////////////////////////////////////////////////////////////////////////
		private void OnChangedDevice(BindingSourceType bindType)
		{
			// Mouse or no input hides the pad hints.
			if ((bindType == BindingSourceType.None) || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_DisOff");
				return;
			}
			if (bindType == BindingSourceType.DeviceBindingSource)
			{
				// A device source shows the hints only for a real device that is neither the touch
				// input device nor the one named "None".
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
				    (m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
				    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None"))
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_DisOn");
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_DisOff");
				}
				return;
			}

			// Any other binding source hides the hints.
			m_hudMng.m_fsmPadControl.SendEvent("Event_DisOff");
		}
	}
}
