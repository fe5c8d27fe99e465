/*
 * Runs the title screen as a HUD state. Awake reads the graphics, texture and language settings
 * from application save data, writes defaults for any that are missing, saves them, applies them
 * to GameCore and loads a title texture for the chosen language. Start then loads the default
 * system data and localization asset bundles, shows the menu buttons (Continue is enabled only
 * when a saved "CurQuestAct" exists), sets m_bLoaded and sends "Event_Start" to the session FSM.
 * While the state is enabled, pad and button events go to handlers that move a cursor over the
 * grid's children and run the menu action at m_indxMenu. Starting a game leads to the World scene
 * or to the first quest's stage, depending on play rounds and whether the tutorial is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using InControl;

using TP = TransformExtensions;

namespace Ire
{
	public class HUDState_Title : HUDState
	{
		[Header("Controls")]
		public HUDEventControlButton m_controlNext;
		public HUDEventControlButton m_controlOption;
		public HUDEventControlButton m_controlNew;
		public HUDEventControlButton m_controlContinue;

		[Space(10)]
		public UIGrid m_gridMenu;
		public Transform m_trsCursor;

		public UISprite m_sprLimitAge;
	
		[Header("Texts")]
		[Space(10)]
		public UILabel m_labelNext;
		public UILabel m_labelVersion;

		public UITexture m_texTitle;

		[Space(10)]
		[Header("FSM")]
		public PlayMakerFSM m_fsmSessionChange;

		[Space(10)]
		[Header("States")]
		public HUDState_PopupContinueNew m_statePopNew;

		bool m_bLoaded = false;

		string m_resPathTitle;

		/// <summary>
		/// Offset added to the grid and child local positions when placing the cursor, so the
		/// cursor sits 40 units above the selected child.
		/// </summary>
		Vector3 m_vec3Revision = new Vector3(0, 40, 0);

		/// <summary>
		/// Shared index into both m_listMenuAction and the grid's children. It starts at 0, and
		/// OnMenuDown and OnMenuUp keep it between 0 and childCount - 1.
		/// </summary>
		int m_indxMenu;

		// Menu Actions.
		List<System.Action> m_listMenuAction = new List<System.Action>(); 

		void Awake()
		{
			m_sprLimitAge.gameObject.SetActive(false);

			m_stateName = "Title";

			// One index selects both the cursor row and the action, so this order (Continue, New,
			// Option) must match the child order of m_gridMenu.
			m_listMenuAction.Add(ExcuteContinue);
			m_listMenuAction.Add(ExcuteNew);
			m_listMenuAction.Add(ExcuteOption);

			int graphicsLevel;

			// When the key is missing, the value defaults to 0 and is written back, so the next
			// launch finds it. The texture level below follows the same pattern.
			if(! SaveDataMgr.LoadApplicationData("GraphicsLevel", out graphicsLevel))
			{
				graphicsLevel = 0;

				SaveDataMgr.WriteApplicationData("GraphicsLevel", graphicsLevel);
			}

			int textureLevel;

			if(! SaveDataMgr.LoadApplicationData("TextureLevel", out textureLevel))
			{
				textureLevel = 0;

				SaveDataMgr.WriteApplicationData("TextureLevel", textureLevel);
			}

			// 언어 세팅 불러오기.
			LoadLanguage();

			// Commits the defaults written above, including a language picked by LoadLanguage.
			SaveDataMgr.SaveApplicationData();

			// The stored ints are cast straight to the GameCore enums.
			GameCore.Graphics_Level = (GameCore.GraphicsLevel)graphicsLevel;
			GameCore.Texture_Level = (GameCore.TextureLevel)textureLevel;

			GameCore.SetTextureQuality(GameCore.Texture_Level);

			GameCore.TryConnectSNS();

			// ResourcesMgr initialization runs as a coroutine that is not waited on; SetTitle runs
			// straight after it.
			StartCoroutine(ResourcesMgr.Initialize());

			SetTitle();
		}

		void SetTitle()
		{
			// The path ends in the language enum's name, so GameLanguage.KR gives a path ending in
			// "Animus_Text_KR". LoadLanguage must run first, as Awake ensures.
			m_resPathTitle = Util.AppendString("UI/Title/", "Animus_Text_", GameCore.optionLanguage.ToString());

			Texture tex = ResourcesMgr.LoadResource(m_resPathTitle) as Texture;

			m_texTitle.mainTexture = tex;
			m_texTitle.MakePixelPerfect();
		}

		/// <summary>
		/// A saved language always wins. Otherwise the system language is mapped to a GameLanguage,
		/// any language not listed falls back to EN, and the result is written back to application
		/// data.
		/// </summary>
		void LoadLanguage()
		{
			int language;

			if (SaveDataMgr.LoadApplicationData("OptionLanguage", out language))
			{
				GameCore.optionLanguage = (GameLanguage)language;
			}
			else
			{
				switch (Application.systemLanguage)
				{
					case SystemLanguage.English:

						GameCore.optionLanguage = GameLanguage.EN;

						break;
					case SystemLanguage.Korean:

						GameCore.optionLanguage = GameLanguage.KR;

						break;
					case SystemLanguage.Japanese:

						GameCore.optionLanguage = GameLanguage.JP;

						break;
					case SystemLanguage.ChineseSimplified:

						GameCore.optionLanguage = GameLanguage.CS;

						break;
					case SystemLanguage.ChineseTraditional:

						GameCore.optionLanguage = GameLanguage.CT;

						break;
					case SystemLanguage.Portuguese:

						GameCore.optionLanguage = GameLanguage.BR;

						break;
					case SystemLanguage.Spanish:

						GameCore.optionLanguage = GameLanguage.ES;

						break;
					case SystemLanguage.Russian:

						GameCore.optionLanguage = GameLanguage.RU;

						break;
					case SystemLanguage.German:

						GameCore.optionLanguage = GameLanguage.DE;

						break;
					default:
						GameCore.optionLanguage = GameLanguage.EN;
						break;
				}

				SaveDataMgr.WriteApplicationData("OptionLanguage", (int)GameCore.optionLanguage);
			}

			// Awake hid the age-limit sprite before calling this method, so the sprite shows only
			// when Korean is selected.
			if (GameCore.optionLanguage == GameLanguage.KR)
			{
				m_sprLimitAge.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// Unity runs Start after Awake, so the language and settings are already set when the
		/// bundles load.
		/// </summary>
		IEnumerator Start()
		{
			m_labelVersion.text = Util.AppendString("v", ResourcesMgr.version);

			m_controlNext.GetComponent<Collider>().DisableColliders();

			// Load SystemData.
			yield return StartCoroutine(DownloadAssets());

			// Waits until the end of the frame after the bundles load, before the menu buttons
			// appear.
			yield return new WaitForEndOfFrame();

			m_controlContinue.gameObject.SetActive(true);
			m_controlNew.gameObject.SetActive(true);
			m_controlOption.gameObject.SetActive(true);

			UIButton _btContinue = m_controlContinue.GetComponent<UIButton>();

			if(_btContinue != null)
			{
				// Pad input can still reach ExcuteContinue through OnSelect when this button is
				// disabled, so ExcuteContinue checks the same save key again.
				if(SaveDataMgr.ExistUserData("CurQuestAct"))
				{
					_btContinue.isEnabled = true;
				}
				else
				{
					_btContinue.isEnabled = false;
				}
			}

			// The selection, cursor and click handlers all return early until this flag is set.
			m_bLoaded = true;

			m_fsmSessionChange.SendEvent("Event_Start");
		}

		/// <summary>
		/// Each bundle is loaded, read and unloaded before the next one. For GameLanguage.KR the
		/// bundle key is "localize.kr" and the asset name is "SystemData_Localize_KR".
		/// </summary>
		IEnumerator DownloadAssets()
		{
			// STEP : 시스템 데이터 로드.
			yield return ResourcesMgr.LoadAssetBundle("defaultdata.telrenix", GameCore.Assetversion);

			SystemDataMgr.Instance.InitializeDefaultData();

			ResourcesMgr.UnloadAssetBundle("defaultdata.telrenix");

			GameLanguage language = GameCore.optionLanguage;

			string local_key = Util.AppendString("localize.", language.ToString().ToLower());

			// Localize data.
			yield return ResourcesMgr.LoadAssetBundle(local_key, GameCore.Assetversion);

			SystemData_Localize data = ResourcesMgr.GetAssetBundle(local_key, Util.AppendString("SystemData_Localize_", language.ToString())) as SystemData_Localize;

			SystemDataMgr.Instance.LocalizeMgr.Initialize(data.data);

			ResourcesMgr.UnloadAssetBundle(local_key);
		}

		/// <summary>
		/// m_bInitialize turns repeated calls into no-ops.
		/// </summary>
		public override void Initialize (HudMng hudMng, int state)
		{
			if (m_bInitialize)
			{
				return;
			}
			m_bInitialize = true;

			m_hudMng = hudMng;
			m_state = state;

			HUD_Initialize();
		}

		/// <summary>
		/// Links the handlers, then sets the pad menu FSM to match the last input type without
		/// waiting for a device change.
		/// </summary>
		public override void StateEnable ()
		{
			LinkEventControls();

			OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
		}

		/// <summary>
		/// Unlinks everything StateEnable linked, so a later re-enable does not add duplicate
		/// handlers.
		/// </summary>
		public override void StateDisable ()
		{			
			UnLinkEventControls();

			m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
		}

		/// <summary>
		/// Called each update, this keeps the "next" label's alpha fading back and forth.
		/// </summary>
		public override void UpdateProcessing ()
		{
			HUDProcessTweenNextColor();
		}

		public override void Destroy ()
		{
			ResourcesMgr.UnLoadAll();

			HUD_Destroy();
		}

		//	Private Methods
		void HUD_Initialize ()
		{		
		}

		void HUD_Destroy ()
		{			
		}		

		/// <summary>
		/// Every += here has a matching -= in UnLinkEventControls. A binding added here without its
		/// removal would stack a new copy on each enable. Buttons bound to OnActionNone do nothing
		/// on this screen.
		/// </summary>
		void LinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone += OnActionNone;
			m_hudMng.m_bindControls.OnActionA += OnSelect;
			m_hudMng.m_bindControls.OnActionB += OnActionNone;
			m_hudMng.m_bindControls.OnActionX += OnActionNone;
			m_hudMng.m_bindControls.OnActionY += OnActionNone;
			m_hudMng.m_bindControls.OnActionL1 += OnActionNone;
			m_hudMng.m_bindControls.OnActionL2 += OnActionNone;
			m_hudMng.m_bindControls.OnActionL3 += OnActionNone;
			m_hudMng.m_bindControls.OnActionR1 += OnActionNone;
			m_hudMng.m_bindControls.OnActionR2 += OnActionNone;
			m_hudMng.m_bindControls.OnActionR3 += OnActionNone;
			m_hudMng.m_bindControls.OnPadDown += OnMenuDown;
			m_hudMng.m_bindControls.OnPadUp += OnMenuUp;
			m_hudMng.m_bindControls.OnPause += OnActionNone;
			m_hudMng.m_bindControls.OnBack += OnGameExit;

			m_controlNext.OnEventClick += OnActionNone;
			m_controlOption.OnEventClick += OnClickOption;
			m_controlNew.OnEventClick += OnClickNew;
			m_controlContinue.OnEventClick += OnClickContinue;

			m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;
		}

		void UnLinkEventControls()
		{
			m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
			m_hudMng.m_bindControls.OnActionA -= OnSelect;
			m_hudMng.m_bindControls.OnActionB -= OnActionNone;
			m_hudMng.m_bindControls.OnActionX -= OnActionNone;
			m_hudMng.m_bindControls.OnActionY -= OnActionNone;
			m_hudMng.m_bindControls.OnActionL1 -= OnActionNone;
			m_hudMng.m_bindControls.OnActionL2 -= OnActionNone;
			m_hudMng.m_bindControls.OnActionL3 -= OnActionNone;
			m_hudMng.m_bindControls.OnActionR1 -= OnActionNone;
			m_hudMng.m_bindControls.OnActionR2 -= OnActionNone;
			m_hudMng.m_bindControls.OnActionR3 -= OnActionNone;
			m_hudMng.m_bindControls.OnPadDown -= OnMenuDown;
			m_hudMng.m_bindControls.OnPadUp -= OnMenuUp;
			m_hudMng.m_bindControls.OnPause -= OnActionNone;
			m_hudMng.m_bindControls.OnBack -= OnGameExit;

			m_controlNext.OnEventClick -= OnActionNone;
			m_controlOption.OnEventClick -= OnClickOption;
			m_controlNew.OnEventClick -= OnClickNew;
			m_controlContinue.OnEventClick -= OnClickContinue;

			m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;
		}

		void OnActionNone(object args)
		{
		}

		/// <summary>
		/// Accepts either a pad PlayerAction, which counts only on the frame it is pressed, or a
		/// HUDEventControl click. Unlike the menu handlers, it does not wait for m_bLoaded.
		/// </summary>
		void OnGameExit(object args)
		{
			PlayerAction action = args as PlayerAction;

			if (action != null)
			{
				if(action.WasPressed)
				{
					// SEND EVENT.
					m_hudMng.NextState("PopupContinueExit");
				}
			}

			HUDEventControl control = args as HUDEventControl;

			if (control != null)
			{
				// SEND EVENT.
				m_hudMng.NextState("PopupContinueExit");
			}
		}

		/// <summary>
		/// Runs the list entry at m_indxMenu, so Continue, New or Option follows the cursor.
		/// </summary>
		void OnSelect(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;

			if (action != null)
			{
				if(action.WasPressed)
				{
					m_listMenuAction[m_indxMenu]();
				}
			}
		}

		void OnMenuDown(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;

			if (action != null)
			{
				if(action.WasPressed)
				{
					// 커서의 끝 인덱스는 down을 할 수 없게.
					if(m_indxMenu >= m_gridMenu.transform.childCount - 1) return;

					++m_indxMenu;

					// Cursor position = offset + grid position + child position. For a grid at the
					// origin and a child at (0,-60,0), the cursor goes to (0,-20,0).
					m_trsCursor.localPosition = m_vec3Revision + m_gridMenu.transform.localPosition + m_gridMenu.transform.GetChild(m_indxMenu).localPosition;
				}
			}
		}

		void OnMenuUp(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;

			if (action != null)
			{
				if(action.WasPressed)
				{
					// 커서가 0보다 작아지면 up를 할 수 없게.
					if(m_indxMenu <= 0) return;

					--m_indxMenu;

					m_trsCursor.localPosition = m_vec3Revision + m_gridMenu.transform.localPosition + m_gridMenu.transform.GetChild(m_indxMenu).localPosition;
				}
			}
		}
		
		void ExcuteOption()
		{
			m_hudMng.SetState("Option");
		}
		
		/// <summary>
		/// A pad action counts only when pressed, while a HUDEventControl click runs at once. The
		/// New and Continue click handlers follow the same pattern.
		/// </summary>
		void OnClickOption(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;
			
			if (action != null)
			{
				if(action.WasPressed)
				{
					ExcuteOption();
				}
			}
			
			HUDEventControl control = args as HUDEventControl;
			
			if (control != null)
			{
				ExcuteOption();
			}
		}
		
		/// <summary>
		/// With an existing save, the confirmation popup receives StartGame as its callback and
		/// opens. Without a save, user data is cleared and the player is marked uninitialized
		/// before starting.
		/// </summary>
		void ExcuteNew()
		{
			// 세이브 데이터 있으면 처음부터 시작을 물어본다.
			if(SaveDataMgr.ExistUserData("CurQuestAct"))
			{
				m_statePopNew.SetEvent(StartGame);

				m_hudMng.NextState("PopupContinueNew");
			}
			else
			{
				SaveDataMgr.ClearUserData();

				Player.Instance.IsInitialize = false;

				StartGame();
			}
		}

		void OnClickNew(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;
			
			if (action != null)
			{
				if(action.WasPressed)
				{
					ExcuteNew();
				}
			}
			
			HUDEventControl control = args as HUDEventControl;
			
			if (control != null)
			{
				ExcuteNew();
			}
		}
		
		/// <summary>
		/// Does nothing without a saved "CurQuestAct", even when reached through the pad.
		/// </summary>
		void ExcuteContinue()
		{
			if(SaveDataMgr.ExistUserData("CurQuestAct"))
			{
				StartGame();
			}
		}

		void OnClickContinue(object args)
		{
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;
			
			if (action != null)
			{
				if(action.WasPressed)
				{
					ExcuteContinue();
				}
			}
			
			HUDEventControl control = args as HUDEventControl;
			
			if (control != null)
			{
				ExcuteContinue();
			}
		}

		void OnNextScene(object args)
		{			
			if(! m_bLoaded) return;

			PlayerAction action = args as PlayerAction;
			
			if (action != null)
			{
				if(action.WasPressed)
				{
					StartGame();
				}
			}
			
			HUDEventControl control = args as HUDEventControl;
			
			if (control != null)
			{
				StartGame();
			}
		}

		#region PrivatePmethods
		/// <summary>
		/// A player with more than one play round goes straight to World. Otherwise the first act
		/// of the current round decides whether the tutorial must run.
		/// </summary>
		void StartGame()
		{
			// 게임을 처음부터 초기화한다음 월드로 이동합니다.
			Player.Instance.Initialize();

			Player.Instance.IsInitialize = false;

			if(Player.Instance.PlayRounds > 1)
			{
				SceneMgr.LoadScene("World");
			}
			else
			{
				// 튜토리얼 클리어 확인.
				SDataQuest[] hadAct = SystemDataMgr.Instance.QuestMgr.FindAct(Player.Instance.PlayRounds);
				
				// The key is the act index times 10 plus its quest level. For example, Index 12
				// and QuestLevel 3 give 123.
				long questIndex = hadAct[0].Index * 10 + hadAct[0].QuestLevel;

				int actClearedCount;

				// A cleared count of -1 is treated the same as a missing entry.
				if(Player.Instance.DicQuestCleared.TryGetValue (questIndex, out actClearedCount) && actClearedCount != -1)
				{
					SceneMgr.LoadScene("World");					
				}
				else
				{
					// Resets progress to the first quest of the list from GetQuestsList(1, 1),
					// with level 0, and saves before loading that quest's scene through
					// "StageLoading".
					Player.Instance.VisableRounds = 1;

					SDataQuest _quests = SystemDataMgr.Instance.QuestMgr.GetQuestsList(1, 1)[0];

					// 새로 게임을 시작할땐 해당 수치로 리셋시킨다.
					SaveDataMgr.WriteUserData("CurQuestAct", _quests.Act);
					SaveDataMgr.WriteUserData("CurQuestLevel", 0);
					
					SaveDataMgr.SaveUserData();

					SceneMgr.LoadAsyncAddScene("StageLoading", _quests.Scene);
				}
			}
		}

		#endregion
		/// <summary>
		/// Starts a new fade only when alpha is at an end, at exactly 1 or 0. While a fade is
		/// running, alpha stays between the two, so no overlapping coroutine starts.
		/// </summary>
		void HUDProcessTweenNextColor()
		{
			if(! m_labelNext.gameObject.activeSelf) return;

			if(m_labelNext.alpha >= 1)
			{
				StartCoroutine(FadeOutNextText());
			}
			else if(m_labelNext.alpha <= 0)
			{
				StartCoroutine(FadeInNextText());
			}
		}

		IEnumerator FadeOutNextText()
		{
			m_labelNext.alpha = 1;

			while (true)
			{
				// Alpha falls by deltaTime each frame, so a full fade takes about one second.
				m_labelNext.alpha -= Time.deltaTime;

				if(m_labelNext.alpha <= 0)
				{
					break;
				}

				yield return new WaitForEndOfFrame();
			}

			// The last step usually overshoots below 0, so alpha is pinned to exactly 0. That lets
			// HUDProcessTweenNextColor start the fade-in.
			m_labelNext.alpha = 0;

			yield return null;
		}

		IEnumerator FadeInNextText()
		{
			m_labelNext.alpha = 0;

			while (m_labelNext.alpha < 1)
			{
				m_labelNext.alpha += Time.deltaTime;
				
				if(m_labelNext.alpha >= 1)
				{
					break;
				}

				yield return new WaitForEndOfFrame();
			}
			
			// Pinned to exactly 1 so that the next update starts the fade-out.
			m_labelNext.alpha = 1;

			yield return null;
		}

		/// <summary>
		/// The pad menu turns on only for a device binding whose active device exists and is named
		/// neither "Touch Input Device" nor "None". Every other case sends "Event_MenuOff".
		/// </summary>
		void OnChangedDevice(BindingSourceType bindType)
		{
			if(bindType == BindingSourceType.None || bindType == BindingSourceType.MouseBindingSource)
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
			}
			else if(bindType == BindingSourceType.DeviceBindingSource)
			{
				if(m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null)
				{
					if(m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" && m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOn");
					}
					else
					{
						m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
					}
				}
				else
				{
					m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
				}
			}
			else
			{
				m_hudMng.m_fsmPadControl.SendEvent("Event_MenuOff");
			}
		}
	}
}
