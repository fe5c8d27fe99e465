/*
 * Runs the world-map HUD state. StateEnable subscribes to pad actions and button clicks, and
 * StateDisable unsubscribes them. Each UpdateProcessing moves a cursor with the left stick and
 * scrolls the map with the right stick. A selection opens a stage view, a menu screen, a shop or a
 * next-round popup. m_bSliceMenu decides whether A picks a menu entry or a stage and whether the
 * cursor moves. m_selectAct and the saved m_lastAct are 1-based act numbers that index
 * m_arControlStages at one less.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;

namespace Ire
{
	public class HUDState_World : HUDState
	{
		[Header("Controls")]
		[Space(10)]
		public UISprite m_spriteCursor;
		/// <summary>
		/// Scrolled horizontally by the right stick and by jumps that centre a chosen stage.
		/// </summary>
		public UIScrollView m_scrollWorldMap;
		public HUDEventControlButton m_btSliceMenu;
		public HUDEventControlButton m_btCloseMenu;
		/// <summary>
		/// Shown in place of the cursor while the slice menu is open and a cursor-style device is
		/// active.
		/// </summary>
		public UISprite m_spriteMenuSelector;
		public HUDEventControlButton m_btInven;
		public HUDEventControlButton m_btCharacter;
		public HUDEventControlButton m_btForge;
		public HUDEventControlButton m_btBlackMarket;
		public HUDEventControlButton m_btInApp;
		public HUDEventControlButton m_btOption;
		[Space(10)]
		public UISprite	m_sprMarkMenu;
		public UISprite	m_sprMarkInven;
		[Header("Stages")]
		public HUDEventControlButton[]	m_arControlStages;
		/// <summary>
		/// Active only when CheckAreaQuest finds every Main-quest area open.
		/// </summary>
		public HUDEventControlButton	m_btClearRound;
		[Header("FSM")]
		public PlayMakerFSM	m_fsmSliceMenu;

		/// <summary>
		/// Receives the chosen stage's info before the HUD switches to "WorldStage".
		/// </summary>
		public HUDState_WorldStage m_worldStage;

		// Non editor controls
		private Vector2		m_vec2Move = Vector2.zero;
		private Vector2		m_vec2Look = Vector2.zero;
		/// <summary>
		/// Indexes both m_listMenu and m_listMenuAction. The shoulder handlers keep it within 0 to
		/// 5.
		/// </summary>
		private int			m_indxMenu;
		/// <summary>
		/// True while the slice menu is up. A then runs a menu entry, and left-stick cursor
		/// movement is suspended.
		/// </summary>
		private bool		m_bSliceMenu;
		/// <summary>
		/// Set when a cursor-style input is active, so that closing the menu shows the cursor
		/// again.
		/// </summary>
		private bool		m_bCursor;
		/// <summary>
		/// Parallel to m_listMenuAction. Awake fills both lists in the same order, so one index
		/// picks a button and its handler.
		/// </summary>
		private List<HUDEventControlButton>		m_listMenu = new List<HUDEventControlButton>();
		private List<Action<object>>			m_listMenuAction = new List<Action<object>>();

		/// <summary>
		/// Highlighted act, 1-based. -1 means not chosen yet; it is seeded from m_lastAct on the
		/// first pad use or on R2.
		/// </summary>
		private int         m_selectAct = -1;

		/// <summary>
		/// Panel position captured in Awake. It is restored before every jump so that MoveRelative
		/// works from a fixed origin rather than piling up offsets.
		/// </summary>
		private Vector3 m_vec3PosScrollStart;
		/// <summary>
		/// Limits the reset of the map to its start on a full clear to the first time for this
		/// instance.
		/// </summary>
		private bool	m_bFirstClearScroll;

		/// <summary>
		/// Last opened act, stored under "LastWorldAct". The getter returns whatever the load left
		/// in result. Each assignment writes the value and saves user data at once.
		/// </summary>
		private int			m_lastAct
		{
			get 				
			{
				int result = 0;
				if (SaveDataMgr.LoadUserData<int>("LastWorldAct", out result)) {} 
				return result;
			}
			set 				
			{
				SaveDataMgr.WriteUserData<int>("LastWorldAct", value);
				SaveDataMgr.SaveUserData();
			}
		}

		/// <summary>
		/// Set once the initial scroll to the last act has been applied.
		/// </summary>
		private bool m_bFirstScroll = false;

		#region Mono
		/// <summary>
		/// Order matters: index 4 pairs the in-app button with OnShop. Awake also records the
		/// scroll origin before starting the first-scroll coroutine.
		/// </summary>
		void Awake()
		{
			m_stateName = "World";
			m_listMenu.Add(m_btInven);
			m_listMenu.Add(m_btCharacter);
			m_listMenu.Add(m_btForge);
			m_listMenu.Add(m_btBlackMarket);
			m_listMenu.Add(m_btInApp);
			m_listMenu.Add(m_btOption);
			m_listMenuAction.Add(OnClickInven);
			m_listMenuAction.Add(OnClickCharacter);
			m_listMenuAction.Add(OnClickForge);
			m_listMenuAction.Add(OnClickBlackMarket);
			m_listMenuAction.Add(OnShop);
			m_listMenuAction.Add(OnClickOption);

			m_vec3PosScrollStart = m_scrollWorldMap.panel.cachedTransform.localPosition;
			StartCoroutine(AutoFirstScrollMap());
		}

		// 스테이지 초기 스크롤 변수문제로 이곳으로 이동.
		private IEnumerator AutoFirstScrollMap()
		{
			if (m_bFirstScroll) 
			{
				yield return null;
			}

			// Defers the jump to the end of the frame, after this frame's updates have run.
			yield return new WaitForEndOfFrame();
			// An act of 0 leaves the map at its starting position.
			if (m_lastAct != 0)
			{
				// Finds the stage's x in panel space as grandparent x plus parent x, minus the
				// clip centre x. Example: 1200 + 150 - 300 = 1050. Moving by -1050 brings the
				// stage to the clip centre, before bounds clamping.
				float _worldX = m_arControlStages[m_lastAct - 1].transform.parent.parent.localPosition.x + m_arControlStages[m_lastAct - 1].transform.parent.localPosition.x - this.m_scrollWorldMap.panel.baseClipRegion.x;
				// The panel is reset to the origin and given a zero clip offset, so the move below
				// is absolute.
				m_scrollWorldMap.panel.cachedTransform.localPosition = m_vec3PosScrollStart;
				m_scrollWorldMap.panel.clipOffset = Vector2.zero;
				m_scrollWorldMap.UpdateScrollbars(false);
				m_scrollWorldMap.MoveRelative(new Vector2(-_worldX, 0f));
				// Clamps horizontally only, so the map cannot be left scrolled past its edges.
				m_scrollWorldMap.RestrictWithinBounds(false, true, false);
				m_bFirstScroll = true;
			}
			yield return null;
		}
		
		/// <summary>
		/// Guarded so that repeated calls neither rebind the manager nor schedule the tooltip
		/// again.
		/// </summary>
		public override void Initialize (HudMng hudMng, int state)
		{
			if (m_bInitialize) return;
			m_bInitialize = true;			
			m_hudMng = hudMng;
			m_state = state;
			HUD_Initialize();
		}		
		#endregion

		// 퀘스트 완료 확인
		private IEnumerator CheckAreaQuest()
		{
			// Starts true, and any Main-quest area that is still closed clears it.
			bool _bAllClear = true;

			for (int i = 0; i < m_arControlStages.Length; ++i)
			{
				WorldStageInfo _info = m_arControlStages[i].transform.parent.GetComponent<WorldStageInfo>();

				// 데이터 들어오지 않으면 대기
				while (_info.m_listQuest == null || _info.m_listQuest.Count == 0)
				{
					// Polls once per frame until this stage's quest list has entries. If a list
					// never fills, the coroutine never reaches the button update.
					yield return new WaitForEndOfFrame();
				}

				// Only Main quest areas that are still not open count against the round being
				// cleared. Areas of any other quest type are ignored.
				if (_info != null && !_info.CheckOpenArea() && _info.m_questType == QuestType.Main)
				{
					_bAllClear = false;
				} 
			}

			// On a full clear the next-round button is shown. On the first clear the map also
			// snaps back to its start after one frame.
			if (_bAllClear)
			{
				m_btClearRound.gameObject.SetActive(true);

				if (!m_bFirstClearScroll)
				{
					yield return new WaitForEndOfFrame();

					m_scrollWorldMap.panel.cachedTransform.localPosition = m_vec3PosScrollStart;
					m_scrollWorldMap.panel.clipOffset = Vector2.zero;
					m_scrollWorldMap.UpdateScrollbars(false);
					m_bFirstClearScroll = true;
				}

				// Sends the all-quests-cleared notice only while PlayRounds is 1.
				if (Player.Instance.PlayRounds == 1)
				{
					GameCore.Send_ClearAllQuest();	
				}
			}
			else
			{
				// The button is hidden again whenever any Main area is closed, for example after a
				// round reset.
				m_btClearRound.gameObject.SetActive(false);
			}

			yield return null;
		}

		// 스테이지에서 퀘스트 성공한 상태
		private void CheckSuccessQuest()
		{
			byte[] _arQuestData;
			// Resumes a finished stage quest. It needs the serialized QuestRecorder under
			// "CurQuestSuccess" plus the saved act and level before it opens the WorldStage view.
			if (SaveDataMgr.LoadUserArrayData<byte>("CurQuestSuccess", out _arQuestData))
			{
				QuestRecorder _record = Util.ByteArrayToObject(_arQuestData) as QuestRecorder;

				int _nAct = -1;
				int _nLevel = -1;
				if (_record != null && SaveDataMgr.LoadUserData<int>("CurQuestAct", out _nAct) && SaveDataMgr.LoadUserData<int>("CurQuestLevel", out _nLevel))
				{
					// The saved act is 1-based. The stage is used only if its own m_nAct matches
					// the saved one.
					WorldStageInfo _info = m_arControlStages[_nAct - 1].transform.parent.GetComponent<WorldStageInfo>();
					if (_info != null && _info.m_nAct == _nAct)
					{
						_info.m_nQuest = _nLevel;
						m_worldStage.SetWorldStage(_info, _record);
					}
					// The menu is lowered and the state switched even when the act check fails, so
					// WorldStage opens without new info.
					m_fsmSliceMenu.SendEvent("Event_Down");
					m_bSliceMenu = false;

					m_hudMng.SetState("WorldStage");
				}
			}
		}

		// 마킹 초기화
		private void InitMarking()
		{
			if (Player.Instance.InvenMgr.CheckNewMarkOwnItmes())
			{
				m_sprMarkMenu.gameObject.SetActive(true);
				m_sprMarkInven.gameObject.SetActive(true);
			}
			else
			{
				m_sprMarkMenu.gameObject.SetActive(false);
				m_sprMarkInven.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// CheckSuccessQuest runs after the handlers are linked and may switch at once to
		/// WorldStage. The area-quest coroutine is started in either case.
		/// </summary>
		public override void StateEnable()
		{
			m_widget.gameObject.SetActive(true);
			m_btSliceMenu.gameObject.SetActive(true);
			InitMarking();
			ResetInfo();
			OnChangedController( m_hudMng.m_bindControls.PlayerActions.LastInputType );
			LinkEventControls();
			
			CheckSuccessQuest();
			StartCoroutine(CheckAreaQuest());
		}		

		public override void StateDisable()
		{
			// The map widget is hidden only when the previous state was this world state and the
			// next state is neither confirm popup, so those popups appear over the map.
			HUDState _prevState = m_hudMng.GetPrevState();
			if (_prevState != null &&
			    _prevState is HUDState_World &&
			    m_hudMng.GetNextState() as HUDState_PopupConfirm == null &&
			    m_hudMng.GetNextState() as HUDState_PopupContinue == null
				)
			{
				m_widget.gameObject.SetActive(false);
				m_btSliceMenu.gameObject.SetActive(false);
			}

			// The cursor is hidden and the handlers unlinked on every disable, whatever the next
			// state.
			m_spriteCursor.gameObject.SetActive(false);
			UnLinkEventControls();
			m_hudMng.m_fsmPadControl.SendEvent("Event_WorldOff");
		}

		/// <summary>
		/// Runs each frame while this state is active. Both steps return early when their stick
		/// vector is zero.
		/// </summary>
		public override void UpdateProcessing()
		{
			ProcessMoveCursor();
			ProcessLookScroll();
		}

		public override void Destroy()
		{
			HUD_Destroy();
		}

		private void HUD_Initialize()
		{
			// Calls the manager's "ToolTipToss" method by name after 5 seconds.
			m_hudMng.Invoke("ToolTipToss", 5f);
		}

		private void HUD_Destroy()
		{
		}

		private void LastController()
		{
			OnChangedController( m_hudMng.m_bindControls.PlayerActions.LastInputType );
		}

		/// <summary>
		/// Three branches. None or mouse hides the cursor and selector and turns pad mode off. A
		/// device other than "Touch Input Device" or "None" shows the cursor or the selector, seeds
		/// m_selectAct and turns pad mode on. Any other binding type shows the cursor but keeps pad
		/// mode off.
		/// </summary>
		private void OnChangedController(BindingSourceType bindType)
		{
			if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_spriteCursor.gameObject.SetActive(false);
				m_bCursor = false;
				m_spriteMenuSelector.gameObject.SetActive(false);
				m_hudMng.m_fsmPadControl.SendEvent("Event_WorldOff");
			}
			else if (bindType == BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
					if (!m_bSliceMenu)
					{
                        m_spriteCursor.gameObject.SetActive(true);
					}
                    m_bCursor = true;
                    // With the menu open, the selector is shown instead of the cursor.
                    if (m_bSliceMenu)
                    {
                        m_spriteMenuSelector.gameObject.SetActive(true);
                    }

                    // Only the first time: later act changes come from L2/R2 or from opening a
                    // stage.
                    if (m_selectAct == -1)
                    {
                        m_selectAct = m_lastAct;
                    }

                    m_hudMng.m_fsmPadControl.SendEvent("Event_WorldOn");
				}
                else
                {
                    m_spriteCursor.gameObject.SetActive(false);
                    m_bCursor = false;
                    m_spriteMenuSelector.gameObject.SetActive(false);
                    m_hudMng.m_fsmPadControl.SendEvent("Event_WorldOff");
                }
			}
			else
			{
				if (!m_bSliceMenu)
				{
					m_spriteCursor.gameObject.SetActive(true);	
				}
				m_bCursor = true;
                if (m_bSliceMenu)
                {
                    m_spriteMenuSelector.gameObject.SetActive(true);
                }
				m_hudMng.m_fsmPadControl.SendEvent("Event_WorldOff");
			}
		}

		/// <summary>
		/// Pairs with UnLinkEventControls. Each enable must be followed by a disable before the
		/// next enable, or every handler would be subscribed twice.
		/// </summary>
		private void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnSelect;
			// B and X both go to OnNextScene, which takes no action.
			m_hudMng.m_bindControls.OnActionB += OnNextScene;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnSliceMenu;
			m_hudMng.m_bindControls.OnActionL1 += OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 += OnShiftDownSelectAct;
			m_hudMng.m_bindControls.OnActionR1 += OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 += OnShiftUpSelectAct;
			m_hudMng.m_bindControls.OnMove += OnMoveCursor;
			m_hudMng.m_bindControls.OnLook += OnLookScroll;
			m_hudMng.m_bindControls.OnBack += OnGameExit;
			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

			m_btSliceMenu.OnEventClick += OnSliceMenu;
			m_btCloseMenu.OnEventClick += OnCloseMenu;
			m_btInven.OnEventClick += OnClickInven;
			m_btCharacter.OnEventClick += OnClickCharacter;
			m_btForge.OnEventClick += OnClickForge;
			m_btBlackMarket.OnEventClick += OnClickBlackMarket;
			m_btInApp.OnEventClick += OnShop;
			m_btOption.OnEventClick += OnClickOption;

			for (int i = 0; i < m_arControlStages.Length; ++i)
			{
				// Clicks on stage buttons arrive with a HUDEventControl argument, not a
				// PlayerAction.
				m_arControlStages[i].OnEventClick += OnOpenStage;
			}
			m_btClearRound.OnEventClick += OnRoundsUp;
		}

		private void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnSelect;
			m_hudMng.m_bindControls.OnActionB -= OnNextScene;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnSliceMenu;
			m_hudMng.m_bindControls.OnActionL1 -= OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 -= OnShiftDownSelectAct;
			m_hudMng.m_bindControls.OnActionR1 -= OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 -= OnShiftUpSelectAct;
			m_hudMng.m_bindControls.OnMove -= OnMoveCursor;
			m_hudMng.m_bindControls.OnLook -= OnLookScroll;
			m_hudMng.m_bindControls.OnBack -= OnGameExit;
			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

			m_btSliceMenu.OnEventClick -= OnSliceMenu;
			m_btCloseMenu.OnEventClick -= OnCloseMenu;
			m_btInven.OnEventClick -= OnClickInven;
			m_btCharacter.OnEventClick -= OnClickCharacter;
			m_btForge.OnEventClick -= OnClickForge;
			m_btBlackMarket.OnEventClick -= OnClickBlackMarket;
			m_btInApp.OnEventClick -= OnShop;
			m_btOption.OnEventClick -= OnClickOption;
			
			for (int i = 0; i < m_arControlStages.Length; ++i)
			{
				m_arControlStages[i].OnEventClick -= OnOpenStage;
			}
			m_btClearRound.OnEventClick -= OnRoundsUp;
		}

		private void OnChangedDevice(BindingSourceType bindType)
		{
			OnChangedController(bindType);
		}

		private void OnActionNone(object args)
		{
		}
		
		// A BUTTON
		private void OnSelect(object args)
		{
			// A runs the current menu entry while the menu is up and opens a stage otherwise.
			if (m_bSliceMenu)
			{
				OnSelectMenu(args);
			}
			else
			{
				OnOpenStage(args);
			}
		}

		// A BUTTON / SELECT MENU ITEM
		private void OnSelectMenu(object args)
		{
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					// Passes the pad action through. OnShop checks WasPressed again on that
					// argument.
					m_listMenuAction[m_indxMenu](args);
				}
			}

		}
		
		// LEFT SHOULDER
		private void OnLeftMenu(object args)
		{
			// Ignored when the menu is closed or while its up/down animation runs.
			if (m_bSliceMenu == false || 
			    (m_fsmSliceMenu.Fsm.GetState("Down").Active == true || m_fsmSliceMenu.Fsm.GetState("Up").Active == true))
			{
				return;
			}
			
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					// Clamps at the first entry. At index 0, the FSM still gets Event_Left with
					// the same position.
					--m_indxMenu;
					
					if (m_indxMenu < 0)
					{
						m_indxMenu = 0;
					}
					
					Vector3 _vec = m_listMenu[m_indxMenu].widget.cachedTransform.position;
					// The selector animation reads its target, the chosen button's world position,
					// from the FSM variable "vMenuPos".
					m_fsmSliceMenu.Fsm.GetFsmVector3("vMenuPos").Value = _vec;
					m_fsmSliceMenu.SendEvent("Event_Left");
				}
			}
		}
		
		// RIGHT SHOULDER
		private void OnRightMenu(object args)
		{
			if (m_bSliceMenu == false || 
			    (m_fsmSliceMenu.Fsm.GetState("Down").Active == true || m_fsmSliceMenu.Fsm.GetState("Up").Active == true))
			{
				return;
			}
			
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					++m_indxMenu;
					
					// Clamps at the last entry, index 5 with the six entries added in Awake.
					if (m_indxMenu > m_listMenu.Count - 1)
					{
						m_indxMenu = m_listMenu.Count - 1;
					}

					Vector3 _vec = m_listMenu[m_indxMenu].widget.cachedTransform.position;
					m_fsmSliceMenu.Fsm.GetFsmVector3("vMenuPos").Value = _vec;		
					m_fsmSliceMenu.SendEvent("Event_Right");
				}
			}
		}

		private void OnShiftDownSelectAct(object args)
		{
			PlayerAction _btn = args as PlayerAction;

            if (_btn != null)
            {
                if (_btn.WasPressed == true)
                {
                    // Resets the scale of the previously highlighted stage before moving on.
                    if (m_selectAct > 0)
                    {
                        m_arControlStages[m_selectAct - 1].transform.localScale = Vector3.one;
                    }
                    --m_selectAct;

                    // Stepping below act 1 stays on act 1 without scrolling. Example: 1 becomes 0,
                    // is clamped to 1, and the map does not move.
                    if (m_selectAct < 1)
                    {
                        m_selectAct = 1;
                    }
                    else
                    {
                        float _worldX = m_arControlStages[m_selectAct - 1].transform.parent.parent.localPosition.x + m_arControlStages[m_selectAct - 1].transform.parent.localPosition.x - this.m_scrollWorldMap.panel.baseClipRegion.x;
                        m_scrollWorldMap.panel.cachedTransform.localPosition = m_vec3PosScrollStart;
                        m_scrollWorldMap.panel.clipOffset = Vector2.zero;
                        m_scrollWorldMap.UpdateScrollbars(false);
                        m_scrollWorldMap.MoveRelative(new Vector2(-_worldX, 0f));
                        m_scrollWorldMap.RestrictWithinBounds(false, true, false);
                    }
                    
                    // Enlarges the new selection to 1.2 times and moves the cursor onto it.
                    m_arControlStages[m_selectAct - 1].transform.localScale = Vector3.one * 1.2f;
                    m_spriteCursor.cachedTransform.position = m_arControlStages[m_selectAct - 1].transform.position;
                }
            }
		}

		private void OnShiftUpSelectAct(object args)
		{
			PlayerAction _btn = args as PlayerAction;

            if (_btn != null)
            {
                if (_btn.WasPressed == true)
                {
                    // Seeds from the saved act. Example: m_lastAct 3 gives 3, the scale on index 2
                    // is reset, and the selection becomes act 4.
                    if (m_selectAct == -1)
                    {
                        m_selectAct = m_lastAct;
                    }
                    if (m_selectAct > 0)
                    {
                        m_arControlStages[m_selectAct - 1].transform.localScale = Vector3.one;
                    }
                    ++m_selectAct;

                    // Going past the last act clamps it and skips the scroll.
                    if (m_selectAct > m_arControlStages.Length)
                    {
                        m_selectAct = m_arControlStages.Length;
                    }
                    else
                    {
                        float _worldX = m_arControlStages[m_selectAct - 1].transform.parent.parent.localPosition.x + m_arControlStages[m_selectAct - 1].transform.parent.localPosition.x - this.m_scrollWorldMap.panel.baseClipRegion.x;
                        m_scrollWorldMap.panel.cachedTransform.localPosition = m_vec3PosScrollStart;
                        m_scrollWorldMap.panel.clipOffset = Vector2.zero;
                        m_scrollWorldMap.UpdateScrollbars(false);
                        m_scrollWorldMap.MoveRelative(new Vector2(-_worldX, 0f));
                        m_scrollWorldMap.RestrictWithinBounds(false, true, false);
                    }
                    
                    m_arControlStages[m_selectAct - 1].transform.localScale = Vector3.one * 1.2f;
                    m_spriteCursor.cachedTransform.position = m_arControlStages[m_selectAct - 1].transform.position;
                }
            }
		}

		// Y BUTTON
		private void OnSliceMenu(object args)
		{
			// Ignored during the menu's left/right slide. Works for both a pad press and a button
			// click.
			if (m_fsmSliceMenu.Fsm.GetState("Left").Active == true || m_fsmSliceMenu.Fsm.GetState("Right").Active == true)
			{
				return;
			}
			
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					ClickSliceMenu();
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
				ClickSliceMenu();
			}
		}
		
		// CLOSE MENU
		private void OnCloseMenu(object args)
		{
			// Ignored while the menu slides sideways or is closing.
			if (m_fsmSliceMenu.Fsm.GetState("Left").Active == true ||
				m_fsmSliceMenu.Fsm.GetState("Right").Active == true ||
				m_fsmSliceMenu.Fsm.GetState("Down").Active == true ||
				m_fsmSliceMenu.Fsm.GetState("DownEnd").Active == true)
			{
				return;
			}
			
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					CloseMenu();
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
				CloseMenu();
			}
		}

		private void OnGameExit(object args)
		{
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					// The back action asks for confirmation through the "PopupContinueExit" popup
					// instead of exiting directly.
					m_hudMng.NextState("PopupContinueExit");
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
				m_hudMng.NextState("PopupContinueExit");
			}
		}
		
		// INVEN
		private void OnClickInven(object args)
		{
			((HudWorldMng)m_hudMng).SessionChange();
			// The map and slice button are hidden because this state is being replaced by another
			// screen.
			m_widget.gameObject.SetActive(false);
			m_btSliceMenu.gameObject.SetActive(false);
			m_hudMng.SetState("Inventory");
		}
		
		// CHARACTER
		private void OnClickCharacter(object args)
		{
			((HudWorldMng)m_hudMng).SessionChange();
			m_widget.gameObject.SetActive(false);
			m_btSliceMenu.gameObject.SetActive(false);
			m_hudMng.SetState("Character");

			// After switching, nudges the manager's stat guide step, if the manager is a
			// HudWorldMng.
			HudWorldMng _hudMng = m_hudMng as HudWorldMng;
			if (_hudMng != null)
			{
				_hudMng.GuideStatStep();
			}
		}

		// FORGE
		private void OnClickForge(object args)
		{
			((HudWorldMng)m_hudMng).SessionChange();
			m_widget.gameObject.SetActive(false);
			m_btSliceMenu.gameObject.SetActive(false);
			m_hudMng.SetState("ForgeMain");

			HudWorldMng _hudMng = m_hudMng as HudWorldMng;
			if (_hudMng != null)
			{
				_hudMng.GuideReinforceStep();
			}
		}
		
		// BLACK MARKET
		private void OnClickBlackMarket(object args)
		{
			((HudWorldMng)m_hudMng).SessionChange();
			m_widget.gameObject.SetActive(false);
			m_btSliceMenu.gameObject.SetActive(false);
			m_hudMng.NextState("ShopBlackMarket");
		}

		public void OnViewAds(bool is_ok)
		{
		}

		// OPTION
		private void OnClickOption(object args)
		{
			((HudWorldMng)m_hudMng).SessionChange();
			m_widget.gameObject.SetActive(false);
			m_btSliceMenu.gameObject.SetActive(false);
			m_hudMng.SetState("Option");
		}
		
		// MOVE CURSOR
		private void OnMoveCursor(object args)
		{
			PlayerTwoAxisAction _dir = args as PlayerTwoAxisAction;
			if (_dir != null)
			{
				// Only stored here. ProcessMoveCursor applies it each frame.
				m_vec2Move = _dir.Vector;
				SetVector2Epsilon(ref m_vec2Move);
			}
		}
		
		// RIGHT STICK
		private void OnLookScroll(object args)
		{
			PlayerTwoAxisAction _dir = args as PlayerTwoAxisAction;
			if (_dir != null)
			{
				m_vec2Look = _dir.Vector;
				SetVector2Epsilon(ref m_vec2Look);
			}
		}


		// B/X BUTTON
		private void OnNextScene(object args)
		{
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
			}
		}
		
		// BUY ITEM
		private void OnShop(object args)
		{
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					((HudWorldMng)m_hudMng).SessionChange();
					m_hudMng.NextState("ShopInapp");
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
				((HudWorldMng)m_hudMng).SessionChange();
				m_hudMng.NextState("ShopInapp");
			}
		}

		private void OnOpenStage(object args)
		{
			PlayerAction _btn = args as PlayerAction;
			if (_btn != null)
			{
				if (_btn.WasPressed == true)
				{
					// Both bounds are taken relative to m_widget, so the cursor, the next-round
					// button and the stages share one space.
					Bounds _cursor = m_spriteCursor.CalculateBounds(m_widget.cachedTransform);
					Bounds _roundBtn = m_btClearRound.widget.CalculateBounds(m_widget.cachedTransform);
					// The next-round button takes priority over any stage under the cursor.
					if (m_btClearRound.gameObject.activeSelf && Util.Intersect(_cursor, _roundBtn, true))
					{
						OnRoundsUp(null);
						return;
					}
					
					for (int i = 0; i < m_arControlStages.Length; ++i)
					{
						Bounds _stage = m_arControlStages[i].widget.CalculateBounds(m_widget.cachedTransform);
						// Stages are tested in array order. The first unlocked stage under the
						// cursor wins, and locked ones are skipped.
						if (Util.Intersect(_cursor, _stage, true))
						{
							WorldStageInfo _info = m_arControlStages[i].transform.parent.GetComponent<WorldStageInfo>();
							if (_info != null && !_info.m_IsLock)
							{
								// Also persists the act through the m_lastAct setter, so the map
								// reopens at it.
								m_selectAct = m_lastAct = _info.m_nAct;
								m_worldStage.SetWorldStage(_info, false);
								m_fsmSliceMenu.SendEvent("Event_Down");
								m_bSliceMenu = false;

								m_hudMng.SetState("WorldStage");
								return;
							}
						}
					}
				}
			}
			
			HUDEventControl _ctrl = args as HUDEventControl;
			if (_ctrl != null)
			{
				// On a click, the lock flag is not checked, and the state switches even if the
				// parent lacks a WorldStageInfo.
				WorldStageInfo _info = _ctrl.transform.parent.GetComponent<WorldStageInfo>();
				if (_info != null)
				{
					m_selectAct = m_lastAct = _info.m_nAct;
					m_worldStage.SetWorldStage(_info, false);
				}
				m_fsmSliceMenu.SendEvent("Event_Down");
				m_bSliceMenu = false;

				m_hudMng.SetState("WorldStage");
			}
		}
		
		#region Method_Process
		// MOVING CURSOR
		private void ProcessMoveCursor()
		{
			if (m_bSliceMenu)
			{
				return;
			}
			
			if (m_vec2Move == Vector2.zero)
			{
				return;
			}

			// Normalized, so the speed is 1000 local units per second whatever the stick's tilt.
			// At 60 fps that is about 16.7 units per frame.
			Vector2 _vec2 = m_vec2Move.normalized * 1000f * Time.deltaTime;
			Vector2 _newPos = (Vector2)m_spriteCursor.transform.localPosition + _vec2;
			m_spriteCursor.transform.localPosition = _newPos;
		}

		// SCROLL WORLD
		private void ProcessLookScroll()
		{
			if (m_vec2Look == Vector2.zero)
			{
				return;
			}

			// Uses x only and negates it, so pushing right moves content left. Example: x 0.5 with
			// deltaTime 0.02 gives 10, so MoveRelative(-10, 0).
			float _xValue = m_vec2Look.x * 1000f * Time.deltaTime;
			m_vec2Look.Set(-_xValue, 0f);
			m_scrollWorldMap.MoveRelative(m_vec2Look);
			m_scrollWorldMap.RestrictWithinBounds(false, true, false);
		}

		#endregion
		
		/// <summary>
		/// Toggles the menu. Opening it hides the cursor and advances both guide steps, while
		/// closing it shows the cursor again if a cursor input is active.
		/// </summary>
		private void ClickSliceMenu()
		{
			if (m_bSliceMenu)
			{
				m_fsmSliceMenu.SendEvent("Event_Down");
				m_bSliceMenu = false;
				if (m_bCursor)
				{
					m_spriteCursor.gameObject.SetActive(true);
				}
			}
			else
			{
				m_fsmSliceMenu.SendEvent("Event_Up");
				m_bSliceMenu = true;
				m_spriteCursor.gameObject.SetActive(false);

				HudWorldMng _hudMng = m_hudMng as HudWorldMng;
				if (_hudMng != null)
				{
					_hudMng.GuideReinforceStep();
					_hudMng.GuideStatStep();
				}
			}
		}
		
		private void CloseMenu()
		{
			m_fsmSliceMenu.SendEvent("Event_Down");
			m_bSliceMenu = false;
			if (m_bCursor)
			{
				m_spriteCursor.gameObject.SetActive(true);
			}
		}

		public void NextRounds()
		{
			// Increments VisableRounds, then saves PlayRounds under "UserPlayRounds".
			Player.Instance.VisableRounds += 1;
			SaveDataMgr.WriteUserData<int>("UserPlayRounds", Player.Instance.PlayRounds);
			// Clears cleared-quest progress in memory and in saved data, drops key items, and
			// saves the inventory before the world is reloaded.
			Player.Instance.DicQuestCleared.Clear();
			SaveDataMgr.DeleteUserData("UserQuestClear");
			Player.Instance.InvenMgr.RemoveItemType(ItemType.KeyItem);
			byte[] _arByteInven = Util.ObjectToByteArray(Player.Instance.InvenMgr);
     		SaveDataMgr.WriteUserData<byte>("UserInventory", _arByteInven);
     		SaveDataMgr.SaveUserData();
			ResetWorld();
			ResetInfo();
			// Loads "WorldLoading" additively with "World".
			SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
		}
		
		private void OnRoundsUp(object args)
		{
			m_hudMng.NextState("PopupContinueNextRounds");
		}
		
		public void ResetWorld()
		{
			// For every stage, zeroes the quest index, saves it, then reinitializes the stage
			// info.
			for (int i = 0; i < m_arControlStages.Length; ++i)
			{
				WorldStageInfo _stageInfo = m_arControlStages[i].transform.parent.
					GetComponent<WorldStageInfo>();
				_stageInfo.m_nQuest = 0;
				_stageInfo.SaveLastQuestIndex();
				_stageInfo.Init();
			}
		}

		public void ResetInfo()
		{
			var _hud = m_hudMng as HudWorldMng;
			if (_hud != null)
			{
				// Only a HudWorldMng has the player-info FSM. Other managers are skipped.
				_hud.m_fsmPlayerInfo.SendEvent("Event_Init");
			}
		}
	}
}
