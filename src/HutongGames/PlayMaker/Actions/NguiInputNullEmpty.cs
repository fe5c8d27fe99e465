/*
 * Sets a bool variable to whether the text of an NGUI UIInput on the target is null or empty. It
 * uses the same flow as the value getter: resolve the object, cache the UIInput, test once, then
 * finish or test again each frame when everyFrame is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Gets the text of a Ngui Input")]
    public class NguiInputNullEmpty : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIInput))]
        [Tooltip("The GameObject on which there is a UIInput")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("The input")]
        public FsmBool test;

        [Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
        public bool everyFrame;

        /// <summary>
        /// Cached in OnEnter; NullEmpty reads it without a null check.
        /// </summary>
        UIInput _input;

        public override void Reset()
        {
            gameObject = null;
            test = null;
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

            _input = go.GetComponent<UIInput>();
            if (_input == null)
            {
                LogWarning("no UIInput");
                Finish();
                return;
            }

            NullEmpty();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            NullEmpty();
        }

        void NullEmpty()
        {
            // A value of only spaces counts as not empty, because IsNullOrEmpty does not trim.
            test.Value = string.IsNullOrEmpty(_input.value);
        }
    }
}
