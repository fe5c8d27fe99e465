/*
 * Sets the alpha of the NGUI UIWidget on the target GameObject, once on entry or every frame with
 * everyFrame. A missing object or widget logs a warning and ends the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the alpha of a Ngui Sprite")]
    public class NguiSpriteSetAlpha : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIWidget))]
        [Tooltip("The GameObject on which there is a UISprite")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The color")]
        public FsmFloat alpha;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        /// <summary>
        /// Typed as UIWidget rather than UISprite, so any widget on the object is accepted.
        /// </summary>
        UIWidget _sprite;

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

            _sprite = go.GetComponent<UIWidget>();
            if (_sprite == null)
            {
                LogWarning("no UISprite");
                Finish();
                return;
            }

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
            // Reads alpha again each call, so with everyFrame a changing variable is followed.
            _sprite.alpha = alpha.Value;
        }
    }
}
