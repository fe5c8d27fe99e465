// The start: the "World" scene (HudWorldMng: the map with one marker per act, the stage card, the sub-screens and popups).
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;
using static IrePlayer.TitleScene;

namespace IrePlayer
{
    /// <summary>
    /// Builds the World scene's HUD entirely in code: the manager, its states and popups, and two
    /// prefab templates that are created from builder methods rather than loaded from assets.
    /// </summary>
    public static class WorldScene
    {
        /// <summary>
        /// Creates the controls object and the HUD, fills the manager's fields, and registers every
        /// state in a fixed order. It then calls Fill, clears the character preview spawners, and
        /// moves each sub-screen's children under its widget. Stage is built before the list
        /// because World needs a reference to it, and that same instance is placed second in the
        /// list.
        /// </summary>
        public static void Build()
        {
            Effects("UI_LeteGift_01", "UI_Kerr_Reward_01", "UI_Levelup_01", "UI_Mission_Grade_01", "UI_Reforging_Skill_01");
            var controls = new GameObject("BindingControls").AddComponent<BindingControls>();
            var hud = new GameObject("HUD");
            var mng = hud.AddComponent<HudWorldMng>();
            // The manager gets the controls object created just above, so both exist before any
            // state is added.
            mng.m_bindControls = controls;
            var t = hud.transform;
            mng.m_fsmPlayerInfo = PlayerInfo(t);
            mng.m_fsmSessionFade = Fader(t, "m_fsmSessionFade");
            mng.m_fsmPopupFade = Fader(t, "m_fsmPopupFade");
            mng.m_btShop = Button(t, "m_btShop", "Store");
            mng.m_btGameCenter = WorldShopScreens.GameCenter(t);
            // Resources.Load returns null when nothing is found at that path, so a missing prefab
            // leaves this field null instead of throwing here.
            mng.m_resTossInfo = Resources.Load<GameObject>(Prefabs.TossInfo);
            mng.m_resCaption = Resources.Load<GameObject>(Prefabs.Caption);
            var stage = Stage(t);
            // World must stay first and the stage second, because the reparenting loop at the end
            // skips exactly the first two entries. Inserting a state ahead of them would change
            // which screens are left untouched.
            mng.m_listHudStates.AddRange(new HUDState[]
            {
                World(t, stage), stage,
                WorldGearScreens.Inventory(t), WorldGearScreens.Character(t), WorldGearScreens.ForgeMain(t),
                WorldGearScreens.Reinforce(t), WorldGearScreens.Disassemble(t), WorldGearScreens.Sell(t),
                WorldShopScreens.BlackMarket(t), WorldShopScreens.Inapp(t), TitleScene.Option(t),
                Altar(t), WorldShopScreens.InBox(t), WorldGearScreens.SellCount(t), WorldGearScreens.Reset(t),
                Popup<HUDState_PopupContinueExit>(t, "PopupContinueExit"), Popup<HUDState_PopupContinueNextRounds>(t, "PopupContinueNextRounds"),
                Popup<HUDState_PopupContinueBuy>(t, "PopupContinueBuy"), Popup<HUDState_PopupContinueSell>(t, "PopupContinueSell"),
                Popup<HUDState_PopupContinueDisassemble>(t, "PopupContinueDisassemble"), Popup<HUDState_PopupContinueOptionRestart>(t, "PopupContinueOptionRestart"),
                Popup<HUDState_PopupContinueIcloud>(t, "PopupContinueIcloud"), Popup<HUDState_PopupContinueCloud>(t, "PopupContinueCloud"),
                Popup<HUDState_PopupContinueLocal>(t, "PopupContinueLocal"), CloudChoose(t),
                Confirm<HUDState_PopupConfirmErrorStart>(t, "PopupConfirmErrorStart"), Confirm<HUDState_PopupConfirmGuideReinforce>(t, "PopupConfirmGuideReinforce", "Forge"),
                Confirm<HUDState_PopupConfirmGuideStat>(t, "PopupConfirmGuideStat", "Level Up", "Spend your ability points in Character."),
                Confirm<HUDState_PopupConfirmIcloud>(t, "PopupConfirmIcloud"),
            });
            // Runs only after every state and popup is in the hierarchy, and before the
            // reparenting below, so it sees each child still directly under its state.
            Fill(controls.gameObject, hud);
            // no 3D preview of the character (the code runs without its Dummy prefab)
            foreach (var inv in hud.GetComponentsInChildren<HUDState_Inventory>(true)) inv.m_spawnDummy = null;
            // GetComponentInChildren with true also searches inactive objects. The Character
            // screen is in the list above, so one is found; without it, this line would throw a
            // NullReferenceException.
            hud.GetComponentInChildren<HUDState_Character>(true).m_spawnDummy = null;
            // a sub-screen's controls live in its widget, shown only while the screen is
            foreach (var s in mng.m_listHudStates.Skip(2))
                foreach (var c in Enumerable.Range(0, s.transform.childCount).Select(s.transform.GetChild).ToArray())
                    if (c.name != "m_widget" && c.name != "m_sprFadeFront") c.SetParent(s.m_widget.transform, false);
        }

        /// <summary>The acts the shipped quest data has, in order (the scene has one marker each).</summary>
        static int[] Acts()
        {
            // FromJsonOverwrite needs an existing object, so an empty SystemData_Quest instance is
            // created first and then filled from the JSON.
            var q = ScriptableObject.CreateInstance<SystemData_Quest>();
            // File.ReadAllText throws if the file is absent. When that happens, Build fails before
            // the World state is finished.
            JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "AssetBundle/Android/defaultdata.telrenix/SystemData_Quest.json")), q);
            // Acts come back deduplicated and ascending. For example, quest rows with acts 2, 1,
            // 1, 3 yield [1, 2, 3], which means three markers.
            return q.data.Select(d => d.Act).Distinct().OrderBy(a => a).ToArray();
        }

        /// <summary>
        /// Builds the world map, with one marker per act from Acts(), the cursor, the next-round
        /// button, and the slide-out side menu driven by an FSM.
        /// </summary>
        static HUDState_World World(Transform parent, HUDState_WorldStage stage)
        {
            var s = Add<HUDState_World>("World", parent);
            s.m_worldStage = stage;
            s.m_widget = Add<UIWidget>("m_widget", s.transform);
            var w = s.m_widget.transform;
            s.m_scrollWorldMap = Add<UIScrollView>("m_scrollWorldMap", w);
            var map = Node("Map", s.m_scrollWorldMap.transform).transform;
            // The quest file is read once per call. World is called only once from Build.
            var acts = Acts();
            // Marker i and m_arControlStages[i] both belong to acts[i], so the array order matches
            // the act order.
            s.m_arControlStages = new HUDEventControlButton[acts.Length];
            for (int i = 0; i < acts.Length; i++)
            {
                var info = Add<WorldStageInfo>("Act" + acts[i], map);
                // Markers sit on one row, 300 units apart. The third act, at i = 2, is placed at x
                // = 600.
                info.transform.localPosition = new Vector3(300f * i, 0f, 0f);
                info.m_nAct = acts[i];
                var b = Button(info.transform, "m_btAct" + acts[i]); // child 0, with the collider
                info.m_button = b;
                // The quest sprite is the button's own UISprite, not a separate child, so it
                // changes along with the button object.
                info.m_sprQuest = b.GetComponent<UISprite>();
                info.m_sprAlram = Sprite(info.transform, "m_sprAlram", "Alarm");
                info.m_sprComplete = Sprite(info.transform, "m_sprComplete", "Complete");
                s.m_arControlStages[i] = b;
            }
            s.m_spriteCursor = Sprite(w, "m_spriteCursor", "Cursor", false);
            // The chained assignment sets both width and height to 40.
            s.m_spriteCursor.width = s.m_spriteCursor.height = 40;
            // Built inactive, so the button stays hidden until the state turns it on.
            s.m_btClearRound = Button(w, "m_btClearRound", "Next Round", active: false);
            s.m_btClearRound.transform.localPosition = new Vector3(0f, -300f, 0f);
            s.m_sprMarkMenu = Sprite(w, "m_sprMarkMenu", "NewMark", false);
            // the side menu: shown and hidden by its FSM
            var menu = Node("SliceMenu", w, false);
            var m = menu.transform;
            s.m_btInven = Button(m, "m_btInven", "Inventory");
            s.m_sprMarkInven = Sprite(s.m_btInven.transform, "m_sprMarkInven", "NewMark", false);
            s.m_btCharacter = Button(m, "m_btCharacter", "Character");
            s.m_btForge = Button(m, "m_btForge", "Forge");
            s.m_btBlackMarket = Button(m, "m_btBlackMarket", "Black Market");
            s.m_btInApp = Button(m, "m_btInApp", "Store");
            s.m_btOption = Button(m, "m_btOption", "Options");
            s.m_btCloseMenu = Button(m, "m_btCloseMenu", "Close");
            s.m_spriteMenuSelector = Sprite(m, "m_spriteMenuSelector", "Selector", false);
            // The menu button is a direct child of the state, not of m_widget. Since World is
            // skipped by the reparenting in Build, it stays there.
            s.m_btSliceMenu = Button(s.transform, "m_btSliceMenu", "Menu");
            s.m_fsmSliceMenu = Add<PlayMakerFSM>("m_fsmSliceMenu", s.transform);
            // The lambdas capture the menu GameObject, so the two events just toggle its active
            // flag.
            s.m_fsmSliceMenu.OnEvent("Event_Up", () => menu.SetActive(true));
            s.m_fsmSliceMenu.OnEvent("Event_Down", () => menu.SetActive(false));
            return s;
        }

        /// <summary>
        /// Builds the stage card. It has the quest list, texts and textures, a quest-start panel, a
        /// result panel, and an FSM that tweens the quest list and reports back to the state.
        /// </summary>
        static HUDState_WorldStage Stage(Transform parent)
        {
            var s = Add<HUDState_WorldStage>("WorldStage", parent);
            var w = Window(s);
            // Prefab takes a builder method, here QuestTag and ItemReward below, which creates the
            // template for the quest-tag and reward entries.
            s.m_resQuestTag = Prefab("Prefabs/QuestTag", QuestTag);
            s.m_resItemReward = Prefab("Prefabs/ItemReward", ItemReward);
            s.m_labelQuestTitle = Label(w, "m_labelQuestTitle", "");
            s.m_scrollViewDescription = Add<UIScrollView>("m_scrollViewDescription", w);
            s.m_labelDescription = Label(s.m_scrollViewDescription.transform, "m_labelDescription", "");
            // List creates the scroll view and grid. It returns the grid and hands the scroll view
            // and wrap component back through the out fields.
            s.m_gridQuest = List(w, "m_scrollViewQuest", "m_gridQuest", out s.m_scrollViewQuest, out s.m_wrapQuest);
            // Each array holds a single texture, so only one region and one boss image exist.
            s.m_arTexRegion = new[] { Add<UITexture>("m_texRegion", w) };
            s.m_arTexBoss = new[] { Add<UITexture>("m_texBoss", w) };
            s.m_texNarator = Add<UITexture>("m_texNarator", w);
            s.m_labelNarator = Label(w, "m_labelNarator", "");

            // the quest card: limit time, EXP, gold, recommended level, stars, reward preview
            s.m_widgetQuestStart = Add<UIWidget>("m_widgetQuestStart", w);
            var q = s.m_widgetQuestStart.transform;
            // Three info cells, Time, EXP and Gold, in that order, each with a value label.
            s.m_gridStartInfo = Info(q, "m_gridStartInfo", "Time", "EXP", "Gold");
            s.m_labelStartLevel = Label(q, "m_labelStartLevel", "");
            s.m_gridStartStar = Stars(q, "m_gridStartStar");
            s.m_labelStartRewardTitle = Label(q, "m_labelStartRewardTitle", "");
            s.m_gridStartReward = List(q, "m_scrollViewStartReward", "m_gridStartReward", out s.m_scrollViewStartReward, out s.m_wrapStartReward);
            s.m_btOK = Button(q, "m_btOK", "Play");
            s.m_btAltar = Button(q, "m_btAltar", "Altar");
            s.m_btCancel = Button(q, "m_btCancel", "Back");

            // the result: rank stars, EXP, gold, shards, gems, potions, play time, drops
            s.m_widgetQuestResult = Add<UIWidget>("m_widgetQuestResult", w, false);
            var r = s.m_widgetQuestResult.transform;
            s.m_widgetResultSuccess = Add<UIWidget>("m_widgetResultSuccess", r);
            s.m_widgetResultFail = Add<UIWidget>("m_widgetResultFail", r);
            Label(s.m_widgetResultFail.transform, "Failed", "Quest failed");
            // The bonus panel sits under the success panel, so hiding success also hides the
            // bonus.
            s.m_widgetResultBonus = Add<UIWidget>("m_widgetResultBonus", s.m_widgetResultSuccess.transform);
            Label(s.m_widgetResultBonus.transform, "Bonus", "S rank bonus +10");
            var ok = s.m_widgetResultSuccess.transform;
            s.m_gridResultStar = Stars(ok, "m_gridResultStar");
            s.m_gridResultInfo = Info(ok, "m_gridResultInfo", "EXP", "Gold", "MemoryShard", "Gem");
            s.m_labelUsePotion = Label(ok, "m_labelUsePotion", "");
            s.m_labelPlayTime = Label(ok, "m_labelPlayTime", "");
            // The drop list hangs from the result root, not from success, so it is shown for a
            // failed quest as well.
            s.m_gridResultDrop = List(r, "m_scrollViewResultDrop", "m_gridResultDrop", out s.m_scrollViewResultDrop, out s.m_wrapResultDrop);
            s.m_btConfirm = Button(r, "m_btConfirm", "Confirm");

            // the quest list's scroll tween, which reports back when done
            var f = s.m_fsmQuestLists = Add<PlayMakerFSM>("m_fsmQuestLists", s.transform);
            // Idle is a state with no actions, where the FSM waits between scrolls.
            f.AddState("Idle");
            // The tween reads its endpoints from the fromPos and toPos variables. These must be
            // set before Event_Scroll is sent, and the move lasts 0.25 seconds.
            f.AddState("Scroll", new NguiScrollViewMove { gameObject = new FsmOwnerDefault(s.m_scrollViewQuest.gameObject), everyFrame = true,
                fromPos = f.FsmVariables.GetFsmVector3("fromPos"), toPos = f.FsmVariables.GetFsmVector3("toPos"), time = 0.25f });
            f.AddState("Done", new SendMessageAction { target = s.gameObject, method = "OnFinishedScrollQuestLists" });
            // No source state is given for Event_Scroll, so the transition is not tied to Idle.
            f.AddTransition(null, "Event_Scroll", "Scroll");
            // When the Scroll state finishes, control moves to Done. Done calls
            // OnFinishedScrollQuestLists on the stage's GameObject.
            f.AddTransition("Scroll", Fsm.FinishedEvent, "Done");
            return s;
        }

        /// <summary>
        /// Nests the grid inside the scroll view and adds UIWrapContent to the grid's own
        /// GameObject, so the grid and wrap are the same object.
        /// </summary>
        static UIGrid List(Transform parent, string scroll, string grid, out UIScrollView scrollView, out UIWrapContent wrap)
        {
            scrollView = Add<UIScrollView>(scroll, parent);
            var g = Add<UIGrid>(grid, scrollView.transform);
            wrap = g.gameObject.AddComponent<UIWrapContent>();
            return g;
        }

        /// <summary>Info cells: an icon sprite each, with its value label as child 0.</summary>
        static UIGrid Info(Transform parent, string name, params string[] cells)
        {
            var g = Add<UIGrid>(name, parent);
            // Each cell name is used twice. For example, "EXP" gives a sprite object named EXP
            // with spriteName Icon_EXP, plus a child label named Value with empty text.
            foreach (var c in cells) Label(Sprite(g.transform, c, "Icon_" + c).transform, "Value", "");
            return g;
        }

        /// <summary>Three star cells, each with its star sprite as child 0.</summary>
        static UIGrid Stars(Transform parent, string name)
        {
            var g = Add<UIGrid>(name, parent);
            // Makes nodes Star1 to Star3. Each has a child sprite named Star, which is its child
            // 0.
            for (int i = 1; i <= 3; i++) Sprite(Node("Star" + i, g.transform).transform, "Star", "Star");
            return g;
        }

        // ---------------- prefabs ----------------
        static GameObject QuestTag()
        {
            // Button with a null parent makes a root object, which serves as the template the
            // stage clones for each quest tag.
            var b = Button(null, "QuestTag");
            var tag = b.gameObject.AddComponent<WorldStageQuestTag>();
            var t = b.transform;
            tag.m_button = b;
            // UIDragScrollView forwards drags on the tag to the enclosing NGUI scroll view, so the
            // list can be scrolled by dragging its entries.
            tag.m_dragScroll = b.gameObject.AddComponent<UIDragScrollView>();
            tag.m_sprTag = Sprite(t, "m_sprTag", "");
            tag.m_label = Label(t, "m_label", "");
            tag.m_spriteAlarm = Sprite(t, "m_spriteAlarm", "Alarm");
            tag.m_spriteComplete = Sprite(t, "m_spriteComplete", "");
            return b.gameObject;
        }

        static GameObject ItemReward()
        {
            var b = Button(null, "ItemReward");
            var box = b.gameObject.AddComponent<ItemRewardBox>();
            var t = b.transform;
            box.m_button = b;
            box.m_dragScroll = b.gameObject.AddComponent<UIDragScrollView>();
            // The back sprite is the button's own UISprite, not a separate child.
            box.m_sprBack = b.GetComponent<UISprite>();
            box.m_sprItem = Sprite(t, "m_sprItem", "");
            box.m_labelAmount = Label(t, "m_labelAmount", "");
            box.m_labelBonus = Label(t, "m_labelBonus", "Bonus");
            return b.gameObject;
        }


        // ---------------- FSMs ----------------
        /// <summary>The fade FSM: Event_In shows the state's widget and its fade, Event_Out hides them.</summary>
        static PlayMakerFSM Fader(Transform parent, string name)
        {
            // Show reads goState and goFade when the event fires, not when the fader is built, so
            // whoever sends the event must set them first. The null-conditional skips a variable
            // that holds no object.
            var f = Add<PlayMakerFSM>(name, parent);
            void Show(bool on)
            {
                f.FsmVariables.GetFsmGameObject("goState").Value?.SetActive(on);
                f.FsmVariables.GetFsmGameObject("goFade").Value?.SetActive(on);
            }
            f.OnEvent("Event_In", () => Show(true));
            f.OnEvent("Event_Out", () => Show(false));
            return f;
        }

        /// <summary>The player info: on Event_Init the game's DefineGetPlayer actions read the currencies, level and
        /// round into string variables, and label actions show them.</summary>
        static PlayMakerFSM PlayerInfo(Transform parent)
        {
            // Makes one label and one string variable per stat. For example, Coin gives the
            // variable sCoin and a label named Coin.
            var f = Add<PlayMakerFSM>("PlayerInfo", parent);
            f.AddState("Idle");
            var actions = new System.Collections.Generic.List<FsmStateAction>();
            foreach (var (type, name) in new[] { (AnimusPlayerType.Coin, "Coin"), (AnimusPlayerType.Gem, "Gem"), (AnimusPlayerType.MemoryShard, "MemoryShard"),
                (AnimusPlayerType.Level, "Level"), (AnimusPlayerType.PlayRounds, "Round") })
            {
                var v = f.FsmVariables.GetFsmString("s" + name);
                // The read is added before its label action for each stat, so every label shows
                // the value read in the same Init pass.
                actions.Add(new DefineGetPlayer { value = new FsmVar(v), types = type });
                actions.Add(new SetLabelText { label = Label(f.transform, name, ""), text = v });
            }
            // Init holds ten actions, a read and a display for each of the five stats.
            f.AddState("Init", actions.ToArray());
            // Event_Init is given no source state, so the transition is not tied to Idle.
            f.AddTransition(null, "Event_Init", "Init");
            return f;
        }

        /// <summary>PlayMaker's send-message action.</summary>
        sealed class SendMessageAction : FsmStateAction
        {
            public GameObject target;
            public string method;
            /// <summary>
            /// With default options, GameObject.SendMessage logs an error if no component has the
            /// method. Finish is called right away, so the state ends after the single call.
            /// </summary>
            public override void OnEnter() { target.SendMessage(method); Finish(); }
        }

        /// <summary>NGUI's set-label-text action.</summary>
        sealed class SetLabelText : FsmStateAction
        {
            public UILabel label;
            public FsmString text;
            /// <summary>
            /// The label gets the variable's current value once, on entering the state. It does not
            /// update if the value changes later.
            /// </summary>
            public override void OnEnter() { label.text = text.Value; Finish(); }
        }

        // ---------------- popups ----------------
        /// <summary>A confirm popup; the guides' scene text is given as title and description.</summary>
        static T Confirm<T>(Transform parent, string name, string title = "", string text = "") where T : HUDState_PopupConfirm
        {
            // Title and description default to empty strings. Only the guide popups pass scene
            // text.
            var s = Add<T>(name, parent);
            var w = Window(s);
            s.m_labelTitle = Label(w, "m_labelTitle", title);
            s.m_labelDescription = Label(w, "m_labelDescription", text);
            s.m_btConfirm = Button(w, "m_btConfirm", "OK");
            return s;
        }

        static HUDState_PopupAltar Altar(Transform parent)
        {
            var s = Add<HUDState_PopupAltar>("PopupAltar", parent);
            var w = Window(s);
            // The title label is not stored on the state, so only the value label can be changed
            // at runtime.
            Label(w, "m_labelTitle", "Altar");
            s.m_labelValue = Label(w, "m_labelValue", "");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btConfirm = Button(w, "m_btConfirm", "Offer");
            return s;
        }
    }
}
