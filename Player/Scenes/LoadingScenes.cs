// The start: the "StageLoading" and "WorldLoading" scenes (HudLoadingMng with one loading state: gauge, percentage, title).
using Ire;
using UnityEngine;
using static IrePlayer.SceneKit;

namespace IrePlayer
{
    public static class LoadingScenes
    {
        /// <summary>
        /// Both loading scenes share one layout and differ only in the state type and its object
        /// name; BuildStage, for example, yields a HUD holding one HUDState_StageLoading named
        /// "StageLoading".
        /// </summary>
        public static void BuildStage() => Build<HUDState_StageLoading>("StageLoading");
        public static void BuildWorld() => Build<HUDState_WorldLoading>("WorldLoading");

        static void Build<T>(string name) where T : HUDState
        {
            var controls = new GameObject("BindingControls").AddComponent<BindingControls>();
            var hud = new GameObject("HUD");
            var mng = hud.AddComponent<HudLoadingMng>();
            mng.m_bindControls = controls;
            var s = Add<T>(name, hud.transform);
            s.m_widget = Add<UIWidget>("m_widget", s.transform);
            var w = s.m_widget.transform;
            // T is known here only as a HUDState, so the title, gauge and percentage are set on it
            // by field name through Set; all three sit under the state's widget.
            Set(s, "m_texTitle", Add<UITexture>("m_texTitle", w));
            Set(s, "m_sliderGauge", Slider(w, "m_sliderGauge", "Loading"));
            Set(s, "m_labelPercentage", Label(w, "m_labelPercentage", ""));
            // Adding the state to m_listHudStates ties it to this scene's HudLoadingMng.
            mng.m_listHudStates.Add(s);
            Fill(controls.gameObject, hud);
        }
    }
}
