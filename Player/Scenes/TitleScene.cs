// The start: the "Title" scene (HudTitleMng with the title, option and popup states).
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class TitleScene
    {
        /// <summary>
        /// Builds the Title scene from code. BindingControls sits on its own root object, outside
        /// the HUD. The manager gets the binding controls and the pad-control FSM before its states
        /// are added. Fill runs last, once the whole tree under both roots exists.
        /// </summary>
        public static void Build()
        {
            var controls = new GameObject("BindingControls").AddComponent<BindingControls>();
            var hud = new GameObject("HUD");
            var mng = hud.AddComponent<HudTitleMng>();
            mng.m_bindControls = controls;
            var t = hud.transform;
            // The pad-control FSM hangs directly under the HUD object and is stored on the
            // manager, not on any one state.
            mng.m_fsmPadControl = TitleFsms.PadControl(t);
            // Seven states in this order: Title, Option, the four continue popups, then the cloud
            // chooser. The four popups differ only by their component type and object name, since
            // all of them come from the same Popup helper.
            mng.m_listHudStates.AddRange(new HUDState[]
            {
                Title(t), Option(t),
                Popup<HUDState_PopupContinueNew>(t, "PopupContinueNew"),
                Popup<HUDState_PopupContinueExit>(t, "PopupContinueExit"),
                Popup<HUDState_PopupContinueOptionRestart>(t, "PopupContinueOptionRestart"),
                Popup<HUDState_PopupContinueIcloud>(t, "PopupContinueIcloud"),
                CloudChoose(t),
            });
            Fill(controls.gameObject, hud);
        }

        /// <summary>
        /// The title screen holds the title texture, the age mark, an empty version label, a next
        /// control, the fade cover FSM and the three-button menu grid.
        /// </summary>
        static HUDState_Title Title(Transform parent)
        {
            var s = Add<HUDState_Title>("Title", parent);
            var t = s.transform;
            s.m_texTitle = Add<UITexture>("m_texTitle", t);
            s.m_sprLimitAge = Add<UISprite>("m_sprLimitAge", t);
            s.m_sprLimitAge.spriteName = "LimitAge";
            s.m_labelVersion = Label(t, "m_labelVersion", "");
            s.m_controlNext = Button(t, "m_controlNext");
            // The fade cover FSM from TitleFsms is parented under the Title state and stored on it
            // as m_fsmSessionChange.
            s.m_fsmSessionChange = TitleFsms.SessionChange(t);
            // continue / new / option, in this order; shown once the data bundles are loaded
            s.m_gridMenu = Add<UIGrid>("m_gridMenu", t);
            // A vertical UIGrid stacks its children one cellHeight apart, so the three buttons sit
            // 80 units apart: continue, then new one row down, then option two rows down.
            s.m_gridMenu.arrangement = UIGrid.Arrangement.Vertical;
            s.m_gridMenu.cellHeight = 80f;
            var g = s.m_gridMenu.transform;
            // All three buttons are created with active: false, while their grid stays active.
            s.m_controlContinue = Button(g, "m_controlContinue", "Continue", active: false);
            s.m_controlNew = Button(g, "m_controlNew", "New Game", active: false);
            s.m_controlOption = Button(g, "m_controlOption", "Options", active: false);
            return s;
        }

        /// <summary>
        /// These two arrays are parallel: index i of Languages pairs with index i of LanguageNames,
        /// so they must keep the same length and order. For example, index 3 builds the field
        /// m_btCS, captioned 简体中文.
        /// </summary>
        static readonly string[] Languages = { "EN", "KR", "JP", "CS", "CT", "BR", "DE", "ES", "RU", "TH" }; // the pad order
        static readonly string[] LanguageNames = { "English", "한국어", "日本語", "简体中文", "繁體中文", "Português", "Deutsch", "Español", "Русский", "ไทย" };

        /// <summary>The option state (the World scene has the same one).</summary>
        public static HUDState_Option Option(Transform parent)
        {
            var s = Add<HUDState_Option>("Option", parent);
            var w = Window(s);
            s.m_btBack = Button(w, "m_btBack", "Back");

            // tabs, one radio group: a tab's onChange shows its page (OnSetTabControl), the page's toggle shows
            // itself (OnChangeTab); the last tab (debug) is removed by Awake; tab 5 opens first
            s.m_gridTabs = ScrollGrid(w, "TabView", "m_scrollTabs", "m_gridTabs", out s.m_scrollTabs);
            // The delegates below capture this local and read the sliders' values when they fire,
            // not when they are built.
            var o = s;
            string[] tabs = { "Graphics", "Language", "Controls", "Cloud", "Record", "Community", "Debug" };
            var pages = new Transform[tabs.Length];
            // Each pass builds one tab and one page, so pages[i] belongs to tabs[i]: 0 Graphics, 1
            // Language, 2 Controls, 3 Cloud, 4 Record, 5 Community, 6 Debug.
            for (int i = 0; i < tabs.Length; i++)
            {
                var tab = Node("Tab_" + tabs[i], s.m_gridTabs.transform);
                tab.AddComponent<UISprite>();
                tab.AddComponent<BoxCollider>();
                var tabToggle = tab.AddComponent<UIToggle>();
                // Group 1 puts the seven tabs in one radio group. The language buttons use group
                // 2, so picking a language does not clear the selected tab.
                tabToggle.group = 1;
                Label(tab.transform, "Label", tabs[i]);
                // page and tabToggle are declared inside the loop, so each pair of delegates
                // captures its own iteration's tab and page.
                var page = Add<UIToggle>("Page_" + tabs[i], w, false);
                page.onChange.Add(new EventDelegate(() => o.OnChangeTab(page)));
                tabToggle.onChange.Add(new EventDelegate(() => o.OnSetTabControl(tabToggle, page)));
                pages[i] = page.transform;
            }

            // graphics and sound: four slider rows, each with a pad cursor
            s.m_sliderGraphics = Slider(pages[0], "m_sliderGraphics", "Graphics");
            s.m_sliderTexture = Slider(pages[0], "m_sliderTexture", "Texture");
            s.m_sliderBGM = Slider(pages[0], "m_sliderBGM", "Music");
            s.m_sliderSFX = Slider(pages[0], "m_sliderSFX", "Sound");
            // Graphics and texture pass the slider's float value; music and sound pass the slider
            // itself.
            s.m_sliderGraphics.onChange.Add(new EventDelegate(() => o.OnChangeGraphics(o.m_sliderGraphics.value)));
            s.m_sliderTexture.onChange.Add(new EventDelegate(() => o.OnChangeTexture(o.m_sliderTexture.value)));
            s.m_sliderBGM.onChange.Add(new EventDelegate(() => o.SetBGM(o.m_sliderBGM)));
            s.m_sliderSFX.onChange.Add(new EventDelegate(() => o.SetSFX(o.m_sliderSFX)));
            // Cursor i follows slider row i: 0 graphics, 1 texture, 2 music, 3 sound.
            s.m_arGSCursors = Cursors(s.m_sliderGraphics, s.m_sliderTexture, s.m_sliderBGM, s.m_sliderSFX);

            // languages: ten toggle buttons (one radio group) in the pad order, each with a cursor
            s.m_gridLangs = ScrollGrid(pages[1], "LangView", "m_scrollLang", "m_gridLangs", out s.m_scrollLang);
            var langs = new Component[Languages.Length];
            for (int i = 0; i < Languages.Length; i++)
            {
                // Set receives the state, the field name built from "m_bt" and the code (m_btEN at
                // index 0), and the new button.
                langs[i] = Button(s.m_gridLangs.transform, "m_bt" + Languages[i], LanguageNames[i], toggle: true);
                Set(s, "m_bt" + Languages[i], langs[i]);
                langs[i].GetComponent<UIToggle>().group = 2;
            }
            // langs keeps the pad order, so cursor i belongs to language i.
            s.m_arLangCursors = Cursors(langs);

            // controls: five check boxes and the two camera axis sliders
            s.m_gridOthers = ScrollGrid(pages[2], "OtherView", "m_scrollOther", "m_gridOthers", out s.m_scrollOther);
            var ot = s.m_gridOthers.transform;
            s.m_checkAutoTarget = Button(ot, "m_checkAutoTarget", "Auto Target", toggle: true);
            s.m_checkAutoRun = Button(ot, "m_checkAutoRun", "Auto Run", toggle: true);
            s.m_checkAutoGuide = Button(ot, "m_checkAutoGuide", "Guide Tips", toggle: true);
            s.m_checkVirtualPad = Button(ot, "m_checkVirtualPad", "Virtual Pad", toggle: true);
            s.m_checkInvertCam = Button(ot, "m_checkInvertCam", "Invert Camera", toggle: true);
            s.m_sliderXAxis = Slider(ot, "m_sliderXAxis", "Camera X");
            s.m_sliderYAxis = Slider(ot, "m_sliderYAxis", "Camera Y");
            s.m_sliderXAxis.onChange.Add(new EventDelegate(() => o.SetXAxis(o.m_sliderXAxis)));
            s.m_sliderYAxis.onChange.Add(new EventDelegate(() => o.SetYAxis(o.m_sliderYAxis)));
            // Seven cursors, in the order the rows were built: the five check boxes, then the X
            // and Y axis sliders.
            s.m_arOtherCursors = Cursors(s.m_checkAutoTarget, s.m_checkAutoRun, s.m_checkAutoGuide, s.m_checkVirtualPad, s.m_checkInvertCam, s.m_sliderXAxis, s.m_sliderYAxis);

            // cloud
            s.m_btiCloudLoad = Button(pages[3], "m_btiCloudLoad", "Load from Cloud");
            s.m_btiCloudUpload = Button(pages[3], "m_btiCloudUpload", "Upload to Cloud");
            s.m_arIcloudCursors = Cursors(s.m_btiCloudLoad, s.m_btiCloudUpload);

            // The Record page (index 4) gets two empty labels, and the Community page (index 5)
            // gets no content here.
            s.m_labelPlayTime = Label(pages[4], "m_labelPlayTime", "");
            s.m_labelDiedCount = Label(pages[4], "m_labelDiedCount", "");
            // Four pad containers, named PadContainer0 to PadContainer3, are parented to the
            // window itself and not to any page.
            s.m_arPadContainers = new UIWidget[4];
            for (int i = 0; i < 4; i++) s.m_arPadContainers[i] = Add<UIWidget>("PadContainer" + i, w, false);

            // the debug tab's effect toggles (the tab itself is removed)
            var debug = pages[6];
            s.m_btFx1 = Button(debug, "m_btFx1", "Fx1", toggle: true);
            s.m_btFx2 = Button(debug, "m_btFx2", "Fx2", toggle: true);
            s.m_btFx3 = Button(debug, "m_btFx3", "Fx3", toggle: true);
            s.m_btFx4 = Button(debug, "m_btFx4", "Fx4", toggle: true);
            return s;
        }

        /// <summary>One pad cursor child per row.</summary>
        static GameObject[] Cursors(params Component[] rows)
        {
            // Each row gets one child named "Cursor", and the result is indexed like rows, so
            // passing the rows in another order reorders the cursors.
            var r = new GameObject[rows.Length];
            for (int i = 0; i < rows.Length; i++) r[i] = Node("Cursor", rows[i].transform);
            return r;
        }

        /// <summary>A continue popup (the World scene has the same ones).</summary>
        public static T Popup<T>(Transform parent, string name) where T : HUDState_PopupContinue
        {
            // T may be any HUDState_PopupContinue subtype. Each one gets empty title and
            // description labels plus Cancel and OK buttons in its window.
            var s = Add<T>(name, parent);
            var w = Window(s);
            s.m_labelTitle = Label(w, "m_labelTitle", "");
            s.m_labelDescription = Label(w, "m_labelDescription", "");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btConfirm = Button(w, "m_btConfirm", "OK");
            return s;
        }

        /// <summary>
        /// Has the same Cancel and OK buttons as the continue popups, but two empty labels for the
        /// local and the cloud side in place of title and description.
        /// </summary>
        public static HUDState_PopupCloudChoose CloudChoose(Transform parent)
        {
            var s = Add<HUDState_PopupCloudChoose>("PopupCloudChoose", parent);
            var w = Window(s);
            s.m_labelLocal = Label(w, "m_labelLocal", "");
            s.m_labelCloud = Label(w, "m_labelCloud", "");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btConfirm = Button(w, "m_btConfirm", "OK");
            return s;
        }
    }
}
