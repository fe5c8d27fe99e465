/*
 * Sets the value of an NGUI UISlider on the target GameObject from a float. This happens once on
 * entry, or every frame when everyFrame is set; a missing object or slider logs a warning and
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    public class NguiSliderSetFillAmount : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIWidget))]
        [Tooltip("The GameObject on which there is a UISlider")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The color")]
        public FsmFloat value;

        [Tooltip("Repeat every frame while the state is active. Useful to change the text over time")]
        public bool everyFrame;

        UISlider _slider;

        public override void Reset()
        {
            gameObject = null;
            // Defaults to a full slider.
            value = new FsmFloat { Value = 1 };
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

            _slider = go.GetComponent<UISlider>();
            if (_slider == null)
            {
                LogWarning("no UISlider");
                Finish();
                return;
            }

            SetFillAmount();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            SetFillAmount();
        }

        void SetFillAmount()
        {
            // Passed on as given; this action does no clamping.
            _slider.value = value.Value;
        }
    }
}
