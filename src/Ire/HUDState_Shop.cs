/*
 * Runs a shop screen whose items are the ItemShopBox children of a grid. One item is highlighted
 * at a time, and its icon, name and price are copied into the detail panel. StateEnable shows the
 * widgets, builds the item list from the grid, links input and reapplies the stored selection;
 * StateDisable unhooks items and input, hides the widgets and may call SessionChange on the world
 * HUD. Selection moves by click, by one item with pad left/right, or by one grid row with pad
 * up/down. Buy and OnChangedDevice are empty virtual methods here, so subclasses supply the
 * purchase and device handling.
 */
using UnityEngine;
using System.Collections.Generic;
using InControl;

namespace Ire
{
	public class HUDState_Shop : HUDState
	{
		//---------------------------------------------
		// Public Members
		//---------------------------------------------
		[Space(10)]
		public UISprite			m_sprFadeFront;

		[Space(10)]
		public HUDState_PopupInBox	m_stateInbox;

		[Header("Controls"), Space(10)]
		public HUDEventControlButton	m_btBack;
		public HUDEventControlButton	m_btBuy;

		public UIGrid			m_gridShop;
		public UISprite			m_sprSelector;

		public UISprite			m_sprIconItem;
		public UILabel			m_labelNameItem;
		public UILabel			m_labelDesciption;
		public UILabel			m_labelBonus;
		public UILabel			m_labelPrice;

		[Header("HUDStates"), Space(10)]
		public HUDState_PopupContinueBuy	m_stateContinueBuy;
		public HUDEventControlDrag		m_dragPreview;

		//---------------------------------------------
		// Private/Protected Members
		//---------------------------------------------
		protected int		m_selectItem;
		/// <summary>
		/// Rebuilt on each StateEnable and emptied on each StateDisable; list indices match the
		/// grid's child order.
		/// </summary>
		protected List<ItemShopBox>	m_listItems = new List<ItemShopBox>();

		//---------------------------------------------
		// Constructor
		//---------------------------------------------
		public HUDState_Shop()
		{
		}

		void Awake()
		{
			m_stateName = "Shop";
		}

		public override void Initialize(HudMng hudMng, int state)
		{
			if (m_bInitialize == true)
				return;

			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();
		}


		protected void DestroyItems()
		{
			// Handlers are removed before clearing because InitItems subscribes again on the next
			// open and clears the list without unsubscribing; skipping this step would make each
			// click fire OnSelect twice.
			for (int i=0; i < m_listItems.Count; i++)
			{
				m_listItems[i].m_button.OnEventClick -= OnSelect;
			}
			m_listItems.Clear();
		}

		protected virtual void InitItems()
		{
			m_listItems.Clear();

			for (int idx=0; idx < m_gridShop.transform.childCount; idx++)
			{
				// Every grid child must carry an ItemShopBox. The child's index goes into the
				// button data, and OnSelect reads it back as an int.
				ItemShopBox item = m_gridShop.transform.GetChild(idx).GetComponent<ItemShopBox>();
				
				item.m_button.data = idx;
				
				item.m_button.OnEventClick += OnSelect;
				
				m_listItems.Add(item);
			}
		}

		public override void StateEnable()
		{
			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(true);

			// The fade sprite is shown at full alpha at once, with no fade-in.
			m_sprFadeFront.gameObject.SetActive(true);
			m_sprFadeFront.alpha = 1.0f;

			m_widget.gameObject.SetActive(true);
			InitItems();
			LinkEventControls();

			// Passing the same index as both the previous and the new selection resets that item
			// and then enlarges it, which syncs the highlight and panel with the kept
			// m_selectItem.
			SelectItem(m_selectItem, m_selectItem);

			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		public override void StateDisable()
		{
			// SessionChange runs when the shop closes with no previous state, or when the current
			// state is a HUDState_ShopInapp.
			if (m_hudMng.GetPrevState() == null || m_hudMng.GetCurState() is HUDState_ShopInapp)
			{
				HudWorldMng worldMng = (HudWorldMng)m_hudMng;
				worldMng.SessionChange();
			}


			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(false);

			DestroyItems();
			UnLinkEventControls();

			m_widget.gameObject.SetActive(false);
			m_sprFadeFront.gameObject.SetActive(false);
		}

		public override void UpdateProcessing()
		{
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

		//---------------------------------------------
		// Member Methods
		//---------------------------------------------
		protected virtual void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnClickBuy;
			m_hudMng.m_bindControls.OnActionB += OnClickBack;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			// Pad right and left move by one item; pad down adds one grid row and pad up subtracts
			// one, using the grid's maxPerLine.
			m_hudMng.m_bindControls.OnPadLeft += OnShiftDown;
			m_hudMng.m_bindControls.OnPadRight += OnShiftUp;
			m_hudMng.m_bindControls.OnPadDown += OnShiftTabUp;
			m_hudMng.m_bindControls.OnPadUp += OnShiftTabDown;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnClickBack;

			m_btBack.OnEventClick += OnClickBack;
			m_btBuy.OnEventClick += OnClickBuy;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		protected virtual void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnClickBuy;
			m_hudMng.m_bindControls.OnActionB -= OnClickBack;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPadLeft -= OnShiftDown;
			m_hudMng.m_bindControls.OnPadRight -= OnShiftUp;
			m_hudMng.m_bindControls.OnPadDown -= OnShiftTabUp;
			m_hudMng.m_bindControls.OnPadUp -= OnShiftTabDown;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnClickBack;

			m_btBack.OnEventClick -= OnClickBack;
			m_btBuy.OnEventClick -= OnClickBuy;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		void OnActionNone(object args)
		{
		}
		
		void OnNextScene(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
			{}
			
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
			{}
		}


		void OnClickBack(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				Exit();

			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				Exit();
		}

		void OnClickBuy(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				Buy(m_selectItem);
			
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
				Buy(m_selectItem);
		}


		protected void OnSelect(object args)
		{
			HUDEventControl hudEvent = args as HUDEventControl;
			if (hudEvent != null)
			{
				// The highlight moves before m_selectItem is updated, because SelectItem needs the
				// old index to shrink the previously selected item.
				SelectItem(m_selectItem, (int)hudEvent.data);
				m_selectItem = (int)hudEvent.data;
			}
		}


		private void ShiftUp()
		{
			// There is no wrap-around: a press on the last item is ignored, as is a left press on
			// the first.
			if (m_selectItem + 1 < m_listItems.Count)
			{
				SelectItem(m_selectItem, m_selectItem + 1);
				m_selectItem++;
			}
		}

		void OnShiftUp(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				ShiftUp();
		}


		private void ShiftDown()
		{
			if (m_selectItem - 1 >= 0)
			{
				SelectItem(m_selectItem, m_selectItem - 1);
				m_selectItem--;
			}
		}

		void OnShiftDown(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				ShiftDown();
		}


		private void ShiftTabUp()
		{
			// With maxPerLine 4 and 10 items, index 5 moves to 9, while index 7 would reach 11 and
			// stays where it is.
			int selected = m_selectItem + m_gridShop.maxPerLine;
			if (selected < m_listItems.Count)
			{
				SelectItem(m_selectItem, selected);
				m_selectItem = selected;
			}
		}

		void OnShiftTabUp(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				ShiftTabUp();
		}


		private void ShiftTabDown()
		{
			// From index 5 with maxPerLine 4 the result is 1; from 2 it would be -2, so the
			// selection does not move.
			int selected = m_selectItem - m_gridShop.maxPerLine;
			if (selected >= 0)
			{
				SelectItem(m_selectItem, selected);
				m_selectItem = selected;
			}
		}

		void OnShiftTabDown(object args)
		{
			PlayerAction bind = args as PlayerAction;
			if (bind != null && bind.WasPressed)
				ShiftTabDown();
		}


		protected virtual ItemShopBox GetItem(int indx)
		{
			return m_listItems[indx];
		}

		/// <summary>
		/// Returns early on an empty list; otherwise both indices must be within m_listItems,
		/// because GetItem indexes it directly. The previous item is set back to scale 1 before the
		/// new one goes to 1.2, so equal indices still leave the item enlarged.
		/// </summary>
		protected virtual void SelectItem(int prev, int select)
		{
			if (m_listItems == null || m_listItems.Count == 0)
				return;

			ItemShopBox prevBox = GetItem(prev);
			ItemShopBox selectBox = GetItem(select);

			prevBox.transform.localScale = Vector3.one;
			selectBox.transform.localScale = Vector3.one * 1.2f;
			m_sprSelector.transform.position = selectBox.transform.position;

			m_sprIconItem.spriteName = selectBox.m_sprIcon.spriteName;
			m_labelNameItem.text = selectBox.m_labelValue.text;
			m_labelPrice.text = selectBox.m_labelPrice.text;
		}

		/// <summary>
		/// Empty here; OnClickBuy calls it with m_selectItem, and an override does the actual
		/// purchase.
		/// </summary>
		protected virtual void Buy(int indx)
		{
		}

		protected virtual void Exit()
		{
			m_hudMng.PrevState();
		}

		/// <summary>
		/// Empty here, so the base shop ignores device changes even though StateEnable and the
		/// binding both call it.
		/// </summary>
		protected virtual void OnChangedDevice(BindingSourceType bindType)
		{
		}
	}
}
