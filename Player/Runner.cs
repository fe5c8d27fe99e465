// The start: the command runner (registers the scenes, loads scene 0, runs frames for each command line).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Ire;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IrePlayer
{
    /// <summary>
    /// The Unity player's part, usable in-process: <see cref="Start"/> resets the engine, registers the scenes and
    /// loads scene 0; <see cref="Run"/> runs one command (click, key, touch, wait, screen, quit), at least one frame,
    /// and returns what was printed (the game's log lines and the command's own output).
    /// </summary>
    public sealed class Runner
    {
        Action m_inFrame;
        bool m_quit;

        /// <summary>True after `quit` or Application.Quit.</summary>
        public bool Ended => m_quit || HeadlessLoop.Quit;

        /// <summary>Loads scene 0, or the registered scene of that name (e.g. a test scene such as "DebugMenuExample").</summary>
        public string Start(string dataDir = null, string scene = null) => Capture(() =>
        {
            HeadlessLoop.Reset();
            ProcessState.Fresh();
            m_quit = false; m_inFrame = null;
            Application.SetPersistentDataPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
            for (int l = 0; l < 32; l++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("UI"), l); // the project's collision matrix: NGUI's UI layer touches nothing
            SceneManager.RegisterScene("Boot", BootScene.Build); // build index 0
            SceneManager.RegisterScene("Title", TitleScene.Build);
            SceneManager.RegisterScene("World", WorldScene.Build);
            SceneManager.RegisterScene("StageLoading", LoadingScenes.BuildStage);
            SceneManager.RegisterScene("WorldLoading", LoadingScenes.BuildWorld);
            SceneManager.RegisterScene("DebugMenuExample", DebugMenuScene.Build);
            SceneManager.RegisterScene("CharacterViewer", ViewerScene.Build);
            SceneManager.RegisterScene("Quest_1_1", QuestScene.Build); // the quest scenes the shipped quest data names
            SceneManager.RegisterScene("Quest_2_1", QuestScene.Build);
            SceneManager.RegisterScene("HUD_TypeDefault", HudStageScene.Build);
            Prefabs.Register();
            HeadlessLoop.BeforeUpdate += () => { var a = m_inFrame; m_inFrame = null; a?.Invoke(); };
            if (scene == null) SceneManager.LoadScene(0); else SceneManager.LoadScene(scene);
            Frame();
        });

        public string Run(string commandLine) => Capture(() =>
        {
            var a = (commandLine ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return;
            Console.WriteLine("> " + string.Join(" ", a));
            if (Ended) { Console.WriteLine("(ended)"); return; }
            switch (a[0].ToLowerInvariant())
            {
                case "click" when a.Length > 1: Click(a.Skip(1).ToArray()); break;
                case "key" when a.Length > 1: Key(a[1], a.Length > 2 ? Int(a[2]) : 1); break;
                case "touch" when a.Length > 2: Touch(a.Skip(1).Select(Num).ToArray()); break;
                case "wait" when a.Length > 1: HeadlessLoop.RunSeconds(Num(a[1])); break;
                case "slide" when a.Length > 2: Slide(a[1], Num(a[2])); break;
                case "type" when a.Length > 2: AfterLabel("type", a[1], string.Join(" ", a.Skip(2))); break;
                case "save": Frame(); ProcessState.PrintSaves(); break;
                case "screen": Frame(); Screen(); break;
                case "quit": m_quit = true; break;
                default: Console.WriteLine("unknown command: " + commandLine + " (click NAME[#N] [FRAMES] | key KEY [FRAMES] | touch X Y [X2 Y2] [FRAMES] | wait SECONDS | slide NAME VALUE | type NAME TEXT | screen | save | quit)"); Frame(); break;
            }
        });

        void Frame() { if (!HeadlessLoop.Quit) HeadlessLoop.Step(); }
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static int Int(string s) => Math.Max(1, int.Parse(s, CultureInfo.InvariantCulture));

        /// <summary>NAME [FRAMES]: a tap as NGUI delivers it, during the next frame, or a press held for FRAMES frames;
        /// an IMGUI button or toggle of that text if no object has the name.</summary>
        void Click(string[] words)
        {
            int frames = 0;
            bool counted = words.Length > 1 && int.TryParse(words[words.Length - 1], out frames);
            string name = string.Join(" ", counted ? words.Take(words.Length - 1) : words);
            frames = Math.Max(1, frames);
            var go = Nth(name) ?? GameObject.Find(name);
            if (go != null)
            {
                bool held = false;
                m_inFrame = () => { if (!UICamera.Press(go)) Console.WriteLine("click: " + name + " is disabled"); else if (frames == 1) UICamera.Release(go); else held = true; };
                for (int i = 0; i < frames && !HeadlessLoop.Quit; i++) Frame();
                if (held) { m_inFrame = () => UICamera.Release(go); Frame(); }
                return;
            }
            if (Drew(d => d.EndsWith(": " + name) || d.Split('\r', '\n')[0].EndsWith("] " + name))) GUI.Click(name); // a toggle by its label's first line
            else Console.WriteLine("click: no active object " + name);
            Frame();
        }

        /// <summary>Whether OnGUI drew a matching entry in the frame just before the command's frame (run first).</summary>
        bool Drew(Func<string, bool> match) { Frame(); return GUI.Drawn.Any(match); }

        /// <summary>The IMGUI slider or text field drawn right after the label starting with NAME takes VALUE during the next frame.</summary>
        void AfterLabel(string command, string name, object value)
        {
            if (Drew(d => d.StartsWith("Label: " + name))) GUI.SetAfterLabel(name, value);
            else Console.WriteLine(command + ": no label " + name);
            Frame();
        }

        /// <summary>NAME#N: the Nth (from 1) active object of that name or path end, in the order `screen` lists them.</summary>
        static GameObject Nth(string name)
        {
            int i = name.LastIndexOf('#');
            if (i < 0 || !int.TryParse(name.Substring(i + 1), out int n)) return null;
            string tail = "/" + name.Substring(0, i);
            var found = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).Where(s => s.IsValid())
                .SelectMany(s => s.GetRootGameObjects()).SelectMany(r => r.GetComponentsInChildren<Transform>()).Where(t => PathOf(t).EndsWith(tail)).ToList();
            return n >= 1 && n <= found.Count ? found[n - 1].gameObject : null;
        }
        static string PathOf(Transform t) => t == null ? "" : PathOf(t.parent) + "/" + t.name;

        /// <summary>A drag of the slider NAME to VALUE (0..1), during the next frame: its onChange fires as NGUI's would; with no
        /// such NGUI slider, the IMGUI slider after the label NAME.</summary>
        void Slide(string name, float value)
        {
            var bar = GameObject.Find(name)?.GetComponent<UIProgressBar>();
            if (bar == null || !bar.gameObject.activeInHierarchy) { AfterLabel("slide", name, value); return; }
            m_inFrame = () => bar.value = value;
            Frame();
        }

        void Key(string name, int frames)
        {
            var keys = name.Split('+').Select(k => Enum.TryParse(k, true, out KeyCode key) ? key : (KeyCode?)null).ToArray();
            if (keys.Contains(null)) { Console.WriteLine("key: unknown KeyCode " + name); Frame(); return; }
            foreach (var key in keys) Input.SetKey(key.Value, true);
            for (int i = 0; i < frames && !HeadlessLoop.Quit; i++) Frame();
            foreach (var key in keys) Input.SetKey(key.Value, false);
            Frame();
        }

        /// <summary>touch X Y [X2 Y2] [FRAMES]: down at X Y, moved to X2 Y2 over FRAMES frames, then lifted.</summary>
        void Touch(float[] n)
        {
            var from = new Vector2(n[0], n[1]);
            var to = n.Length >= 4 ? new Vector2(n[2], n[3]) : from;
            int frames = n.Length == 3 ? (int)n[2] : n.Length >= 5 ? (int)n[4] : 1;
            Finger(from); Frame();
            for (int i = 1; i <= Math.Max(1, frames) && !HeadlessLoop.Quit; i++) { Finger(Vector2.Lerp(from, to, i / (float)Math.Max(1, frames))); Frame(); }
            Input.SetTouches(null); Frame();
        }
        static void Finger(Vector2 p) => Input.SetTouches(new[] { new UnityEngine.Touch { fingerId = 0, position = p } });

        /// <summary>What a player would see: scenes, the HUD state, the player, monsters and comrades (allies), doors and breakables, the active labels, buttons, sprites, toggles, sliders and IMGUI.</summary>
        static void Screen()
        {
            var sb = new StringBuilder();
            sb.Append("scenes:");
            for (int i = 0; i < SceneManager.sceneCount; i++) { var s = SceneManager.GetSceneAt(i); if (s.IsValid()) sb.Append(' ').Append(s.name); }
            sb.AppendLine();
            foreach (var m in UnityEngine.Object.FindObjectsOfType<HudMng>())
                if (m.m_listHudStates.Count > 0) sb.AppendLine("state: " + m.GetCurState().StateName);
            var game = UnityEngine.Object.FindObjectOfType<GameMgr>();
            var player = game?.LocalPlayer;
            if (player != null) sb.AppendLine("player: " + player.transform.position + " " + player.CharacterAnimation.GetCurrentStateName() + ", HP " + Hp(player) + ", rage " + player.Rage.rage + ", camera yaw " + Math.Round(Camera.main.transform.eulerAngles.y)
                + (AudioController.GetCurrentMusic() != null ? ", music " + AudioController.GetCurrentMusic().audioID : ""));
            foreach (var m in game != null ? game.Enemies : new System.Collections.Generic.List<MonsterController>())
                sb.AppendLine("monster: " + m.name + " " + m.transform.position + " " + m.CharacterAnimation.GetCurrentStateName() + ", HP " + Hp(m));
            foreach (var c in game != null ? game.Players.OfType<MonsterController>() : Enumerable.Empty<MonsterController>())
                sb.AppendLine("comrade: " + ((c as ComradeController)?.characterName ?? (c as ActorController)?.characterName) + " " + c.transform.position + " " + c.CharacterAnimation.GetCurrentStateName() + ", HP " + Hp(c)
                    + (c is ComradeController b && b.Buffs.Count > 0 ? ", buffs " + string.Join(" ", b.Buffs.Select(x => x.GetSkllType())) : ""));
            if (game == null) // a viewer's characters: what their Animator plays
                foreach (var a in UnityEngine.Object.FindObjectsOfType<CharacterAnimation>())
                    sb.AppendLine("character: " + a.transform.root.name + " " + a.transform.position + " " + Animator.HashToName(a.animator.GetCurrentAnimatorStateInfo(0).fullPathHash));
            foreach (var d in UnityEngine.Object.FindObjectsOfType<DoorController>()) sb.AppendLine("door: " + d.name + (d.GetComponent<Collider>().enabled ? " closed" : " open"));
            foreach (var b in UnityEngine.Object.FindObjectsOfType<BreakableController>()) sb.AppendLine("breakable: " + b.name + " " + b.transform.position + ", HP " + Hp(b));
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                var s = SceneManager.GetSceneAt(i);
                if (s.IsValid()) foreach (var root in s.GetRootGameObjects()) Widgets(root.transform, root.name, sb);
            }
            foreach (var d in GUI.Drawn) sb.AppendLine("gui " + d);
            Console.Write(sb.ToString());
        }

        static string Hp(MoveController c) => Math.Ceiling(c.HP.health) + "/" + c.HP.maxHealth;

        static void Widgets(Transform t, string path, StringBuilder sb)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy) return;
            var label = go.GetComponent<UILabel>();
            bool caption = go.name == "Label" && t.parent != null && IsControl(t.parent.gameObject);
            if (label != null && !caption && label.text.Length > 0) sb.AppendLine("label " + path + ": " + label.text + Look(label));
            var sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.AppendLine("sprite " + path + ": " + sprite.spriteName + Look(sprite));
            var scroll = go.GetComponent<UIPanel>();
            if (scroll != null && scroll.clipOffset != Vector2.zero) sb.AppendLine("scroll " + path + ": " + F(scroll.clipOffset.x) + " " + F(scroll.clipOffset.y));
            if (go.GetComponent<UIWidget>() != null && IsControl(go))
            {
                var text = t.Find("Label")?.GetComponent<UILabel>()?.text;
                var toggle = go.GetComponent<UIToggle>();
                var slider = go.GetComponent<UIProgressBar>();
                var button = go.GetComponent<UIButton>();
                sb.Append(toggle != null ? "toggle " : slider != null ? "slider " : "button ").Append(path);
                if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text).Append('"');
                if (toggle != null) sb.Append(toggle.value ? " on" : " off");
                else if (slider != null) sb.Append(' ').Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                if (button != null && !button.isEnabled) sb.Append(" (disabled)");
                sb.AppendLine();
            }
            for (int i = 0; i < t.childCount; i++) Widgets(t.GetChild(i), path + "/" + t.GetChild(i).name, sb);
        }

        /// <summary>How a widget differs from plain: faded, tinted, a label's faded shadow, a sprite's own width and height, scaled.</summary>
        static string Look(UIWidget w)
        {
            var c = w.color;
            return (c.a < 1f ? " alpha " + F(c.a) : "") + (c.r < 1f || c.g < 1f || c.b < 1f ? " color " + F(c.r) + " " + F(c.g) + " " + F(c.b) : "")
                + (w is UILabel l && l.effectColor.a < 1f ? " shadow alpha " + F(l.effectColor.a) : "") + (w is UISprite && w.width != 100 ? " width " + w.width : "")
                + (w is UISprite && w.height != 100 ? " height " + w.height : "")
                + (w.transform.localScale.x != 1f ? " scale " + F(w.transform.localScale.x) : "");
        }
        static string F(float v) => ((float)Math.Round(v, 2) + 0f).ToString("0.##", CultureInfo.InvariantCulture); // no "-0"

        static bool IsControl(GameObject go) => go.GetComponent<UIButton>() != null || go.GetComponent<UIToggle>() != null
            || go.GetComponent<UIProgressBar>() != null || go.GetComponent<HUDEventControl>() != null;

        static string Capture(Action body)
        {
            var prev = Console.Out;
            var sw = new StringWriter();
            Console.SetOut(sw);
            try { body(); }
            catch (Exception e) { sw.WriteLine("[Exception] " + e); }
            finally { Console.SetOut(prev); }
            return sw.ToString();
        }
    }
}
