// The start: the Title scene's two PlayMaker FSMs, as the scene has them (the game's custom actions in their states).
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace IrePlayer
{
    public static class TitleFsms
    {
        /// <summary>HSTitle.m_fsmSessionChange: on "Event_Start" (the menu is ready) its black cover fades out over 0.5 s.</summary>
        public static PlayMakerFSM SessionChange(Transform parent)
        {
            var fsm = SceneKit.Add<PlayMakerFSM>("m_fsmSessionChange", parent);
            var cover = fsm.gameObject.AddComponent<UISprite>();
            cover.spriteName = "Black";
            var alpha = fsm.FsmVariables.GetFsmFloat("alpha");
            alpha.Value = 1f;
            fsm.AddState("Idle");
            fsm.AddState("FadeIn",
                new AnimateFloatLimit { animCurve = new FsmAnimationCurve { curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f)) },
                    floatVariable = alpha, floatLimitMin = 0f, floatLimitMax = 1f },
                new NguiSpriteSetAlpha { gameObject = new FsmOwnerDefault(), alpha = alpha, everyFrame = true });
            fsm.AddTransition("Idle", "Event_Start", "FadeIn");
            return fsm;
        }

        /// <summary>HudMng.m_fsmPadControl: "Event_MenuOn"/"Event_MenuOff" switch the key guide between pad and touch.</summary>
        public static PlayMakerFSM PadControl(Transform parent)
        {
            var fsm = SceneKit.Add<PlayMakerFSM>("m_fsmPadControl", parent);
            fsm.gameObject.AddComponent<UISprite>(); // no guide until the title says which
            fsm.AddState("Idle");
            fsm.AddState("MenuOff", new NguiSpriteSetName { gameObject = new FsmOwnerDefault(), spriteName = "Guide_Touch" });
            fsm.AddState("MenuOn", new NguiSpriteSetName { gameObject = new FsmOwnerDefault(), spriteName = "Guide_Pad" });
            fsm.AddTransition(null, "Event_MenuOff", "MenuOff");
            fsm.AddTransition(null, "Event_MenuOn", "MenuOn");
            return fsm;
        }
    }
}
