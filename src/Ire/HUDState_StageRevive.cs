/*
 * Shows the screen that appears when the player dies in a stage. It dims the view, shows the gold,
 * memory shards and gems gathered so far along with the number of revive items owned, and offers
 * three choices: revive in place, restart from the checkpoint, or exit. Initialize subscribes once
 * to the game manager's revive-complete event. StateEnable fills the labels, saves the death count
 * and links the pad and on-screen buttons, and StateDisable unlinks them. Revive and checkpoint
 * both end in GameMgr.RevivePlayer, and the completion event sends the HUD back to "StagePlay".
 * Exit saves the record and loads a scene after a short delay.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using InControl;

namespace Ire
{
    public class HUDState_StageRevive : HUDState
    {
        [Space(10)]
        public UISprite m_sprFadeFront;
        public TouchManager m_touchMgr;

        [Space(10), Header("Controls")]
        public HUDEventControlButton m_btExit;
        public HUDEventControlButton m_btRevive;
        public HUDEventControlButton m_btCheckpoint;


        [Space(10)]
        public UILabel m_labelCoinValue;
        public UILabel m_labelMemorysharValue;
        public UILabel m_labelGemValue;

        [Space(10)]
        public UILabel m_labelDescription;

        /// <summary>
        /// Found lazily by FindGameManager. If no GameMgr exists at Initialize, UpdateProcessing
        /// keeps retrying and subscribes to the revive event once one is found.
        /// </summary>
        GameMgr m_gameMgr = null;

        private Vector3 m_checkPoint;

        private InventoryData m_invenRevive = null;     // 소유하고 있는 Revive Item

        /// <summary>
        /// Set by SetCheckpoint. Revive and ReviveCheckPoint dereference it, so SetCheckpoint has
        /// to be called before the player can choose either option.
        /// </summary>
        private HUDState_StagePlay m_statePlay;

        void Awake()
        {
            m_stateName = "StageRevive";
        }

        public override void Initialize(HudMng hudMng, int state)
        {
            // The guard makes repeated Initialize calls no-ops, so the revive-complete handler is
            // not subscribed twice from here.
            if (m_bInitialize)
                return;

            m_bInitialize = true;

            m_hudMng = hudMng;
            m_state = state;

            FindGameManager();
            HUD_Initialize();
        }


        void FindGameManager()
        {
            if (m_gameMgr != null)
                return;

            m_gameMgr = GameObject.FindObjectOfType<GameMgr>();
        }

        public void SetCheckpoint(Vector3 checkpoint, HUDState_StagePlay state)
        {
            m_checkPoint = checkpoint;

            m_statePlay = state;
        }

        void Init()
        {
            // Each label is the recorder total with a "+ " prefix, so a Gold of 120 shows as "+
            // 120".
            m_labelCoinValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Gold.ToString());
            m_labelMemorysharValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Memoryshard.ToString());
            m_labelGemValue.text = Util.AppendString("+ ", m_gameMgr.Recorder.Gem.ToString());

            // 인벤토리에서 부활 아이템을 검색한다
            Dictionary<long, InventoryData> reviveItems = Player.Instance.InvenMgr.GetTypeItems(ItemType.Revive);
            if (reviveItems != null)
            {
                // Only the first value the enumerator yields is kept. Any other revive-type
                // entries in the dictionary are ignored for display and for spending.
                var enumerater = reviveItems.Values.GetEnumerator();
                enumerater.MoveNext();
                m_invenRevive = enumerater.Current;
            }

            // The localized title and the revive line are joined with a newline into a format
            // string. The item count is passed as its only format argument.
            string srtMessageKey = Util.AppendString(Util.LocalizedContentsString("InGame_Perished"), "\n", Util.LocalizedNameString("InGame_Perished_Revive"));
            if (m_invenRevive != null && 0 < m_invenRevive.item_count)
            {
                m_labelDescription.text = Util.sb.AppendFormat(srtMessageKey, m_invenRevive.item_count.ToString()).ToString();
                // Util.sb is a shared StringBuilder. Clearing it right after use stops the next
                // caller from getting this text prepended to theirs.
                Util.sb.Remove(0, Util.sb.Length);
            }
            else {
                // This branch covers both "no revive item found" and "count is zero", and shows
                // "0" in either case.
                m_labelDescription.text = Util.sb.AppendFormat(srtMessageKey, "0").ToString();
                Util.sb.Remove(0, Util.sb.Length);
            }
        }

        void SaveUserData()
        {
            // The count goes up and is written to disk every time this screen is enabled, that is,
            // once per death.
            ++Player.Instance.DiedCount;
            SaveDataMgr.WriteUserData("UserDiedCount", Player.Instance.DiedCount);
            SaveDataMgr.SaveUserData();
        }

        public override void StateEnable()
        {
            // Stage touch input is turned off while the screen is up and turned back on in
            // StateDisable.
            m_touchMgr.enabled = false;

            m_sprFadeFront.cachedGameObject.SetActive(true);
            m_sprFadeFront.alpha = 0.5f;
            m_widget.gameObject.SetActive(true);

            // Init must run before controls are linked, because Revive reads m_invenRevive, which
            // Init fills.
            Init();
            SaveUserData();

            LinkEventControls();

            // Applies the pad-prompt state for the current input type right away, since
            // OnChangedDevice otherwise runs only when the device changes.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        public override void StateDisable()
        {
            // Cleared so the next enable reads the inventory again instead of reusing a stale item
            // reference.
            m_invenRevive = null;
            UnLinkEventControls();

            m_widget.gameObject.SetActive(false);
            m_sprFadeFront.cachedGameObject.SetActive(false);

            m_touchMgr.enabled = true;
        }

        public override void UpdateProcessing()
        {
            if (m_gameMgr == null)
            {
                FindGameManager();
                HUD_Initialize();
            }
        }

        public override void Destroy()
        {
            HUD_Destroy();
        }

        void HUD_Initialize()
        {
			if (m_gameMgr == null)
				return;
			// Subscribes only when a GameMgr exists; HUD_Destroy removes the same handler with the
			// same null guard.
			m_gameMgr.OnEventReviveComplete += OnReviveComplete;
        }

		void HUD_Destroy()
        {
			if (m_gameMgr == null)
				return;
			m_gameMgr.OnEventReviveComplete -= OnReviveComplete;
        }

        /// <summary>
        /// Input mapping: A exits; B, pause and back restart from the checkpoint; X revives; Y and
        /// the shoulder buttons go to OnNextScene. UnLinkEventControls must mirror this list
        /// exactly, or handlers stay attached and fire twice after the next enable.
        /// </summary>
        void LinkEventControls()
        {
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnExit;
            m_hudMng.m_bindControls.OnActionB += OnCheckPoint;
            m_hudMng.m_bindControls.OnActionX += OnRevive;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPause += OnCheckPoint;
            m_hudMng.m_bindControls.OnBack += OnCheckPoint;

            m_btRevive.OnEventClick += OnRevive;
            m_btExit.OnEventClick += OnExit;
            m_btCheckpoint.OnEventClick += OnCheckPoint;

            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
        }

        void UnLinkEventControls()
        {
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnExit;
            m_hudMng.m_bindControls.OnActionB -= OnCheckPoint;
            m_hudMng.m_bindControls.OnActionX -= OnRevive;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPause -= OnCheckPoint;
            m_hudMng.m_bindControls.OnBack -= OnCheckPoint;

            m_btRevive.OnEventClick -= OnRevive;
            m_btExit.OnEventClick -= OnExit;
            m_btCheckpoint.OnEventClick -= OnCheckPoint;

            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
        }

        void OnActionNone(object args)
        {
        }

		void Exit() {
            // Only the quest returned first by GetQuestsList(1, 1) gets special handling. It goes
            // to Title unless the saved "FirstStageClear" flag is true, and also goes to Title
            // when the flag was never saved. Every other quest goes to World, and all routes load
            // through "WorldLoading".
            if (m_gameMgr.questIndex == SystemDataMgr.Instance.QuestMgr.GetQuestsList(1, 1)[0].Index)
            {
                bool bFirstStageClear;
                if (SaveDataMgr.LoadApplicationData("FirstStageClear", out bFirstStageClear))
                {
                    if (bFirstStageClear == false)
                        SceneMgr.LoadAsyncAddScene("WorldLoading", "Title");
                    else
                        SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
                }
                else
                {
                    SceneMgr.LoadAsyncAddScene("WorldLoading", "Title");
                }
            }
            else
                SceneMgr.LoadAsyncAddScene("WorldLoading", "World");
		}

        void OnExit(object args)
        {
			// A pad action counts only on the frame it was pressed, while a button click always
			// counts.
			var actionButton = args as PlayerAction;
			if (actionButton != null)
            {
				if (actionButton.WasPressed)
                {
                    SaveRecord();
                    // Controls are unlinked before the 0.3 s wait, so a second press during the
                    // delay cannot save again or start a second load.
                    UnLinkEventControls();

					StartCoroutine(WaitForMethod(0.3f, Exit));
				}
			}

            var btEventControl = args as HUDEventControl;
            if (btEventControl != null)
            {
                SaveRecord();
                UnLinkEventControls();

                StartCoroutine(WaitForMethod(0.3f, Exit));
            }
        }

		void Revive() {
			// When GameCore is not initialized, the player is revived without checking or spending
			// inventory.
			if (!GameCore.IsInitialized)
			{
				m_gameMgr.RevivePlayer();
			}
			else
			{
				// Reviving in place needs at least one revive item. With zero, nothing happens and
				// the screen stays open.
				if (m_invenRevive != null && 0 < m_invenRevive.item_count)
				{
					// One item is removed, and the whole inventory is serialized and saved before
					// the revive, so the spent item persists even if the revive flow is
					// interrupted.
					Player.Instance.InvenMgr.ChangeItemCount(m_invenRevive, m_invenRevive.item_count - 1);
					byte[] byteArray;
					byteArray = Util.ObjectToByteArray(Player.Instance.InvenMgr);
					SaveDataMgr.WriteUserData("UserInventory", byteArray);
					SaveDataMgr.SaveUserData();

                    // 소모품! 데이터 건드리지 않게 수정
                    float curRage = m_gameMgr.LocalPlayer.Rage.rage;

                    // Rage is read before RevivePlayer and written back right after, so reviving
                    // leaves the current rage value unchanged.
                    m_gameMgr.RevivePlayer();

                    m_gameMgr.LocalPlayer.Rage.rage = curRage;

                    // Potions are refilled to the quest's RecoveryPotion value and the play HUD
                    // label is updated. This is skipped when the play state has no quest data.
                    if (m_statePlay.QuestData != null)
                    {
                        m_gameMgr.Recovery = m_statePlay.QuestData.RecoveryPotion;
                        m_statePlay.m_labelPotionCount.text = m_gameMgr.Recovery.ToString();
                    }
				}

			}

		}

		void OnRevive(object args)
		{
            var actionButton = args as PlayerAction;
            if (actionButton != null)
            {
                if (actionButton.WasPressed) {
					Revive();
				}
			}

            var btEventControl = args as HUDEventControl;
            if (btEventControl != null)
            {
				Revive();
            }
        }

        void OnCheckPoint(object args)
        {
			var actionButton = args as PlayerAction;
			if (actionButton != null)
            {
				if (actionButton.WasPressed) {
					ReviveCheckPoint();
				}
			}

            var btEventControl = args as HUDEventControl;
            if (btEventControl != null)
            {
                ReviveCheckPoint();
            }
        }

        void ResetMothers()
        {
            // Only direct children of the first MotherGroup found are visited, and children
            // without a Mother component are skipped.
            MotherGroup motherGroup = GameObject.FindObjectOfType<MotherGroup>();
            if (motherGroup != null)
            {
                for (int i = 0; i < motherGroup.transform.childCount; ++i)
                {
                    Mother mother = motherGroup.transform.GetChild(i).GetComponent<Mother>();
                    if (mother != null)
                        mother.Reset();
                }
            }
        }

        void ResetDoors()
        {
            // FindObjectsOfType returns only active objects, so disabled doors are not reset.
            DoorController[] doors = GameObject.FindObjectsOfType<DoorController>() as DoorController[];
            for (int i = 0, count = doors.Length; i < count; ++i)
            {
                DoorController door = doors[i];
                door.Reset();
            }
        }

        void ResetCutsceneTriggers()
        {
            CutSceneTrigger[] cutsceneTriggers = GameObject.FindObjectsOfType<CutSceneTrigger>();
            foreach (CutSceneTrigger trigger in cutsceneTriggers)
            {
                trigger.Reset();
            }
        }

        void ResetTipTriggers()
        {
            TipTrigger[] tipTriggers = GameObject.FindObjectsOfType<TipTrigger>();
            foreach (TipTrigger trigger in tipTriggers)
            {
                trigger.Reset();
            }
        }

        // 부활할 경우 기존에 생성된 Damage 관련 오브젝트 모두를 파괴한다.
        void ResetDotActions()
        {
            // DotAction objects are removed through their own Destroy method, while
            // ObjectDestructor objects have their whole GameObject destroyed.
            DotAction[] dotActions = GameObject.FindObjectsOfType<DotAction>();
            foreach (DotAction dotAction in dotActions)
            {
                dotAction.Destroy();
            }

            ObjectDestructor[] objectDestructors = GameObject.FindObjectsOfType<ObjectDestructor>();
            foreach (ObjectDestructor objectDestructor in objectDestructors)
            {
                GameObject.Destroy(objectDestructor.gameObject);
            }
        }

        void ReviveCheckPoint()
        {
            // Order matters: pickers, the companion and scene objects are reset first. The spawner
            // is moved to the respawn point before RevivePlayer so the player appears there.
            // Potions come back to the last saved recovery value. Unlike Revive, no item is spent.
            m_statePlay.PickerListsClear();
            m_statePlay.ResetCompanionPoint();
            ResetMothers();
            ResetDoors();
            ResetCutsceneTriggers();
            ResetTipTriggers();
            ResetDotActions();
			m_gameMgr.MovePlayerSpanwerToRespawnPoint();
			m_gameMgr.RevivePlayer();
            m_gameMgr.Recovery = m_gameMgr.LoadLastRecovery();
            m_statePlay.m_labelPotionCount.text = m_gameMgr.Recovery.ToString();
		}

        void OnReviveComplete()
        {
			// Raised by GameMgr when a revive finishes, whether it was in place or from the
			// checkpoint.
			m_hudMng.SetState("StagePlay");
        }

		void OnNextScene(object args)
		{
			var actionButton = args as PlayerAction;
			if (actionButton != null)
			{
				if (actionButton.WasPressed)
				{
				}
			}

			var btEventControl = args as HUDEventControl;
			if (btEventControl != null)
			{
			}
		}
		void SaveRecord()
		{
            // When GameCore is not initialized nothing is written, so exiting leaves saved data
            // untouched.
            if (!GameCore.IsInitialized) {
				return;
			}

			byte[] byteArray = Util.ObjectToByteArray(m_gameMgr.Recorder);
			SaveDataMgr.WriteUserData("CurQuestSuccess", byteArray);

            // Builds the quest key by packing the level into the last digit, so quest index 12 at
            // level 3 becomes 123.
            long questID = m_gameMgr.questIndex * 10 + m_gameMgr.questLevel;
            if (!Player.Instance.DicQuestCleared.ContainsKey(questID))
            {
                // The key is added with -1 only if it is absent, so an existing entry keeps its
                // value. Both writes are flushed by the single SaveUserData call below.
                Player.Instance.DicQuestCleared.Add(questID, -1);
                byteArray = Util.ObjectToByteArray(Player.Instance.DicQuestCleared);
                SaveDataMgr.WriteUserData("UserQuestClear", byteArray);
            }

			SaveDataMgr.SaveUserData();
		}

        void OnChangedDevice(InControl.BindingSourceType bindType)
        {
            // Pad prompts are shown only for a device binding whose active device is neither the
            // touch device nor "None". Mouse, no input and every other binding type turn them off.
            if (bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
            }
            else if (bindType == BindingSourceType.DeviceBindingSource)
            {
                // touch to joypad change
                if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                    m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOn");
                }
                else
                {
                    m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
                }
            }
            else
            {
                m_hudMng.m_fsmPadControl.SendEvent("Event_ReviveOff");
            }
        }
    }
}
