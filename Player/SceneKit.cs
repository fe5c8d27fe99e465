// The start: small helpers the scene builders share (objects, NGUI widgets, and Fill for unset serialized fields).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ire;
using UnityEngine;

namespace IrePlayer
{
    public static class SceneKit
    {
        static readonly Assembly Game = typeof(GameCore).Assembly;

        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        /// <summary>A new child object named <paramref name="name"/> with a T on it.</summary>
        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
            => Node(name, parent, active).AddComponent<T>();

        public static UILabel Label(Transform parent, string name, string text)
        {
            var l = Add<UILabel>(name, parent);
            l.text = text;
            return l;
        }

        /// <summary>An NGUI button as a scene has it: sprite, collider, UIButton (optionally a UIToggle first, so it
        /// flips before the game reads it) and the HUD control, with a caption label when text is given.</summary>
        public static HUDEventControlButton Button(Transform parent, string name, string text = null, bool toggle = false, bool active = true)
        {
            var go = Node(name, parent, active);
            go.layer = LayerMask.NameToLayer("UI");
            go.AddComponent<UISprite>();
            go.AddComponent<BoxCollider>();
            var ui = go.AddComponent<UIButton>();
            if (toggle) go.AddComponent<UIToggle>();
            var b = go.AddComponent<HUDEventControlButton>();
            b.m_button = ui;
            b.m_sprLock = Add<UISprite>("m_sprLock", go.transform, false); // its own, so SetEnable (OnDisable) hides no more than the lock
            b.m_sprLock.spriteName = "Lock";
            if (text != null) Label(go.transform, "Label", text);
            return b;
        }

        /// <summary>A slider row: sprite (for the row's bounds), UISlider and a caption.</summary>
        public static UISlider Slider(Transform parent, string name, string text)
        {
            var go = Node(name, parent);
            go.AddComponent<UISprite>();
            var s = go.AddComponent<UISlider>();
            Label(go.transform, "Label", text);
            return s;
        }

        /// <summary>view (UIWidget) / scroll (UIScrollView) / grid (UIGrid), as NGUI lists are laid out.</summary>
        public static UIGrid ScrollGrid(Transform parent, string view, string scroll, string grid, out UIScrollView scrollView)
        {
            var v = Add<UIWidget>(view, parent);
            scrollView = Add<UIScrollView>(scroll, v.transform);
            var g = Add<UIGrid>(grid, scrollView.transform);
            g.arrangement = UIGrid.Arrangement.Vertical;
            g.cellHeight = 80f;
            return g;
        }

        public static UISprite Sprite(Transform parent, string name, string sprite, bool active = true)
        {
            var s = Add<UISprite>(name, parent, active);
            s.spriteName = sprite;
            return s;
        }

        /// <summary>A prefab asset (not in the scene) for a scene field.</summary>
        public static GameObject Prefab(string path, System.Func<GameObject> build)
        {
            Resources.Register(path, build);
            return Resources.Load<GameObject>(path);
        }

        /// <summary>The UI effects the code loads by path (Particle/UI/NAME).</summary>
        public static void Effects(params string[] names)
        {
            foreach (var fx in names)
                Resources.Register("Particle/UI/" + fx, () => new GameObject(fx).AddComponent<ObjectDestructor>().gameObject);
        }

        /// <summary>A state's hidden window and its fade, which the fade FSMs show.</summary>
        public static Transform Window(HUDState s)
        {
            Set(s, "m_sprFadeFront", Add<UISprite>("m_sprFadeFront", s.transform, false));
            s.m_widget = Add<UIWidget>("m_widget", s.transform, false);
            return s.m_widget.transform;
        }

        public static void Set(object target, string field, object value)
            => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        // ---------------- Fill ----------------
        /// <summary>
        /// Fills every unset serialized field of the game's components under the roots, as a scene would have
        /// them wired: a HUD state or manager field gets the scene's own instance (or stays null if there is
        /// none); a field of another game type present once in the scene gets that one; a component the
        /// owner itself carries is used; else a blank placeholder child named after the field (abstract types
        /// are skipped). Placeholders of game types get their own fields filled to a small depth. Null arrays
        /// and lists become empty, as serialized ones are.
        /// </summary>
        public static void Fill(params GameObject[] roots)
        {
            var scene = roots.SelectMany(r => r.GetComponentsInChildren<Component>(true)).ToList();
            foreach (var c in scene.ToArray()) if (IsGame(c.GetType())) FillFields(c, scene, 2);
        }

        static bool IsGame(Type t) => t.Assembly == Game;
        static bool IsRef(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        static bool IsAsset(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t); // objects, components, ScriptableObjects

        static void FillFields(Component c, List<Component> scene, int depth)
        {
            for (var t = c.GetType(); t != null && IsGame(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true)) continue;
                    var ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (ft.IsArray && IsAsset(ft.GetElementType())) { if (v == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
                    if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsAsset(ft.GetGenericArguments()[0])) { if (v == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
                    if (!IsRef(ft) || (v as UnityEngine.Object) != null) continue;
                    f.SetValue(c, Placeholder(c, f.Name, ft, scene, depth));
                }
        }

        static object Placeholder(Component owner, string name, Type t, List<Component> scene, int depth)
        {
            if (t != typeof(GameObject) && t != typeof(Transform))
            {
                var same = scene.Where(t.IsInstanceOfType).ToList();
                if (typeof(HUDState).IsAssignableFrom(t) || typeof(HudMng).IsAssignableFrom(t)) return same.Count == 1 ? same[0] : null;
                if (IsGame(t) && same.Count == 1) return same[0];
                var own = owner.GetComponent(t);
                if (own != null) return own;
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            }
            var go = Node(name, owner.transform);
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            var comp = go.AddComponent(t);
            if (comp != null && depth > 1 && IsGame(t)) FillFields(comp, scene, depth - 1);
            return comp;
        }
    }
}
