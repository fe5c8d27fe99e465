/*
 * Changes only the alpha of the effect color of an NGUI UILabel on the target and keeps its red,
 * green and blue. OnEnter caches the label and a copy of its effect color carrying the requested
 * alpha. SetAlpha writes that copy back once, or every frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the alpha of a Ngui Label Shadow")]
    public class NguiLabelShadowAlpha : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIWidget))]
        [Tooltip("The GameObject on which there is a UISprite")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The color")]
        public FsmFloat alpha;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        UILabel _label;
        /// <summary>
        /// Snapshot of the label's effect color taken in OnEnter; only its alpha is updated
        /// afterwards.
        /// </summary>
        Color _color;

        public override void Reset()
        {
            gameObject = null;
            alpha = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                LogWarning("no gameObject");
                Finish();
                return;
            }

            _label = go.GetComponent<UILabel>();
            if (_label == null)
            {
                LogWarning("no UILabel");
                Finish();
                return;
            }

            // The red, green and blue are captured once. In everyFrame mode, any later change to
            // them made elsewhere is overwritten by this snapshot each frame.
            _color = new Color(_label.effectColor.r, _label.effectColor.g, _label.effectColor.b, alpha.Value);

            SetAlpha();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            SetAlpha();
        }

        void SetAlpha()
        {
            // Reads alpha again each call, so a changing FsmFloat is followed frame by frame.
            _color.a = alpha.Value;
            _label.effectColor = _color;
        }
    }
}
