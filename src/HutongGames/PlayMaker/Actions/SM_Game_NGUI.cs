/*
 * Drives a scrollbar built from two NGUI sprites, a background and a bar, from a UIPanel's
 * position. The bar's width or height is the background's size scaled by view size over content
 * length. Its position is moved from a recorded start position in proportion to how far the panel
 * has scrolled. Init caches the transforms and records the bar's start position the first time,
 * restoring it on later entries. SetScroll then sizes and places the bar, in Update or in
 * LateUpdate depending on lateUpdate. When the content fits in the view, the bar fills the
 * background and takes the background's local position.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Chooses the axis: Width uses x and sprite width, Height uses y and sprite height.
    /// </summary>
    public enum ScrollBarTypes
    {
        Width,
        Height,
    }

    [ActionCategory("BuudyRun")]
    [Tooltip("Scroll Bar Update for NGUI")]
    public class SM_NguiScrollBar : FsmStateAction
    {
        public UISprite background;
        public UISprite bar;
        public UIPanel scrollView;
        /// <summary>
        /// Total content length along the chosen axis, in the same units as the panel's view size.
        /// </summary>
        public FsmFloat length;

        public ScrollBarTypes types;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        [Tooltip("Perform in LateUpdate. This is useful if you want to override the position of objects that are animated or otherwise positioned in Update.")]
        public bool lateUpdate;

        Transform trsBackground;
        Transform trsBar;
        Transform trsScrollView;

        Vector3 vStartPos;
        Vector3 newPos;

        /// <summary>
        /// Set by the first Init so that vStartPos is recorded only once; Reset clears it.
        /// </summary>
        bool bStartPosition = false;

        public override void Reset()
        {
            background = null;
            bar = null;
            scrollView = null;
            length = null;

            everyFrame = false;
            lateUpdate = false;

            bStartPosition = false;
        }

        public override void OnEnter()
        {
            Init();
            SetScroll();

            if (!everyFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            // With lateUpdate set, this does nothing and OnLateUpdate does the work, so the bar is
            // placed once per frame either way.
            if (!lateUpdate)
                SetScroll();
        }

        public override void OnLateUpdate()
        {
            if (lateUpdate)
                SetScroll();

            if (!everyFrame)
                Finish();
        }

        void Init()
        {
            if (background == null || bar == null || scrollView == null)
                return;

            trsBackground = background.transform;
            trsBar = bar.transform;
            trsScrollView = scrollView.transform;

            if (bStartPosition == true)
            {
                // Putting the bar back at its start undoes the offset left by the previous run, so
                // every run works from the same base.
                trsBar.transform.localPosition = vStartPos;
            }
            else
            {
                bStartPosition = true;
                vStartPos = trsBar.transform.localPosition;
            }
            // newPos is reused as scratch space by SetScroll.
            newPos = Vector3.zero;
        }

        void SetScroll()
        {
            if (background == null || bar == null || scrollView == null)
                return;

            float viewSize = 0f;

            if (types == ScrollBarTypes.Width)
            {
                viewSize = scrollView.GetViewSize().x;

                // Content that fits the view needs no scrolling, so the bar covers the whole
                // track.
                if (length.Value <= viewSize)
                {
                    bar.width = background.width;
                    newPos.Set(trsBackground.localPosition.x, trsBackground.localPosition.y, trsBackground.localPosition.z);
                    trsBar.localPosition = newPos;
                    return;
                }

                // For example, a background of 200, a view of 400 and a length of 1000 give a bar
                // of 80. The value is truncated to int and kept at least 1.
                float barWidth = background.width * viewSize / length.Value;
                bar.width = (int)barWidth;
                if (bar.width < 1)
                    bar.width = 1;
                // The offset is opposite to the panel's movement. A panel at x -300, with
                // background 200 and length 1000, moves the bar -(-300)*0.2 = +60 from its start.
                newPos.Set(-trsScrollView.localPosition.x * (background.width / length.Value), 0f, 0f);
                trsBar.localPosition = vStartPos + newPos;
            }
            else if (types == ScrollBarTypes.Height)
            {
                viewSize = scrollView.GetViewSize().y;
                if (length.Value <= viewSize)
                {
                    bar.height = background.height;
                    newPos.Set(trsBackground.localPosition.x, trsBackground.localPosition.y, trsBackground.localPosition.z);
                    trsBar.localPosition = newPos;
                    return;
                }

                float barHeight = background.height * viewSize / length.Value;
                bar.height = (int)barHeight;
                if (bar.height < 1)
                    bar.height = 1;
                // Same rule on y: a panel at y 500, with background height 100 and length 1000,
                // moves the bar -50.
                newPos.Set(0f, -trsScrollView.localPosition.y * (background.height / length.Value), 0f);
                trsBar.localPosition = vStartPos + newPos;
            }
        }
    }
}
