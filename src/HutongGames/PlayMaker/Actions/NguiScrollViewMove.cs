/*
 * Scrolls an NGUI UIScrollView by moving its panel in a straight line from fromPos to toPos over
 * time seconds. Each Move call adds the frame time and clamps it at time. It places the panel at
 * the interpolated local position and shifts the clip offset by the opposite amount. It then
 * refreshes the scrollbars, applies the bounds restriction, and finishes once the end is reached.
 * With everyFrame off, OnEnter runs a single step and finishes, so the panel moves only one
 * frame's worth.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("NGUI")]
    [Tooltip("Gets the text of a Ngui ScrollView")]
    public class NguiScrollViewMove : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(UIScrollView))]
        [Tooltip("The GameObject on which there is a UIScrollView")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmVector3 fromPos;

        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmVector3 toPos;
        public FsmFloat time;
        
        [Tooltip("Repeat every frame while the state is active. Useful to get the text over time")]
        public bool everyFrame;

        UIScrollView m_scroll;
        /// <summary>
        /// Seconds elapsed in the move. Reset on each entry, so entering the state again starts
        /// from fromPos.
        /// </summary>
        float delta;

        public override void Reset()
        {
            gameObject = null;
            fromPos = null;
            toPos = null;
            time = null;
        }

        public override void OnEnter()
        {
            delta = 0;
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go == null)
            {
                LogWarning("no gameObject");
                Finish();
                return;
            }

            m_scroll = go.GetComponent<UIScrollView>();
            if (m_scroll == null)
            {
                LogWarning("no UIScrollView");
                Finish();
                return;
            }

            Move();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            Move();
        }

        void Move()
        {
            // delta grows by frame time and is capped at time. The lerp divides by
            // time, so the last call lands exactly on toPos.
            delta += Time.deltaTime;
            bool bFinish = false;
            if (delta >= time.Value)
            {
                delta = time.Value;
                bFinish = true;
            }

            // For example, time 0.5 and delta 0.25 give a factor of 0.5, which puts the panel
            // halfway between the two positions.
            Vector3 currentPosition = Vector3.Lerp(fromPos.Value, toPos.Value, delta / time.Value);

            m_scroll.panel.cachedTransform.localPosition = currentPosition;
            // Moving the panel by +p and its clip offset by -p keeps the clip window still on
            // screen while the content moves under it.
            m_scroll.panel.clipOffset = -currentPosition;

            m_scroll.UpdateScrollbars(false);
            // Arguments are instant false, horizontal true, vertical false, so only horizontal
            // overshoot is pulled back, and gradually.
            m_scroll.RestrictWithinBounds(false, true, false);
            if (bFinish)
                Finish();
        }
    }
}
