// The start: the "DebugMenuExample" test scene: GUIDebugMenu with DebugMenuExample (and the scene light and teapot it
// edits), and an NGUI panel whose PlayMaker FSM runs the game's custom actions that no other scene has a place for.
// Reached with `--scene DebugMenuExample`; nothing in the game loads it.
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class DebugMenuScene
    {
        public static void Build()
        {
            var menu = new GameObject("DebugMenu");
            menu.AddComponent<GUIDebugMenu>();
            menu.AddComponent<DebugMenuExample>();
            new GameObject("scene_light").AddComponent<Light>();
            var teapot = new GameObject("teapot");
            teapot.AddComponent<MeshFilter>();
            teapot.AddComponent<MeshRenderer>();
            Fill(menu); // the menu's serialized PlatformSettingsList: empty, as Unity leaves it
            Panel();
        }

        /// <summary>"Show" (the start state) sets the player's coins and reads them back, counts up, fills the slider, tints the icon,
        /// fades the title's shadow, reads the name field and scrolls the list with its bar; "Next" locks two buttons
        /// ("Lock", left again by the next "Next").</summary>
        static void Panel()
        {
            var fsm = new GameObject("FsmPanel").AddComponent<PlayMakerFSM>();
            var p = fsm.transform;
            var v = fsm.FsmVariables;
            FsmString coin = v.GetFsmString("coin"), name = v.GetFsmString("name");
            FsmInt count = v.GetFsmInt("count");
            FsmFloat fill = v.GetFsmFloat("fill");
            FsmBool empty = v.GetFsmBool("empty");

            var title = Label(p, "m_labelTitle", "PlayMaker actions");
            var icon = Add<UISprite>("m_sprIcon", p);
            icon.spriteName = "icon_ready";
            var slider = Add<UISprite>("m_slider", p).gameObject.AddComponent<UISlider>();
            slider.value = 0f;
            var input = Add<UIInput>("m_input", p);
            input.value = "Hero";
            var scroll = Add<UIScrollView>("m_scroll", p);
            scroll.panel.baseClipRegion = new Vector4(0f, 0f, 300f, 400f);
            var barBack = Add<UISprite>("m_barBack", p);
            barBack.spriteName = "BarBack";
            barBack.width = 20;
            var bar = Add<UISprite>("m_bar", barBack.transform);
            bar.spriteName = "Bar";
            Button(p, "m_btNext", "Next").onClick.Add(new EventDelegate(fsm, "SendEvent", "Event_Next"));
            var ok = Button(p, "m_btOk", "OK");
            var cancel = Button(p, "m_btCancel", "Cancel");

            fsm.AddState("Show",
                new DefineSetPlayer { value = 1500, types = AnimusPlayerType.Coin },
                new DefineGetPlayer { value = new FsmVar(coin), types = AnimusPlayerType.Coin },
                new IntegerTo { intVariable = count, integerTo = 100, time = 1f, delay = 0f, changed = false },
                new AnimateFloatLimit { animCurve = new FsmAnimationCurve { curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 2f)) },
                    floatVariable = fill, floatLimitMin = 0f, floatLimitMax = 1f },
                new NguiSliderSetFillAmount { gameObject = new FsmOwnerDefault(slider.gameObject), value = fill, everyFrame = true },
                new NguiSpriteSetColor { gameObject = new FsmOwnerDefault(icon.gameObject), color = new Color(1f, 0.5f, 0f) },
                new NguiLabelShadowAlpha { gameObject = new FsmOwnerDefault(title.gameObject), alpha = 0.5f },
                new NguiInputGetValue { gameObject = new FsmOwnerDefault(input.gameObject), text = name },
                new NguiInputNullEmpty { gameObject = new FsmOwnerDefault(input.gameObject), test = empty },
                new NguiScrollViewMove { gameObject = new FsmOwnerDefault(scroll.gameObject), fromPos = Vector3.zero, toPos = new Vector3(0f, 200f, 0f), time = 1f, everyFrame = true },
                new SM_NguiScrollBar { background = barBack, bar = bar, scrollView = scroll.panel, length = 800f, types = ScrollBarTypes.Height, everyFrame = true },
                new SetLabelText { label = Label(p, "m_labelCoin", ""), format = "Coin {0}", variable = coin },
                new SetLabelText { label = Label(p, "m_labelCount", ""), format = "Count {0}", variable = count },
                new SetLabelText { label = Label(p, "m_labelName", ""), format = "Name {0}", variable = name },
                new SetLabelText { label = Label(p, "m_labelEmpty", ""), format = "Name empty: {0}", variable = empty });
            fsm.AddState("Lock",
                new EnableButton { gameObject = new FsmOwnerDefault(ok.gameObject), enable = false, resetOnExit = true },
                new EnableCollider { gameObject = new FsmOwnerDefault(cancel.gameObject), enable = false, resetOnExit = true });
            fsm.AddTransition("Show", "Event_Next", "Lock");
            fsm.AddTransition("Lock", "Event_Next", "Show");
        }

        /// <summary>An NGUI button: sprite, collider, UIButton, caption.</summary>
        static UIButton Button(Transform parent, string name, string text)
        {
            var go = Node(name, parent);
            go.AddComponent<UISprite>();
            go.AddComponent<BoxCollider>();
            Label(go.transform, "Label", text);
            return go.AddComponent<UIButton>();
        }

        /// <summary>The scene's stock NGUI set-text action: shows a variable in a label while the state is active.</summary>
        sealed class SetLabelText : FsmStateAction
        {
            public UILabel label;
            public string format;
            public NamedVariable variable;
            public override void OnEnter() => OnUpdate();
            public override void OnUpdate() => label.text = string.Format(format, variable);
        }
    }
}
