/*
 * Runs the options screen as a HUD state: Awake loads saved settings into GameCore, each enable
 * mirrors them into sliders and toggles, and SaveDataMgr stores them again. Language, graphics
 * level and texture level stay pending in fields until ResetApplication applies them, reached
 * through a restart popup when Exit finds a change; other settings apply at once. Handlers take
 * either a PlayerAction, acted on only when WasPressed, or a HUDEventControl click. For pads,
 * m_indxMenu of -1 gives the tab column focus, otherwise it names a row in the submenu of tabs 0
 * to 3, and each move rebinds the manager's input events.
 */
using System;
using System.Collections.Generic;
using InControl;
using UnityEngine;

namespace Ire
{
    /// <summary>
    /// Initialize does its setup only once thanks to m_bInitialize, while StateEnable and
    /// StateDisable pair up on every entry and exit to link and unlink all input handlers.
    /// </summary>
    public class HUDState_Option : HUDState
    {
        [Space(10f)]
        public UISprite m_sprFadeFront;

        [Space(10f)]
        public HUDState_World m_stateWorld;

        //--------------------------------------------------------------------------------------------
        // Buttons
        //--------------------------------------------------------------------------------------------
        [Header("Buttons")]
        [Space(10f)]
        public HUDEventControlButton m_btBack;

        /// <summary>
        /// Language buttons; a click only sets the pending language, and InitLanguage sets the
        /// UIToggle on each button to show the current one.
        /// </summary>
        [Space(10f)]
        public HUDEventControlButton m_btKR;

        public HUDEventControlButton m_btEN;

        public HUDEventControlButton m_btJP;

        public HUDEventControlButton m_btCS;

        public HUDEventControlButton m_btCT;

        public HUDEventControlButton m_btBR;

        public HUDEventControlButton m_btDE;

        public HUDEventControlButton m_btES;

        public HUDEventControlButton m_btRU;

        public HUDEventControlButton m_btTH;

        [Space(10f)]
        public HUDEventControlButton m_btiCloudLoad;

        public HUDEventControlButton m_btiCloudUpload;

        /// <summary>
        /// Each check button carries a UIToggle that InitOtherSetting syncs to GameCore and that
        /// each click flips together with its flag.
        /// </summary>
        public HUDEventControlButton m_checkAutoTarget;

        public HUDEventControlButton m_checkAutoRun;

        public HUDEventControlButton m_checkAutoGuide;

        public HUDEventControlButton m_checkVirtualPad;

        public HUDEventControlButton m_checkInvertCam;

        [Space(10f)]
        public HUDEventControlButton m_btAnimus;

        /// <summary>
        /// Link buttons that may be gone: the CS and CT languages destroy this one and the next in
        /// InitLanguage, so linking checks each for null.
        /// </summary>
        public HUDEventControlButton m_btYoutube;

        public HUDEventControlButton m_btFBAnimus;

        public HUDEventControlButton m_btFacebook;

        public HUDEventControlButton m_btDiscord;

        public HUDEventControlButton m_btReddit;

        public HUDEventControlButton m_btTwitter;

        public HUDEventControlButton m_btIre;

        public HUDEventControlButton m_btHarbinger;

        public UITexture m_texIreEn;

        public UITexture m_texIreJp;

        public UITexture m_texIreEnGoogle;

        public UITexture m_texIreJpGoogle;

        //--------------------------------------------------------------------------------------------
        // Scroll
        //--------------------------------------------------------------------------------------------
        [Header("Scroll")]
        public UIScrollView m_scrollTabs;

        /// <summary>
        /// Scroll views that the LineFallIn methods move so the focused row stays inside its
        /// container; InitTab and the submenu switches reset them to their starting position.
        /// </summary>
        public UIScrollView m_scrollLang;

        public UIScrollView m_scrollOther;

        //--------------------------------------------------------------------------------------------
        // Grids
        //--------------------------------------------------------------------------------------------
        [Header("Grids")]
        public UIGrid m_gridTabs;

        /// <summary>
        /// The grandparent of each grid carries the UIWidget whose height bounds the visible area
        /// in the LineFallIn methods.
        /// </summary>
        public UIGrid m_gridLangs;

        public UIGrid m_gridOthers;

        //--------------------------------------------------------------------------------------------
        // Info
        //--------------------------------------------------------------------------------------------
        [Header("Info")]
        public UILabel m_labelPlayTime;

        /// <summary>
        /// Both info labels are rewritten on every UpdateProcessing call.
        /// </summary>
        public UILabel m_labelDiedCount;

        //--------------------------------------------------------------------------------------------
        // Cursor
        //--------------------------------------------------------------------------------------------
        [Header("MenuCursors")]
        public GameObject[] m_arGSCursors;

        /// <summary>
        /// Language row markers; their index order matches SetLanguage(int), 0 for EN up to 9 for
        /// TH, and each marker's parent carries the row's UIToggle and UIWidget.
        /// </summary>
        public GameObject[] m_arLangCursors;

        /// <summary>
        /// Row markers for the other-settings submenu: rows 0 to 4 are the check buttons, rows 5
        /// and 6 the X and Y axis sliders.
        /// </summary>
        public GameObject[] m_arOtherCursors;

        /// <summary>
        /// Row markers for the cloud submenu, row 0 load and row 1 upload; as with the GS and other
        /// arrays, the length caps m_indxMenu while that submenu is open.
        /// </summary>
        public GameObject[] m_arIcloudCursors;

        //--------------------------------------------------------------------------------------------
        // Debug
        //--------------------------------------------------------------------------------------------
        [Header("Debug")]
        public HUDEventControlButton m_btAllClear;

        public HUDEventControlButton m_btRoundsUp;

        public HUDEventControlButton m_btRoundsDown;

        public HUDEventControlButton m_btLevelUp;

        public HUDEventControlButton m_btLevelDown;

        public HUDEventControlButton m_btItemGet;

        /// <summary>
        /// Text field read by OnGetItem as a decimal item id.
        /// </summary>
        public UIInput m_inputItem;

        public HUDEventControlButton m_btRandomItem;

        public HUDEventControlButton m_btZeroMark;

        public HUDEventControlButton m_btPromotion;

        //--------------------------------------------------------------------------------------------
        // Sliders
        //--------------------------------------------------------------------------------------------
        [Header("Sliders")]
        public UISlider m_sliderGraphics;

        /// <summary>
        /// The graphics slider stores level/3, giving four steps 0 to 3, while this texture slider
        /// stores level/1, giving two steps 0 and 1.
        /// </summary>
        public UISlider m_sliderTexture;

        /// <summary>
        /// Axis and volume sliders hold the raw GameCore values; holding L2 or R2 on their row
        /// nudges them by 0.01 per call.
        /// </summary>
        public UISlider m_sliderXAxis;

        public UISlider m_sliderYAxis;

        public UISlider m_sliderBGM;

        public UISlider m_sliderSFX;

        //---------------------------------------------------------------------------------------------
        // Toggles
        //---------------------------------------------------------------------------------------------
        [Header("Toggles")]
        public HUDEventControlButton m_btFx1;

        /// <summary>
        /// Toggles mirroring GameCore.m_bDebugFx1 to m_bDebugFx4.
        /// </summary>
        public HUDEventControlButton m_btFx2;

        public HUDEventControlButton m_btFx3;

        public HUDEventControlButton m_btFx4;

        /// <summary>
        /// Popup state told its mode through SetOn before the manager switches to it.
        /// </summary>
        [Header("HUDStates")]
        public HUDState_PopupContinueIcloud m_stateIcloud;

        //------------------------------------------------------------------------
        // PadContainers
        //------------------------------------------------------------------------
        [Header("PadContainers")]
        public UIWidget[] m_arPadContainers;

        /// <summary>
        /// Optional; shown only while this state is enabled.
        /// </summary>
        public HUDEventControlDrag m_dragPreview;

        // temp var
        GameLanguage m_language;

        /// <summary>
        /// Pending graphics level, kept like m_language and m_textureLevel: copied from GameCore on
        /// init, changed by the controls, compared by Exit and written to GameCore only in
        /// ResetApplication.
        /// </summary>
        GameCore.GraphicsLevel m_graphicLevel;

        GameCore.TextureLevel m_textureLevel;

        /// <summary>
        /// Tab toggles in grid order, filled in Awake from every grid child but the last; CS and CT
        /// drop one more. Its count bounds pad navigation in OnDownMenu.
        /// </summary>
        List<UIToggle> m_listTab = new List<UIToggle>();

        /// <summary>
        /// Index of the selected tab; -1 until InitTab or a tab toggle sets it. Only tabs 0 to 3
        /// have submenus that OnRightMenu can enter.
        /// </summary>
        int m_indxOptionTab = -1;

        /// <summary>
        /// Focused row inside the open submenu, or -1 while the tab column has focus; every device
        /// change resets it to -1.
        /// </summary>
        int m_indxMenu = -1;

        /// <summary>
        /// Runs before Initialize, so GameCore already holds the saved options when InitLanguage
        /// and the Init methods read them.
        /// </summary>
        void Awake()
        {
            m_stateName = "Option";

            LoadOptionData();

            // Collects every tab toggle except the last child, which is destroyed next. Example:
            // eight children give seven toggles at indices 0 to 6, and the eighth child is
            // removed.
            for (int i = 0; i < m_gridTabs.transform.childCount - 1; i++)
            {
                UIToggle toggle = m_gridTabs.transform.GetChild(i).GetComponent<UIToggle>();
                m_listTab.Add(toggle);
            }

            // DestroyImmediate removes the child at once, so the later childCount reads in
            // InitLanguage already see the shorter list.
            UnityEngine.Object.DestroyImmediate(m_gridTabs.transform.GetChild(m_gridTabs.transform.childCount - 1).gameObject);
        }

        /// <summary>
        /// Guarded by m_bInitialize, so the destructive language setup in InitLanguage runs at most
        /// once for this object.
        /// </summary>
        public override void Initialize(HudMng hudMng, int state)
        {
            if (m_bInitialize)
                return;
            m_bInitialize = true;
            m_hudMng = hudMng;
            m_state = state;

            // Common Init.
            HUD_Initialize();
        }

        /// <summary>
        /// Copies the four debug effect flags onto their toggles without changing the flags.
        /// </summary>
        void TestInitFxSetting()
        {
            m_btFx1.GetComponent<UIToggle>().Set(GameCore.m_bDebugFx1);

            m_btFx2.GetComponent<UIToggle>().Set(GameCore.m_bDebugFx2);

            m_btFx3.GetComponent<UIToggle>().Set(GameCore.m_bDebugFx3);

            m_btFx4.GetComponent<UIToggle>().Set(GameCore.m_bDebugFx4);
        }

        /// <summary>
        /// Seeds the pending language from GameCore and lights the matching toggle. For KR, EN, JP,
        /// CS and CT it also turns off the other four of those five; for BR, DE, ES, RU and TH only
        /// the matching toggle is set. Any other value falls to the default branch.
        /// </summary>
        void InitLanguage()
        {
            m_language = GameCore.optionLanguage;

            switch (GameCore.optionLanguage)
            {
                case GameLanguage.EN:
                    {
                        m_btKR.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(false, true);

                        m_btCT.GetComponent<UIToggle>().Set(false, true);

                        m_btEN.GetComponent<UIToggle>().Set(true, true);

                        break;
                    }
                case GameLanguage.KR:
                    {
                        m_btEN.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(false, true);

                        m_btCT.GetComponent<UIToggle>().Set(false, true);

                        m_btKR.GetComponent<UIToggle>().Set(true, true);

                        break;
                    }
                case GameLanguage.JP:
                    {
                        m_btKR.GetComponent<UIToggle>().Set(false, true);

                        m_btEN.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(false, true);

                        m_btCT.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(true, true);

                        break;
                    }
                case GameLanguage.CS:
                    {
                        m_btKR.GetComponent<UIToggle>().Set(false, true);

                        m_btEN.GetComponent<UIToggle>().Set(false, true);

                        m_btCT.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(true, true);

                        // CS and CT lose the last tab: it leaves m_listTab, its grid child is
                        // destroyed, and two link buttons are destroyed as well. Because
                        // Initialize runs once, these removals stay for the life of this object.
                        m_listTab.RemoveAt(m_listTab.Count - 1);

                        UnityEngine.Object.DestroyImmediate(m_gridTabs.transform.GetChild(m_gridTabs.transform.childCount - 1).gameObject);

                        UnityEngine.Object.DestroyImmediate(m_btYoutube.gameObject);

                        UnityEngine.Object.DestroyImmediate(m_btFBAnimus.gameObject);

                        break;
                    }
                case GameLanguage.CT:
                    {
                        m_btKR.GetComponent<UIToggle>().Set(false, true);

                        m_btEN.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(false, true);

                        m_btCT.GetComponent<UIToggle>().Set(true, true);

                        // Same removals as the CS branch.
                        m_listTab.RemoveAt(m_listTab.Count - 1);

                        UnityEngine.Object.DestroyImmediate(m_gridTabs.transform.GetChild(m_gridTabs.transform.childCount - 1).gameObject);

                        UnityEngine.Object.DestroyImmediate(m_btYoutube.gameObject);

                        UnityEngine.Object.DestroyImmediate(m_btFBAnimus.gameObject);

                        break;
                    }
                // Only the selected toggle is set here; the remaining toggles keep whatever state
                // they had.
                case GameLanguage.BR:
                    {
                        m_btBR.GetComponent<UIToggle>().Set(true, true);
                        break;
                    }
                case GameLanguage.DE:
                    {
                        m_btDE.GetComponent<UIToggle>().Set(true, true);
                        break;
                    }
                case GameLanguage.ES:
                    {
                        m_btES.GetComponent<UIToggle>().Set(true, true);
                        break;
                    }
                case GameLanguage.RU:
                    {
                        m_btRU.GetComponent<UIToggle>().Set(true, true);
                        break;
                    }
                case GameLanguage.TH:
                    {
                        m_btTH.GetComponent<UIToggle>().Set(true, true);
                        break;
                    }
                // Shows EN as selected for any other value, while m_language keeps the value read
                // from GameCore.
                default:
                    {
                        m_btKR.GetComponent<UIToggle>().Set(false, true);

                        m_btJP.GetComponent<UIToggle>().Set(false, true);

                        m_btCS.GetComponent<UIToggle>().Set(false, true);
                        
                        m_btCT.GetComponent<UIToggle>().Set(false, true);

                        m_btEN.GetComponent<UIToggle>().Set(true, true);

                        break;
                    }
            }
        }

        /// <summary>
        /// Each UIToggle is null-checked, so a button without one is skipped; the auto-target
        /// button mirrors GameCore.AutoLock and the virtual-pad button GameCore.StickLock.
        /// </summary>
        void InitOtherSetting()
        {
            UIToggle toggle = m_checkAutoRun.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.Set(GameCore.AutoRun);

            toggle = m_checkAutoTarget.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.Set(GameCore.AutoLock);

            toggle = m_checkAutoGuide.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.Set(GameCore.AutoGuide);

            toggle = m_checkVirtualPad.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.Set(GameCore.StickLock);

            toggle = m_checkInvertCam.GetComponent<UIToggle>();
            if (toggle != null)
                toggle.Set(GameCore.InvertCamera);
        }

        /// <summary>
        /// Reposition runs first so the grid lays out its remaining children before one is
        /// selected. Both manager types pick the same tab, 0 for CS and CT and 5 otherwise; a
        /// manager of another type selects none and leaves m_indxOptionTab as it was.
        /// </summary>
        void InitTab()
        {
            m_gridTabs.Reposition();

            if (m_hudMng is HudWorldMng)
            {
                if (GameCore.optionLanguage == GameLanguage.CS || GameCore.optionLanguage == GameLanguage.CT)
                {
                    m_gridTabs.transform.GetChild(0).GetComponent<UIToggle>().Set(true, true);

                    m_indxOptionTab = 0;
                }
                else
                {
                    m_gridTabs.transform.GetChild(5).GetComponent<UIToggle>().Set(true, true);

                    m_indxOptionTab = 5;
                }
            }
            else if (m_hudMng is HudTitleMng)
            {
                if (GameCore.optionLanguage == GameLanguage.CS || GameCore.optionLanguage == GameLanguage.CT)
                {
                    m_gridTabs.transform.GetChild(0).GetComponent<UIToggle>().Set(true, true);

                    m_indxOptionTab = 0;
                }
                else
                {
                    m_gridTabs.transform.GetChild(5).GetComponent<UIToggle>().Set(true, true);

                    m_indxOptionTab = 5;
                }
            }

            // Puts the tab scroll panel back at the origin with a zero clip offset, so the list
            // opens at its starting position, then refreshes the scrollbars.
            if (m_scrollTabs.panel != null)
            {
                m_scrollTabs.panel.transform.localPosition = Vector3.zero;

                m_scrollTabs.panel.clipOffset = Vector2.zero;

                m_scrollTabs.UpdateScrollbars(false);
            }

            // Focus goes back to the tab column.
            m_indxMenu = -1;
        }

        void InitSounds()
        {
            // Volumes go onto the sliders unchanged, with no scaling.
            m_sliderBGM.value = GameCore.OptionBGM;

            m_sliderSFX.value = GameCore.OptionSFX;
        }

        // On State
        public override void StateEnable()
        {
            // The drag preview is optional, so it is toggled only when assigned.
            if (m_dragPreview != null)
                m_dragPreview.gameObject.SetActive(true);

            m_widget.gameObject.SetActive(true);

            m_sprFadeFront.gameObject.SetActive(true);

            m_sprFadeFront.alpha = 1f;

            // Widgets are refreshed from GameCore only when the manager's current state is an
            // option state; otherwise they keep the values they showed last.
            if (m_hudMng.GetCurState() is HUDState_Option)
            {
                InitGraphicsLevel();

                InitTextureLevel();

                InitAxises();

                TestInitFxSetting();

                InitOtherSetting();

                InitSounds();

                // InitTab runs after every value widget has been set.
                InitTab();
            }

            // Subscribes the fixed handlers; the pad up and down handlers for the tab column are
            // bound afterwards, by OnChangedDevice through UnlinkEventMenuControls.
            LinkEventControls();

            // On the world manager the game-center button gets a replacement normal sprite and is
            // shown while options are open; StateDisable hides it again.
            if (m_hudMng is HudWorldMng)
                ((HudWorldMng)m_hudMng).m_btGameCenter.m_button.normalSprite = "googleplay";

            if (m_hudMng is HudWorldMng)
            {
                ((HudWorldMng)m_hudMng).m_btGameCenter.gameObject.SetActive(true);
            }

            // Applies the last input type at once, which resets m_indxMenu, shows or hides cursors
            // and sends the pad FSM its on or off event.
            OnChangedDevice(m_hudMng.m_bindControls.PlayerActions.LastInputType);
        }

        // Off State
        public override void StateDisable()
        {
            // Options are saved, and the world manager's SessionChange called, only when the
            // manager reports no previous state.
            if (m_hudMng.GetPrevState() == null)
            {
                if (m_hudMng is HudWorldMng)
                {
                    ((HudWorldMng)m_hudMng).SessionChange();
                }

                SaveOptionData();
            }

            if (m_dragPreview != null)
                m_dragPreview.gameObject.SetActive(false);

            // UnlinkEventMenuControls re-adds OnDownMenu and OnUpMenu; UnLinkEventControls,
            // running after it, removes them, so this order must stay or the tab handlers remain
            // subscribed after the screen closes.
            UnlinkEventMenuControls();

            UnlinkEventGSControls();

            UnlinkEventOtherControls();

            UnlinkEventIcloudControls();

            UnlinkEventLangsControls();

            UnLinkEventControls();

            m_widget.gameObject.SetActive(false);

            m_sprFadeFront.gameObject.SetActive(false);

            if (m_hudMng is HudWorldMng)
            {
                ((HudWorldMng)m_hudMng).m_btGameCenter.gameObject.SetActive(false);
            }

            // Tells the pad FSM the option screen is off.
            m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
        }

        // Processing
        public override void UpdateProcessing()
        {
            // Both labels are rebuilt from localized names on every call; play time adds
            // Player.Instance.PlayTime to the seconds since startup, so it keeps growing while the
            // screen is open.
            m_labelDiedCount.text = Util.AppendString(Util.LocalizedNameString("Death"), " : ", Player.Instance.DiedCount.ToString());

            m_labelPlayTime.text = Util.AppendString(Util.LocalizedNameString("PlayTime"), " : ", Util.ConvertSimpleTimeString(Player.Instance.PlayTime + Time.realtimeSinceStartup));
        }

        // Destroy
        public override void Destroy()
        {
            HUD_Destroy();
        }

        /// <summary>
        /// Writes each option under its key, then SaveApplicationData persists the batch; keys must
        /// match those LoadOptionData reads. GameCore values are written, so pending language,
        /// graphics and texture changes are saved only after ResetApplication copies them in.
        /// </summary>
        void SaveOptionData()
        {
            SaveDataMgr.WriteApplicationData<int>("GraphicsLevel", (int)GameCore.Graphics_Level);

            SaveDataMgr.WriteApplicationData<int>("TextureLevel", (int)GameCore.Texture_Level);

            SaveDataMgr.WriteApplicationData<float>("OptionXAxis", GameCore.OptionXAxis);

            SaveDataMgr.WriteApplicationData<float>("OptionYAxis", GameCore.OptionYAxis);

            SaveDataMgr.WriteApplicationData<bool>("OptionAutoRun", GameCore.AutoRun);

            SaveDataMgr.WriteApplicationData<bool>("OptionAutoLock", GameCore.AutoLock);
            
            SaveDataMgr.WriteApplicationData<bool>("OptionAutoGuide", GameCore.AutoGuide);

            SaveDataMgr.WriteApplicationData<bool>("OptionVirtualPad", GameCore.StickLock);

            SaveDataMgr.WriteApplicationData<bool>("OptionInvertCamera", GameCore.InvertCamera);

            SaveDataMgr.WriteApplicationData<int>("OptionLanguage", (int)GameCore.optionLanguage);

            SaveDataMgr.WriteApplicationData<bool>("OptionUseCloud", GameCore.UseCloud);

            SaveDataMgr.WriteApplicationData<float>("OptionBGM", GameCore.OptionBGM);

            SaveDataMgr.WriteApplicationData<float>("OptionSFX", GameCore.OptionSFX);

            SaveDataMgr.WriteApplicationData<bool>("VisibleCapeMode", GameCore.VisibleCape);

            SaveDataMgr.SaveApplicationData();
        }

        /// <summary>
        /// Each key is applied only when LoadApplicationData reports it present; a missing key
        /// leaves the GameCore value as it was, except AutoGuide and VisibleCape, which default to
        /// true, and InvertCamera and StickLock, which default to false.
        /// </summary>
        void LoadOptionData()
        {
            // Axises
            float xAxis;
            if(SaveDataMgr.LoadApplicationData<float>("OptionXAxis", out xAxis))
            {
                GameCore.OptionXAxis = xAxis;
            }

            float yAxis;
            if(SaveDataMgr.LoadApplicationData<float>("OptionYAxis", out yAxis))
            {
                GameCore.OptionYAxis = yAxis;
            }

            // Graphic Level
            int graphiclevel;
            if(SaveDataMgr.LoadApplicationData<int>("GraphicsLevel", out graphiclevel))
            {
                GameCore.Graphics_Level = (GameCore.GraphicsLevel)graphiclevel;
            }

            // Texture Level
            int textureLevel;
            if(SaveDataMgr.LoadApplicationData<int>("TextureLevel", out textureLevel))
            {
                GameCore.Texture_Level = (GameCore.TextureLevel)textureLevel;
            }

            bool autorun;
            if(SaveDataMgr.LoadApplicationData<bool>("OptionAutoRun", out autorun))
            {
                GameCore.AutoRun = autorun;
            }

            bool autoguide;
            // The OptionAutoLock key sets GameCore.AutoLock.
            if (SaveDataMgr.LoadApplicationData<bool>("OptionAutoLock", out autoguide))
            {
                GameCore.AutoLock = autoguide;
            }

            bool guideOption;
            if(SaveDataMgr.LoadApplicationData<bool>("OptionAutoGuide", out guideOption))
            {
                GameCore.AutoGuide = guideOption;
            }
            else
            {
                GameCore.AutoGuide = true;
            }

            bool invertcamera;
            if(SaveDataMgr.LoadApplicationData<bool>("OptionInvertCamera", out invertcamera))
            {
                GameCore.InvertCamera = invertcamera;
            }
            else
            {
                GameCore.InvertCamera = false;
            }

            bool virtualpad;
            if(SaveDataMgr.LoadApplicationData<bool>("OptionVirtualPad", out virtualpad))
            {
                GameCore.StickLock = virtualpad;
            }
            else
            {
                GameCore.StickLock = false;
            }

            int language;
            if(SaveDataMgr.LoadApplicationData<int>("OptionLanguage", out language))
            {
                // The stored int is cast straight to GameLanguage; a number outside the enum is
                // kept as is and later reaches the default branch of InitLanguage.
                GameCore.optionLanguage = (GameLanguage)language;
            }

            bool useCloud;
            if(SaveDataMgr.LoadApplicationData<bool>("OptionUseCloud", out useCloud))
            {
                GameCore.UseCloud = useCloud;
            }

            float bgm;
            if(SaveDataMgr.LoadApplicationData<float>("OptionBGM", out bgm))
            {
                GameCore.OptionBGM = bgm;
            }

            float sfx;
            if(SaveDataMgr.LoadApplicationData<float>("OptionSFX", out sfx))
            {
                GameCore.OptionSFX = sfx;
            }

            bool visibleMode;
            if(SaveDataMgr.LoadApplicationData<bool>("VisibleCapeMode", out visibleMode))
            {
                GameCore.VisibleCape = visibleMode;
            }
            else
            {
                GameCore.VisibleCape = true;
            }

            // Saving right after loading writes the defaults chosen above, so they are stored from
            // the first run on.
            SaveOptionData();

            // The texture level is the only option pushed to the engine here, whether it was
            // loaded or already set.
            GameCore.SetTextureQuality(GameCore.Texture_Level);
        }

        void InitAxises()
        {
            m_sliderXAxis.value = GameCore.OptionXAxis;

            m_sliderYAxis.value = GameCore.OptionYAxis;
        }

        void InitGraphicsLevel()
        {
            m_graphicLevel = GameCore.Graphics_Level;

            // Maps the four levels to slider positions 0, 1/3, 2/3 and 1.
            m_sliderGraphics.value = (int)m_graphicLevel / 3f;
        }

        void InitTextureLevel()
        {
            m_textureLevel = GameCore.Texture_Level;

            // With two texture levels the slider sits at 0 or 1.
            m_sliderTexture.value = (int)m_textureLevel / 1f;
        }

        void HUD_Initialize()
        {
            InitLanguage();
        }

        void HUD_Destroy()
        {

        }

        /// <summary>
        /// Adds every fixed handler: pad face and shoulder buttons, left and right for leaving and
        /// entering a submenu, back, device changes and each button's click. It must be paired with
        /// UnLinkEventControls, since += on each enable would otherwise stack duplicate
        /// subscriptions.
        /// </summary>
        void LinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone += OnActionNone;
            m_hudMng.m_bindControls.OnActionA += OnNextScene;
            m_hudMng.m_bindControls.OnActionB += OnClickBack;
            m_hudMng.m_bindControls.OnActionX += OnNextScene;
            m_hudMng.m_bindControls.OnActionY += OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 += OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 += OnNextScene;
            m_hudMng.m_bindControls.OnPadRight += OnRightMenu;
            m_hudMng.m_bindControls.OnPadLeft += OnLeftMenu;
            m_hudMng.m_bindControls.OnPause += OnNextScene;
            m_hudMng.m_bindControls.OnBack += OnClickBack;
            m_hudMng.m_bindControls.OnChangedDevice += OnChangedDevice;

            m_btBack.OnEventClick += OnClickBack;
            m_btKR.OnEventClick += OnLanguageKR;
            m_btEN.OnEventClick += OnLanguageEN;
            m_btJP.OnEventClick += OnLanguageJP;
            m_btCS.OnEventClick += OnLanguageCS;
            m_btCT.OnEventClick += OnLanguageCT;
            m_btBR.OnEventClick += OnLanguageBR;
            m_btDE.OnEventClick += OnLanguageDE;
            m_btES.OnEventClick += OnLanguageES;
            m_btRU.OnEventClick += OnLanguageRU;
            m_btTH.OnEventClick += OnLanguageTH;
            m_btiCloudLoad.OnEventClick += OnLoadCloud;
            m_btiCloudUpload.OnEventClick += OnUploadCloud;
            m_checkAutoTarget.OnEventClick += OnAutoTarget;
            m_checkAutoRun.OnEventClick += OnAutoRun;
            m_checkAutoGuide.OnEventClick += OnAutoGuide;
            m_checkVirtualPad.OnEventClick += OnVirtualPad;
            m_checkInvertCam.OnEventClick += OnInvertCam;
            // These buttons may have been destroyed by InitLanguage; a destroyed Unity object
            // compares equal to null, so these checks skip them.
            if (m_btIre != null)
            {
                m_btIre.OnEventClick += OnIre;
            }
            if (m_btHarbinger != null)
            {
                m_btHarbinger.OnEventClick += OnHarbinger;
            }
            if (m_btYoutube != null)
            {
                m_btYoutube.OnEventClick += OnYoutube;
            }
            if (m_btFBAnimus != null)
            {
                m_btFBAnimus.OnEventClick += OnFBAnimus;
            }
            if (m_btFacebook != null)
            {
                m_btFacebook.OnEventClick += OnFacebook;
            }
            if (m_btDiscord != null)
            {
                m_btDiscord.OnEventClick += OnDiscord;
            }
            if (m_btReddit != null)
            {
                m_btReddit.OnEventClick += OnReddit;
            }
            if (m_btTwitter != null)
            {
                m_btTwitter.OnEventClick += OnTwitter;
            }
        }

        /// <summary>
        /// Mirrors LinkEventControls and also removes the tab-column up and down handlers bound by
        /// UnlinkEventMenuControls. Removing a delegate that is not subscribed does nothing, so the
        /// extra removals are harmless.
        /// </summary>
        void UnLinkEventControls()
        {
            m_hudMng.m_bindControls.OnActionNone -= OnActionNone;
            m_hudMng.m_bindControls.OnActionA -= OnNextScene;
            m_hudMng.m_bindControls.OnActionB -= OnClickBack;
            m_hudMng.m_bindControls.OnActionX -= OnNextScene;
            m_hudMng.m_bindControls.OnActionY -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionL2 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR1 -= OnNextScene;
            m_hudMng.m_bindControls.OnActionR2 -= OnNextScene;
            m_hudMng.m_bindControls.OnPadDown -= OnDownMenu;
            m_hudMng.m_bindControls.OnPadUp -= OnUpMenu;
            m_hudMng.m_bindControls.OnPadRight -= OnRightMenu;
            m_hudMng.m_bindControls.OnPadLeft -= OnLeftMenu;
            m_hudMng.m_bindControls.OnPause -= OnNextScene;
            m_hudMng.m_bindControls.OnBack -= OnClickBack;
            m_hudMng.m_bindControls.OnChangedDevice -= OnChangedDevice;

            m_btBack.OnEventClick -= OnClickBack;
            m_btKR.OnEventClick -= OnLanguageKR;
            m_btEN.OnEventClick -= OnLanguageEN;
            m_btJP.OnEventClick -= OnLanguageJP;
            m_btCS.OnEventClick -= OnLanguageCS;
            m_btCT.OnEventClick -= OnLanguageCT;
            m_btBR.OnEventClick -= OnLanguageBR;
            m_btDE.OnEventClick -= OnLanguageDE;
            m_btES.OnEventClick -= OnLanguageES;
            m_btRU.OnEventClick -= OnLanguageRU;
            m_btTH.OnEventClick -= OnLanguageTH;
            m_btiCloudLoad.OnEventClick -= OnLoadCloud;
            m_btiCloudUpload.OnEventClick -= OnUploadCloud;
            m_checkAutoTarget.OnEventClick -= OnAutoTarget;
            m_checkAutoRun.OnEventClick -= OnAutoRun;
            m_checkAutoGuide.OnEventClick -= OnAutoGuide;
            m_checkVirtualPad.OnEventClick -= OnVirtualPad;
            m_checkInvertCam.OnEventClick -= OnInvertCam;
            if (m_btIre != null)
            {
                m_btIre.OnEventClick -= OnIre;
            }
            if (m_btHarbinger != null)
            {
                m_btHarbinger.OnEventClick -= OnHarbinger;
            }
            if (m_btYoutube != null)
            {
                m_btYoutube.OnEventClick -= OnYoutube;
            }
            if (m_btFBAnimus != null)
            {
                m_btFBAnimus.OnEventClick -= OnFBAnimus;
            }
            if (m_btFacebook != null)
            {
                m_btFacebook.OnEventClick -= OnFacebook;
            }
            if (m_btDiscord != null)
            {
                m_btDiscord.OnEventClick -= OnDiscord;
            }
            if (m_btReddit != null)
            {
                m_btReddit.OnEventClick -= OnReddit;
            }
            if (m_btTwitter != null)
            {
                m_btTwitter.OnEventClick -= OnTwitter;
            }
        }

        void OnActionNone(object args)
        {
        }

        void OnNextScene(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                }
            }

            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
            }
        }

        /// <summary>
        /// Any difference between the pending language, graphics level or texture level and
        /// GameCore opens the restart popup, with the widget and fade kept on so this screen shows
        /// behind it. With no difference it returns to World or Title, chosen by the manager's
        /// type; other managers stay put.
        /// </summary>
        void Exit()
        {
            if (m_language != GameCore.optionLanguage ||
                m_graphicLevel != GameCore.Graphics_Level ||
                m_textureLevel != GameCore.Texture_Level)
            {
                m_hudMng.NextState("PopupContinueOptionRestart");

                m_widget.gameObject.SetActive(true);

                m_sprFadeFront.cachedGameObject.SetActive(true);
            }
            else
            {
                if (m_hudMng is HudWorldMng)
                {
                    m_hudMng.SetState("World");
                }
                else if (m_hudMng is HudTitleMng)
                {
                    m_hudMng.SetState("Title");
                }
            }
        }

        /// <summary>
        /// A pad action exits only on the frame it was pressed, while a button click always exits;
        /// an argument of neither type does nothing. The same two-branch pattern is used by the
        /// other handlers here.
        /// </summary>
        void OnClickBack(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    Exit();
                }
            }

            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                Exit();
            }
        }

        /// <summary>
        /// Scrolls the tab list just enough to bring tab indx fully into view. Positions are in
        /// world space: the tab's top is its y and its bottom is y minus height times the root
        /// panel's y scale, while the container spans its centre plus or minus half its scaled
        /// height. Overshoot divided by that scale gives local units for MoveRelative.
        /// </summary>
        void TabContainerLineFallIn(int indx)
        {
            UIWidget parentWidget = m_gridTabs.transform.parent.parent.GetComponent<UIWidget>();

            UIWidget cursorWidget = m_listTab[indx].GetComponent<UIWidget>();

            float scaleY = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
            float cursorTopEnd = cursorWidget.cachedTransform.position.y;
            float cursorBottomEnd = cursorWidget.cachedTransform.position.y - cursorWidget.height * scaleY;
            float topEnd = parentWidget.cachedTransform.position.y + parentWidget.height * .5f * scaleY;
            float bottomEnd = parentWidget.cachedTransform.position.y - parentWidget.height * .5f * scaleY;
            // Example: scale 0.002 and a container centred at 0 with height 500 give edges at
            // ±0.5; a 100-high tab at y -0.4 ends at -0.6, 0.1 below, so the list moves up by 0.1
            // / 0.002 = 50, then is clamped back within its bounds.
            if (cursorBottomEnd < bottomEnd)
            {
                Vector2 vec = new Vector2(0, (bottomEnd - cursorBottomEnd) / scaleY);
                m_scrollTabs.MoveRelative(vec);
                m_scrollTabs.RestrictWithinBounds(false, true, false);
            }
            else if (cursorTopEnd > topEnd)
            {
                Vector2 vec = new Vector2(0, -((cursorTopEnd - topEnd) / scaleY));
                m_scrollTabs.MoveRelative(vec);
                m_scrollTabs.RestrictWithinBounds(false, true, false);
            }
        }
        
        /// <summary>
        /// Same fit-in rule for the language list, measured on the parent of the row's cursor,
        /// which is the row itself.
        /// </summary>
        void LanguegeContainerLineFallIn(int indx)
        {
            UIWidget parentWidget = m_gridLangs.transform.parent.parent.GetComponent<UIWidget>();

            UIWidget cursorWidget = m_arLangCursors[indx].transform.parent.GetComponent<UIWidget>();

            float scaleY = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
            float cursorTopEnd = cursorWidget.cachedTransform.position.y;
            float cursorBottomEnd = cursorWidget.cachedTransform.position.y - cursorWidget.height * scaleY;
            float topEnd = parentWidget.cachedTransform.position.y + parentWidget.height * .5f * scaleY;
            float bottomEnd = parentWidget.cachedTransform.position.y - parentWidget.height * .5f * scaleY;
            if (cursorBottomEnd < bottomEnd)
            {
                Vector2 vec = new Vector2(0, (bottomEnd - cursorBottomEnd) / scaleY);
                m_scrollLang.MoveRelative(vec);
                m_scrollLang.RestrictWithinBounds(false, true, false);
            }
            else if (cursorTopEnd > topEnd)
            {
                Vector2 vec = new Vector2(0, -((cursorTopEnd - topEnd) / scaleY));
                m_scrollLang.MoveRelative(vec);
                m_scrollLang.RestrictWithinBounds(false, true, false);
            }
        }

        /// <summary>
        /// Same rule for the other-settings list, measured on the parent of the focused row's
        /// cursor.
        /// </summary>
        void OtherContainerLineFallIn(int indx)
        {
            UIWidget parentWidget = m_gridOthers.transform.parent.parent.GetComponent<UIWidget>();

            UIWidget cursorWidget = m_arOtherCursors[indx].transform.parent.GetComponent<UIWidget>();

            float scaleY = m_hudMng.m_panelRoot.cachedTransform.localScale.y;
            float cursorTopEnd = cursorWidget.cachedTransform.position.y;
            float cursorBottomEnd = cursorWidget.cachedTransform.position.y - cursorWidget.height * scaleY;
            float topEnd = parentWidget.cachedTransform.position.y + parentWidget.height * .5f * scaleY;
            float bottomEnd = parentWidget.cachedTransform.position.y - parentWidget.height * .5f * scaleY;
            if (cursorBottomEnd < bottomEnd)
            {
                Vector2 vec = new Vector2(0, (bottomEnd - cursorBottomEnd) / scaleY);
                m_scrollOther.MoveRelative(vec);
                m_scrollOther.RestrictWithinBounds(false, true, false);
            }
            else if (cursorTopEnd > topEnd)
            {
                Vector2 vec = new Vector2(0, -((cursorTopEnd - topEnd) / scaleY));
                m_scrollOther.MoveRelative(vec);
                m_scrollOther.RestrictWithinBounds(false, true, false);
            }
        }

        /// <summary>
        /// Moves the tab selection down only while the tab column has focus, stopping at the last
        /// tab in m_listTab. The list is scrolled before the toggle is set, so the new tab is
        /// already in view when it switches.
        /// </summary>
        void OnDownMenu(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu == -1)
                    {
                        // Example: five tabs give count 4, so from index 4 nothing happens.
                        int count = m_listTab.Count - 1;
                        if (m_indxOptionTab < count)
                        {
                            m_indxOptionTab++;

                            TabContainerLineFallIn(m_indxOptionTab);

                            m_listTab[m_indxOptionTab].Set(true, true);
                        }
                    }
                }
            }
        }

        void OnUpMenu(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu == -1)
                    {
                        // Stops at tab 0.
                        if (m_indxOptionTab > 0)
                        {
                            m_indxOptionTab--;

                            TabContainerLineFallIn(m_indxOptionTab);

                            m_listTab[m_indxOptionTab].Set(true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Leaves a submenu and returns focus to the tab column; with the tab column focused it
        /// does nothing. Language rows also route the A button here.
        /// </summary>
        void OnLeftMenu(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu != -1)
                    {
                        m_indxMenu = -1;

                        SetOffMenuControls(m_indxOptionTab);
                    }
                }
            }
        }

        /// <summary>
        /// Enters the submenu of the current tab at row 0, only for tabs 0 to 3, the four submenus
        /// LinkEventMenuControls handles.
        /// </summary>
        void OnRightMenu(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu == -1)
                    {
                        if (m_indxOptionTab < 4)
                        {
                            m_indxMenu = 0;

                            SetOnMenuControls(m_indxOptionTab);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides every pad-only container; SetCursorEnable and SetCursorDisable also call this.
        /// </summary>
        void ClosePadContainers()
        {
            for (int i = 0; i < m_arPadContainers.Length; i++)
            {
                m_arPadContainers[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shown only while a submenu is open, through SetOnMenuControls.
        /// </summary>
        void OpenPadContainers()
        {
            for (int i = 0; i < m_arPadContainers.Length; i++)
            {
                m_arPadContainers[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Moves row focus down in the graphics-and-sound submenu: the old row's cursor object is
        /// reactivated, the new row's deactivated, and L2 and R2 are rebound for the new row. Stops
        /// at the last entry of m_arGSCursors.
        /// </summary>
        void OnDownMenuGS(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu < m_arGSCursors.Length - 1)
                    {
                        m_arGSCursors[m_indxMenu].SetActive(true);

                        m_indxMenu++;

                        m_arGSCursors[m_indxMenu].SetActive(false);

                        LinkEventGSControls(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Same as OnDownMenuGS in the other direction, stopping at row 0.
        /// </summary>
        void OnUpMenuGS(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu > 0)
                    {
                        m_arGSCursors[m_indxMenu].SetActive(true);

                        m_indxMenu--;

                        m_arGSCursors[m_indxMenu].SetActive(false);

                        LinkEventGSControls(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Moving through the language rows selects each one at once: the row's toggle is set and
        /// the pending language changes, though it takes effect only through the restart popup on
        /// exit.
        /// </summary>
        void OnDownMenuLangs(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu < m_arLangCursors.Length - 1)
                    {
                        m_indxMenu++;

                        LanguegeContainerLineFallIn(m_indxMenu);

                        SetLanguage(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Same as OnDownMenuLangs upward, stopping at row 0.
        /// </summary>
        void OnUpMenuLangs(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu > 0)
                    {
                        m_indxMenu--;

                        LanguegeContainerLineFallIn(m_indxMenu);

                        SetLanguage(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Like the GS version, but the list is scrolled between the two cursor swaps, so the new
        /// row is in view before its handlers are bound.
        /// </summary>
        void OnDownMenuOthers(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu < m_arOtherCursors.Length - 1)
                    {
                        m_arOtherCursors[m_indxMenu].SetActive(true);

                        m_indxMenu++;

                        OtherContainerLineFallIn(m_indxMenu);

                        m_arOtherCursors[m_indxMenu].SetActive(false);

                        LinkEventOtherControls(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Same as OnDownMenuOthers upward, stopping at row 0.
        /// </summary>
        void OnUpMenuOthers(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu > 0)
                    {
                        m_arOtherCursors[m_indxMenu].SetActive(true);

                        m_indxMenu--;

                        OtherContainerLineFallIn(m_indxMenu);

                        m_arOtherCursors[m_indxMenu].SetActive(false);

                        LinkEventOtherControls(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// With two rows this moves between load and upload and rebinds A to match.
        /// </summary>
        void OnDownMenuIcloud(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu < m_arIcloudCursors.Length - 1)
                    {
                        m_arIcloudCursors[m_indxMenu].SetActive(true);

                        m_indxMenu++;

                        m_arIcloudCursors[m_indxMenu].SetActive(false);

                        LinkEventIcloudControls(m_indxMenu);
                    }
                }
            }
        }

        void OnUpMenuIcloud(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    if (m_indxMenu > 0)
                    {
                        m_arIcloudCursors[m_indxMenu].SetActive(true);

                        m_indxMenu--;

                        m_arIcloudCursors[m_indxMenu].SetActive(false);

                        LinkEventIcloudControls(m_indxMenu);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the level back from the slider by multiplying by 3 and truncating, lowers it by
        /// one unless it is already 0, and writes the slider back as level/3. Example: at 1/3 the
        /// level reads 1, drops to 0 and the slider goes to 0. Only the pending m_graphicLevel
        /// changes, not GameCore.
        /// </summary>
        void OnGraphicDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    int curLevel = (int)(m_sliderGraphics.value * 3f);
                    if (curLevel > 0)
                    {
                        curLevel--;
                        
                        m_graphicLevel = (GameCore.GraphicsLevel)curLevel;
                    }

                    m_sliderGraphics.value = curLevel / 3f;
                }
            }
        }

        /// <summary>
        /// Raises the level up to 3; at 3 it stays and the slider is rewritten with the same value.
        /// </summary>
        void OnGraphicUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    int curLevel = (int)(m_sliderGraphics.value * 3f);
                    if (curLevel < 3)
                    {
                        curLevel++;

                        m_graphicLevel = (GameCore.GraphicsLevel)curLevel;
                    }

                    m_sliderGraphics.value = curLevel / 3f;
                }
            }
        }

        /// <summary>
        /// Same pattern with two levels, where the slider value is the level itself, 0 or 1.
        /// </summary>
        void OnTextureDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    int curLevel = (int)(m_sliderTexture.value * 1f);
                    if (curLevel > 0)
                    {
                        curLevel--;

                        m_textureLevel = (GameCore.TextureLevel)curLevel;
                    }

                    m_sliderTexture.value = curLevel / 1f;
                }
            }
        }

        /// <summary>
        /// Raises the texture level to at most 1.
        /// </summary>
        void OnTextureUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.WasPressed)
                {
                    int curLevel = (int)(m_sliderTexture.value * 1f);
                    if (curLevel < 1)
                    {
                        curLevel++;

                        m_textureLevel = (GameCore.TextureLevel)curLevel;
                    }

                    m_sliderTexture.value = curLevel / 1f;
                }
            }
        }

        /// <summary>
        /// The State check comes first: while the action is held each call lowers the slider by
        /// 0.01 without touching GameCore, and only when State is false does a WasPressed action
        /// commit the slider to GameCore.OptionBGM through SetBGM.
        /// </summary>
        void OnBGMDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderBGM.value -= 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetBGM(m_sliderBGM);
                }
            }
        }

        /// <summary>
        /// Raises by 0.01 per held call under the same rules as OnBGMDown.
        /// </summary>
        void OnBGMUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderBGM.value += 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetBGM(m_sliderBGM);
                }
            }
        }

        /// <summary>
        /// Same held-and-commit rules as the BGM handlers, applied to the SFX slider.
        /// </summary>
        void OnSFXDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderSFX.value -= 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetSFX(m_sliderSFX);
                }
            }
        }

        void OnSFXUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderSFX.value += 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetSFX(m_sliderSFX);
                }
            }
        }

        /// <summary>
        /// Same rules for the X axis slider, committing to GameCore.OptionXAxis through SetXAxis.
        /// </summary>
        void OnXAxisDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderXAxis.value -= 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetXAxis(m_sliderXAxis);
                }
            }
        }

        void OnXAxisUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderXAxis.value += 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetXAxis(m_sliderXAxis);
                }
            }
        }

        /// <summary>
        /// Same rules for the Y axis slider, committing through SetYAxis.
        /// </summary>
        void OnYAxisDown(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderYAxis.value -= 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetYAxis(m_sliderYAxis);
                }
            }
        }

        void OnYAxisUp(object args)
        {
            PlayerAction action = args as PlayerAction;

            if (action != null)
            {
                if (action.State)
                {
                    m_sliderYAxis.value += 0.01f;
                }
                else if (action.WasPressed)
                {
                    SetYAxis(m_sliderYAxis);
                }
            }
        }
        
        /// <summary>
        /// Clears both cloud bindings first so A triggers only the focused row, 0 load and 1
        /// upload; any other index leaves A without a cloud handler.
        /// </summary>
        void LinkEventIcloudControls(int indx)
        {
            UnlinkEventIcloudControls();

            switch (indx)
            {
                case 0: m_hudMng.m_bindControls.OnActionA += OnLoadCloud; break;

                case 1: m_hudMng.m_bindControls.OnActionA += OnUploadCloud; break;
            }
        }

        void UnlinkEventIcloudControls()
        {
            m_hudMng.m_bindControls.OnActionA -= OnLoadCloud;

            m_hudMng.m_bindControls.OnActionA -= OnUploadCloud;
        }

        /// <summary>
        /// A on a language row leaves the submenu through OnLeftMenu, since moving has already
        /// picked the language; unlinking first keeps a single subscription.
        /// </summary>
        void LinkEventLangsControls()
        {
            UnlinkEventLangsControls();

            m_hudMng.m_bindControls.OnActionA += OnLeftMenu;
        }

        void UnlinkEventLangsControls()
        {
            m_hudMng.m_bindControls.OnActionA -= OnLeftMenu;
        }

        /// <summary>
        /// Rows 0 to 4 bind A to a toggle handler; rows 5 and 6 bind L2 and R2 to lower and raise
        /// an axis slider. Indices outside 0 to 6 leave nothing bound.
        /// </summary>
        void LinkEventOtherControls(int indx)
        {
            UnlinkEventOtherControls();

            switch (indx)
            {
                case 0: m_hudMng.m_bindControls.OnActionA += OnAutoTarget; break;

                case 1: m_hudMng.m_bindControls.OnActionA += OnAutoRun; break;

                case 2: m_hudMng.m_bindControls.OnActionA += OnAutoGuide; break;

                case 3: m_hudMng.m_bindControls.OnActionA += OnVirtualPad; break;

                case 4: m_hudMng.m_bindControls.OnActionA += OnInvertCam; break;

                case 5: m_hudMng.m_bindControls.OnActionL2 += OnXAxisDown; m_hudMng.m_bindControls.OnActionR2 += OnXAxisUp; break;

                case 6: m_hudMng.m_bindControls.OnActionL2 += OnYAxisDown; m_hudMng.m_bindControls.OnActionR2 += OnYAxisUp; break;
            }
        }

        /// <summary>
        /// Removes the handlers of every row, whichever one is bound.
        /// </summary>
        void UnlinkEventOtherControls()
        {
            m_hudMng.m_bindControls.OnActionA -= OnAutoTarget;

            m_hudMng.m_bindControls.OnActionA -= OnAutoRun;

            m_hudMng.m_bindControls.OnActionA -= OnAutoGuide;

            m_hudMng.m_bindControls.OnActionA -= OnVirtualPad;

            m_hudMng.m_bindControls.OnActionA -= OnInvertCam;

            m_hudMng.m_bindControls.OnActionL2 -= OnXAxisDown; m_hudMng.m_bindControls.OnActionR2 -= OnXAxisUp;

            m_hudMng.m_bindControls.OnActionL2 -= OnYAxisDown; m_hudMng.m_bindControls.OnActionR2 -= OnYAxisUp;
        }

        /// <summary>
        /// Row 0 is graphics, 1 texture, 2 BGM and 3 SFX; each binds L2 to lower and R2 to raise,
        /// after all earlier bindings are removed.
        /// </summary>
        void LinkEventGSControls(int indx)
        {
            UnlinkEventGSControls();

            switch (indx)
            {
                case 0: m_hudMng.m_bindControls.OnActionL2 += OnGraphicDown; m_hudMng.m_bindControls.OnActionR2 += OnGraphicUp; break;

                case 1: m_hudMng.m_bindControls.OnActionL2 += OnTextureDown; m_hudMng.m_bindControls.OnActionR2 += OnTextureUp; break;

                case 2: m_hudMng.m_bindControls.OnActionL2 += OnBGMDown; m_hudMng.m_bindControls.OnActionR2 += OnBGMUp; break;

                case 3: m_hudMng.m_bindControls.OnActionL2 += OnSFXDown; m_hudMng.m_bindControls.OnActionR2 += OnSFXUp; break;
            }
        }

        void UnlinkEventGSControls()
        {
            m_hudMng.m_bindControls.OnActionL2 -= OnGraphicDown; m_hudMng.m_bindControls.OnActionR2 -= OnGraphicUp;
            
            m_hudMng.m_bindControls.OnActionL2 -= OnTextureDown; m_hudMng.m_bindControls.OnActionR2 -= OnTextureUp;
            
            m_hudMng.m_bindControls.OnActionL2 -= OnBGMDown; m_hudMng.m_bindControls.OnActionR2 -= OnBGMUp;
            
            m_hudMng.m_bindControls.OnActionL2 -= OnSFXDown; m_hudMng.m_bindControls.OnActionR2 -= OnSFXUp;
        }

        /// <summary>
        /// Swaps the pad up and down handlers from the tab column to the submenu of tab menu, then
        /// focuses row m_indxMenu. All ten pad handlers are removed first so only one pair is ever
        /// subscribed; a menu above 3 leaves no up or down handler bound.
        /// </summary>
        void LinkEventMenuControls(int menu)
        {
            m_hudMng.m_bindControls.OnPadDown -= OnDownMenu;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenu;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuGS;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuGS;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuLangs;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuLangs;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuOthers;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuOthers;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuIcloud;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuIcloud;

            switch (menu)
            {
                case 0:
                    {
                        m_hudMng.m_bindControls.OnPadDown += OnDownMenuGS;

                        m_hudMng.m_bindControls.OnPadUp += OnUpMenuGS;

                        // Deactivating the focused row's cursor marks it, since SetCursorEnable
                        // has just activated all of them.
                        m_arGSCursors[m_indxMenu].SetActive(false);

                        LinkEventGSControls(m_indxMenu);
                    }
                    break;

                case 1:
                    {
                        m_hudMng.m_bindControls.OnPadDown += OnDownMenuLangs;

                        m_hudMng.m_bindControls.OnPadUp += OnUpMenuLangs;

                        // Focus starts on the language row whose toggle is on, found through each
                        // cursor's parent toggle; with none on, m_indxMenu keeps the 0 set by
                        // OnRightMenu.
                        for (int i = 0; i < m_arLangCursors.Length; i++)
                        {
                            UIToggle toggle = null;

                            toggle = m_arLangCursors[i].GetComponentInParent<UIToggle>();

                            if (toggle != null)
                            {
                                if (toggle.value)
                                {
                                    m_indxMenu = i;

                                    break;
                                }
                            }
                        }

                        LanguegeContainerLineFallIn(m_indxMenu);

                        LinkEventLangsControls();
                    }
                    break;

                case 2:
                    {
                        m_hudMng.m_bindControls.OnPadDown += OnDownMenuOthers;

                        m_hudMng.m_bindControls.OnPadUp += OnUpMenuOthers;

                        m_arOtherCursors[m_indxMenu].SetActive(false);

                        LinkEventOtherControls(m_indxMenu);
                    }
                    break;

                case 3:
                    {
                        m_hudMng.m_bindControls.OnPadDown += OnDownMenuIcloud;

                        m_hudMng.m_bindControls.OnPadUp += OnUpMenuIcloud;

                        m_arIcloudCursors[m_indxMenu].SetActive(false);

                        LinkEventIcloudControls(m_indxMenu);
                    }
                    break;
            }
        }

        /// <summary>
        /// Drops every submenu up and down handler and leaves exactly one subscription of the
        /// tab-column handlers, since removing them before adding keeps repeated calls from
        /// stacking. Device changes, StateDisable and SetOffMenuControls all go through here, and
        /// it is what first binds tab navigation after StateEnable.
        /// </summary>
        void UnlinkEventMenuControls()
        {
            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuGS;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuGS;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuLangs;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuLangs;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuOthers;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuOthers;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenuIcloud;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenuIcloud;

            m_hudMng.m_bindControls.OnPadDown -= OnDownMenu;

            m_hudMng.m_bindControls.OnPadUp -= OnUpMenu;
            
            m_hudMng.m_bindControls.OnPadDown += OnDownMenu;

            m_hudMng.m_bindControls.OnPadUp += OnUpMenu;
        }

        /// <summary>
        /// The other-settings scroll returns to its start before any submenu opens.
        /// OpenPadContainers has to follow SetCursorEnable, which closes them.
        /// </summary>
        void SetOnMenuControls(int menu)
        {
            if (m_scrollOther.panel != null)
            {
                m_scrollOther.panel.transform.localPosition = Vector3.zero;

                m_scrollOther.panel.clipOffset = Vector2.zero;

                m_scrollOther.UpdateScrollbars(false);
            }

            SetCursorEnable();

            LinkEventMenuControls(menu);

            OpenPadContainers();
        }

        /// <summary>
        /// Resets the same scroll, reactivates every cursor, removes all submenu bindings while
        /// re-adding the tab handlers, and hides the pad containers.
        /// </summary>
        void SetOffMenuControls(int menu)
        {
            if (m_scrollOther.panel != null)
            {
                m_scrollOther.panel.transform.localPosition = Vector3.zero;

                m_scrollOther.panel.clipOffset = Vector2.zero;

                m_scrollOther.UpdateScrollbars(false);
            }

            SetCursorEnable();

            UnlinkEventMenuControls();

            UnlinkEventGSControls();

            UnlinkEventOtherControls();

            UnlinkEventIcloudControls();

            UnlinkEventLangsControls();

            ClosePadContainers();
        }

        /// <summary>
        /// Activates every cursor of the GS, other and cloud lists and closes the pad containers;
        /// language cursors are left as they are.
        /// </summary>
        void SetCursorEnable()
        {
            for (int i = 0; i < m_arGSCursors.Length; i++)
            {
                m_arGSCursors[i].SetActive(true);
            }

            for (int i = 0; i < m_arOtherCursors.Length; i++)
            {
                m_arOtherCursors[i].SetActive(true);
            }

            for (int i = 0; i < m_arIcloudCursors.Length; i++)
            {
                m_arIcloudCursors[i].SetActive(true);
            }

            ClosePadContainers();
        }

        /// <summary>
        /// Deactivates the same three cursor lists and closes the pad containers.
        /// </summary>
        void SetCursorDisable()
        {
            for (int i = 0; i < m_arGSCursors.Length; i++)
            {
                m_arGSCursors[i].SetActive(false);
            }

            for (int i = 0; i < m_arOtherCursors.Length; i++)
            {
                m_arOtherCursors[i].SetActive(false);
            }

            for (int i = 0; i < m_arIcloudCursors.Length; i++)
            {
                m_arIcloudCursors[i].SetActive(false);
            }

            ClosePadContainers();
        }

        /// <summary>
        /// Every branch resets focus to the tab column and drops all submenu bindings; they differ
        /// only in cursor visibility and in the FSM event sent. Only a device binding whose active
        /// device exists and is named neither "Touch Input Device" nor "None" shows cursors and
        /// sends Event_OptionOn.
        /// </summary>
        void OnChangedDevice(BindingSourceType bindType)
        {
            switch(bindType)
            {
                // No source or a mouse hides the cursors and turns pad control off.
                case BindingSourceType.None:
                case BindingSourceType.MouseBindingSource:
                    {
                        m_indxMenu = -1;

                        SetCursorDisable();

                        UnlinkEventMenuControls();

                        UnlinkEventGSControls();

                        UnlinkEventOtherControls();

                        UnlinkEventIcloudControls();

                        UnlinkEventLangsControls();

                        m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
                    }
                    break;

                case BindingSourceType.DeviceBindingSource:
                    {
                        if (m_hudMng.m_bindControls.PlayerActions.ActiveDevice != null &&
                            m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "Touch Input Device" &&
                            m_hudMng.m_bindControls.PlayerActions.ActiveDevice.Name != "None")
                        {
                            m_indxMenu = -1;

                            SetCursorEnable();

                            UnlinkEventMenuControls();

                            UnlinkEventGSControls();

                            UnlinkEventOtherControls();

                            UnlinkEventIcloudControls();

                            UnlinkEventLangsControls();

                            m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOn");
                        }
                        else
                        {
                            m_indxMenu = -1;

                            SetCursorDisable();

                            UnlinkEventMenuControls();

                            UnlinkEventGSControls();

                            UnlinkEventOtherControls();

                            UnlinkEventIcloudControls();

                            UnlinkEventLangsControls();

                            m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
                        }
                    }
                    break;

                // Any other binding source is handled like the mouse.
                default:
                    {
                        m_indxMenu = -1;

                        SetCursorDisable();

                        UnlinkEventMenuControls();

                        UnlinkEventGSControls();

                        UnlinkEventOtherControls();

                        UnlinkEventIcloudControls();

                        UnlinkEventLangsControls();

                        m_hudMng.m_fsmPadControl.SendEvent("Event_OptionOff");
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Sets the pending graphics level to None for both argument types.
        /// </summary>
        void OnGraphics(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    GraphicLevel(GameCore.GraphicsLevel.None);
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GraphicLevel(GameCore.GraphicsLevel.None);
            }
        }

        void GraphicLevel(GameCore.GraphicsLevel level)
        {
            m_graphicLevel = level;
        }

        /// <summary>
        /// Maps a 0 to 1 slider value to levels 0 to 3 by truncating value times 3. Example: 0.5
        /// gives 1.5, so level 1, and only a value of 1 reaches level 3.
        /// </summary>
        public void OnChangeGraphics(float value)
        {
            m_graphicLevel = (GameCore.GraphicsLevel)(int)(value * 3f);
        }

        /// <summary>
        /// Truncation gives level 0 for any value below 1 and level 1 only at 1.
        /// </summary>
        public void OnChangeTexture(float value)
        {
            m_textureLevel = (GameCore.TextureLevel)(int)(value * 1f);
        }

        /// <summary>
        /// Stores the slider value as is; it is persisted only by the next SaveOptionData.
        /// </summary>
        public void SetXAxis(UISlider slider)
        {
            GameCore.OptionXAxis = slider.value;
        }

        public void SetYAxis(UISlider slider)
        {
            GameCore.OptionYAxis = slider.value;
        }

        /// <summary>
        /// Stores the volume and calls Util.SetVolume so the new level is applied at once.
        /// </summary>
        public void SetBGM(UISlider slider)
        {
            GameCore.OptionBGM = slider.value;

            Util.SetVolume();
        }

        public void SetSFX(UISlider slider)
        {
            GameCore.OptionSFX = slider.value;

            Util.SetVolume();
        }

        //---------------------------------------------------------------------------
        // Debug
        //---------------------------------------------------------------------------

        void OnAllClear(object args)
        {
            // Reacts to clicks only: flips the debug clear mode and rebuilds the world when a
            // world state is linked.
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GameCore.m_bDebugClearMode = !GameCore.m_bDebugClearMode;

                if (m_stateWorld != null)
                {
                    m_stateWorld.ResetWorld();
                }
            }
        }

        /// <summary>
        /// Raises Player.Instance.VisableRounds, stores Player.Instance.PlayRounds under
        /// UserPlayRounds and wipes cleared quests both in memory and in the saved UserQuestClear
        /// entry before saving, then refreshes world and info. It acts for any argument, pressed or
        /// not.
        /// </summary>
        void OnRoundsUp(object args)
        {
            Player.Instance.VisableRounds++;

            SaveDataMgr.WriteUserData<int>("UserPlayRounds", Player.Instance.PlayRounds);

            Player.Instance.DicQuestCleared.Clear();

            SaveDataMgr.DeleteUserData("UserQuestClear");

            SaveDataMgr.SaveUserData();

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetWorld();
            }

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetInfo();
            }
        }

        /// <summary>
        /// Mirror of OnRoundsUp that lowers the rounds.
        /// </summary>
        void OnRoundsDown(object args)
        {
            Player.Instance.VisableRounds--;

            SaveDataMgr.WriteUserData<int>("UserPlayRounds", Player.Instance.PlayRounds);

            Player.Instance.DicQuestCleared.Clear();

            SaveDataMgr.DeleteUserData("UserQuestClear");

            SaveDataMgr.SaveUserData();

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetWorld();

                m_stateWorld.ResetInfo();
            }
        }

        /// <summary>
        /// Bumps the level, then saves the EXP and remaining points the player reports after the
        /// change.
        /// </summary>
        void OnLevelUp(object args)
        {
            Player.Instance.Level++;

            SaveDataMgr.WriteUserData<long>("UserExp", Player.Instance.EXP);

            SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);

            SaveDataMgr.SaveUserData();

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetInfo();
            }
        }

        /// <summary>
        /// Mirror of OnLevelUp that lowers the level.
        /// </summary>
        void OnLevelDown(object args)
        {
            Player.Instance.Level--;

            SaveDataMgr.WriteUserData<long>("UserExp", Player.Instance.EXP);

            SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);

            SaveDataMgr.SaveUserData();

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetInfo();
            }
        }

        /// <summary>
        /// Adds one of the item typed into m_inputItem. The text must be a decimal integer, as
        /// Convert.ToInt32 throws FormatException on other text and OverflowException beyond the
        /// int range; when Util.GenerateInvenItem reports failure nothing more happens.
        /// </summary>
        void OnGetItem(object args)
        {
            if (string.IsNullOrEmpty(m_inputItem.value))
                return;

            int itemID = Convert.ToInt32(m_inputItem.value);

            int COUNT = 1;

            if (!Util.GenerateInvenItem(itemID, COUNT))
                return;

            SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(itemID, false);

            // Currency items also grant a fixed bonus: 100000 gold or gems, 10000 memory shards or
            // 10 skill points; any other currency type gets none.
            if (item.Category == ItemCategory.Currency)
            {
                switch (item.Type)
                {
                    case ItemType.Gold:
                        Player.Instance.AddCoin(100000);
                        break;
                    case ItemType.Gem:
                        Player.Instance.AddGem(100000);
                        break;
                    case ItemType.MemoryShard:
                        Player.Instance.AddMemoryshard(10000);
                        break;
                    case ItemType.SkillPoint:
                        Player.Instance.AddSkillPoint(10);
                        break;
                    default:
                        break;
                }
            }

            // Currencies, remaining points and the serialized inventory are rewritten whether or
            // not the item was a currency, then saved in one SaveUserData call.
            SaveDataMgr.WriteUserData<int>("UserGem", Player.Instance.Gem);

            SaveDataMgr.WriteUserData<int>("keyUserCoin", Player.Instance.Coin);

            SaveDataMgr.WriteUserData<int>("UserMemoryshard", Player.Instance.Memoryshard);

            SaveDataMgr.WriteUserData<int>("UserRemainPoints", Player.Instance.RemainPoint);

            byte[] InvenMemoryStream = Util.ObjectToByteArray(Player.Instance.InvenMgr);

            SaveDataMgr.WriteUserData<byte>("UserInventory", InvenMemoryStream);

            SaveDataMgr.SaveUserData();

            if (m_stateWorld != null)
            {
                m_stateWorld.ResetInfo();
            }
        }

        /// <summary>
        /// Click-only toggle of the debug flag; its UIToggle is synced from the flag only by
        /// TestInitFxSetting on enable.
        /// </summary>
        void OnFx1(object args)
        {
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GameCore.m_bDebugFx1 = !GameCore.m_bDebugFx1;
            }
        }

        void OnFx2(object args)
        {
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GameCore.m_bDebugFx2 = !GameCore.m_bDebugFx2;
            }
        }

        void OnFx3(object args)
        {
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GameCore.m_bDebugFx3 = !GameCore.m_bDebugFx3;
            }
        }

        void OnFx4(object args)
        {
            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                GameCore.m_bDebugFx4 = !GameCore.m_bDebugFx4;
            }
        }

        /// <summary>
        /// Only records the pending language; GameCore.optionLanguage changes in ResetApplication.
        /// </summary>
        void SetLanguage(GameLanguage lang)
        {
            if (m_language == lang)
                return;

            m_language = lang;
        }

        /// <summary>
        /// Copies the three pending values into GameCore, saves all options, clears
        /// ResourcesMgr.isInitialize and then loads the Title scene.
        /// </summary>
        public void ResetApplication()
        {
            GameCore.optionLanguage = m_language;

            GameCore.Graphics_Level = m_graphicLevel;

            GameCore.Texture_Level = m_textureLevel;

            SaveOptionData();

			ResourcesMgr.isInitialize = false;

			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
        }

        /// <summary>
        /// Maps a language row to a language, 0 EN, 1 KR, 2 JP, 3 CS, 4 CT, 5 BR, 6 DE, 7 ES, 8 RU,
        /// 9 TH. The row's toggle is set first; a row without a parent toggle returns before any
        /// change, and an index above 9 sets the toggle but no language.
        /// </summary>
        void SetLanguage(int indx)
        {
            UIToggle toggle = m_arLangCursors[indx].GetComponentInParent<UIToggle>();

            if (toggle == null)
                return;

            toggle.Set(true, true);

            switch (indx)
            {
                
                case 0:
                    SetLanguage(GameLanguage.EN);
                    break;
                case 1:
                    SetLanguage(GameLanguage.KR);
                    break;
                case 2:
                    SetLanguage(GameLanguage.JP);
                    break;
                case 3:
                    SetLanguage(GameLanguage.CS);
                    break;
                case 4:
                    SetLanguage(GameLanguage.CT);
                    break;
                case 5:
                    SetLanguage(GameLanguage.BR);
                    break;
                case 6:
                    SetLanguage(GameLanguage.DE);
                    break;
                case 7:
                    SetLanguage(GameLanguage.ES);
                    break;
                case 8:
                    SetLanguage(GameLanguage.RU);
                    break;
                case 9:
                    SetLanguage(GameLanguage.TH);
                    break;
            }
        }

        /// <summary>
        /// Language buttons react to clicks only; pad selection goes through SetLanguage(int).
        /// </summary>
        void OnLanguageKR(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.KR);
            }
        }

        void OnLanguageEN(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.EN);
            }
        }

        void OnLanguageJP(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.JP);
            }
        }
        
        void OnLanguageCS(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.CS);
            }
        }

        void OnLanguageCT(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.CT);
            }
        }
        void OnLanguageBR(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.BR);
            }
        }
        void OnLanguageDE(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.DE);
            }
        }
        void OnLanguageES(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.ES);
            }
        }
        void OnLanguageRU(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.RU);
            }
        }
        void OnLanguageTH(object args)
        {
            HUDEventControl control = args as HUDEventControl;

            if (control != null)
            {
                SetLanguage(GameLanguage.TH);
            }
        }

        /// <summary>
        /// Flips the flag and pushes the new value to the toggle, so pad presses and clicks keep
        /// both in step.
        /// </summary>
        void CheckAutoRun()
        {
            GameCore.AutoRun = !GameCore.AutoRun;

            m_checkAutoRun.GetComponent<UIToggle>().Set(GameCore.AutoRun);
        }

        void CheckAutoLock()
        {
            GameCore.AutoLock = !GameCore.AutoLock;

            m_checkAutoTarget.GetComponent<UIToggle>().Set(GameCore.AutoLock);
        }

        void CheckAutoGuide()
        {
            GameCore.AutoGuide = !GameCore.AutoGuide;

            m_checkAutoGuide.GetComponent<UIToggle>().Set(GameCore.AutoGuide);
        }

        /// <summary>
        /// Handler for the auto-guide click and for A on other-settings row 2.
        /// </summary>
        void OnAutoGuide(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    CheckAutoGuide();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckAutoGuide();
            }
        }

        void CheckVirtualPad()
        {
            GameCore.StickLock = !GameCore.StickLock;

            m_checkVirtualPad.GetComponent<UIToggle>().Set(GameCore.StickLock);
        }

        /// <summary>
        /// Handler for the virtual-pad click and for A on row 3; flips GameCore.StickLock.
        /// </summary>
        void OnVirtualPad(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    CheckVirtualPad();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckVirtualPad();
            }
        }

        void CheckInvertCamera()
        {
            GameCore.InvertCamera = !GameCore.InvertCamera;

            m_checkInvertCam.GetComponent<UIToggle>().Set(GameCore.InvertCamera);
        }

        /// <summary>
        /// Handler for the invert-camera click and for A on row 4.
        /// </summary>
        void OnInvertCam(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    CheckInvertCamera();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckInvertCamera();
            }
        }

        /// <summary>
        /// Handler for the auto-run click and for A on row 1.
        /// </summary>
        void OnAutoRun(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    CheckAutoRun();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckAutoRun();
            }
        }

        /// <summary>
        /// Handler for the auto-target click and for A on row 0; flips GameCore.AutoLock.
        /// </summary>
        void OnAutoTarget(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    CheckAutoLock();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                CheckAutoLock();
            }
        }

        /// <summary>
        /// Opens a fixed store page through Application.OpenURL on a pad press or a click; the link
        /// handlers below follow the same pattern with their own fixed links.
        /// </summary>
        void OnIre(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://store.example/apps/details?id=com.studio.game");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://store.example/apps/details?id=com.studio.game");
            }
        }

        void OnHarbinger(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://store.example/apps/details?id=com.studio.game2");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://store.example/apps/details?id=com.studio.game2");
            }
        }

        /// <summary>
        /// Reached only if this button survived InitLanguage, since the click is linked behind a
        /// null check.
        /// </summary>
        void OnYoutube(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://video.example/playlist?list=PLAYLIST_ID");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://video.example/playlist?list=PLAYLIST_ID");
            }
        }

        void OnFBAnimus(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://social.example/GamePage");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://social.example/GamePage");
            }
        }

        void OnFacebook(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://social.example/GameCommunity");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://social.example/GameCommunity");
            }
        }

        void OnDiscord(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://chat.example/invite/INVITE_CODE");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://chat.example/invite/INVITE_CODE");
            }
        }

        void OnReddit(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://forum.example/r/GameCommunity/");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://forum.example/r/GameCommunity/");
            }
        }

        void OnTwitter(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    Application.OpenURL("https://microblog.example/game_account");
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                Application.OpenURL("https://microblog.example/game_account");
            }
        }

        /// <summary>
        /// Puts the cloud popup in load mode with SetOn(true) before switching to it, and keeps
        /// this screen's widget and fade visible underneath.
        /// </summary>
        void LoadCloud()
        {
            m_stateIcloud.SetOn(true);

            m_hudMng.NextState("PopupContinueIcloud");

            m_widget.gameObject.SetActive(true);

            m_sprFadeFront.cachedGameObject.SetActive(true);
        }

        /// <summary>
        /// Reached by a click or by A on cloud row 0.
        /// </summary>
        void OnLoadCloud(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    LoadCloud();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                LoadCloud();
            }
        }

        /// <summary>
        /// Same as LoadCloud but with SetOn(false) for upload mode.
        /// </summary>
        void UploadCloud()
        {
            m_stateIcloud.SetOn(false);

            m_hudMng.NextState("PopupContinueIcloud");

            m_widget.gameObject.SetActive(true);

            m_sprFadeFront.cachedGameObject.SetActive(true);
        }

        /// <summary>
        /// Reached by a click or by A on cloud row 1.
        /// </summary>
        void OnUploadCloud(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    UploadCloud();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                UploadCloud();
            }
        }

        /// <summary>
        /// Shows the toggle's object only while its value is on.
        /// </summary>
        public void OnChangeTab(UIToggle toggle)
        {
            toggle.gameObject.SetActive(toggle.value);
        }

        /// <summary>
        /// Keeps m_indxOptionTab in step with clicks: when the sender turns on, its sibling index
        /// becomes the current tab. The receiver is then shown or hidden and set to match the
        /// sender.
        /// </summary>
        public void OnSetTabControl(UIToggle sendToggle, UIToggle receiveToggle)
        {
            if (sendToggle.value)
            {
                m_indxOptionTab = sendToggle.transform.GetSiblingIndex();
            }

            receiveToggle.gameObject.SetActive(sendToggle.value);

            receiveToggle.Set(sendToggle.value, true);
        }

        /// <summary>
        /// Generates 100 random items on a pad press or a click.
        /// </summary>
        void OnRandomItem(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    PushRandomItems(100);
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                PushRandomItems(100);
            }
        }

        /// <summary>
        /// Resets the inventory's marking count and saves the inventory at once.
        /// </summary>
        void SetZeroMarking()
        {
            Player.Instance.InvenMgr.CountMarking = 0;

            byte[] InvenMemoryStream = Util.ObjectToByteArray(Player.Instance.InvenMgr);

            SaveDataMgr.WriteUserData<byte>("UserInventory", InvenMemoryStream);

            SaveDataMgr.SaveUserData();
        }

        void OnZeroMark(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    SetZeroMarking();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                SetZeroMarking();
            }
        }

        /// <summary>
        /// Calls InAppPurchaseMgr.SuccessPurchase with a fixed product id.
        /// </summary>
        void SetPromotion()
        {
            string productId = "PROMOTION_PRODUCT_ID";

            InAppPurchaseMgr.SuccessPurchase(productId);
        }

        void OnPromotion(object args)
        {
            PlayerAction action = args as PlayerAction;
            if (action != null)
            {
                if (action.WasPressed)
                {
                    SetPromotion();
                }
            }

            HUDEventControl control = args as HUDEventControl;
            if (control != null)
            {
                SetPromotion();
            }
        }

        /// <summary>
        /// Each of count rounds builds a pool of ten ids, 100 to 105, one random base from 0 to 5,
        /// then 200, 201 and 202, and passes one picked uniformly, as an ItemType, to
        /// Util.GenerateInvenRandomItem. A failed generation just moves on, so fewer than count
        /// items may result.
        /// </summary>
        void PushRandomItems(int count)
        {
            List<int> markViewList = new List<int>();

            for (int i = 0; i < count; i++)
            {
                // The pool is rebuilt every round because it holds that round's random base.
                markViewList.Clear();

                // 100 ~ 105
                for (int k = 100; k <= 105; k++)
                {
                    markViewList.Add(k);
                }

                // PushBase
                int randomBase = UnityEngine.Random.Range(0, 6);
                // Range with ints excludes the upper bound, so the base is 0 to 5, and it has the
                // same one-in-ten chance as each fixed id.
                markViewList.Add(randomBase);

                markViewList.Add(200);

                markViewList.Add(201);

                markViewList.Add(202);

                // MarkView
                int randomIndx = UnityEngine.Random.Range(0, markViewList.Count);
                // The pool always has 10 entries here, so randomIndx runs from 0 to 9.
                int itemID = markViewList[randomIndx];

                if (!Util.GenerateInvenRandomItem((ItemType)itemID))
                    continue;
            }
        }
    }
}
