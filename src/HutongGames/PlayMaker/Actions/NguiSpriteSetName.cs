/*
 * Sets which sprite an NGUI UISprite on the target shows, once on entry or every frame with
 * everyFrame. When the same object also has a UIButton, the button's normal sprite is updated to
 * match.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Sets the name of a Ngui Sprite")]
    public class NguiSpriteSetName : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UISprite))]
        [Tooltip("The GameObject on which there is a UISprite")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The color")]
        public FsmString spriteName;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        /// <summary>
        /// Cached in OnEnter; SetName looks up the UIButton on this component's object on every
        /// call.
        /// </summary>
        UISprite _sprite;

        public override void Reset()
        {
            gameObject = null;
            spriteName = null;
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

            _sprite = go.GetComponent<UISprite>();
            if (_sprite == null)
            {
                LogWarning("no UISprite");
                Finish();
                return;
            }

            SetName();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            SetName();
        }

        void SetName()
        {
            _sprite.spriteName = spriteName.Value;
            // Without this step, the button's states would keep the old sprite as their normal
            // one.
            UIButton bt = _sprite.GetComponent<UIButton>();
            if (bt != null)
            {
                // Read back from the sprite, so the button gets exactly the name just assigned.
                bt.normalSprite = _sprite.spriteName;
            }
        }
    }
}
