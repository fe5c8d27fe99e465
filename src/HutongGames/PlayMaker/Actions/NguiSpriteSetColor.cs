/*
 * Sets the color of the NGUI UIWidget on the target GameObject, once on entry or every frame with
 * everyFrame. A missing object or widget logs a warning and ends the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the color of a Ngui Sprite")]
    public class NguiSpriteSetColor : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIWidget))]
        [Tooltip("The GameObject on which there is a UISprite")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The color")]
        public FsmColor color;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        UIWidget _sprite;

        public override void Reset()
        {
            gameObject = null;
            // Defaults to white.
            color = Color.white;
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

            SetColor();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            SetColor();
        }

        void SetColor()
        {
            // Replaces the whole color, alpha included.
            _sprite.color = color.Value;
        }
    }
}
