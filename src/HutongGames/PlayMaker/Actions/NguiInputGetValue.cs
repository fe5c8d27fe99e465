/*
 * Copies the value of an NGUI UIInput on the target GameObject into a string variable. OnEnter
 * resolves the object and caches its UIInput, logging a warning and finishing if either is
 * missing. It reads the value once, then finishes, or with everyFrame keeps reading in OnUpdate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Gets the text of a Ngui Input")]
    public class NguiInputGetValue : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIInput))]
        [Tooltip("The GameObject on which there is a UIInput")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("The input")]
        public FsmString text;

        [Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
        public bool everyFrame;

        /// <summary>
        /// Cached in OnEnter. GetText assumes it is set; the early Finish calls in OnEnter end the
        /// action when it is missing.
        /// </summary>
        UIInput _input;

        public override void Reset()
        {
            gameObject = null;
            text = null;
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

            GetText();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            GetText();
        }

        void GetText()
        {
            // Overwrites the variable on every call, including with an empty value.
            text.Value = _input.value;
        }
    }
}
