/*
 * Runs the character screen of the HUD. It has three parts: an ability tree where remaining points
 * are spent to raise ability levels, a status page of derived stats and passive skills computed
 * from equipped items, and a 3D preview of the equipped character that can be rotated. Awake
 * builds the menu, stat and status lists from the children of their grids, and StateEnable spawns
 * the preview, links input and loads levels from Player.Instance.ListAbilityLevels. StateDisable
 * unlinks input, despawns, destroys passive boxes and saves levels and remaining points. Each stat
 * selection is one int, tab * m_selectTab + index, which navigation, locking and confirming all
 * share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ire
{
	public class HUDState_Character : HUDState
	{
		/// <summary>
		/// Cost to raise a stat from level L to L + 1 is m_arRequiredPoint[L], so the array length
		/// (10) is the maximum level. Taking one stat from 0 to 10 costs 1+1+1+2+2+2+3+3+4+5 = 24
		/// points.
		/// </summary>
		private int[]							m_arRequiredPoint			= new int[] {1,1,1,2,2,2,3,3,4,5};
		/// <summary>
		/// Multiplier that packs a selection into one int: tab 1, stat 3 is 103. Decoding uses /
		/// and %, so a tab must hold fewer than this many stats.
		/// </summary>
		private const int 						m_selectTab					= 100;

		/// <summary>
		/// Stats grouped per tab, in the order of m_gridAbilitySets and their children;
		/// [tab][index] matches the packed selection.
		/// </summary>
		private List<List<CharacterAbilityStat>> 
												m_listStats					= new List<List<CharacterAbilityStat>>();
		private List<HUDEventControlButton>		m_listMenu					= new List<HUDEventControlButton>();
		private List<InvenStatusValue>			m_listStatus				= new List<InvenStatusValue>();
		private List<CharacterPassiveBox>		m_listPassive				= new List<CharacterPassiveBox>();

		[Space(10)]
		public UISprite							m_sprFadeFront;

		[Header("Spawner")]
		public DummySpawner						m_spawnDummy;

		[Space(10)]
		[Header("Resources")]
		public GameObject						m_resPassiveBox;

		[Space(10)]
		[Header("Containers")]
		public List<UIWidget>					m_listMenuContainer;

		[Space(10)]
		[Header("Controls")]
		public UIGrid							m_gridMenu;
		public UIGrid							m_gridStatus;
		public UIGrid							m_gridPassiveLists;
		public UIScrollView						m_scrollPassiveLists;
		public UIWrapContent					m_wrapPassiveLists;
		[Space(10)]
		public UISprite							m_sprUnlock10;
		public UISprite							m_sprUnlock20;
		public UILabel							m_labelUnlock10;
		public UILabel							m_labelUnlock20;
		[Space(10)]
		public HUDEventControlButton			m_btBack;
		public HUDEventControlButton			m_btConfirm;
		public HUDEventControlButton			m_btReset;
		public HUDEventControlButton			m_btLeftMenu;
		public HUDEventControlButton			m_btRightMenu;
		public UISprite							m_sprSelector;
		[Space(10)]
		public UILabel							m_labelRemainPoint;
		public UIGrid[]							m_gridAbilitySets;
		public UISprite							m_sprIconAbility;
		public UILabel							m_labelNameAbility;
		public UILabel							m_labelCurrentLevel;
		public UILabel							m_labelCurrentDescription;
		public UIWidget							m_containerNextLevel;
		public UILabel							m_labelNextLevel;
		public UILabel							m_labelNextDescription;
		public UILabel							m_labelRequiredPoint;
		public UILabel							m_labelRequired;
		public HUDEventControlDrag				m_dragPreview;

		[Space(10)]
		[Header("FSM")]
		public PlayMakerFSM						m_fsmMenu;
		/// <summary>
		/// Packed selection (tab * m_selectTab + index). It starts at 0, the first stat of tab 0,
		/// and keeps its value across enables.
		/// </summary>
		private int								m_selectStat;
		/// <summary>
		/// Index of the visible menu page. Page 0 is the ability tree, and only there do
		/// navigation, confirm and reset act. Page 1 is status and passives.
		/// </summary>
		private int								m_indxMenu;
		private int								m_countMenu;

		/// <summary>
		/// Last look-stick vector, used only to rotate the preview.
		/// </summary>
		private Vector2							m_vec2Look					= Vector2.zero;
		/// <summary>
		/// Last normalized move-stick vector. It is kept between frames so ProcessScroll can keep
		/// scrolling while the stick is held.
		/// </summary>
		private Vector2							m_vec2Move					= Vector2.zero;

		/// <summary>
		/// Transform of the spawned preview. It stays null until EquippedSpawn runs with a spawner
		/// assigned, and the rotate handlers skip while null.
		/// </summary>
		private Transform						m_trsPreview;

		public HUDState_Character()
		{
		}

		/// <summary>
		/// Builds the menu, stat and status lists once, from the child objects already placed under
		/// the grids.
		/// </summary>
		void Awake()
		{
			m_stateName = "Character";

			InitMenu();
			InitStats();
			InitStatus();
		}

		private void InitStatus()
		{
			// Children are taken in transform order, and ViewStatus writes to fixed indexes 0 to
			// 13, so the status grid needs at least 14 children in that order.
			for (int i = 0; i < m_gridStatus.transform.childCount; i++)
			{
				m_listStatus.Add(m_gridStatus.transform.GetChild(i).GetComponent<InvenStatusValue>());
			}
		}

		private void InitMenu()
		{
			m_indxMenu	= 0;

			// The grid's last child is left out of the menu list, so m_countMenu is the child
			// count minus one.
			m_countMenu = m_gridMenu.GetChildList().Count - 1;

			for (int i = 0; i < m_countMenu; i++)
			{
				HUDEventControlButton hUDEventControlButton = m_gridMenu.GetChild(i).GetComponent<HUDEventControlButton>();

				m_listMenu.Add(hUDEventControlButton);
			}
		}

		/// <summary>
		/// Clears Player.Instance.ListAbilities and refills it in the flattened order tab by tab,
		/// then child by child. The running index given to each stat is its position in
		/// Player.Instance.ListAbilityLevels, which SetAbilitiesLevel, ConfirmPoint and ResetPoint
		/// all rely on.
		/// </summary>
		private void InitStats()
		{
			Player.Instance.ListAbilities.Clear();

			int index = 0;

			for (int i = 0; i < m_gridAbilitySets.Length; i++)
			{
				List<CharacterAbilityStat> stats = new List<CharacterAbilityStat>();

				for (int j = 0; j < m_gridAbilitySets[i].transform.childCount; j++)
				{
					CharacterAbilityStat dummyStat = m_gridAbilitySets[i].transform.GetChild(j).GetComponent<CharacterAbilityStat>();

					// The button carries its packed selection, so OnSelect can pass it straight to
					// SelectStat. Example: the third child of the second tab gets 1 * 100 + 2 =
					// 102.
					dummyStat.m_button.data = (i * m_selectTab) + j;
					dummyStat.m_button.OnEventClick += OnSelect;

					dummyStat.m_index = index;

					Player.Instance.ListAbilities.Add(dummyStat.m_typeSkill);

					stats.Add(dummyStat);

					index++;
				}

				m_listStats.Add(stats);
			}
		}

		/// <summary>
		/// Initialize
		/// </summary>
		/// <param name="hudMng"></param>
		/// <param name="state"></param>
		public override void Initialize(HudMng hudMng, int state)
		{
			// Guarded so a repeat call does nothing: the manager and state are stored once.
			if (m_bInitialize)
				return;

			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();
		}

		/// <summary>
		/// Walks the stats in the same flattened order InitStats used and initializes each from the
		/// saved level at that position. ListAbilityLevels must hold at least as many entries as
		/// there are stats.
		/// </summary>
		private void SetAbilitiesLevel()
		{
			int index = 0;

			for (int i = 0; i < m_listStats.Count; i++)
			{
				for (int j = 0; j < m_listStats[i].Count; j++)
				{
					CharacterAbilityStat stat = m_listStats[i][j];

					int level = Player.Instance.ListAbilityLevels[index];

					stat.Init(level);

					index++;
				}
			}
		}

		/// <summary>
		/// Replaces any earlier preview with a fresh one wearing the currently equipped items and
		/// keeps its transform for the rotate handlers. Nothing is spawned when no spawner is
		/// assigned.
		/// </summary>
		private void EquippedSpawn()
		{
			if(m_spawnDummy != null)
			{
				m_spawnDummy.Despawn();

				List<SDataItem> items	= Player.Instance.InvenMgr.GetEquippedItemsData();

				m_spawnDummy.SetItems(items);
				m_trsPreview		= m_spawnDummy.Spawn().transform;

				items.Clear();
				items = null;
			}
		}

		/// <summary>
		/// State Enable
		/// </summary>
		public override void StateEnable()
		{
			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(true);

			// The preview is spawned first so m_trsPreview is ready before input is linked.
			EquippedSpawn();

			m_sprFadeFront.gameObject.SetActive(true);
			m_sprFadeFront.alpha = 1.0f;

			m_widget.gameObject.SetActive(true);

			m_labelRemainPoint.text = Player.Instance.RemainPoint.ToString();

			LinkEventControls();

			// Levels must be loaded into the stats before SelectStat, so the detail panel and
			// confirm button reflect saved levels, not stale ones.
			SetAbilitiesLevel();

			SelectStat(m_selectStat, m_selectStat);

			InitUnlockStatus();

			// Called with the current page as both old and new: the container is hidden and then
			// shown again, so it ends visible. On page 1 this also rebuilds status and passives.
			SetMenuCharacter(m_indxMenu);

			// Sets the pad-control FSM for whatever device was used last, since OnChangedDevice
			// only fires on later changes.
			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		/// <summary>
		/// Mirrors the level gates in IsLocking. Below level 10 both lock markers show, from 10 to
		/// 19 only the level-20 marker shows, and from 20 on neither shows.
		/// </summary>
		private void InitUnlockStatus()
		{
			if (Player.Instance.Level < 10)
			{
				m_sprUnlock10.gameObject.SetActive(true);
				m_sprUnlock20.gameObject.SetActive(true);
				m_labelUnlock10.gameObject.SetActive(true);
				m_labelUnlock20.gameObject.SetActive(true);
			}
			else if (Player.Instance.Level < 20)
			{
				m_sprUnlock10.gameObject.SetActive(false);
				m_sprUnlock20.gameObject.SetActive(true);
				m_labelUnlock10.gameObject.SetActive(false);
				m_labelUnlock20.gameObject.SetActive(true);
			}
			else
			{
				m_sprUnlock10.gameObject.SetActive(false);
				m_sprUnlock20.gameObject.SetActive(false);
				m_labelUnlock10.gameObject.SetActive(false);
				m_labelUnlock20.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// State Disable
		/// </summary>
		public override void StateDisable()
		{
			DestoryAbilityStatEffects();

			// With no previous state to return to, the manager is treated as a HudWorldMng and
			// asked to change session. This cast requires that manager type.
			if (m_hudMng.GetPrevState() == null)
			{
				((HudWorldMng)m_hudMng).SessionChange();
			}

			if (m_dragPreview != null)
				m_dragPreview.gameObject.SetActive(false);
			
			if (m_spawnDummy != null)
			{
				m_spawnDummy.Despawn();
			}

			DestroyPassives();

			// Saving runs on every close, so points spent or refunded here persist even when no
			// explicit save is made.
			SaveUserData();
			UnLinkEventControls();

			m_widget.gameObject.SetActive(false);
			m_sprFadeFront.gameObject.SetActive(false);

			// Turns the pad-control overlay off however the screen was closed, matching the "Off"
			// branches of OnChangedDevice.
			m_hudMng.m_fsmPadControl.SendEvent("Event_CharacterOff");
		}

		/// <summary>
		/// Serializes the whole level list to bytes under "UserAbilities" and the remaining points
		/// as an int under "UserRemainPoints". SaveUserData then writes both out.
		/// </summary>
		private void SaveUserData()
		{
			byte[] abilities = Util.ObjectToByteArray(Player.Instance.ListAbilityLevels);

			SaveDataMgr.WriteUserData<byte>("UserAbilities", abilities);

			SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);

			SaveDataMgr.SaveUserData();
		}

		/// <summary>
		/// Update
		/// </summary>
		public override void UpdateProcessing()
		{
			// Called each frame while this state is active. Only the passive-list scroll needs
			// per-frame work.
			ProcessScroll();
		}

		/// <summary>
		/// HUD Destroy
		/// </summary>
		public override void Destroy()
		{
			// Removes the per-stat click handlers added in InitStats. The other handlers are
			// removed by UnLinkEventControls when the state is disabled.
			for (int i = 0; i < m_listStats.Count; i++)
			{
				for (int j = 0; j < m_listStats[i].Count; j++)
				{
					m_listStats[i][j].m_button.OnEventClick -= OnSelect;
				}
			}

			HUD_Destroy();
		}

		private void HUD_Initialize()
		{
		}

		private void HUD_Destroy()
		{
		}

		#region Event Control Messages

		/// <summary>
		/// Each subscription here has a matching removal in UnLinkEventControls, and the two must
		/// stay paired. Enabling twice without a disable would make every action fire twice. The
		/// pad mapping is Left→ShiftDown, Right→ShiftUp, Down→ShiftTabUp and Up→ShiftTabDown,
		/// matching the stick mapping in OnMove.
		/// </summary>
		private void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnConfirmPoint;
			m_hudMng.m_bindControls.OnActionB += OnClickBack;
			m_hudMng.m_bindControls.OnActionX += OnNextScene;
			m_hudMng.m_bindControls.OnActionY += OnResetPoint;
			m_hudMng.m_bindControls.OnActionL1 += OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 += OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
			m_hudMng.m_bindControls.OnPadLeft += OnShiftDown;
			m_hudMng.m_bindControls.OnPadRight += OnShiftUp;
			m_hudMng.m_bindControls.OnPadDown += OnShiftTabUp;
			m_hudMng.m_bindControls.OnPadUp += OnShiftTabDown;
			m_hudMng.m_bindControls.OnMove += OnMove;
			m_hudMng.m_bindControls.OnLook += OnLookScroll;
			m_hudMng.m_bindControls.OnPause += OnNextScene;
			m_hudMng.m_bindControls.OnBack += OnClickBack;

			m_btBack.OnEventClick += OnClickBack;
			m_btConfirm.OnEventClick += OnConfirmPoint;
			m_btReset.OnEventClick += OnResetPoint;
			m_btLeftMenu.OnEventClick += OnLeftMenu;
			m_btRightMenu.OnEventClick += OnRightMenu;

			for (int i = 0; i < m_listMenu.Count; i++)
			{
				// Each menu button carries its page index, so OnSelectMenu knows which page to
				// show.
				m_listMenu[i].data = i;
				m_listMenu[i].OnEventClick += OnSelectMenu;
			}

			m_dragPreview.OnEventDragging += OnDragPreview;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		private void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnConfirmPoint;
			m_hudMng.m_bindControls.OnActionB -= OnClickBack;
			m_hudMng.m_bindControls.OnActionX -= OnNextScene;
			m_hudMng.m_bindControls.OnActionY -= OnResetPoint;
			m_hudMng.m_bindControls.OnActionL1 -= OnLeftMenu;
			m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
			m_hudMng.m_bindControls.OnActionR1 -= OnRightMenu;
			m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
			m_hudMng.m_bindControls.OnPadLeft -= OnShiftDown;
			m_hudMng.m_bindControls.OnPadRight -= OnShiftUp;
			m_hudMng.m_bindControls.OnPadDown -= OnShiftTabUp;
			m_hudMng.m_bindControls.OnPadUp -= OnShiftTabDown;
			m_hudMng.m_bindControls.OnMove -= OnMove;
			m_hudMng.m_bindControls.OnLook -= OnLookScroll;
			m_hudMng.m_bindControls.OnPause -= OnNextScene;
			m_hudMng.m_bindControls.OnBack -= OnClickBack;

			m_btBack.OnEventClick -= OnClickBack;
			m_btConfirm.OnEventClick -= OnConfirmPoint;
			m_btReset.OnEventClick -= OnResetPoint;
			m_btLeftMenu.OnEventClick -= OnLeftMenu;
			m_btRightMenu.OnEventClick -= OnRightMenu;

			for (int i = 0; i < m_listMenu.Count; i++)
			{
				m_listMenu[i].OnEventClick -= OnSelectMenu;
			}

			m_dragPreview.OnEventDragging -= OnDragPreview;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		private void OnActionNone(object args)
		{
		}

		/// <summary>
		/// Rotates the preview about its own up axis in proportion to the horizontal look value,
		/// scaled by deltaTime so the rate does not depend on frame rate.
		/// </summary>
		private void OnLookScroll(object args)
		{
			InControl.PlayerTwoAxisAction result	= args as InControl.PlayerTwoAxisAction;

			if (result != null)
			{
				m_vec2Look = result.Vector;

				SetVector2Epsilon(ref m_vec2Look);

				if (m_trsPreview != null)
				{
					m_trsPreview.Rotate(-Vector3.up * m_vec2Look.x * 150.0f * Time.deltaTime, Space.Self);
				}
			}
		}

		private void OnDragPreview(object args)
		{
			HUDEventControl control = args as HUDEventControl;

			if (control != null)
			{
				// The drag control's data is cast directly to Vector2, so it must hold one. Only
				// the horizontal delta turns the preview.
				Vector2 dtPos = (Vector2)control.data;

				if (m_trsPreview != null)
				{
					m_trsPreview.Rotate(-Vector3.up * dtPos.x * 60.0f * Time.deltaTime, Space.Self);
				}
			}
		}

		/// <summary>
		/// Stores the normalized stick direction for ProcessScroll. On the first frame of a press
		/// it picks one step: a direction wins when its dot product with the stick exceeds 0.5
		/// (within 60°), with up checked first. Example: stick (0.8, 0.6) gives up = 0.6 &gt; 0.5,
		/// so it calls ShiftTabDown although right is 0.8.
		/// </summary>
		private void OnMove(object args)
		{
			InControl.PlayerTwoAxisAction result	= args as InControl.PlayerTwoAxisAction;

			if (result != null)
			{
				m_vec2Move = result.Vector.normalized;

				SetVector2Epsilon(ref m_vec2Move);

				if (result.WasPressed)
				{
					float up	= Vector2.Dot(Vector2.up, m_vec2Move);
					float right = Vector2.Dot(Vector2.right, m_vec2Move);
					float down	= Vector2.Dot(Vector2.down, m_vec2Move);
					float left	= Vector2.Dot(Vector2.left, m_vec2Move);

					if (up > 0.5f)
					{
						ShiftTabDown();
					}
					else if (down > 0.5f)
					{
						ShiftTabUp();
					}
					else if (right > 0.5f)
					{
						ShiftUp();
					}
					else if (left > 0.5f)
					{
						ShiftDown();
					}
				}
			}
		}

		/// <summary>
		/// Scrolls the passive list only on page 1, by the stick's vertical value times 4 times
		/// deltaTime each frame. Example: y = 1 at 0.016 s per frame scrolls 0.064 per frame.
		/// </summary>
		private void ProcessScroll()
		{
			if (m_indxMenu == 1)
			{
				if(m_vec2Move == Vector2.zero)
				{
					return;
				}

				float variation = m_vec2Move.y * 4.0f * Time.deltaTime;

				m_scrollPassiveLists.Scroll(variation);
			}
		}

		/// <summary>
		/// 다음씬
		/// </summary>
		/// <param name="args"></param>
		private void OnNextScene(object args)
		{
			InControl.PlayerAction result			= args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
			}

			HUDEventControl hUDEventControl	= args as HUDEventControl;

			if (hUDEventControl != null)
			{
			}
		}

		/// <summary>
		/// Both a pad press and a UI button click return the HUD to the "World" state.
		/// </summary>
		private void OnClickBack(object args)
		{
			InControl.PlayerAction result			= args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				m_hudMng.SetState("World");
			}

			HUDEventControl hUDEventControl	= args as HUDEventControl;

			if (hUDEventControl != null)
			{
				m_hudMng.SetState("World");
			}
		}

		private List<CharacterAbilityStat> GetListStats(int select)
		{
			int indx = select / m_selectTab;

			return m_listStats[indx];
		}

		/// <summary>
		/// A selection counts as locked when its tab is gated by level (tab 1 needs level 10, tab 2
		/// needs level 20), the stat is at maximum level, or the next step costs more than the
		/// remaining points. Example: at level 25 with a stat at level 3 and 1 point left, the cost
		/// m_arRequiredPoint[3] = 2 exceeds 1, so it is locked.
		/// </summary>
		private bool IsLocking(int select)
		{
			int type = select / m_selectTab;

			if (Player.Instance.Level < 10 && type > 0)
			{
				return true;
			}
			if (Player.Instance.Level < 20 && type > 1)
			{
				return true;
			}

			CharacterAbilityStat stat = GetAbilityStat(select);

			if (stat.m_level >= m_arRequiredPoint.Length)
			{
				return true;
			}

			if (Player.Instance.RemainPoint < m_arRequiredPoint[stat.m_level])
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Decodes a packed selection. Example: 103 is tab 1, index 3, giving m_listStats[1][3].
		/// Out-of-range values throw from the list indexer.
		/// </summary>
		private CharacterAbilityStat GetAbilityStat(int select)
		{
			int type = select / m_selectTab;
			int indx = select % m_selectTab;

			return m_listStats[type][indx];
		}

		/// <summary>
		/// Moves the highlight from prev to select and refills the detail panel for select.
		/// m_selectStat is written only at the end, so callers pass the old value as prev. Passing
		/// the same value twice just refreshes the panel.
		/// </summary>
		private void SelectStat(int prev, int select)
		{
			CharacterAbilityStat stat	= GetAbilityStat(prev);
			CharacterAbilityStat next	= GetAbilityStat(select);

			if (next == null)
			{
				return;
			}

			if (IsLocking(select))
			{
				m_btConfirm.SetDisable();
			}
			else
			{
				m_btConfirm.SetEnable();
			}

			// The previous stat goes back to normal scale before the new one is enlarged, so only
			// one stat shows at 1.2× scale.
			stat.transform.localScale = Vector3.one;
			next.transform.localScale = Vector3.one * 1.2f;
			m_sprSelector.transform.position = next.transform.position;

			m_sprIconAbility.spriteName = next.m_sprIcon.spriteName;
			m_labelNameAbility.text = next.m_name;
			m_labelCurrentLevel.text = Util.AppendString(Util.LocalizedNameString("LEVEL"), " ", next.m_level.ToString());
			m_labelCurrentDescription.text = next.m_description;

			if (next.m_level < m_arRequiredPoint.Length)
			{
				m_containerNextLevel.gameObject.SetActive(true);

				m_labelNextLevel.text = Util.AppendString(Util.LocalizedNameString("LEVEL"), " ", (next.m_level + 1).ToString());
				m_labelNextDescription.text = next.GetNextDescription();

				m_labelRequired.gameObject.SetActive(true);

				string temp;

				// The cost is coloured downColor when unaffordable and upColor otherwise. The
				// markup string is used as the format with the cost as its argument.
				if (Player.Instance.RemainPoint < m_arRequiredPoint[next.m_level])
				{
					temp = Util.ColorMarkup(downColor);
				}
				else
				{
					temp = Util.ColorMarkup(upColor);
				}

				temp = Util.sb.AppendFormat(temp, m_arRequiredPoint[next.m_level].ToString()).ToString();
				// Util.sb is a shared builder, so it is emptied right after use and the next
				// caller starts with no leftover text.
				Util.sb.Remove(0, Util.sb.Length);

				m_labelRequiredPoint.text = temp;
			}
			else
			{
				m_containerNextLevel.gameObject.SetActive(false);

				m_labelRequired.gameObject.SetActive(false);

				// At maximum level the next-level section is hidden and the cost label shows "MAX"
				// in yellowColor instead.
				m_labelRequiredPoint.text = Util.sb.AppendFormat(Util.ColorMarkup(yellowColor), "MAX").ToString();
				Util.sb.Remove(0, Util.sb.Length);
			}

			m_selectStat				= select;
		}

		private void OnSelect(object args)
		{
			HUDEventControl result = args as HUDEventControl;

			if (result != null)
			{
				SelectStat(m_selectStat, (int)result.data);
			}
		}

		/// <summary>
		/// Steps to the next stat in the tab. Past the end of a tab it goes to the first stat of
		/// the next tab, and on the last stat of the last tab it stays put. Example: tab 0 has 4
		/// stats and select is 3, so 4 % 100 is not &lt; 4 and the result is 3 + 100 − 3 = 100.
		/// </summary>
		private void ShiftUp()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			if ((m_selectStat + 1) % m_selectTab < GetListStats(m_selectStat).Count)
			{
				SelectStat(m_selectStat, m_selectStat + 1);
			}
			else if ((m_selectStat + m_selectTab) / m_selectTab < m_listStats.Count)
			{
				int value = m_selectStat + m_selectTab - (m_selectStat % m_selectTab);
				SelectStat(m_selectStat, value);
			}
		}

		private void OnShiftUp(object args)
		{
			InControl.PlayerAction result = args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				ShiftUp();
			}
		}

		/// <summary>
		/// Steps to the previous stat. At index 0 of a tab after the first it goes to the last stat
		/// of the previous tab, and at selection 0 it stays. Example: select 100 with 4 stats in
		/// tab 0 gives 100 − 0 − 100 + 4 − 1 = 3.
		/// </summary>
		private void ShiftDown()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			if ((m_selectStat % m_selectTab) - 1 < 0)
			{
				if (m_selectStat - m_selectTab >= 0)
				{
					int value = m_selectStat - (m_selectStat) % m_selectTab - m_selectTab + GetListStats(m_selectStat- m_selectTab).Count - 1;
					SelectStat(m_selectStat, value);
				}
			}
			else
			{
				SelectStat(m_selectStat, m_selectStat - 1);
			}
		}

		private void OnShiftDown(object args)
		{
			InControl.PlayerAction result = args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				ShiftDown();
			}
		}

		/// <summary>
		/// Jumps to the same index in the next tab, or to that tab's last stat when it is shorter.
		/// Example: select 5 with 3 stats in tab 1 gives 105 − 5 + 3 − 1 = 102.
		/// </summary>
		private void ShiftTabUp()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			if ((m_selectStat + m_selectTab) / m_selectTab < m_listStats.Count)
			{
				int value = (m_selectStat + m_selectTab) % m_selectTab < GetListStats(m_selectStat + m_selectTab).Count ?
					m_selectStat + m_selectTab : (m_selectStat + m_selectTab) - (m_selectStat % m_selectTab) + GetListStats(m_selectStat + m_selectTab).Count - 1;
				SelectStat(m_selectStat, value);
			}
		}

		private void OnShiftTabUp(object args)
		{
			InControl.PlayerAction result = args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				ShiftTabUp();
			}
		}

		/// <summary>
		/// Jumps to the same index in the previous tab, clamped to its last stat the same way.
		/// Example: select 107 with 4 stats in tab 0 gives 7 − 7 + 4 − 1 = 3.
		/// </summary>
		private void ShiftTabDown()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			if (m_selectStat - m_selectTab >= 0)
			{
				int value = (m_selectStat - m_selectTab) % m_selectTab < GetListStats(m_selectStat - m_selectTab).Count ?
					m_selectStat- m_selectTab : (m_selectStat - m_selectTab) - (m_selectStat % m_selectTab) + GetListStats(m_selectStat - m_selectTab).Count - 1;
				SelectStat(m_selectStat, value);
			}
		}

		private void OnShiftTabDown(object args)
		{
			InControl.PlayerAction result = args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				ShiftTabDown();
			}
		}

		/// <summary>
		/// Spends points on the selected stat when it is not maxed or locked. Example: at level 2
		/// with 5 points, cost m_arRequiredPoint[2] = 1 leaves 4 points and level 3. Init runs
		/// before SelectStat so the panel shows the new level. The level written back to
		/// ListAbilityLevels is read after Init, at the stat's flattened index.
		/// </summary>
		private void ConfirmPoint()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			CharacterAbilityStat item = GetAbilityStat(m_selectStat);

			if (item.m_level >= m_arRequiredPoint.Length || IsLocking(m_selectStat))
			{
				return;
			}

			if (Player.Instance.RemainPoint >= m_arRequiredPoint[item.m_level])
			{
				Player.Instance.RemainPoint			-= m_arRequiredPoint[item.m_level];

				item.Init(item.m_level + 1);
				SelectStat(m_selectStat, m_selectStat);

				Player.Instance.ListAbilityLevels[item.m_index] = item.m_level;

				m_labelRemainPoint.text		= Player.Instance.RemainPoint.ToString();
			}
		}

		private void OnConfirmPoint(object args)
		{
			InControl.PlayerAction result			= args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				ConfirmPoint();
			}

			HUDEventControl hudEvent	= args as HUDEventControl;

			if (hudEvent != null)
			{
				ConfirmPoint();
			}
		}

		/// <summary>
		/// Refunds every point spent, summing costs for levels 0 to L − 1 of each stat. Example: a
		/// stat at level 4 returns 1+1+1+2 = 5. Levels are then zeroed and reapplied to the stats
		/// through SetAbilitiesLevel. It is public and is not called from OnResetPoint.
		/// </summary>
		public void ResetPoint()
		{
			if (m_indxMenu != 0)
			{
				return;
			}

			int refundPoints = 0;

			for (int i = 0; i < Player.Instance.ListAbilityLevels.Count; i++)
			{
				for (int j = 0; j < Player.Instance.ListAbilityLevels[i]; j++)
				{
					refundPoints += m_arRequiredPoint[j];
				}

				Player.Instance.ListAbilityLevels[i] = 0;
			}

			Player.Instance.RemainPoint += refundPoints;

			m_labelRemainPoint.text = Player.Instance.RemainPoint.ToString();

			SetAbilitiesLevel();

			SelectStat(m_selectStat, m_selectStat);
		}

		/// <summary>
		/// Only opens the "PopupReset" state; no points are refunded here. After NextState returns,
		/// this screen's widget and front fade are set active again.
		/// </summary>
		private void OnResetPoint(object args)
		{
			InControl.PlayerAction result			= args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				m_hudMng.NextState("PopupReset");

				m_widget.gameObject.SetActive(true);
				m_sprFadeFront.gameObject.SetActive(true);
			}

			HUDEventControl hudEvent	= args as HUDEventControl;

			if (hudEvent != null)
			{
				m_hudMng.NextState("PopupReset");

				m_widget.gameObject.SetActive(true);
				m_sprFadeFront.gameObject.SetActive(true);
			}
		}

		private void OnLeftMenu(object args)
		{
			InControl.PlayerAction result			= args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				LeftMenu();
			}

			HUDEventControl hudEvent	= args as HUDEventControl;

			if (hudEvent != null)
			{
				LeftMenu();
			}
		}

		private void OnRightMenu(object args)
		{
			InControl.PlayerAction result = args as InControl.PlayerAction;

			if (result != null && result.WasPressed)
			{
				RightMenu();
			}

			HUDEventControl hudEvent		= args as HUDEventControl;

			if (hudEvent != null)
			{
				RightMenu();
			}
		}

		void OnSelectMenu(object args)
		{
			HUDEventControl hudEvent		= args as HUDEventControl;
			
			if (hudEvent != null)
			{
				SelectMenu((int)hudEvent.data);
			}
		}

		/// <summary>
		/// Moves one page left and does nothing on page 0. SetMenuCharacter runs before m_indxMenu
		/// changes because it hides the container at the old index.
		/// </summary>
		private void LeftMenu()
		{
			int oldValue = m_indxMenu;

			oldValue--;

			if (oldValue < 0)
			{
				oldValue = 0;
				return;
			}

			SetMenuCharacter(oldValue);
			m_indxMenu = oldValue;

			Vector3 menuPosition = m_listMenu[m_indxMenu].widget.cachedTransform.position;

			// The menu FSM gets the target button's world position in "vMenuPos" before the event
			// is sent.
			m_fsmMenu.Fsm.GetFsmVector3("vMenuPos").Value = menuPosition;

			m_fsmMenu.SendEvent("Event_Left");
		}

		/// <summary>
		/// Moves one page right and stops at the last page, index m_countMenu − 1.
		/// </summary>
		private void RightMenu()
		{
			int oldValue = m_indxMenu;

			oldValue++;

			if (oldValue > m_countMenu - 1)
			{
				oldValue = m_countMenu - 1;
				return;
			}

			SetMenuCharacter(oldValue);
			m_indxMenu = oldValue;

			Vector3 menuPosition = m_listMenu[m_indxMenu].widget.cachedTransform.position;

			m_fsmMenu.Fsm.GetFsmVector3("vMenuPos").Value = menuPosition;

			m_fsmMenu.SendEvent("Event_Right");
		}

		/// <summary>
		/// Jumps straight to a clicked page. Clicking the current page is ignored, and the
		/// hide-old/show-new order matches LeftMenu.
		/// </summary>
		private void SelectMenu(int select)
		{
			if (select == m_indxMenu)
			{
				return;
			}

			SetMenuCharacter(select);
			m_indxMenu = select;

			Vector3 menuPosition = m_listMenu[m_indxMenu].widget.cachedTransform.position;

			m_fsmMenu.Fsm.GetFsmVector3("vMenuPos").Value = menuPosition;

			m_fsmMenu.SendEvent("Event_Left");
		}

		#endregion

		private void DestoryAbilityStatEffects()
		{
			for (int i = 0; i < m_listStats.Count; i++)
			{
				for(int j=0; j<m_listStats[i].Count; j++)
				{
					m_listStats[i][j].DestroyEffects();
				}
			}
		}

		/// <summary>
		/// Hides the container of the current page and shows the requested one. Page 1 is rebuilt
		/// every time it is shown, after ability-stat effects are cleared.
		/// </summary>
		private void SetMenuCharacter(int menu)
		{
			m_listMenuContainer[m_indxMenu].gameObject.SetActive(false);
			m_listMenuContainer[menu].gameObject.SetActive(true);

			if (menu == 1)
			{
				DestoryAbilityStatEffects();

				SetStatusInfo();
				SetPassiveSkills();
			}
		}

		/// <summary>
		/// Does nothing when either argument is null. The player's base Force, Stability and
		/// DecStability are added into the passed Ability before the calculators read it, so that
		/// object is changed in place. Each row goes to a fixed index in m_listStatus.
		/// </summary>
		private void ViewStatus(Ability ability, SDataPlayer player_data, ElementType elementType, AbnormalType abnormalType)
		{
			#region Param Check

			if (player_data == null)
			{
				return;
			}

			if (ability == null)
			{
				return;
			}

			#endregion

			ability.Force += player_data.Force;
			ability.Stability += player_data.Stability;
			ability.DecStability += player_data.DecStability;

			// EXP is shown as current over the level's End_Exp, in grey. All other rows are white.
			string exp = Util.AppendString(Player.Instance.EXP.ToString(), "/", player_data.End_Exp.ToString());
			m_listStatus[0].Init("EXP", exp, greyColor);

			string hp = Util.ConvertNumberForm(AbilityCalculator.GetMaxHP(player_data, ability));
			m_listStatus[1].Init("HP", hp, Color.white);

			string st = Util.ConvertNumberForm(AbilityCalculator.GetMaxST(player_data, ability));
			m_listStatus[2].Init("ST", st, Color.white);

			string atkPower = Util.ConvertNumberForm(AbilityCalculator.GetAttackPower(ability));
			m_listStatus[3].Init("ATTACKPOWER", atkPower, Color.white);

			string elementPower = Util.AppendString(Util.LocalizedNameString(elementType.ToString()), " ", Util.ConvertNumberForm(AbilityCalculator.GetElementPower(elementType, ability)));
			m_listStatus[4].Init("ELEMENTPOWER", elementPower, Color.white);

			string abnormalPower = Util.AppendString(Util.LocalizedNameString(abnormalType.ToString()), " ", Util.ConvertNumberForm(AbilityCalculator.GetAbnormalPower(abnormalType, ability)));
			m_listStatus[5].Init("ABNORMALPOWER", abnormalPower, Color.white);

			string crtical = Util.AppendString(Util.ReviseFloatError(AbilityCalculator.GetCriticalRate(ability), 2), '%');
			m_listStatus[6].Init("CRITICALRATE", crtical, Color.white);

			string forcePower = Util.ConvertNumberForm(AbilityCalculator.GetForce(player_data, ability));
			m_listStatus[7].Init("FORCE", forcePower, Color.white);

			string defPower = Util.ConvertNumberForm(AbilityCalculator.GetDefensePower(ability));
			m_listStatus[8].Init("DEFENSEPOWER", defPower, Color.white);

			string stabilityPower = Util.ConvertNumberForm(AbilityCalculator.GetStability(player_data, ability));
			m_listStatus[9].Init("STABILITY", stabilityPower, Color.white);

			string fire_d = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Fire, ability));
			m_listStatus[10].Init("FIRERESIST", fire_d, Color.white);

			string wind_d = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Wind, ability));
			m_listStatus[11].Init("WINDRESIST", wind_d, Color.white);

			string elec_d = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Electronic, ability));
			m_listStatus[12].Init("ELECTRONICRESIST", elec_d, Color.white);

			string dk_d = Util.ConvertNumberForm(AbilityCalculator.GetResist(ElementType.Darkness, ability));
			m_listStatus[13].Init("DARKNESSRESIST", dk_d, Color.white);
		}

		private void SetStatusInfo()
		{
			#region Init Params

			ElementType elementType						= ElementType.None;
			AbnormalType abnormalType						= AbnormalType.None;
			int guardLevel;

			#endregion

			// Element and abnormal types come from an equipped weapon. When several equipped items
			// are weapons the last one in the list wins, and with none both stay None.
			List<InventoryData> equippedItems		= Player.Instance.InvenMgr.GetEquippedItems();

			Ability adjustAbility					= AbilityCalculator.GetAbility(equippedItems);

			for (int i = 0; i < equippedItems.Count; i++)
			{
				InventoryData itemData				= equippedItems[i];

				SDataItem data						= SystemDataMgr.Instance.ItemMgr.Find(itemData.item_index);

				if (data.Category == ItemCategory.Weapon)
				{
					elementType = data.Ability.ElementType;
					abnormalType = data.Ability.AbnormalType;
					guardLevel = data.Ability.GuardLevel;
				}
			}

			// Level data is looked up by the player's current level and passed to ViewStatus,
			// which returns early if it is null.
			SDataPlayer sdata_player				= SystemDataMgr.Instance.PlayerMgr.Find(Player.Instance.Level);

			ViewStatus(adjustAbility, sdata_player, elementType, abnormalType);
		}

		private void DestroyPassives()
		{
			for (int i = 0; i < m_listPassive.Count; i++)
			{
				// DestroyImmediate removes the boxes at once, so a rebuild in the same frame
				// starts from an empty grid.
				GameObject.DestroyImmediate(m_listPassive[i].gameObject);
			}

			m_listPassive.Clear();
		}

		private void SortPassiveSkills()
		{
			// Sorts by m_value, highest first, by negating the comparison.
			m_listPassive.Sort(delegate (CharacterPassiveBox x, CharacterPassiveBox y) { return -x.m_value.CompareTo(y.m_value); });

			for (int i = 0; i < m_listPassive.Count; i++)
			{
				m_listPassive[i].transform.parent = m_gridPassiveLists.transform;
				m_listPassive[i].transform.localScale = Vector3.one;
				m_listPassive[i].transform.localRotation = Quaternion.identity;

				// These three skill types are reparented two levels above the grid and hidden.
				// They are then no longer grid children, so Reposition does not lay them out.
				if (m_listPassive[i].m_skillType == SkillType.AddShootableAttackPower)
				{
					m_listPassive[i].transform.parent = m_gridPassiveLists.transform.parent.parent;
					m_listPassive[i].gameObject.SetActive(false);
					continue;
				}
				else if (m_listPassive[i].m_skillType == SkillType.Pickup)
				{
					m_listPassive[i].transform.parent = m_gridPassiveLists.transform.parent.parent;
					m_listPassive[i].gameObject.SetActive(false);
					continue;
				}
				else if (m_listPassive[i].m_skillType == SkillType.DecSpecialAttackCoolTime)
				{
					m_listPassive[i].transform.parent = m_gridPassiveLists.transform.parent.parent;
					m_listPassive[i].gameObject.SetActive(false);
					continue;
				}
			}
		}

		/// <summary>
		/// Builds one passive box per SkillType value below MAX from the prefab, using stats from
		/// the equipped items. It then sorts them and resets the wrap range, grid layout, scroll
		/// position and clip offset so the list starts at its origin.
		/// </summary>
		private void SetPassiveSkills()
		{
			DestroyPassives();

			List<InventoryData> equippedItems		= Player.Instance.InvenMgr.GetEquippedItems();

			Ability adjustAbility					= AbilityCalculator.GetAbility(equippedItems);

			for (int i = 0; i < (int)SkillType.MAX; i++)
			{
				GameObject iconObj		= Instantiate(m_resPassiveBox, Vector3.zero, Quaternion.identity) as GameObject;
				CharacterPassiveBox iconComponent = iconObj.GetComponent<CharacterPassiveBox>();

				if(iconComponent != null)
				{
					m_listPassive.Add(iconComponent);

					iconComponent.Init(adjustAbility, (SkillType)i);
				}
			}

			SortPassiveSkills();

			m_wrapPassiveLists.SortBasedOnScrollMovement();
			m_wrapPassiveLists.minIndex					= -37;
			m_wrapPassiveLists.maxIndex					= 0;

			m_gridPassiveLists.Reposition();
			m_scrollPassiveLists.panel.cachedTransform.localPosition = Vector3.zero;
			m_scrollPassiveLists.panel.clipOffset = Vector2.zero;
			m_scrollPassiveLists.UpdateScrollbars(false);
			m_gridPassiveLists.Reposition();
		}

		/// <summary>
		/// The pad-control overlay is switched on only for a device binding whose active device
		/// exists and is named neither "Touch Input Device" nor "None". Mouse, None and any other
		/// binding type switch it off.
		/// </summary>
		private void OnChangedDevice(InControl.BindingSourceType bindType)
		{
			if (bindType == InControl.BindingSourceType.None || bindType == InControl.BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_CharacterOff");
			}
			else if (bindType == InControl.BindingSourceType.DeviceBindingSource)
			{
				if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null
					&& m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device"
					&& m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_CharacterOn");
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_CharacterOff");
				}
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_CharacterOff");
			}
		}

    }
}
