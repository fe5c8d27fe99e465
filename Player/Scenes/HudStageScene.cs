// The start: the "HUD_TypeDefault" scene, loaded additively over a quest scene (HudStageMng with the play,
// pause, revive and cut-scene states, the virtual stick and the look stick under InControl's TouchManager, the FSMs the play state waits on).
using System.Collections.Generic;
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class HudStageScene
    {
        public static void Build()
        {
            var hud = new GameObject("HUD");
            var mng = hud.AddComponent<HudStageMng>(); // updates before BindingControls and the buttons, so a command set by a tap or a held button reaches ProcessCommand
            var controls = new GameObject("BindingControls").AddComponent<BindingControls>();
            mng.m_bindControls = controls;
            mng.m_tempCamera = Add<Camera>("TempCamera", hud.transform);
            mng.m_uiCamera = Add<Camera>("UICamera", hud.transform);
            mng.m_uiCamera.orthographic = true;
            mng.m_uiCamera.orthographicSize = 1f; // NGUI's UI root scale
            mng.m_panelRoot = hud.AddComponent<UIPanel>();
            mng.m_gridTossTop = Add<UIGrid>("m_gridTossTop", hud.transform);
            mng.m_gridTossBottom = Add<UIGrid>("m_gridTossBottom", hud.transform);
            mng.m_resTossInfo = Resources.Load<GameObject>(Prefabs.TossInfo);
            mng.m_resCaption = Resources.Load<GameObject>(Prefabs.Caption);
            var t = hud.transform;
            var touch = Add<InControl.TouchManager>("TouchManager", t);
            touch.touchCamera = mng.m_uiCamera;
            var play = Play(t, touch, mng.m_uiCamera);
            mng.m_listHudStates.AddRange(new HUDState[] { play, Pause(t, touch), Revive(t, touch), CutScene(t) });
            Fill(controls.gameObject, hud);
        }

        static HUDState_StagePlay Play(Transform parent, InControl.TouchManager touch, Camera uiCam)
        {
            var s = Add<HUDState_StagePlay>("StagePlay", parent);
            var t = s.transform;
            s.m_resTossInfo = Resources.Load<GameObject>(Prefabs.TossInfo);
            s.m_spriteFadeInOut = Add<UISprite>("m_spriteFadeInOut", t);

            // the virtual stick: TouchManager's child 0 is shown while the play state has the input
            s.m_touchMgr = touch;
            var sticks = Node("Controls", touch.transform, false).transform;
            var stick = Node("m_stickMove", sticks);
            s.m_stickMove = stick.AddComponent<InControl.CustomTouchStickControl>();
            s.m_stickMove.uiCam = uiCam;
            // the look control on the right half: a drag there drives the right stick (ActionControls.Look)
            var look = Add<InControl.TouchStickControl>("m_stickLook", sticks);
            look.anchor = InControl.TouchControlAnchor.BottomRight;
            look.Offset = new Vector2(-0.5f, 0.5f);
            look.activeArea = new Rect(0.5f, 0f, 0.5f, 1f);
            look.target = InControl.AnalogTarget.RightStick;

            // gauges, counters and labels
            s.m_sliderHp = Slider(t, "m_sliderHp", "HP");
            s.m_sliderStamina = Slider(t, "m_sliderStamina", "Stamina");
            s.m_sliderStability = Slider(t, "m_sliderStability", "Stability");
            s.m_spriteHp = Add<UISprite>("m_spriteHp", s.m_sliderHp.transform);
            s.m_spriteStamina = Add<UISprite>("m_spriteStamina", s.m_sliderStamina.transform);
            s.m_labelQuestName = Label(t, "m_labelQuestName", "");
            s.m_labelQuestRegion = Label(t, "m_labelQuestRegion", "");
            s.m_labelPlayTime = Label(t, "m_labelPlayTime", "");
            s.m_spriteAim = Add<UISprite>("m_spriteAim", t, false);
            s.m_spriteStHighlight = Add<UISprite>("m_spriteStHighlight", t, false);
            s.m_labelDamagePlayer = Label(t, "m_labelDamagePlayer", "");
            s.m_labelSummonCost = Label(t, "m_labelSummonCost", "");
            s.m_gridToss = Add<UIGrid>("m_gridToss", t);
            s.m_gridToss.arrangement = UIGrid.Arrangement.Vertical;
            s.m_listMonsterGauges = new List<BossGauge> { Gauge(t, "MonsterGauge") };
            s.m_listBossGauges = new List<BossGauge> { Gauge(t, "BossGauge") };
            s.m_listBossGauges[0].m_sliderStability = Slider(s.m_listBossGauges[0].transform, "m_sliderStability", "Stability"); // a boss's stagger

            // super combo: a gauge and one sprite per step (5 = the longest combo)
            s.m_containerCombos = Add<UIWidget>("m_containerCombos", t);
            s.m_sliderCombos = Slider(s.m_containerCombos.transform, "m_sliderCombos", "Combo");
            s.m_listSpriteCombos = new List<UISprite>();
            for (int i = 0; i < 5; i++) s.m_listSpriteCombos.Add(Add<UISprite>("Combo" + i, t, false)); // beside the container, which the code hides as it shows them
            s.m_listParticleSkills = Particles(t, "ParticleSkill", 4); // charge levels 0..3
            s.m_listParticleCombos = Particles(t, "ParticleCombo", 5);

            // the touch buttons (pad and keyboard reach the same handlers through BindingControls)
            s.m_controlPause = Button(t, "m_controlPause", "Pause");
            s.m_controlAttack1 = Action(t, "m_controlAttack1", "Attack");
            s.m_controlAttack2 = Action(t, "m_controlAttack2", "Strong Attack");
            s.m_controlSkill = Action(t, "m_controlSkill", "Skill");
            s.m_controlPotion = Action(t, "m_controlPotion", "Potion");
            s.m_labelPotionCount = Label(s.m_controlPotion.transform, "m_labelPotionCount", "");
            s.m_controlGuard = Action(t, "m_controlGuard", "Guard");
            s.m_controlEvade = Action(t, "m_controlEvade", "Evade");
            s.m_controlAim = Action(t, "m_controlAim", "Aim");
            s.m_controlPick = Action(t, "m_controlPick", "Pick", false);
            s.m_checkAutoRun = Button(t, "m_checkAutoRun", "Auto Run", toggle: true);
            s.m_checkAutoTarget = Button(t, "m_checkAutoTarget", "Auto Target", toggle: true);
            s.m_checkGesture = Button(t, "m_checkGesture", "Gesture", toggle: true);
            s.m_arGestures = new HUDEventControlButton[4];
            for (int i = 0; i < 4; i++) s.m_arGestures[i] = Button(s.m_checkGesture.transform, "Gesture" + (i + 1), "Gesture " + (i + 1));
            s.m_widgetSkip = Add<UIWidget>("m_widgetSkip", t, false);
            s.m_btSkip = Button(s.m_widgetSkip.transform, "m_btSkip", "Skip");

            // the FSMs: the encounter's ready-go ends in EventReadyGo, the ending's in CheckEndingCutscene
            // and then LoadScene (called by name, as the scene's call-method actions do, after their animations)
            s.m_fsmEncounter = Add<PlayMakerFSM>("m_fsmEncounter", t);
            s.m_fsmEncounter.OnEvent("Event_Encounter", () => s.Invoke("EventReadyGo", 1.5f));
            s.m_fsmEnding = Add<PlayMakerFSM>("m_fsmEnding", t);
            s.m_fsmEnding.OnEvent("Event_Start", () => s.Invoke("CheckEndingCutscene", 2f));
            s.m_fsmEnding.OnEvent("Event_Ending", () => s.Invoke("LoadScene", 2f));
            // the HUD's slide out and in around a cut scene; once back in, EndCutScene
            s.m_fsmHudInOut = Add<PlayMakerFSM>("m_fsmHudInOut", t);
            s.m_fsmHudInOut.OnEvent("Event_In", () => s.Invoke("EndCutScene", 0.5f));
            // the hunted banner shows the FSM's "name"; the leave marker is a prefab the play state places
            s.m_fsmHunted = Add<PlayMakerFSM>("m_fsmHunted", t);
            var hunted = Label(s.m_fsmHunted.transform, "Banner", "");
            s.m_fsmHunted.OnEvent("Event_Start", () => hunted.text = s.m_fsmHunted.Fsm.GetFsmString("name").Value);
            s.m_resLeaveEnity = Resources.Load<GameObject>(Prefabs.LeaveMarker);
            return s;
        }

        /// <summary>A monster's gauge (BossGauge): its panel, the HP frame (shown with the gauge) holding the slider, damage label and name.</summary>
        static BossGauge Gauge(Transform parent, string name)
        {
            var g = Add<BossGauge>(name, parent);
            g.m_Panel = g.gameObject.AddComponent<UIWidget>();
            g.m_spriteHp = Add<UISprite>("m_spriteHp", g.transform);
            g.m_sliderHp = Slider(g.m_spriteHp.transform, "m_sliderHp", "HP");
            g.m_labelDamage = Label(g.transform, "m_labelDamage", "");
            g.m_labelName = Label(g.transform, "m_labelName", "");
            return g;
        }

        static HUDState_StagePause Pause(Transform parent, InControl.TouchManager touch)
        {
            var s = Add<HUDState_StagePause>("StagePause", parent);
            s.m_touchMgr = touch;
            var w = Window(s);
            Label(w, "Title", "Pause");
            s.m_labelCoinValue = Label(w, "m_labelCoinValue", "");
            s.m_labelMemorysharValue = Label(w, "m_labelMemorysharValue", "");
            s.m_labelGemValue = Label(w, "m_labelGemValue", "");
            s.m_btCancel = Button(w, "m_btCancel", "Cancel");
            s.m_btExit = Button(w, "m_btExit", "Exit");
            return s;
        }

        static HUDState_StageRevive Revive(Transform parent, InControl.TouchManager touch)
        {
            var s = Add<HUDState_StageRevive>("StageRevive", parent);
            s.m_touchMgr = touch;
            var w = Window(s);
            s.m_labelDescription = Label(w, "m_labelDescription", "");
            s.m_labelCoinValue = Label(w, "m_labelCoinValue", "");
            s.m_labelMemorysharValue = Label(w, "m_labelMemorysharValue", "");
            s.m_labelGemValue = Label(w, "m_labelGemValue", "");
            s.m_btRevive = Button(w, "m_btRevive", "Revive");
            s.m_btCheckpoint = Button(w, "m_btCheckpoint", "Checkpoint");
            s.m_btExit = Button(w, "m_btExit", "Exit");
            return s;
        }

        static HUDState_StageCutScene CutScene(Transform parent)
        {
            var s = Add<HUDState_StageCutScene>("StageCutScene", parent);
            s.m_widget = Add<UIWidget>("m_widget", s.transform, false);
            Label(s.m_widget.transform, "Hint", "Y / Back: Skip");
            return s;
        }

        /// <summary>A stage button that reports press, hold and release (HUDEventControlAction).</summary>
        static HUDEventControlAction Action(Transform parent, string name, string text, bool active = true)
        {
            var go = Node(name, parent, active);
            go.layer = LayerMask.NameToLayer("UI");
            go.AddComponent<UISprite>();
            go.AddComponent<BoxCollider>();
            var a = go.AddComponent<HUDEventControlAction>();
            a.m_button = go.AddComponent<UIButton>();
            Label(go.transform, "Label", text);
            return a;
        }

        static List<ParticleSystem> Particles(Transform parent, string name, int count)
        {
            var l = new List<ParticleSystem>();
            for (int i = 0; i < count; i++) l.Add(Add<ParticleSystem>(name + i, parent, false));
            return l;
        }
    }
}
