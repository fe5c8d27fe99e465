/*
 * Runs the in-stage battle HUD. It loads the current quest from saved user data. Each frame it
 * looks for the scene's GameMgr until one exists, and on the first find it wires the player,
 * checkpoint and companion-point events to HUD widgets and rolls the drop tables. UpdateProcessing
 * then refreshes the gauges, the boss and monster HP gauges placed over their world dummies, the
 * aim reticle, the fade, the pick button and the play time, and it pushes the buffered move vector
 * and command to the local player. Gamepad bindings and on-screen touch controls feed the same
 * handlers, and most of them only write m_command, m_vec2Move or m_vec2Look. Controls are linked
 * only after EventReadyGo sets m_bReadyGo. Leaving at the exit effect writes the rewards, the rank
 * and the clear flags to save data.
 */
namespace Ire
{
	using BehaviorDesigner.Runtime;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class HUDState_StagePlay : HUDState
	{
		/// <summary>
		/// Index of the last checkpoint whose reward was taken. It stays -1 until OnCheckPoint
		/// runs, and OnReviveRequest treats -1 as "revive at the stage start position".
		/// </summary>
		int m_storeCheckPoint = -1;

		/// <summary>
		/// Seconds after the last pickup before ProcessCheckChangeData writes and saves the
		/// inventory. Each new pickup sets the elapsed time back to zero, so a burst of pickups
		/// causes a single save.
		/// </summary>
		private const float m_fTimeChanging = 3.0f;

		[Header("Resources")]

		public GameObject m_resLeaveEnity;
		/// <summary>
		/// Prefab for the pickup notification rows. Awake adds it to the UI pool and AddTossInfo
		/// spawns copies of it under m_gridToss.
		/// </summary>
		public GameObject m_resTossInfo;
		
		[Space(10)]
		public UISprite m_spriteFadeInOut;
		public InControl.TouchManager m_touchMgr;
		public InControl.CustomTouchStickControl m_stickMove;
		public UISprite m_spriteAim;

		public UISprite m_spriteHp;
		public UISprite m_spriteStamina;

		public UISlider m_sliderHp;
		public UISlider m_sliderStamina;
		public UISlider m_sliderStability;

		public UISprite m_spriteSkillDelay;
		public UISprite m_spriteStHighlight;

		public Transform m_trsRootParticleSuperCombo;
		public Transform m_trsRootParticleAddGauge;

		public UILabel m_labelDamagePlayer;
		public UILabel m_labelPotionCount;
		public UILabel m_labelSummonCost;

		public List<BossGauge> m_listBossGauges;
		public List<BossGauge> m_listMonsterGauges;

		public UIWidget m_containerCombos;
		public UISlider m_sliderCombos;
		public UILabel m_labelGuardStance;
		public List<UISprite> m_listSpriteCombos;

		public UIGrid m_gridToss;

		public List<ParticleSystem> m_listParticleSkills;
		public List<ParticleSystem> m_listParticleCombos;

		public ParticleSystem m_particleBattleSkill;

		[Header("FSM")]

		[Space(10)]

		public PlayMakerFSM m_fsmEncounter;
		public PlayMakerFSM m_fsmEnding;
		public PlayMakerFSM m_fsmHudInOut;
		public PlayMakerFSM m_fsmHunted;

		[Space(10)]

		[Header("Controls")]

		public HUDEventControlButton m_controlPause;

		public HUDEventControlAction m_controlAttack1;
		public HUDEventControlAction m_controlAttack2;
		public HUDEventControlAction m_controlSkill;
		public HUDEventControlAction m_controlPotion;

		public HUDEventControlAction m_controlGuard;
		public HUDEventControlAction m_controlEvade;
		public HUDEventControlAction m_controlAim;
		public HUDEventControlAction m_controlPick;

		public HUDEventControlButton m_btSkip;

		public HUDEventControlButton m_checkAutoRun;
		public HUDEventControlButton m_checkAutoTarget;
		public HUDEventControlButton m_checkGesture;

		[Space(10)]

		public HUDEventControlButton[] m_arGestures;

		[Space(10)]

		public UILabel m_labelQuestRegion;
		public UILabel m_labelQuestName;
		public UILabel m_labelPlayTime;

		[Space(10)]
		public HUDState_StageRevive m_stateRevive;

		[Header("Containers")]

		public UIWidget m_widgetSkip;

		GameMgr m_gameMgr;
		ItemSpawner[] m_arItemSpawn;
		PlayCheckPoint[] m_arCheckPoint;
		PlayCompanionPoint[] m_arCompanionPoint;

		/// <summary>
		/// Working vectors for HUD canvas positions and stick input. m_vec2Move and m_vec2Look keep
		/// the last stick values until UnLinkEventControls zeroes them.
		/// </summary>
		Vector2 m_vec2CanvasAim = Vector2.zero;
		Vector2 m_vec2Monster = Vector2.zero;
		Vector2 m_vec2Look = Vector2.zero;
		Vector2 m_vec2Move = Vector2.zero;

		/// <summary>
		/// Index of the checkpoint or companion point the player stands at. A value equal to the
		/// array length means none, which is why ActionPick tests each index with "&lt; Length".
		/// </summary>
		int m_indxCheckPoint = 0;
		int m_indxCompanionPoint = 0;

		/// <summary>
		/// Charge level reported by the player's OnEventChargeSkill, with -1 meaning not charging.
		/// While it is not -1, OnSkill skips its stamina, neutral-animation and delay checks.
		/// </summary>
		int m_nCountChargeSkill = -1;

		/// <summary>
		/// Command buffered by the input handlers and sent to the player every frame by
		/// ProcessCommand. It persists until OnActionNone, StateDisable or UnLinkEventControls sets
		/// it back to None.
		/// </summary>
		Command m_command = Command.None;

		/// <summary>
		/// True while a skill charge is in progress and its final particle has not yet played;
		/// OnChargeSkill uses it to decide whether a released charge still shows the last particle.
		/// </summary>
		bool m_bSkilled = false;

		/// <summary>
		/// Gate that OnSkill checks when no charge is active. ProcessRage rewrites it every frame,
		/// and it is false only while the rage gauge is full.
		/// </summary>
		bool m_bSkillDelayed = false;
		float m_fTimeDelaySkill = 0.0f;

		/// <summary>
		/// Super combo picked at random from m_listWeaponCombos when the gauge fills. m_queueCombos
		/// holds the commands the player still has to enter.
		/// </summary>
		SDataComboAttack m_superCombo;
		List<SDataComboAttack> m_listWeaponCombos = null;
		Queue<Command> m_queueCombos = new Queue<Command>();

		/// <summary>
		/// m_bSuperCombo is true while a combo sequence is shown and accepts input, and false while
		/// the gauge is filling. m_isPlayingCombo turns true once the first command of the sequence
		/// has matched.
		/// </summary>
		bool m_bSuperCombo = false;
		bool m_isPlayingCombo = false;

		bool m_bFadeIn = false;

		/// <summary>
		/// Breakable-part pickers grouped by the monster that exposed them. OnShowBreakablePart
		/// adds to it, OnReleaseGroggy removes a monster's entry, and a successful part pick clears
		/// every list.
		/// </summary>
		Dictionary<MoveController, List<Picker>> m_dicPicker = new Dictionary<MoveController, List<Picker>>();
		Picker m_curPicker;

		/// <summary>
		/// Set once by EventReadyGo. Until then StateEnable and StateDisable do nothing and an
		/// application pause does not open the pause state.
		/// </summary>
		bool m_bReadyGo = false;

		/// <summary>
		/// Exit effect spawned on quest success. While it exists, ProcessCheckLeaver shows the pick
		/// button near it, and ActionPick handles it before every other pick target.
		/// </summary>
		Transform m_trsLeaveEffect = null;

		/// <summary>
		/// m_bEnding is set once the exit is picked. m_bCutScene covers cutscenes that start during
		/// play, and the encounter and ending flags cover the opening and closing cutscenes. Any
		/// one of them halts ProcessFadeInOut and suppresses the auto-pause.
		/// </summary>
		bool m_bEnding = false;
		bool m_bCutScene = false;
		bool m_bEncounterCut = false;
		bool m_bEndingCut = false;

		/// <summary>
		/// Seconds the aim input has been held while the camera is locked. It is capped at 0.5, and
		/// the cap decides tap versus hold in OnAim.
		/// </summary>
		float m_fAimDelay = 0.0f;
		
		SDataQuest m_quest;

		public SDataQuest QuestData
		{
			get { return m_quest; }
		}

		/// <summary>
		/// Set by OnPickupItem so that ProcessCheckChangeData saves the inventory once
		/// m_fDeltaChanging reaches m_fTimeChanging.
		/// </summary>
		bool m_bChangeData = false;
		float m_fDeltaChanging = 0.0f;

		Ability m_abilityPlayer;
		/// <summary>
		/// Position of the player's spawner, captured in FindGameManager. It is the revive point
		/// when no checkpoint has been stored.
		/// </summary>
		Vector3 m_vStartPosition;

		/// <summary>
		/// Font size of the damage label, read in Awake and passed to Util.SetDamageSize as the
		/// base size on every hit.
		/// </summary>
		float m_fDefaultDamageSize;
		/// <summary>
		/// True only while a physical gamepad is the active device. Gesture toggles send pad-hint
		/// FSM events only in that case.
		/// </summary>
		bool m_isPadOn = false;

		/// <summary>
		/// Starts the screen fade-in, sends the encounter FSM its start event, loads the quest from
		/// save data, pools the pickup row prefab and records the default damage font size.
		/// </summary>
		void Awake()
		{
			m_stateName = "StagePlay";
			FadeIn();

			m_fsmEncounter.SendEvent("Event_Start");

			InitCurrentQuest();

			Pools.AddToUIPool(
				m_resTossInfo,
				Vector3.zero
				, Quaternion.identity);

			m_fDefaultDamageSize = m_labelDamagePlayer.fontSize;
		}

		/// <summary>
		/// Reads the saved act and level and picks the quest from that act's list for the player's
		/// play rounds, indexed by level. If GameCore or SystemDataMgr is not initialized, or
		/// either key fails to load, m_quest stays null. Every null-quest path then falls back: 5
		/// potions, no quest labels, the "Shadow Defeated" banner and QuestRank.None.
		/// </summary>
		void InitCurrentQuest()
		{
			if (!GameCore.IsInitialized)
				return;

			int curQuestAct;
			if (SaveDataMgr.LoadUserData("CurQuestAct", out curQuestAct))
			{
				if (SystemDataMgr.Instance.IsInitialized)
				{
					List<SDataQuest> act1List = SystemDataMgr.Instance.QuestMgr.GetQuestsList(curQuestAct, Player.Instance.PlayRounds);

					int curQuestLevel;
					if (SaveDataMgr.LoadUserData("CurQuestLevel", out curQuestLevel))
					{
						m_quest = act1List[curQuestLevel];
					}
				}
			}
		}

		/// <summary>
		/// Starts play once. The flag is set before StateEnable because StateEnable returns early
		/// while m_bReadyGo is false, so the controls would never link. The pick button is hidden,
		/// and the toss tooltip is scheduled 5 seconds later.
		/// </summary>
		void EventReadyGo()
		{
			if (m_bReadyGo)
				return;

			m_bReadyGo = true;

			m_gameMgr.OnStartPlay();

			this.StateEnable();

			ActivePicker(false);

			m_hudMng.Invoke("ToolTipToss", 5.0f);
		}

		/// <summary>
		/// One-time setup. The player's ability is fetched before HUD_Initialize because
		/// InitHpGauge reads it, and FindGameManager runs first so that HUD_Initialize has the
		/// manager and the checkpoint arrays. If no GameMgr exists yet, HUD_Initialize makes no
		/// subscriptions, and the m_bInitialize guard means this method does not run a second time.
		/// </summary>
		public override void Initialize(HudMng hudMng, int state)
		{
			if (m_bInitialize)
			{
				return;
			}

			m_bInitialize = true;
			Player.Instance.GetAbility(out m_abilityPlayer);

			m_hudMng = hudMng;
			m_state = state;

			FindGameManager();
			HUD_Initialize();
		}

		/// <summary>
		/// Widens the HP and stamina bars by the player's max-HP and max-stamina skill values,
		/// scaled by 0.0001. The width grows by rate times half its width, rounded. Example: width
		/// 400 and skill value 5000 give rate 0.5, and 0.5*200 + 0.5 + 400 = 500.5, truncated to
		/// 500. A value of 10000 would add 50%.
		/// </summary>
		void InitHpGauge()
		{
			m_spriteHp.color = Util.GetAbnormalHPColor(AbnormalType.None);

			if (m_abilityPlayer != null)
			{
				var rate = m_abilityPlayer.GetSkillValue(SkillType.AddMaxHP)*0.0001f;
				m_spriteHp.width = (int)(rate * (m_spriteHp.width * 0.5f) + 0.5f + m_spriteHp.width);

				rate = m_abilityPlayer.GetSkillValue(SkillType.AddMaxST) * 0.0001f;
				m_spriteStamina.width = (int)(rate * (m_spriteStamina.width * 0.5f) + 0.5f + m_spriteStamina.width);
			}
		}

		/// <summary>
		/// Deactivates every skill-charge and combo-step particle so that each one starts from a
		/// clean, inactive state the next time it is triggered.
		/// </summary>
		void InitParticleControls()
		{
			for (int i = 0; i < m_listParticleSkills.Count; ++i)
			{
				m_listParticleSkills[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < m_listParticleCombos.Count; ++i)
			{
				m_listParticleCombos[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Does nothing before ready-go. It shows the touch controls (the first child of the touch
		/// manager), links all inputs, resets the particles and syncs the pad or touch hints with
		/// the last input type.
		/// </summary>
		public override void StateEnable()
		{
			if (false == m_bReadyGo)
				return;

			m_touchMgr.transform.GetChild(0).gameObject.SetActive(true);

			LinkEventControls();

			InitParticleControls();

			var type = m_hudMng.m_bindControls.PlayerActions.LastInputType;
			OnChangedDevice(type);
		}

		/// <summary>
		/// Mirrors StateEnable. It clears the buffered command and sends a zero move and look
		/// straight to the player, so the character does not keep the last input while another HUD
		/// state is active. It then unlinks the inputs and turns the pad hints off.
		/// </summary>
		public override void StateDisable()
		{
			if (false == m_bReadyGo)
				return;

			m_touchMgr.transform.GetChild(0).gameObject.SetActive(false);

			OnActionNone(null);
			m_gameMgr.LocalPlayer.SetCommand(Vector3.zero, m_command);
			m_gameMgr.LocalPlayer.SetLook(Vector3.zero);

			UnLinkEventControls();

			InitParticleControls();

			m_hudMng.m_fsmPadControl.SendEvent("Event_PadOff");
		}

		/// <summary>
		/// FindGameManager runs first so that the steps after it see a GameMgr as soon as the scene
		/// has one, and each step checks for null itself. ProcessCheckLeaver runs after
		/// ProcessCheckPicker, and both set the pick button, so near the exit effect the leaver's
		/// decision is the one that stands.
		/// </summary>
		public override void UpdateProcessing()
		{
			FindGameManager();

			ProcessHealthProgressBar();
			ProcessStaminaProgressBar();
			ProcessStabilityProgressBar();
			ProcessLookAim();
			ProcessMonsterInfomation();
			ProcessCommand();
			ProcessCheckingParticleState();
			ProcessCheckingSTHighlight();
			ProcessFadeInOut();
			ProcessCheckPicker();
			ProcessCheckLeaver();
			ProcessRage();
			ProcessCheckChangeData();
			ProcessCheckTime();
		}

		/// <summary>
		/// Removes every subscription made in HUD_Initialize and clears the player's IsAltar flag.
		/// </summary>
		public override void Destroy()
		{
			HUD_Destroy();

			Player.Instance.IsAltar = false;
		}

		/// <summary>
		/// Hides the damage label, then, if a GameMgr was found, subscribes to its quest, part,
		/// groggy, revive and pickup events and to the local player's events. It sets the potion
		/// count, hooks up each checkpoint and companion point, widens the bars, fills the quest
		/// labels and syncs the option toggles. It finishes by deciding whether an opening cutscene
		/// plays.
		/// </summary>
		void HUD_Initialize()
		{
			OnHideDamagePlayer();

			if (m_gameMgr == null)
				return;

			m_gameMgr.OnEventSuccessQuest += OnQuestSuccess;
			m_gameMgr.OnEventShowBreakablePart += OnShowBreakablePart;
			m_gameMgr.OnEventReleaseGroggy += OnReleaseGroggy;
			m_gameMgr.OnEventReviveRequest += OnReviveRequest;

			m_gameMgr.OnEventPickupItem += OnPickupItem;

			m_gameMgr.LocalPlayer.OnEventPotion += UsePotion;
			m_gameMgr.LocalPlayer.OnEventChargeSkill += OnChargeSkill;
			m_gameMgr.LocalPlayer.OnEventSetAbnormalHPGauge += OnAbnormalHPGauge;
			m_gameMgr.LocalPlayer.OnEventNotEnoughStamina += OnNotEnoughStamina;
			m_gameMgr.LocalPlayer.OnEventSetCombo += OnSetCombo;
			m_gameMgr.LocalPlayer.OnEventClearCombo += OnClearCombo;
			m_gameMgr.LocalPlayer.OnEventSetSuperComboGauge += OnSuperComboGague;
			m_gameMgr.LocalPlayer.OnEventStartCutScene += OnStartCutScene;
			m_gameMgr.LocalPlayer.OnEventEndCutScene += OnEndCutScene;

			m_gameMgr.LocalPlayer.OnEventDamage += OnDamagePlayer;

			// The potion stock comes from the quest's RecoveryPotion, or is 5 when no quest is
			// loaded. SaveLastRecovery is called only after this value is set.
			if (m_quest != null)
			{
				m_gameMgr.Recovery = m_quest.RecoveryPotion;
				m_labelPotionCount.text = m_gameMgr.Recovery.ToString();
			}
			else
			{
				m_gameMgr.Recovery = 5;
				m_labelPotionCount.text = m_gameMgr.Recovery.ToString();
			}
		
			m_gameMgr.SaveLastRecovery();

			for (int i = 0; i < m_arCheckPoint.Length; ++i)
			{
				m_arCheckPoint[i].OnEventEnablePick += OnEnableCheckPoint;
				m_arCheckPoint[i].OnEventDisablePick += OnDisableCheckPoint;
				m_arCheckPoint[i].OnEventPicked += OnCheckPoint;
			}

			for (int i = 0; i < m_arCompanionPoint.Length; ++i)
			{
				m_arCompanionPoint[i].OnEventEnablePick += OnEnableCompanionPoint;
				m_arCompanionPoint[i].OnEventDisablePick += OnDisableCompanionPoint;
				m_arCompanionPoint[i].OnEventPicked += OnCompanionPoint;
			}

			InitHpGauge();

			if (m_quest != null)
			{
				// The quest name and region labels both come from the first EventFlow entry,
				// localized through two different tables.
				m_labelQuestName.text = Util.LocalizedNameString(m_quest.EventFlow[0].ToString());
				m_labelQuestRegion.text = Util.LocalizedTooltipString(m_quest.EventFlow[0].ToString());
			}

			m_btSkip.OnEventClick += OnSkip;
			// Sets the toggles to the stored GameCore option values so that the HUD matches
			// options loaded earlier.
			m_checkAutoRun.GetComponent<UIToggle>().Set(GameCore.AutoRun, true);
			m_checkAutoTarget.GetComponent<UIToggle>().Set(GameCore.AutoLock, true);

			this.CheckEncounterCutscene();
		}

		/// <summary>
		/// Exact mirror of the subscriptions in HUD_Initialize. Any event added there needs its
		/// removal here, or the HUD stays attached to the manager and the player after it is
		/// destroyed.
		/// </summary>
		void HUD_Destroy()
		{
			if (m_gameMgr == null)
				return;

			m_gameMgr.OnEventSuccessQuest -= OnQuestSuccess;
			m_gameMgr.OnEventShowBreakablePart -= OnShowBreakablePart;
			m_gameMgr.OnEventReleaseGroggy -= OnReleaseGroggy;
			m_gameMgr.OnEventReviveRequest -= OnReviveRequest;

			m_gameMgr.OnEventPickupItem -= OnPickupItem;

			m_gameMgr.LocalPlayer.OnEventPotion -= UsePotion;
			m_gameMgr.LocalPlayer.OnEventChargeSkill -= OnChargeSkill;
			m_gameMgr.LocalPlayer.OnEventSetAbnormalHPGauge -= OnAbnormalHPGauge;
			m_gameMgr.LocalPlayer.OnEventNotEnoughStamina -= OnNotEnoughStamina;
			m_gameMgr.LocalPlayer.OnEventSetCombo -= OnSetCombo;
			m_gameMgr.LocalPlayer.OnEventClearCombo -= OnClearCombo;
			m_gameMgr.LocalPlayer.OnEventSetSuperComboGauge -= OnSuperComboGague;
			m_gameMgr.LocalPlayer.OnEventStartCutScene -= OnStartCutScene;
			m_gameMgr.LocalPlayer.OnEventEndCutScene -= OnEndCutScene;
			m_gameMgr.LocalPlayer.OnEventDamage -= OnDamagePlayer;

			for (int i = 0; i < m_arCheckPoint.Length; ++i)
			{
				m_arCheckPoint[i].OnEventEnablePick -= OnEnableCheckPoint;
				m_arCheckPoint[i].OnEventDisablePick -= OnDisableCheckPoint;
				m_arCheckPoint[i].OnEventPicked -= OnCheckPoint;
			}

			for (int i = 0; i < m_arCompanionPoint.Length; ++i)
			{
				m_arCompanionPoint[i].OnEventEnablePick -= OnEnableCompanionPoint;
				m_arCompanionPoint[i].OnEventDisablePick -= OnDisableCompanionPoint;
				m_arCompanionPoint[i].OnEventPicked -= OnCompanionPoint;
			}

			m_btSkip.OnEventClick -= OnSkip;
		}

		void InitEncounterPlayer()
		{
			m_gameMgr.LocalPlayer.CharacterAnimation.PlayAnimation("Encounter");
		}

		/// <summary>
		/// Spawns the exit effect once, 1.1 units above the quest-success position, sets all of its
		/// particle systems to loop and play, and then shows the hunted banner.
		/// </summary>
		void InitLeaveEffect(Vector3 pos)
		{
			if (m_trsLeaveEffect != null)
				return;

			pos += Vector3.up*1.1f;
			var leaveEffect = Instantiate(
				m_resLeaveEnity
				, pos
				, Quaternion.identity) as GameObject;
			m_trsLeaveEffect = leaveEffect.transform;

			var arParticles = leaveEffect.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < arParticles.Length; ++i)
			{
				arParticles[i].loop = true;
				arParticles[i].Play();
			}

			SetHuntedEffect();
		}

		/// <summary>
		/// Puts the localized hunted name of the quest into the hunted FSM's "name" string
		/// variable. It uses "Shadow Defeated" when there is no quest or the name is empty, then
		/// starts the FSM.
		/// </summary>
		void SetHuntedEffect()
		{
			string curQuest = string.Empty;
			if (m_quest != null)
			{
				if (!string.IsNullOrEmpty(m_quest.HuntedName))
					curQuest = Util.LocalizedNameString(m_quest.HuntedName);
			}

			if (string.IsNullOrEmpty(curQuest))
				m_fsmHunted.Fsm.GetFsmString("name").Value = "Shadow Defeated";
			else
				m_fsmHunted.Fsm.GetFsmString("name").Value = curQuest;

			m_fsmHunted.SendEvent("Event_Start");
		}

		/// <summary>
		/// Loads the combo list for the weapon type only once. InitGaugeSuperCombo resets the
		/// display, and InitSuperCombos then picks and shows a combo straight away whenever the
		/// list is not null.
		/// </summary>
		void InitWeaponCombos(ItemType type)
		{
			if (null == m_listWeaponCombos)
			{
				m_listWeaponCombos = SystemDataMgr.Instance.ComboAttackMgr.Find(type);

				InitGaugeSuperCombo();
				InitSuperCombos();
			}
		}

		/// <summary>
		/// Picks a random combo, queues its commands and shows one sprite per step, named after the
		/// command. The sprites are centered on x=0, 120 units apart. With an even count of 4 (mod
		/// 2), the x values are -180, -60, 60 and 180. With an odd count of 3 (mod 1), they are
		/// -120, 0 and 120.
		/// </summary>
		void InitSuperCombos()
		{
			if (null == m_listWeaponCombos)
				return;

			m_bSuperCombo = true;

			m_containerCombos.gameObject.SetActive(false);
			m_labelGuardStance.gameObject.SetActive(false);

			m_superCombo = m_listWeaponCombos[UnityEngine.Random.Range(0, m_listWeaponCombos.Count)];
			int nCountCombo = m_superCombo.Combo.Length;

			for (int i = 0; i < nCountCombo; ++i)
			{
				m_queueCombos.Enqueue(m_superCombo.Combo[i]);
				m_listSpriteCombos[i].spriteName = m_superCombo.Combo[i].ToString();
				m_listSpriteCombos[i].gameObject.SetActive(true);
			}

			int mod = nCountCombo / 2;
			if (nCountCombo % 2 == 0)
			{
				for (int i = 0; i < nCountCombo; ++i)
				{
					var vec = m_listSpriteCombos[i].cachedTransform.localPosition;
					float x = 0.0f;

					if (i < mod)
					{
						x = 60.0f - 120.0f * (mod - i);
					}
					else
					{
						x = -60.0f + (120.0f + 120.0f * ( i - mod ));
					}

					vec.Set(x, vec.y, vec.z);
					m_listSpriteCombos[i].cachedTransform.localPosition = vec;
				}
			}
			else
			{
				for (int i = 0; i < nCountCombo; ++i)
				{
					var vec = m_listSpriteCombos[i].cachedTransform.localPosition;
					float x = 0.0f;

					if (i == mod)
					{
						x = 0.0f;
					}
					else if (i < mod)
					{
						x = -120.0f * (mod - i);
					}
					else
					{
						x = 120.0f * (i - mod);
					}

					vec.Set(x, vec.y, vec.z);
					m_listSpriteCombos[i].cachedTransform.localPosition = vec;
				}
			}			
		}

		/// <summary>
		/// Refills the queue with every step of the current combo, so the player has to enter the
		/// sequence again from its first command.
		/// </summary>
		void ResetComboQueue()
		{
			m_queueCombos.Clear();
			int nCountCombo = m_superCombo.Combo.Length;

			for (int i = 0; i < nCountCombo; ++i)
			{
				m_queueCombos.Enqueue(m_superCombo.Combo[i]);
			}
		}

		/// <summary>
		/// Only acts while a sequence is in progress. It plays the success particle and returns to
		/// gauge mode, which sets m_bSuperCombo to false so gauge updates are accepted again.
		/// </summary>
		void SuccessSuperCombo()
		{
			if (m_isPlayingCombo)
			{
				m_isPlayingCombo = false;

				Util.PlayParticle("Particle/UI/UI_SuccessCombo_01", m_trsRootParticleSuperCombo.transform);
				InitGaugeSuperCombo();
			}
		}

		/// <summary>
		/// Also runs by name through Invoke as the 2-second timeout between steps, so the pending
		/// timeout is cancelled first. It resets the queue only when a sequence is in progress, and
		/// the combo stays on screen for a new attempt.
		/// </summary>
		public void FailCombo()
		{
			CancelInvoke("FailCombo");
			if (false == m_bSuperCombo)
				return;

			if (m_isPlayingCombo)
			{
				m_isPlayingCombo = false;

				ResetComboQueue();
			}
		}

		/// <summary>
		/// Switches the widget into gauge mode: the combo container is shown with its slider at
		/// zero, and the guard-stance label and all step sprites are hidden.
		/// </summary>
		void InitGaugeSuperCombo()
		{
			m_bSuperCombo = false;

			m_containerCombos.gameObject.SetActive(true);
			m_sliderCombos.sliderValue = 0.0f;

			m_labelGuardStance.gameObject.SetActive(false);

			for (int i = 0; i < m_listSpriteCombos.Count; ++i)
			{
				m_listSpriteCombos[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Pad bindings and touch controls point at the same handlers, which tell them apart by the
		/// type of the argument. Guard and aim also receive the touch pressing events while held.
		/// Every += here has a matching -= in UnLinkEventControls. StateEnable and StateDisable
		/// must stay paired, or each handler gets added again and fires twice.
		/// </summary>
		void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnAttack1;
			m_hudMng.m_bindControls.OnActionB += OnAttack2;
			m_hudMng.m_bindControls.OnActionX += OnGuard;
			m_hudMng.m_bindControls.OnActionY += OnEvade;
			m_hudMng.m_bindControls.OnActionL1 += OnAim;
			m_hudMng.m_bindControls.OnActionL2 += OnPick;
			m_hudMng.m_bindControls.OnActionR1 += OnSkill;
			m_hudMng.m_bindControls.OnActionR2 += OnPotion;
			m_hudMng.m_bindControls.OnPadLeft += OnAutoRun;
			m_hudMng.m_bindControls.OnPadRight += OnAutoTarget;
			m_hudMng.m_bindControls.OnPadDown += OnGesture;
			m_hudMng.m_bindControls.OnMove += OnMove;
			m_hudMng.m_bindControls.OnLook += OnLook;
			m_hudMng.m_bindControls.OnPause += OnPause;
			m_hudMng.m_bindControls.OnBack += OnPause;
			m_controlPause.OnEventClick += OnPause;

			m_controlAttack1.OnEventPointDown += OnAttack1;
			m_controlAttack2.OnEventPointDown += OnAttack2;
			m_controlSkill.OnEventPointDown += OnSkill;
			m_controlPotion.OnEventPointDown += OnPotion;
			m_controlGuard.OnEventPointDown += OnGuard;
			m_controlGuard.OnEventPressing += OnGuard;
			m_controlAim.OnEventPointDown += OnAim;
			m_controlAim.OnEventPressing += OnAim;
			m_controlAim.OnEventPointUp += OnAim;
			m_controlEvade.OnEventPointDown += OnEvade;
			m_controlPick.OnEventPointDown += OnPick;

			m_checkAutoRun.OnEventClick += OnAutoRun;
			m_checkAutoTarget.OnEventClick += OnAutoTarget;
			m_checkGesture.OnEventClick += OnGesture;

			m_arGestures[0].OnEventClick += OnExcuteGesture1;
			m_arGestures[1].OnEventClick += OnExcuteGesture2;
			m_arGestures[2].OnEventClick += OnExcuteGesture3;
			m_arGestures[3].OnEventClick += OnExcuteGesture4;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		/// <summary>
		/// Clears the buffered command and the stick vectors before unlinking, so no stale input is
		/// sent to the player afterwards.
		/// </summary>
		void UnLinkEventControls()
		{
			m_command = Command.None;

			m_vec2Move = Vector2.zero;
			m_vec2Look = Vector2.zero;

			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnAttack1;
			m_hudMng.m_bindControls.OnActionB -= OnAttack2;
			m_hudMng.m_bindControls.OnActionX -= OnGuard;
			m_hudMng.m_bindControls.OnActionY -= OnEvade;
			m_hudMng.m_bindControls.OnActionL1 -= OnAim;
			m_hudMng.m_bindControls.OnActionL2 -= OnPick;
			m_hudMng.m_bindControls.OnActionR1 -= OnSkill;
			m_hudMng.m_bindControls.OnActionR2 -= OnPotion;
			m_hudMng.m_bindControls.OnPadLeft -= OnAutoRun;
			m_hudMng.m_bindControls.OnPadRight -= OnAutoTarget;
			m_hudMng.m_bindControls.OnPadDown -= OnGesture;
			m_hudMng.m_bindControls.OnMove -= OnMove;
			m_hudMng.m_bindControls.OnLook -= OnLook;
			m_hudMng.m_bindControls.OnPause -= OnPause;
			m_hudMng.m_bindControls.OnBack -= OnPause;
			m_controlPause.OnEventClick -= OnPause;

			m_controlAttack1.OnEventPointDown -= OnAttack1;
			m_controlAttack2.OnEventPointDown -= OnAttack2;
			m_controlSkill.OnEventPointDown -= OnSkill;
			m_controlPotion.OnEventPointDown -= OnPotion;
			m_controlGuard.OnEventPointDown -= OnGuard;
			m_controlGuard.OnEventPressing -= OnGuard;
			m_controlAim.OnEventPointDown -= OnAim;
			m_controlAim.OnEventPressing -= OnAim;
			m_controlAim.OnEventPointUp -= OnAim;
			m_controlEvade.OnEventPointDown -= OnEvade;
			m_controlPick.OnEventPointDown -= OnPick;

			m_checkAutoRun.OnEventClick -= OnAutoRun;
			m_checkAutoTarget.OnEventClick -= OnAutoTarget;
			m_checkGesture.OnEventClick -= OnGesture;

			m_arGestures[0].OnEventClick -= OnExcuteGesture1;
			m_arGestures[1].OnEventClick -= OnExcuteGesture2;
			m_arGestures[2].OnEventClick -= OnExcuteGesture3;
			m_arGestures[3].OnEventClick -= OnExcuteGesture4;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		/// <summary>
		/// While the gesture menu is open, the d-pad picks gestures instead of options: up is
		/// gesture 1, right is 2, down is 3 and left is 4. Up is bound only in this mode.
		/// UnlinkEventPadSelectGesture restores the option bindings.
		/// </summary>
		void LinkEventPadSelectGesture()
		{
			m_hudMng.m_bindControls.OnPadLeft -= OnAutoRun;
			m_hudMng.m_bindControls.OnPadRight -= OnAutoTarget;
			m_hudMng.m_bindControls.OnPadDown -= OnGesture;

			m_hudMng.m_bindControls.OnPadLeft += OnExcuteGesture4;
			m_hudMng.m_bindControls.OnPadDown += OnExcuteGesture3;
			m_hudMng.m_bindControls.OnPadRight += OnExcuteGesture2;
			m_hudMng.m_bindControls.OnPadUp += OnExcuteGesture1;
		}

		void UnlinkEventPadSelectGesture()
		{
			m_hudMng.m_bindControls.OnPadLeft -= OnExcuteGesture4;
			m_hudMng.m_bindControls.OnPadDown -= OnExcuteGesture3;
			m_hudMng.m_bindControls.OnPadRight -= OnExcuteGesture2;
			m_hudMng.m_bindControls.OnPadUp -= OnExcuteGesture1;

			m_hudMng.m_bindControls.OnPadLeft += OnAutoRun;
			m_hudMng.m_bindControls.OnPadRight += OnAutoTarget;
			m_hudMng.m_bindControls.OnPadDown += OnGesture;
		}

		/// <summary>
		/// Bound to the OnActionNone binding; it clears the buffered command so a finished press
		/// stops being sent.
		/// </summary>
		void OnActionNone(object args)
		{
			m_command = Command.None;
		}

		/// <summary>
		/// Flips auto-run, updates the toggle to match, and writes and saves the application data
		/// at once, so the option persists even if the stage is left abruptly.
		/// </summary>
		void SaveAutoRun()
		{
			GameCore.AutoRun = !GameCore.AutoRun;
			m_checkAutoRun.GetComponent<UIToggle>().Set(GameCore.AutoRun, true);

			SaveDataMgr.WriteApplicationData("OptionAutoRun", GameCore.AutoRun);
			SaveDataMgr.SaveApplicationData();
		}

		void SaveAutoLock()
		{
			GameCore.AutoLock = !GameCore.AutoLock;
			m_checkAutoTarget.GetComponent<UIToggle>().Set(GameCore.AutoLock, true);

			SaveDataMgr.WriteApplicationData("OptionAutoLock", GameCore.AutoLock);
			SaveDataMgr.SaveApplicationData();
		}

		/// <summary>
		/// A pad action toggles only on its press edge, while each HUDEventControl click toggles
		/// once. OnAutoTarget follows the same pattern for auto-lock.
		/// </summary>
		void OnAutoRun(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					SaveAutoRun();
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					SaveAutoRun();
				}
			}
		}

		void OnAutoTarget(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					SaveAutoLock();
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					SaveAutoLock();
				}
			}
		}

		/// <summary>
		/// On a pad press it flips the gesture toggle, remaps the d-pad to gesture selection and,
		/// with a gamepad active, swaps the pad hints between the option and gesture sets. The
		/// touch path only remaps the d-pad and leaves the toggle as it is.
		/// </summary>
		void OnGesture(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					var toggle = m_checkGesture.GetComponent<UIToggle>();

					toggle.Set(!toggle.value, true);

					LinkEventPadSelectGesture();

					if (m_isPadOn)
					{
						if (toggle.value)
						{
							m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
							m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOn");
						}
						else
						{
							m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOn");
							m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOff");
						}
					}
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					LinkEventPadSelectGesture();
				}
			}
		}

		/// <summary>
		/// Plays the gesture for index 0 to 3, which follows the m_arGestures order. It flips the
		/// toggle back, restores the option d-pad mapping and updates the pad hints the same way
		/// OnGesture does.
		/// </summary>
		void ExcuteGesture(int indx)
		{
			m_gameMgr.LocalPlayer.PlayGesture(indx);

			var toggle = m_checkGesture.GetComponent<UIToggle>();

			toggle.Set(!toggle.value, true);

			UnlinkEventPadSelectGesture();

			if (m_isPadOn)
			{
				if (toggle.value)
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
					m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOn");
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOn");
					m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOff");
				}
			}
		}

		void OnExcuteGesture1(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					ExcuteGesture(0);
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					ExcuteGesture(0);
				}
			}
		}

		void OnExcuteGesture2(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					ExcuteGesture(1);
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					ExcuteGesture(1);
				}
			}
		}

		void OnExcuteGesture3(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					ExcuteGesture(2);
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					ExcuteGesture(2);
				}
			}
		}

		void OnExcuteGesture4(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					ExcuteGesture(3);
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				// HUDEventControl == push down and release event
				{
					ExcuteGesture(3);
				}
			}
		}

		/// <summary>
		/// A touch press sets the command on every point-down, and a pad press only on its press
		/// edge. SoundPlayActionButton plays the no-stamina sound when the bar is empty. OnAttack2
		/// and OnEvade work the same way.
		/// </summary>
		void OnAttack1(object args)
		{
			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_command = Command.Attack1;
				SoundPlayActionButton();
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_command = Command.Attack1;
					SoundPlayActionButton();
				}
			}
		}

		void OnAttack2(object args)
		{
			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_command = Command.Attack2;
				SoundPlayActionButton();
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_command = Command.Attack2;
					SoundPlayActionButton();
				}
			}
		}

		/// <summary>
		/// With a Lance, guard is a single trigger: the touch path acts only on IsPressed and the
		/// pad path only on WasPressed. With other weapons, guard is set on every touch event and
		/// on every pad event while the button is held, and ActiveActionNone(false) is called each
		/// time.
		/// </summary>
		void OnGuard(object args)
		{
			var ctrlGuard = args as HUDEventControlAction;
			if (ctrlGuard != null)
			{
				// 태권도 장비일 경우
				if (m_gameMgr != null && m_gameMgr.LocalPlayer.Weapon_Type == ItemType.Lance)
				{
					if (ctrlGuard.IsPressed)
					{
						m_command = Command.Guard;
					}
				}
				else
				{
					m_command = Command.Guard;
					m_hudMng.m_bindControls.ActiveActionNone(false);
				}
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// 태권도 장비일 경우
				if (m_gameMgr != null && m_gameMgr.LocalPlayer.Weapon_Type == ItemType.Lance)
				{
					// PlayerActionEvent.JustPressed == push down event
					if (pa.WasPressed)
					{
						m_command = Command.Guard;
					}
				}
				else
				{
					// PlayerActionEvent.Pressed == push down and hold event
					if (pa.State == true)
					{
						m_command = Command.Guard;
						m_hudMng.m_bindControls.ActiveActionNone(false);
					}
				}
			}
		}

		void OnEvade(object args)
		{
			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_command = Command.Evade;
				SoundPlayActionButton();
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_command = Command.Evade;
					SoundPlayActionButton();
				}
			}
		}

		/// <summary>
		/// A tap toggles targeting on, and a hold releases it. Pressing resets the timer. Holding
		/// while the camera is locked adds deltaTime, and at 0.5 seconds the timer is capped and
		/// OnTargeting(false) is called. Releasing before 0.5 seconds calls OnTargeting(true).
		/// After a long hold, the timer stays at 0.5 so the release does nothing. The touch path
		/// treats an event that is neither pressed nor pressing as the release.
		/// </summary>
		void OnAim(object args)
		{
			var ctrl = args as HUDEventControlAction;
			if (ctrl != null && m_gameMgr != null)
			{
				if (ctrl.IsPressed)
				{
					m_fAimDelay = 0.0f;
				}
				else if (ctrl.IsPressing)
				{
					if (m_gameMgr.LocalPlayer.CameraMan.CurLockState == CameraMan.LockState.Lock)
					{
						m_fAimDelay += Time.deltaTime;
						if (m_fAimDelay > 0.5f)
						{
							m_fAimDelay = 0.5f;
							m_gameMgr.LocalPlayer.OnTargeting(false);
						}
					}
				}
				else
				{
					if (m_fAimDelay < 0.5f)
						m_gameMgr.LocalPlayer.OnTargeting(true);
				}
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null && m_gameMgr != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_fAimDelay = 0.0f;
				}
				else if (pa.WasReleased)
				{
					if(m_fAimDelay < 0.5f)
						m_gameMgr.LocalPlayer.OnTargeting(true);
				}
				else if (pa.State)
				{
					if (m_gameMgr.LocalPlayer.CameraMan.CurLockState == CameraMan.LockState.Lock)
					{
						m_fAimDelay += Time.deltaTime;
						if (m_fAimDelay > 0.5f)
						{
							m_fAimDelay = 0.5f;
							m_gameMgr.LocalPlayer.OnTargeting(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only while the pick button is visible, and picks the first available target in
		/// priority order: the exit effect, then a breakable part in range, then the current
		/// checkpoint, then the current companion point.
		/// </summary>
		void ActionPick()
		{
			if (false == m_controlPick.gameObject.activeSelf)
				return;

			if (m_trsLeaveEffect != null)
			{
				if (m_controlPick.gameObject.activeSelf)
				{
					// Leaving the stage: the success is reported, the exit effect is destroyed,
					// the ending FSM starts, and the bonus rewards and rank are stored in the
					// recorder, which is serialized under "CurQuestSuccess" for the result screen.
					ActivePicker(false);
					m_gameMgr.OnSuccess();
					DestroyImmediate(m_trsLeaveEffect.gameObject);
					m_trsLeaveEffect = null;

					m_fsmEnding.SendEvent("Event_Start");

					m_bEnding = true;

					m_gameMgr.Recorder.RewardExp = GetAddRewardExp();
					m_gameMgr.Recorder.RewardGold = GetAddRewardGold();
					m_gameMgr.Recorder.PickupDropItems(GetAddRewardItem());
					m_gameMgr.Recorder.Rank = this.GetCurrentRank();

					var bytesSuccessRecorder = Util.ObjectToByteArray(m_gameMgr.Recorder);
					SaveDataMgr.WriteUserData("CurQuestSuccess", bytesSuccessRecorder);

					if (m_quest != null)
					{
						// Clear key: quest index times 10 plus quest level. Example: index 12 at
						// level 3 gives 123. It is added with value -1 only when absent, so a
						// repeat clear does not rewrite the clear table.
						var questKey = m_quest.Index * 10 + m_quest.QuestLevel;
						if (!Player.Instance.DicQuestCleared.ContainsKey(questKey))
						{
							Player.Instance.DicQuestCleared.Add(questKey, -1);

							var questClearData = Util.ObjectToByteArray(Player.Instance.DicQuestCleared);
							SaveDataMgr.WriteUserData("UserQuestClear", questClearData);
						}
					}

					SaveDataMgr.SaveUserData();

					// Marks the first-stage clear flag only for act 1, level 1, and only when this
					// quest is the first quest in the act 1 list for play round 1.
					if(
							m_quest != null &&
							m_quest.Act == 1 &&
							m_quest.QuestLevel == 1 && 
							SystemDataMgr.Instance.QuestMgr.GetQuestsList(1, 1)[0].Index == m_quest.Index
						)
					{
						SaveDataMgr.WriteApplicationData("FirstStageClear", true);
						SaveDataMgr.SaveApplicationData();
					}
				}
			}
			else if (m_curPicker != null && m_curPicker.Is_In)
			{
				// A picked breakable part fires its trigger, and every picker list is then
				// cleared, so parts from other monsters cannot be picked after this one.
				m_curPicker.OnTriggerHit();
				ActivePicker(false);
				PickerListsClear();

				m_curPicker = null;
			}
			else if (m_arCheckPoint != null && m_indxCheckPoint < m_arCheckPoint.Length)
			{
				m_arCheckPoint[m_indxCheckPoint].OnPicked();
				ActivePicker(false);
				SaveDataMgr.SaveUserData();
				m_gameMgr.LocalPlayer.OnPlayerCheck();
			}
			else if (m_arCompanionPoint != null && m_indxCompanionPoint < m_arCompanionPoint.Length)
			{
				// Companion summon. It needs enough memory shards when GameCore is initialized and
				// is free otherwise. The cost is then deducted and the new shard count is saved.
				if (!GameCore.IsInitialized ||
					Player.Instance.Memoryshard >= m_arCompanionPoint[m_indxCompanionPoint].m_cost)
				{
					m_arCompanionPoint[m_indxCompanionPoint].OnPicked();
					ActivePicker(false);

					Player.Instance.Memoryshard -= m_arCompanionPoint[m_indxCompanionPoint].m_cost;
					SaveDataMgr.WriteUserData("UserMemoryshard", Player.Instance.Memoryshard);
					SaveDataMgr.SaveUserData();
				}
			}
		}

		void OnPick(object args)
		{
			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				ActionPick();
			}

			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					ActionPick();
				}
			}
		}

		/// <summary>
		/// While a charge is in progress (count not -1), all three gates are skipped so that charge
		/// input always gets through. Otherwise the skill needs stamina, a neutral animation and no
		/// delay. ProcessRage rewrites m_bSkillDelayed every frame, so the true set here lasts only
		/// until the next update.
		/// </summary>
		void OnSkill(object args)
		{
			if (m_gameMgr == null)
				return;

			var pa = args as InControl.PlayerAction;

			if (m_gameMgr.LocalPlayer.Stamina.NormalizedST <= 0.0f && m_nCountChargeSkill == -1)
				return;

			if (!m_gameMgr.LocalPlayer.CharacterAnimation.IsNeutral() && m_nCountChargeSkill == -1)
				return;

			if (m_bSkillDelayed && m_nCountChargeSkill == -1)
				return;

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_command = Command.Skill1;
				m_bSkillDelayed = true;
			}

			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_command = Command.Skill1;
					m_bSkillDelayed = true;
				}
			}
		}

		/// <summary>
		/// Ignored at full HP (an exact 1.0 comparison) and when no potions are left. Setting the
		/// command does not spend a potion; UsePotion does that when the player raises
		/// OnEventPotion.
		/// </summary>
		void OnPotion(object args)
		{
			if (m_gameMgr == null)
				return;

			var pa = args as InControl.PlayerAction;

			if (m_gameMgr.LocalPlayer.HP.NormalizedHP == 1.0f)
				return;

			if (m_gameMgr.Recovery == 0)
				return;

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_command = Command.UsePortion;
			}

			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_command = Command.UsePortion;
				}
			}
		}

		/// <summary>
		/// A non-zero stick sets Run, but a zero stick does not clear the command; that is left to
		/// OnActionNone. The vector itself is always stored, so ProcessCommand sends a zero move
		/// once the stick is released.
		/// </summary>
		void OnMove(object args)
		{
			if (args == null)
				return;

			var vec2 = args as InControl.PlayerTwoAxisAction;
			if (vec2 != null)
			{
				m_vec2Move = vec2.Vector;
				SetVector2Epsilon(ref m_vec2Move);
				if (m_vec2Move != Vector2.zero)
				{
					m_command = Command.Run;
				}
			}
		}

		void OnLook(object args)
		{
			if (args == null)
				return;

			var vec2 = args as InControl.PlayerTwoAxisAction;
			if (vec2 != null)
			{
				m_vec2Look = vec2.Vector;
				SetVector2Epsilon(ref m_vec2Look);
			}
		}

		/// <summary>
		/// A pad press edge or any touch click on the pause control opens the StagePause state. The
		/// back binding is also routed here.
		/// </summary>
		void OnPause(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_hudMng.SetState("StagePause");
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_hudMng.SetState("StagePause");
			}
		}
		
		/// <summary>
		/// The skip widget is shown and tooltips pause for every cutscene. The HUD slides out and
		/// switches to StageCutScene only for cutscenes that start during play, because the
		/// encounter and ending paths switch state themselves.
		/// </summary>
		void OnStartCutScene()
		{
			m_widgetSkip.gameObject.SetActive(true);

			m_hudMng.ToolTipPause();

			if (m_bEncounterCut || m_bEndingCut)
				return;

			m_bCutScene = true;

			m_fsmHudInOut.SendEvent("Event_Out");
			m_hudMng.SetState("StageCutScene");
		}

		/// <summary>
		/// Restarts the 5-second toss tooltip timer and hides the skip widget. The HUD slides back
		/// in only after a cutscene that started during play. m_bCutScene is cleared only in
		/// EndCutScene, not here.
		/// </summary>
		void OnEndCutScene()
		{
			m_hudMng.ToolTipPause();
			m_hudMng.Invoke("ToolTipToss", 5.0f);

			m_widgetSkip.gameObject.SetActive(false);

			if (m_bCutScene)
			{
				m_fsmHudInOut.SendEvent("Event_In");
			}
		}

		/// <summary>
		/// Remembers which checkpoint the player is inside and shows the pick button with no cost
		/// label.
		/// </summary>
		void OnEnableCheckPoint(int indx)
		{
			m_indxCheckPoint = indx;
			ActivePicker(true);
		}

		/// <summary>
		/// Sets the index to the array length, meaning none, so that ActionPick skips the
		/// checkpoint branch.
		/// </summary>
		void OnDisableCheckPoint(int indx)
		{
			m_indxCheckPoint = m_arCheckPoint.Length;
			ActivePicker(false);
		}
		
		/// <summary>
		/// With no quest, it returns before a revive point is stored. Otherwise it stores the
		/// checkpoint for revives and rolls its reward items. The index is reset only after
		/// OnGetItem, which still reads it. The full heal and super-combo fill follow 1.5 seconds
		/// later.
		/// </summary>
		void OnCheckPoint()
		{
			if (null == m_quest)
				return;

			m_storeCheckPoint = m_indxCheckPoint;

			OnGetItem();
			m_indxCheckPoint = m_arCheckPoint.Length;

			this.Invoke("CheckPointBuff", 1.5f);
		}

		/// <summary>
		/// Restores HP by the full maximum and fills the super-combo gauge to 1.0. It runs through
		/// the delayed Invoke in OnCheckPoint.
		/// </summary>
		void CheckPointBuff()
		{
			m_gameMgr.LocalPlayer.HP.AddHP(m_gameMgr.LocalPlayer.HP.maxHealth);
			m_gameMgr.LocalPlayer.Status.SetSuperComboGauge(1.0f);
		}

		/// <summary>
		/// Shows the pick button with the summon cost, which ActivePicker colors by whether the
		/// player can afford it.
		/// </summary>
		void OnEnableCompanionPoint(int indx)
		{
			m_indxCompanionPoint = indx;
			ActivePicker(true, m_arCompanionPoint[indx].m_cost);
		}

		void OnDisableCompanionPoint(int indx)
		{
			m_indxCompanionPoint = m_arCompanionPoint.Length;
			ActivePicker(false);
		}

		void OnCompanionPoint()
		{
			
		}

		/// <summary>
		/// The number of rolls is the quest's RewardItemCount, or, when that is 0, a random number
		/// from 1 to the box size (the integer Range upper bound is exclusive). Example: a box of 4
		/// gives 1 to 4 rolls. Null results and RewardIndex -1 are skipped. The items go to the
		/// current checkpoint's spawner. The inventory is written to user data but not saved here.
		/// </summary>
		void OnGetItem()
		{
			if (!GameCore.IsInitialized)
				return;

			if (0 == m_quest.RewardItemTableIndex)
				return;

			var itemBox = SystemDataMgr.Instance.BoxDropMgr.Find(m_quest.RewardItemTableIndex);
			int loopcount = itemBox.Count;
			var max_items = m_quest.RewardItemCount == 0 ? UnityEngine.Random.Range(1, loopcount + 1) : m_quest.RewardItemCount;
			var isDropSuccess = false;

			var listItems = new List<DropData>();
			for (int i = 0; i < max_items; ++i)
			{
				var reward = SystemDataMgr.Instance.BoxDropMgr.Drop(m_quest.RewardItemTableIndex);

				if (null != reward && reward.RewardIndex != -1)
				{
					var item = new DropData();
					item.index = reward.RewardIndex;
					item.count = reward.RewardAmount;
					listItems.Add(item);

					isDropSuccess = true;
				}
			}

			if (isDropSuccess)
			{
				m_arCheckPoint[m_indxCheckPoint].m_itemSpawner.SetDropItems(listItems.ToArray());

				if (GameCore.IsInitialized)
				{
					var bytesUserData = Util.ObjectToByteArray(Player.Instance.InvenMgr);
					SaveDataMgr.WriteUserData("UserInventory", bytesUserData);
				}
			}

			listItems.Clear();
			listItems = null;
		}

		/// <summary>
		/// Set as each boss's OnEventPartsRelease. It calls ItemDrop once for each item entry that
		/// is not null and has an index other than -1.
		/// </summary>
		void OnGetPartsItems(object args)
		{
			var bossSpawner = args as BossSpawner;
			if (bossSpawner != null)
			{
				if(null != bossSpawner.Items && bossSpawner.Items.Length > 0)
				{
					for (int i = 0; i < bossSpawner.Items.Length; ++i)
					{
						var reward = bossSpawner.Items[i];
						if (null != reward && reward.index != -1)
						{
							bossSpawner.ItemDrop();
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates each dropped item in the inventory and skips the ones whose creation fails. Each
		/// success gets a toss row. Currency amounts are added to the recorder's totals and removed
		/// from its Drop_Items. At the end the debounced inventory save is armed.
		/// </summary>
		void OnPickupItem(object args)
		{
			var dropItems = args as DropData[];
			if (dropItems != null && dropItems.Length > 0)
			{
				for (int i = 0; i < dropItems.Length; ++i)
				{
					if(!Util.GenerateInvenItem(dropItems[i].index, dropItems[i].count))
						continue;

					var itemData = SystemDataMgr.Instance.ItemMgr.Find(dropItems[i].index);

					AddTossInfo(itemData, dropItems[i].count);

					if (itemData.Category == ItemCategory.Currency)
					{
						switch (itemData.Type)
						{
							case ItemType.Gold:
							m_gameMgr.Recorder.Gold += dropItems[i].count;
							break;

							case ItemType.Gem:
							m_gameMgr.Recorder.Gem += dropItems[i].count;
							break;

							case ItemType.MemoryShard:
							m_gameMgr.Recorder.Memoryshard += dropItems[i].count;
							break;

							case ItemType.SkillPoint:
							m_gameMgr.Recorder.Skillpoint += dropItems[i].count;
							break;
						}

						m_gameMgr.Recorder.Drop_Items.Remove(dropItems[i].index);
					}
				}

				m_bChangeData = true;
				m_fDeltaChanging = 0.0f;
			}
		}

		/// <summary>
		/// Finds the boss monster data with questLevel - 1, so questLevel 1 reads index 0. For each
		/// part it rolls a list from that part's drop box: PartsLoopCounts rolls, or a random 1 to
		/// box-size rolls when that count is 0. A part index of 0 gives an empty list. Only the
		/// first three lists go to the spawner. Unlike OnGetItem, RewardIndex -1 entries are kept
		/// here, and OnGetPartsItems skips them at drop time.
		/// </summary>
		void OnSetBossSpawner(BossSpawner spawner)
		{
			if (spawner != null)
			{
				var monster = SystemDataMgr.Instance.MonsterMgr.Find(spawner.monster_index[m_gameMgr.questLevel-1]);
				List<List<DropData>> bossDropData = new List<List<DropData>>();

				for (int j = 0; j < monster.PartsDropIndices.Length; ++j)
				{
					var temp = new List<DropData>();
					if (monster.PartsDropIndices[j] != 0)
					{
						var itemBox = SystemDataMgr.Instance.BoxDropMgr.Find(monster.PartsDropIndices[j]);
						int loopcount = itemBox.Count;
						var goldLoopCount = monster.PartsLoopCounts[j] == 0 ? UnityEngine.Random.Range(1, loopcount + 1) : monster.PartsLoopCounts[j];

						for (int i = 0; i < goldLoopCount; ++i)
						{
							var reward = SystemDataMgr.Instance.BoxDropMgr.Drop(monster.PartsDropIndices[j]);

							if (null != reward)
							{
								var item = new DropData();
								item.index = reward.RewardIndex;
								item.count = reward.RewardAmount;
								temp.Add(item);
							}
						}
					}

					bossDropData.Add(temp);
				}

				spawner.SetBossDropData(bossDropData[0].ToArray(), bossDropData[1].ToArray(), bossDropData[2].ToArray());

				for (int i = 0; i < bossDropData.Count; ++i)
				{
					bossDropData[i].Clear();
					bossDropData[i] = null;
				}

				bossDropData.Clear();
				bossDropData = null;
			}
		}

		/// <summary>
		/// Asks the game manager to skip the cutscene, on a pad press edge or on any click of the
		/// skip control.
		/// </summary>
		void OnSkip(object args)
		{
			var pa = args as InControl.PlayerAction;
			if (pa != null)
			{
				// PlayerActionEvent.JustPressed == push down event
				if (pa.WasPressed)
				{
					m_gameMgr.SkipCutScene();
				}
			}

			var ctrl = args as HUDEventControl;
			if (ctrl != null)
			{
				m_gameMgr.SkipCutScene();
			}
		}

		/// <summary>
		/// The only place that clears m_bCutScene, which lets ProcessFadeInOut run again and stops
		/// OnEndCutScene from sliding the HUD back in.
		/// </summary>
		void EndCutScene()
		{
			m_bCutScene = false;
		}

		/// <summary>
		/// Runs every frame until a GameMgr is found. On the first find it hands the quest over,
		/// loads the weapon combos, rolls the boss drops and sets up the checkpoints, item spawner
		/// groups and companion points. It also records the start position and, when GameCore is
		/// initialized, overrides the quest level with the play rounds and sets the quest index.
		/// </summary>
		void FindGameManager()
		{
			if (m_gameMgr != null)
				return;

			m_gameMgr = FindObjectOfType<GameMgr>();

			if (m_gameMgr != null)
			{
				m_gameMgr.QuestData = m_quest;
				InitWeaponCombos(m_gameMgr.LocalPlayer.Weapon_Type);
				FindSpawners();
				FindCheckPoint();
				FindItemSpawner();
				FindCompanionPoint();
				m_vStartPosition = m_gameMgr.LocalPlayer.Spawner.CachedTransform.position;

				if (GameCore.IsInitialized)
				{
					m_gameMgr.questLevel = Player.Instance.PlayRounds;
					if (m_quest != null)
						m_gameMgr.questIndex = m_quest.Index;
				}
			}
		}

		/// <summary>
		/// Item spawners that are not under a checkpoint are grouped by their groups value, and one
		/// random spawner per group is kept. Example: in a group of 3 with rand 1, the parent
		/// objects of spawners 0 and 2 are destroyed. m_arItemSpawn still holds the entries whose
		/// parents were destroyed.
		/// </summary>
		void FindItemSpawner()
		{
			if (m_arItemSpawn != null)
				return;

			m_arItemSpawn = FindObjectsOfType<ItemSpawner>();

			var spawnersByGroup = new Dictionary<int, List<ItemSpawner>>();
			if (m_arItemSpawn != null)
			{
				for (int i = 0; i < m_arItemSpawn.Length; ++i)
				{
					// 체크포인트 아래의 것들은 제외 한다.
					if (m_arItemSpawn[i].CachedTransform.parent != null &&
							m_arItemSpawn[i].CachedTransform.GetComponentInParent<PlayCheckPoint>() != null)
						continue;

					if (spawnersByGroup.ContainsKey(m_arItemSpawn[i].groups))
					{
						spawnersByGroup[m_arItemSpawn[i].groups].Add(m_arItemSpawn[i]);
					}
					else
					{
						var group = new List<ItemSpawner>();
						group.Add(m_arItemSpawn[i]);
						spawnersByGroup.Add(m_arItemSpawn[i].groups, group);
					}
				}

				var e = spawnersByGroup.GetEnumerator();
				while(e.MoveNext())
				{
					var data = e.Current.Value;

					if (null == data || data.Count == 0 )
						continue;

					var rand = UnityEngine.Random.Range(0, data.Count);
					for (int i = 0; i < data.Count; ++i)
					{
						if (i != rand)
						{
							DestroyImmediate(data[i].transform.parent.gameObject);
						}
					}

					data.Clear();
					data = null;
				}

				spawnersByGroup.Clear();
				spawnersByGroup = null;
			}
		}

		/// <summary>
		/// Numbers the checkpoints in the order FindObjectsOfType returns them. These numbers are
		/// the indices that come back through the enable, disable and pick events. The current
		/// index starts at the array length, meaning none.
		/// </summary>
		void FindCheckPoint()
		{
			if (m_arCheckPoint != null)
				return;

			m_arCheckPoint = FindObjectsOfType<PlayCheckPoint>();
			if (m_arCheckPoint != null)
			{
				for (int i = 0; i < m_arCheckPoint.Length; ++i)
				{
					m_arCheckPoint[i].m_index = i;
				}

				m_indxCheckPoint = m_arCheckPoint.Length;
			}
		}

		/// <summary>
		/// Numbers the companion points the same way. m_indxCompanionPoint keeps its initial 0 here
		/// rather than being set to the array length.
		/// </summary>
		void FindCompanionPoint()
		{
			if (m_arCompanionPoint != null)
				return;

			m_arCompanionPoint = FindObjectsOfType<PlayCompanionPoint>();
			if (m_arCompanionPoint != null)
			{
				for (int i = 0; i < m_arCompanionPoint.Length; ++i)
				{
					m_arCompanionPoint[i].m_index = i;
				}
			}
		}

		/// <summary>
		/// Rolls the drop tables for every spawner that is a BossSpawner and leaves all other
		/// spawners alone.
		/// </summary>
		void FindSpawners()
		{
			if (m_gameMgr.Spawners == null || m_gameMgr.Spawners.Length <= 0)
				return;

			int count = m_gameMgr.Spawners.Length;
			for (int i = 0; i < count; ++i)
			{
				var spawner = m_gameMgr.Spawners[i];
				var boss = spawner as BossSpawner;
				if (null != boss)
				{
					OnSetBossSpawner(boss);
				}
			}
		}

		/// <summary>
		/// Sends the buffered move vector, command and look vector to the local player once per
		/// frame.
		/// </summary>
		void ProcessCommand()
		{
			if (m_gameMgr == null)
				return;

			m_gameMgr.LocalPlayer.SetCommand(m_vec2Move, m_command);
			m_gameMgr.LocalPlayer.SetLook(m_vec2Look);
		}

		/// <summary>
		/// The HP, stamina and stability sliders copy the player's normalized values each frame.
		/// SoundPlayActionButton later reads the stamina slider's value.
		/// </summary>
		void ProcessHealthProgressBar()
		{
			if (m_gameMgr == null)
				return;

			float width = m_gameMgr.LocalPlayer.HP.NormalizedHP;
			m_sliderHp.value = width;
		}

		void ProcessStaminaProgressBar()
		{
			if (m_gameMgr == null)
				return;

			float width = m_gameMgr.LocalPlayer.Stamina.NormalizedST;
			m_sliderStamina.value = width;
		}

		void ProcessStabilityProgressBar()
		{
			if (m_gameMgr == null)
				return;

			float width = m_gameMgr.LocalPlayer.Status.NormalizeStability;
			m_sliderStability.value = width;
		}

		/// <summary>
		/// Shows the reticle only while the player is aiming. It projects the focused monster's
		/// center from world to viewport, then to the UI camera's screen space, scales by panel
		/// window size over screen size, and then by the UI camera's orthographic size. Example:
		/// uiPos.x 960 on a 1920-wide screen with a 1280-wide panel gives 640, times an
		/// orthographic size of 1.
		/// </summary>
		void ProcessLookAim()
		{
			if (m_gameMgr == null)
				return;

			if (!m_gameMgr.LocalPlayer.IsAiming())
			{
				m_spriteAim.gameObject.SetActive(false);
				return;
			}
			m_spriteAim.gameObject.SetActive(true);

			var aimPosition = m_gameMgr.LocalPlayer.CameraMan.FocusedMonster.Center.position;

			var screenAimPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(aimPosition);
			var uiPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(screenAimPos);

			var rootX = m_hudMng.m_panelRoot.GetWindowSize().x;
			var rootY = m_hudMng.m_panelRoot.GetWindowSize().y;

			var rX = (rootX * uiPos.x) / Screen.width;
			var rY = (rootY * uiPos.y) / Screen.height;

			m_vec2CanvasAim.Set(rX*m_hudMng.m_uiCamera.orthographicSize, rY*m_hudMng.m_uiCamera.orthographicSize);
			m_spriteAim.cachedTransform.localPosition = m_vec2CanvasAim;
		}

		void SoundPlayActionButton()
		{
			if (m_sliderStamina.value <= 0.0f)
			{
				AudioController.Play("UI_No_Stamina_01");
			}
		}

		/// <summary>
		/// Shows the stamina highlight at zero alpha and tweens it toward 0.5.
		/// ProcessCheckingSTHighlight hides it once the alpha reaches 0.5.
		/// </summary>
		void OnNotEnoughStamina()
		{
			m_spriteStHighlight.gameObject.SetActive(true);
			m_spriteStHighlight.alpha = 0.0f;

			TweenAlpha.Begin(m_spriteStHighlight.gameObject, 0.2f, 0.5f, 0.0f);
		}

		void OnAbnormalHPGauge(AbnormalType abnormal)
		{
			m_spriteHp.color = Util.GetAbnormalHPColor(abnormal);
		}

		void OnHideDamagePlayer()
		{
			m_labelDamagePlayer.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the floored sum of physical, poison and explosion damage, and nothing when all
		/// three are 0. The color comes from the affect type, or otherwise from the creator's
		/// element. Critical and super-combo hits scale the size by 1.5 (30 becomes 45), with a
		/// floor of 20. The label hides 1.5 seconds later.
		/// </summary>
		void OnDamagePlayer(Affect_Damage affect, Ability ability)
		{
			if (affect == null || ability == null)
				return;

			int physical = Mathf.FloorToInt(affect.GetPhysicalDamage());
			int poison = Mathf.FloorToInt(affect.GetAbnormalDamage(AbnormalType.Poison));
			int bomb = Mathf.FloorToInt(affect.GetAbnormalDamage(AbnormalType.Explosion));

			if(physical == 0 && poison == 0 && bomb == 0)
				return;

			m_labelDamagePlayer.gameObject.SetActive(true);
			m_labelDamagePlayer.text = (physical + poison + bomb).ToString();

			if (affect is Affect_Poison)
			{
				m_labelDamagePlayer.color = Util.GetAbnormalHPColor(AbnormalType.Poison);
			}
			else if (affect is Affect_Explosion)
			{
				m_labelDamagePlayer.color = Util.GetAbnormalHPColor(AbnormalType.Explosion);
			}
			else
			{
				Util.SetElementDamageColor(m_labelDamagePlayer, affect.Creator.ElementType);
			}


			Util.SetDamageSize(m_labelDamagePlayer, affect.Creator.ElementType, ability, m_fDefaultDamageSize);

			if (affect.IsCritical() || affect.IsSuperCombo())
				m_labelDamagePlayer.fontSize = (int)(m_labelDamagePlayer.fontSize * 1.5f);

			if (m_labelDamagePlayer.fontSize < 20)
				m_labelDamagePlayer.fontSize = 20;

			Invoke("OnHideDamagePlayer", 1.5f);
		}

		/// <summary>
		/// Called when the player actually drinks. It decrements the stock, records the use and
		/// refreshes the count label. GetCurrentRank reads the recorded use count.
		/// </summary>
		void UsePotion()
		{
			m_gameMgr.Recovery--;
			m_gameMgr.Recorder.OnUsePortion();
			m_labelPotionCount.text = m_gameMgr.Recovery.ToString();
		}

		/// <summary>
		/// Returns true only when this command completes the super combo. Any call that gets past
		/// the first check cancels the pending timeout. With a Lance, a stance mismatch fails the
		/// combo unless type is 0. While a sequence is in progress, the next step is dequeued and
		/// compared. A match lights particle Length - remaining - 1 (length 4 with 2 left lights
		/// index 1) and either completes the combo or restarts the 2-second timeout. A mismatch
		/// fails for a non-zero type and restarts the queue for type 0. A new sequence starts only
		/// on a type-0 command that matches the head.
		/// </summary>
		bool OnSetCombo(ComboType type, Command command, bool guard_stance)
		{
			if (false == m_bSuperCombo || m_queueCombos.Count == 0)
				return false;

			CancelInvoke("FailCombo");

			bool isBreak = false;
			if (m_gameMgr.LocalPlayer.Weapon_Type == ItemType.Lance && m_superCombo.Stance != guard_stance)
			{
				if (type != 0)
				{ 
					FailCombo();
				}
			}
			else if (m_isPlayingCombo)
			{
				Command nowCombo = m_queueCombos.Dequeue();

				if (nowCombo.Equals(command))
				{
					int currCombo = m_superCombo.Combo.Length - m_queueCombos.Count - 1;

					m_listParticleCombos[currCombo].gameObject.SetActive(true);
					m_listParticleCombos[currCombo].Play();

					if (m_queueCombos.Count == 0)
					{
						SuccessSuperCombo();
						isBreak = true;
					}
					else
					{
						Invoke("FailCombo", 2.0f);
					}
				}
				else
				{
					if (type != 0)
					{
						FailCombo();
					}
					else
					{
						ResetComboQueue();
					}
				}
			}
			else
			{
				if (type == 0)
				{
					Command nowCombo = m_queueCombos.Peek();

					if (nowCombo.Equals(command))
					{
						Invoke("FailCombo", 2.0f);
						m_isPlayingCombo = true;

						m_listParticleCombos[0].gameObject.SetActive(true);
						m_listParticleCombos[0].Play();

						m_queueCombos.Dequeue();
					}
				}
			}

			return isBreak;
		}

		void OnClearCombo()
		{
			FailCombo();
		}

		/// <summary>
		/// Ignored while a combo is on screen. A full gauge (1.0 or more) shows a new combo.
		/// Anything lower only moves the slider.
		/// </summary>
		void OnSuperComboGague(float normalized_gauge, bool is_add)
		{
			if (m_bSuperCombo)
				return;

			if (is_add)
			{
				Util.PlayParticle("Particle/UI/UI_Add_ComboGauge_01", m_trsRootParticleAddGauge);
			}

			if (normalized_gauge >= 1.0)
			{
				InitSuperCombos();
			}
			else
			{
				m_sliderCombos.sliderValue = normalized_gauge;
			}
		}

		/// <summary>
		/// A count of 0 or more plays that charge level's particle, and the last level clears
		/// m_bSkilled. A count of -1 ends the charge and, if the last level was never reached,
		/// plays the final particle. Example with 3 particles: counts 0 and 1, then -1, play
		/// particle 2 at release.
		/// </summary>
		void OnChargeSkill(int count)
		{
			m_nCountChargeSkill = count;

			if (-1 == count)
			{
				if (m_bSkilled)
				{
					var indx = m_listParticleSkills.Count - 1;
					m_listParticleSkills[indx].gameObject.SetActive(true);
					m_listParticleSkills[indx].Play(true);
					m_bSkilled = false;
				}
				return;
			}

			m_bSkilled = true;
			if (count < m_listParticleSkills.Count)
			{
				m_listParticleSkills[count].gameObject.SetActive(true);
				m_listParticleSkills[count].Play(true);

				if (count == m_listParticleSkills.Count - 1)
					m_bSkilled = false;
			}
		}

		/// <summary>
		/// The argument is a boxed Vector3, the position where the exit effect appears.
		/// </summary>
		void OnQuestSuccess(object obj)
		{
			Vector3 pos = (Vector3)obj;
			InitLeaveEffect(pos);
		}

		/// <summary>
		/// Appends the picker to the list for the monster that exposed it, creating and storing a
		/// new list the first time that monster shows a part.
		/// </summary>
		void OnShowBreakablePart(MoveController from, Picker picker)
		{
			if (m_dicPicker.ContainsKey(from))
			{
				var value = m_dicPicker[from];
				if (null != value)
				{
					value.Add(picker);
				}
				else
				{
					value = new List<Picker>();
					value.Add(picker);
				}
			}
			else
			{
				var newValue = new List<Picker>();
				newValue.Add(picker);
				m_dicPicker.Add(from, newValue);
			}
		}

		/// <summary>
		/// Clears and removes the monster's pickers, so its parts can no longer be picked once it
		/// leaves groggy.
		/// </summary>
		void OnReleaseGroggy(MoveController from)
		{
			if (m_dicPicker.ContainsKey(from))
			{
				m_dicPicker[from].Clear();
				m_dicPicker[from] = null;
				m_dicPicker.Remove(from);
			}
		}

		/// <summary>
		/// Clears every list and then the dictionary; called after a part is picked.
		/// </summary>
		public void PickerListsClear()
		{
			var e = m_dicPicker.Values.GetEnumerator();
			while (e.MoveNext())
			{
				e.Current.Clear();
			}

			m_dicPicker.Clear();
		}

		/// <summary>
		/// Revives at the stored checkpoint's spot point, or at the stage start when no checkpoint
		/// was stored, then switches to the revive state.
		/// </summary>
		void OnReviveRequest()
		{
			if (m_storeCheckPoint < 0)
			{
				m_stateRevive.SetCheckpoint(m_vStartPosition, this);
			}
			else
			{
				m_stateRevive.SetCheckpoint(m_arCheckPoint[m_storeCheckPoint].m_spotPoint.position, this);
			}

			m_hudMng.SetState("StageRevive");
		}

		/// <summary>
		/// Shows or hides the pick button. The cost label is shown only when the button is shown
		/// and the cost is not zero, colored downColor when the player has fewer memory shards than
		/// the cost and yellowColor otherwise. The shared Util.sb builder is emptied after use so
		/// the next caller starts clean.
		/// </summary>
		void ActivePicker(bool flag, int cost = 0)
		{
			m_controlPick.gameObject.SetActive(flag);
			Color color = Player.Instance.Memoryshard < cost ? downColor : yellowColor;

			m_labelSummonCost.gameObject.SetActive(flag && cost != 0);
			m_labelSummonCost.text = Util.sb
				.AppendFormat(Util.ColorMarkup((Color32)color), cost.ToString())
				.ToString();
			
			Util.sb.Remove(0, Util.sb.Length);
		}

		/// <summary>
		/// Does nothing when no parts are exposed, so checkpoint and companion events keep control
		/// of the button. Otherwise the first in-range picker of each monster becomes the current
		/// one, and a later monster's picker overrides an earlier one. Without any in range, the
		/// button hides and m_curPicker keeps its old value, which ActionPick rechecks through
		/// Is_In.
		/// </summary>
		void ProcessCheckPicker()
		{
			if (m_dicPicker.Count == 0)
				return;

			var isNear = false;
			var e = m_dicPicker.Values.GetEnumerator();
			while (e.MoveNext())
			{
				var data = e.Current;

				for (int i = 0; i < data.Count; ++i)
				{
					if (data[i].Is_In)
					{
						isNear = true;
						m_curPicker = data[i];
						break;
					}
				}
			}
			
			ActivePicker(isNear);
		}

		/// <summary>
		/// Allied comrades take monster-gauge slots after the enemies, starting at monCount, and
		/// the pool grows by cloning the first gauge. A gauge hides while its target is behind the
		/// camera (negative viewport z) and otherwise follows the HP dummy.
		/// </summary>
		void ProcessComradeInfomation(ref int monCount)
		{
			if (m_gameMgr == null)
				return;

			for (int i = 0; i < m_gameMgr.Players.Count; ++i)
			{
				var comrade = m_gameMgr.Players[i] as ComradeController;

				if (null == comrade)
					continue;

				if (monCount >= m_listMonsterGauges.Count)
				{
					// The clone goes under the same parent with unit scale, and Destroy(false) is
					// called on it before it joins the pool, as with unused gauges.
					var gauge = Instantiate(m_listMonsterGauges[0].gameObject);
					var mon = gauge.GetComponent<BossGauge>();
					mon.transform.parent = m_listMonsterGauges[0].transform.parent;
					mon.transform.localScale = Vector3.one;

					mon.Destroy(false);
					m_listMonsterGauges.Add(mon);
				}

				// Callbacks are bound when the comrade has none. If its spawner is attacking or in
				// an encounter, the gauge is shown at once. Slot numbers follow the comrade's
				// place in this frame's loop, so a hidden slot is rebound to whichever comrade now
				// takes it.
				if (	comrade.OnEventSetGauge == null &&
						comrade.OnEventDestroyGauge == null &&
						comrade.OnEventDamageGauge == null)
				{
					comrade.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
					comrade.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
					comrade.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
					comrade.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;

					if (comrade.Spawner.GetState() == Spawner.State.Attack ||
						comrade.Spawner.GetState() == Spawner.State.Encounter)
					{
						m_listMonsterGauges[monCount].InitVisable(comrade);
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(false);
					}
				}
				else if (false == m_listMonsterGauges[monCount].IsVisiable)
				{
					if (comrade.Spawner.GetState() == Spawner.State.Attack ||
						comrade.Spawner.GetState() == Spawner.State.Encounter)
					{
						comrade.OnEventSetGauge = m_listMonsterGauges[monCount].Init;
						comrade.OnEventDestroyGauge = m_listMonsterGauges[monCount].Destroy;
						comrade.OnEventDamageGauge = m_listMonsterGauges[monCount].UpdateGauge;
						comrade.OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount].SetAbnormalDamage;

						m_listMonsterGauges[monCount].InitVisable(comrade);
						m_listMonsterGauges[monCount].UseHideInvokeDamaged(false);
					}
				}

				var curMonPos = comrade.HPGaugeDummy.position;
				var screenMonPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(curMonPos);
				var uiRetPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(screenMonPos);

				var uiMonX = m_hudMng.m_panelRoot.GetWindowSize().x;
				var uiMonY = m_hudMng.m_panelRoot.GetWindowSize().y;

				var X = (uiMonX * uiRetPos.x) / Screen.width;
				var Y = (uiMonY * uiRetPos.y) / Screen.height;
				m_vec2Monster.Set(X * m_hudMng.m_uiCamera.orthographicSize, Y * m_hudMng.m_uiCamera.orthographicSize);
				if (screenMonPos.z < 0)
				{
					if (m_listMonsterGauges[monCount].IsVisiable)
					{
						m_listMonsterGauges[monCount].Hide();
					}
				}
				else
				{
					if (false == m_listMonsterGauges[monCount].IsVisiable)
					{
						m_listMonsterGauges[monCount].Visable();
					}

					m_listMonsterGauges[monCount].m_Panel.cachedTransform.localPosition = m_vec2Monster;
				}

				++monCount;
			}
		}

		/// <summary>
		/// Bosses (BossController, or a comrade with IsBoss) take m_listBossGauges slots in order,
		/// and bosses past the list size get no gauge. Other enemies take slots from the growing
		/// monster pool, and comrades come after them. Afterwards, unused slots are turned off: one
		/// visible unused boss slot calls Destroy(false) on every boss gauge, while monster slots
		/// are turned off one by one.
		/// </summary>
		void ProcessMonsterInfomation()
		{
			if (m_gameMgr == null)
				return;

			int monCount_Boss = 0;
			int monCount_Mon = 0;

			for (int i = 0; i < m_gameMgr.Enemies.Count; ++i)
			{
				var comrade = m_gameMgr.Enemies[i] as ComradeController;
				if (m_gameMgr.Enemies[i] is BossController ||
					(comrade != null && comrade.IsBoss))
				{
					if (monCount_Boss >= m_listBossGauges.Count)
						continue;

					// Bosses get the part-release drop handler on every pass, so a newly spawned
					// boss is covered.
					m_gameMgr.Enemies[i].OnEventPartsRelease = OnGetPartsItems;
					
					if (m_gameMgr.Enemies[i].OnEventSetGauge == null &&
						m_gameMgr.Enemies[i].OnEventDestroyGauge == null &&
						m_gameMgr.Enemies[i].OnEventDamageGauge == null)
					{
						m_gameMgr.Enemies[i].OnEventSetGauge = m_listBossGauges[monCount_Boss].Init;
						m_gameMgr.Enemies[i].OnEventDestroyGauge = m_listBossGauges[monCount_Boss].Destroy;
						m_gameMgr.Enemies[i].OnEventDamageGauge = m_listBossGauges[monCount_Boss].UpdateGauge;
						m_gameMgr.Enemies[i].OnEventSetAbnormalHPGauge = m_listBossGauges[monCount_Boss].SetAbnormalDamage;

						if (m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Attack ||
							m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Encounter)
						{
							m_listBossGauges[monCount_Boss].InitVisable(m_gameMgr.Enemies[i]);
							m_listBossGauges[monCount_Boss].UseHideInvokeDamaged(false);
						}
					}
					else if (false == m_listBossGauges[monCount_Boss].IsVisiable)
					{
						if (m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Attack ||
							m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Encounter)
						{
							m_gameMgr.Enemies[i].OnEventSetGauge = m_listBossGauges[monCount_Boss].Init;
							m_gameMgr.Enemies[i].OnEventDestroyGauge = m_listBossGauges[monCount_Boss].Destroy;
							m_gameMgr.Enemies[i].OnEventDamageGauge = m_listBossGauges[monCount_Boss].UpdateGauge;
							m_gameMgr.Enemies[i].OnEventSetAbnormalHPGauge = m_listBossGauges[monCount_Boss].SetAbnormalDamage;

							m_listBossGauges[monCount_Boss].InitVisable(m_gameMgr.Enemies[i]);
							m_listBossGauges[monCount_Boss].UseHideInvokeDamaged(false);
						}
					}

					++monCount_Boss;
					continue;
				}
				else
				{
					if (monCount_Mon >= m_listMonsterGauges.Count)
					{
						var gauge = Instantiate(m_listMonsterGauges[0].gameObject);
						var mon = gauge.GetComponent<BossGauge>();
						mon.transform.parent = m_listMonsterGauges[0].transform.parent;
						mon.transform.localScale = Vector3.one;

						mon.Destroy(false);
						m_listMonsterGauges.Add(mon);
					}
				}

				if (m_gameMgr.Enemies[i].OnEventSetGauge == null &&
					m_gameMgr.Enemies[i].OnEventDestroyGauge == null &&
					m_gameMgr.Enemies[i].OnEventDamageGauge == null)
				{
					m_gameMgr.Enemies[i].OnEventSetGauge = m_listMonsterGauges[monCount_Mon].Init;
					m_gameMgr.Enemies[i].OnEventDestroyGauge = m_listMonsterGauges[monCount_Mon].Destroy;
					m_gameMgr.Enemies[i].OnEventDamageGauge = m_listMonsterGauges[monCount_Mon].UpdateGauge;
					m_gameMgr.Enemies[i].OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount_Mon].SetAbnormalDamage;

					if (m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Attack ||
						m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Encounter)
					{
						// Normal monsters use Init with the hide-after-damage behaviour on, while
						// bosses use InitVisable with it off and stay on screen.
						m_listMonsterGauges[monCount_Mon].Init(m_gameMgr.Enemies[i]);
						m_listMonsterGauges[monCount_Mon].UseHideInvokeDamaged(true);
					}
				}
				else if (false == m_listMonsterGauges[monCount_Mon].IsVisiable)
				{
					if (m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Attack ||
						m_gameMgr.Enemies[i].Spawner.GetState() == Spawner.State.Encounter)
					{
						m_gameMgr.Enemies[i].OnEventSetGauge = m_listMonsterGauges[monCount_Mon].Init;
						m_gameMgr.Enemies[i].OnEventDestroyGauge = m_listMonsterGauges[monCount_Mon].Destroy;
						m_gameMgr.Enemies[i].OnEventDamageGauge = m_listMonsterGauges[monCount_Mon].UpdateGauge;
						m_gameMgr.Enemies[i].OnEventSetAbnormalHPGauge = m_listMonsterGauges[monCount_Mon].SetAbnormalDamage;
						m_listMonsterGauges[monCount_Mon].Init(m_gameMgr.Enemies[i]);
						m_listMonsterGauges[monCount_Mon].UseHideInvokeDamaged(true);
					}
				}

				var curMonPos = m_gameMgr.Enemies[i].HPGaugeDummy.position;
				var screenMonPos = m_gameMgr.LocalPlayer.CameraMan.MainCamera.WorldToViewportPoint(curMonPos);
				var uiRetPos = m_hudMng.m_uiCamera.ViewportToScreenPoint(screenMonPos);

				var uiMonX = m_hudMng.m_panelRoot.GetWindowSize().x;
				var uiMonY = m_hudMng.m_panelRoot.GetWindowSize().y;

				var X = (uiMonX * uiRetPos.x) / Screen.width;
				var Y = (uiMonY * uiRetPos.y) / Screen.height;
				m_vec2Monster.Set(X * m_hudMng.m_uiCamera.orthographicSize, Y * m_hudMng.m_uiCamera.orthographicSize);

				m_listMonsterGauges[monCount_Mon].m_Panel.cachedTransform.localPosition = m_vec2Monster;

				// The aimed monster's gauge stays visible, and any pending hide on it is
				// cancelled.
				if (m_gameMgr.LocalPlayer.IsAiming() &&
					m_gameMgr.LocalPlayer.CameraMan.FocusedMonster == m_gameMgr.Enemies[i])
				{
					m_listMonsterGauges[monCount_Mon].CancelInvoke();
					m_listMonsterGauges[monCount_Mon].Visable();
					++monCount_Mon;
					continue;
				}

				// A gauge hides when its monster's HP is 0. Otherwise it stays visible only while
				// the gauge has an Invoke pending.
				if (m_gameMgr.Enemies[i].HP.NormalizedHP == 0 && m_listMonsterGauges[monCount_Mon].IsVisiable)
				{
					m_listMonsterGauges[monCount_Mon].Hide();
				}
				else if( false == m_listMonsterGauges[monCount_Mon].IsInvoking() &&
					m_listMonsterGauges[monCount_Mon].IsVisiable )
				{
					m_listMonsterGauges[monCount_Mon].Hide();
				}

				++monCount_Mon;
			}

			ProcessComradeInfomation(ref monCount_Mon);

			for (int i = monCount_Boss; i < m_listBossGauges.Count; ++i)
			{
				if (m_listBossGauges[i].IsVisiable)
				{
					for (int j=0; j<m_listBossGauges.Count; ++j)
					{
						m_listBossGauges[j].Destroy(false);
					}
					break;
				}
			}

			for (int i = monCount_Mon; i < m_listMonsterGauges.Count; ++i)
			{
				if (m_listMonsterGauges[i].IsVisiable)
				{
					m_listMonsterGauges[i].Destroy(false);
				}
			}

		}

		void ProcessDelaySkill()
		{
			if (!m_bSkillDelayed)
				return;

			m_fTimeDelaySkill += Time.deltaTime;
			m_spriteSkillDelay.fillAmount = 1.0f - m_fTimeDelaySkill / 10.0f;

			if (m_fTimeDelaySkill >= 10.0f)
			{
				m_fTimeDelaySkill = 0.0f;
				m_spriteSkillDelay.fillAmount = 0.0f;
				m_bSkillDelayed = false;

				m_particleBattleSkill.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Deactivates particles that have finished playing, so the next SetActive(true) and Play
		/// starts them cleanly.
		/// </summary>
		void ProcessCheckingParticleState()
		{
			for (int i = 0; i < m_listParticleSkills.Count; ++i)
			{
				if (m_listParticleSkills[i].gameObject.activeSelf &&
					m_listParticleSkills[i].isStopped)
				{
					m_listParticleSkills[i].gameObject.SetActive(false);
				}
			}

			for (int i = 0; i < m_listParticleCombos.Count; ++i)
			{
				if (m_listParticleCombos[i].gameObject.activeSelf &&
					m_listParticleCombos[i].isStopped)
				{
					m_listParticleCombos[i].gameObject.SetActive(false);
				}
			}
		}

		void ProcessCheckingSTHighlight()
		{
			if (m_spriteStHighlight.gameObject.activeSelf && m_spriteStHighlight.alpha >= 0.5f)
			{
				m_spriteStHighlight.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Alpha moves by deltaTime, so a full fade takes about one second, and the sprite is then
		/// deactivated. The fade is frozen during the ending and all cutscenes.
		/// </summary>
		void ProcessFadeInOut()
		{
			if (m_bEnding || m_bCutScene || m_bEncounterCut || m_bEndingCut)
				return;

			if (m_spriteFadeInOut.gameObject.activeSelf)
			{
				if (m_bFadeIn)
				{
					m_spriteFadeInOut.alpha -= Time.deltaTime;

					if (m_spriteFadeInOut.alpha <= 0.0f)
					{
						m_spriteFadeInOut.gameObject.SetActive(false);
					}
				}
				else
				{
					m_spriteFadeInOut.alpha += Time.deltaTime;

					if (m_spriteFadeInOut.alpha >= 1.0f)
					{
						m_spriteFadeInOut.gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Shows the pick button within 2 units of the exit effect (a squared distance under 4) and
		/// hides it otherwise. It runs after ProcessCheckPicker and so overrides it.
		/// </summary>
		void ProcessCheckLeaver()
		{
			if (null == m_trsLeaveEffect)
				return;

			var sqr = Vector3.SqrMagnitude(m_trsLeaveEffect.position - m_gameMgr.LocalPlayer.CachedTransform.position);

			if (sqr < 4.0f)
			{
				ActivePicker(true);
			}
			else
			{
				ActivePicker(false);
			}
		}

		/// <summary>
		/// The battle skill is available only at full rage, which clears the delay gate and shows
		/// the ready particle. The delay sprite shows the missing part: rage 0.25 gives a fill of
		/// 0.75.
		/// </summary>
		void ProcessRage()
		{
			if (m_gameMgr == null)
				return;

			if (m_gameMgr.LocalPlayer == null || m_gameMgr.LocalPlayer.Rage == null)
				return;

			if (m_gameMgr.LocalPlayer.Rage.NormalizedRage >= 1.0f)
			{
				m_bSkillDelayed = false;

				if (false == m_particleBattleSkill.gameObject.activeSelf)
				{
					m_particleBattleSkill.gameObject.SetActive(true);
				}
			}
			else
			{
				m_bSkillDelayed = true;

				if (m_particleBattleSkill.gameObject.activeSelf)
				{
					m_particleBattleSkill.gameObject.SetActive(false);
				}
			}

			m_spriteSkillDelay.fillAmount = 1.0f - m_gameMgr.LocalPlayer.Rage.NormalizedRage;
		}

		/// <summary>
		/// Writes and saves the inventory once m_fTimeChanging seconds pass without a new pickup.
		/// </summary>
		void ProcessCheckChangeData()
		{
			if (!GameCore.IsInitialized)
				return;

			if (!m_bChangeData)
				return;

			m_fDeltaChanging += Time.deltaTime;

			if (m_fDeltaChanging >= m_fTimeChanging)
			{
				m_bChangeData = false;
				m_fDeltaChanging = 0.0f;

				var bytesData = Util.ObjectToByteArray(Player.Instance.InvenMgr);
				SaveDataMgr.WriteUserData("UserInventory", bytesData);
				SaveDataMgr.SaveUserData();
			}
		}

		void ProcessCheckTime()
		{
			if (m_gameMgr == null)
				return;

			m_labelPlayTime.text = Util.ConvertSimpleTimeString(m_gameMgr.PlayTime);
		}

		/// <summary>
		/// S means under the time limit with no potions used, A means under the limit, and B covers
		/// the rest. The comparison is strict, so with a limit of 600, 599 seconds and 1 potion
		/// give A, and 600 seconds give B.
		/// </summary>
		QuestRank GetCurrentRank()
		{
			if (null == m_quest)
				return QuestRank.None;

			if (m_gameMgr.Recorder.PlaySecond < m_quest.LimitTime && m_gameMgr.Recorder.UsePortionCount == 0)
				return QuestRank.S;

			if( m_gameMgr.Recorder.PlaySecond < m_quest.LimitTime )
				return QuestRank.A;

			return QuestRank.B;
		}

		/// <summary>
		/// Starts from opaque black and fades toward clear. FadeOut does the reverse.
		/// ProcessFadeInOut moves the alpha.
		/// </summary>
		void FadeIn()
		{
			m_spriteFadeInOut.gameObject.SetActive(true);
			m_spriteFadeInOut.alpha = 1.0f;
			m_bFadeIn = true;
		}

		void FadeOut()
		{
			m_spriteFadeInOut.gameObject.SetActive(true);
			m_spriteFadeInOut.alpha = 0.0f;
			m_bFadeIn = false;
		}

		/// <summary>
		/// Spawns a pooled toss row into the grid and resets its local transform so the grid lays
		/// it out. Weapons, armor and accessories always show a count of 1.
		/// </summary>
		void AddTossInfo(SDataItem item, int count)
		{
			var tossObj = Pools.SpawnUI(
						m_resTossInfo,
						Vector3.zero
						, Quaternion.identity);
			tossObj.transform.parent = m_gridToss.transform;

			tossObj.transform.localPosition = Vector3.zero;
			tossObj.transform.localScale = Vector3.one;
			tossObj.transform.localRotation = Quaternion.identity;

			if (item.Category == ItemCategory.Weapon ||
				item.Category == ItemCategory.Armor ||
				item.Category == ItemCategory.Accessory)
			{
				count = 1;
			}
			
			var toss = tossObj.GetComponent<PlayTossInfo>();
			toss.Init(item, count);

			m_gridToss.Reposition();
		}

		/// <summary>
		/// Returns only the bonus part: quest EXP times the skill value scaled by 0.0001, rounded.
		/// Example: 1000 EXP with skill value 1500 gives 150. GetAddRewardGold does the same with
		/// gold.
		/// </summary>
		int GetAddRewardExp()
		{
			if (m_quest == null)
				return 0;

			if (m_abilityPlayer != null)
			{
				var rate = m_abilityPlayer.GetSkillValue(SkillType.AddRewardExp) * 0.0001f;
				return (int)(m_quest.EXP * rate + 0.5f);
			}

			return 0;
		}

		int GetAddRewardGold()
		{
			if (m_quest == null)
				return 0;

			if (m_abilityPlayer != null)
			{
				var rate = m_abilityPlayer.GetSkillValue(SkillType.AddRewardGold) * 0.0001f;
				return (int)(m_quest.Gold * rate + 0.5f);
			}

			return 0;
		}

		/// <summary>
		/// The skill value is a chance out of 10000. On success, Random.Range(0, 3) gives 0 to 2
		/// extra rolls from the quest's reward box, each marked as a bonus, and 0 rolls return
		/// null.
		/// </summary>
		DropData[] GetAddRewardItem()
		{
			if (m_quest == null)
				return null;

			if (m_abilityPlayer != null)
			{
				var prob = m_abilityPlayer.GetSkillValue(SkillType.AddRewardItem);
				var rand = UnityEngine.Random.Range(0.0f, 10000.0f);
				if (rand <= prob)
				{
					int dropCount = UnityEngine.Random.Range(0, 3);
					if (dropCount != 0)
					{
						var listItems = new List<DropData>();
						for (int i = 0; i < dropCount; ++i)
						{
							var reward = SystemDataMgr.Instance.BoxDropMgr.Drop(m_quest.RewardItemTableIndex);
							if (null != reward)
							{
								var item = new DropData();
								item.index = reward.RewardIndex;
								item.count = reward.RewardAmount;
								item.bonus = true;
								listItems.Add(item);
							}
						}

						return listItems.ToArray();
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Called directly or as the callback of the opening cutscene. It fades in, moves the
		/// encounter FSM on, clears the encounter-cutscene flag and plays the player's Encounter
		/// animation in either GameCore state.
		/// </summary>
		void OnEncounter()
		{
			FadeIn();
			m_fsmEncounter.SendEvent("Event_Encounter");
			m_bEncounterCut = false;

			if (GameCore.IsInitialized)
			{
				InitEncounterPlayer();
			}
			else
			{
				InitEncounterPlayer();
			}
		}

		/// <summary>
		/// Callback of the ending cutscene. It re-shows the fade sprite, sends the ending FSM its
		/// ending event and clears the ending-cutscene flag.
		/// </summary>
		void OnEnding()
		{
			m_spriteFadeInOut.gameObject.SetActive(true);
			m_fsmEnding.SendEvent("Event_Ending");
			m_bEndingCut = false;
		}

		/// <summary>
		/// An index of -1 means there is no opening cutscene, and the encounter starts at once.
		/// Otherwise the screen fades out, the flag suppresses fade processing and auto-pause, the
		/// cutscene plays with OnEncounter as its callback, and the HUD switches to the cutscene
		/// state with skip shown.
		/// </summary>
		void CheckEncounterCutscene()
		{
			if( m_gameMgr.startCutSceneIndex == -1 )
			{
				this.OnEncounter();
			}
			else
			{
				this.FadeOut();
				m_bEncounterCut = true;
				m_gameMgr.StartCutScene(m_gameMgr.startCutSceneIndex,OnEncounter);
				this.m_widgetSkip.gameObject.SetActive(true);
				m_hudMng.SetState("StageCutScene");
			}
		}

		/// <summary>
		/// Same pattern for the ending: with no cutscene the ending FSM goes straight on. Otherwise
		/// OnEnding runs after the cutscene, and the fade sprite is hidden while it plays.
		/// </summary>
		void CheckEndingCutscene()
		{
			if( m_gameMgr.endCutSceneIndex == -1 )
			{
				this.m_fsmEnding.SendEvent("Event_Ending");
			}
			else
			{
				m_bEndingCut = true;
				m_gameMgr.StartCutScene(m_gameMgr.endCutSceneIndex,this.OnEnding);
				m_spriteFadeInOut.gameObject.SetActive(false);
				this.m_widgetSkip.gameObject.SetActive(true);
				m_hudMng.SetState("StageCutScene");
			}
		}

		void LoadScene()
		{
			SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
		}

		public void ResetCompanionPoint()
		{
			for (int i = 0; i < m_arCompanionPoint.Length; ++i)
			{
				m_arCompanionPoint[i].Reset();
			}
		}

		/// <summary>
		/// The pad hints are on only for a device binding whose active device is a real controller,
		/// that is, not the touch input device and not "None". Mouse, no input and every other
		/// source turn them off. When a pad is active, the hint set follows the gesture toggle.
		/// </summary>
		void OnChangedDevice(InControl.BindingSourceType bindType)
		{
			if (bindType == InControl.BindingSourceType.None || bindType == InControl.BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_PadOff");
				m_isPadOn = false;
			}
			else if (bindType == InControl.BindingSourceType.DeviceBindingSource)
			{
				if (
						m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
						m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
						m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None"
					)
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_PadOn");
					m_isPadOn = true;

					var toggle = m_checkGesture.GetComponent<UIToggle>();
					if (toggle.value)
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
						m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOn");
					}
					else
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOn");
						m_hudMng.m_fsmPadControl.SendEvent("Event_GestureOff");
					}
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_PadOff");
					m_isPadOn = false;
				}
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_PadOff");
				m_isPadOn = false;
			}
		}

		/// <summary>
		/// On an application pause during live play only (ready-go, with no ending or cutscene),
		/// opens the pause state so play does not go on unattended.
		/// </summary>
		void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				if (!m_bEnding && !m_bCutScene && !m_bEncounterCut && !m_bEndingCut && m_bReadyGo)
				{
					m_hudMng.SetState("StagePause");
				}
			}
		}
	}
}
