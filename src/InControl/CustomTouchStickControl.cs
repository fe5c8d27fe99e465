/*
 * An InControl touch stick whose sizes, offset and touch positions are all divided by the UI
 * camera's orthographic size, so they share one scale. Awake rescales the ring, knob and offset.
 * The TouchBegan override converts the touch point by the same factor and claims the touch if it
 * falls inside the ring, or inside the active area when snapToInitialTouch is on. It then moves
 * the knob there, resets the start point to the ring position and processes the touch as a move.
 */
using UnityEngine;

namespace InControl
{
    public class CustomTouchStickControl : TouchStickControl
    {
        public Camera uiCam;

        /// <summary>
        /// uiCam must be assigned before Awake, since every rescale divides by its orthographic
        /// size.
        /// </summary>
        void Awake()
        {
            ring.Size /= uiCam.orthographicSize;
            knob.Size /= uiCam.orthographicSize;

            Offset = Offset / uiCam.orthographicSize;

            // Read once here, so later changes to StickLock do not affect this stick.
            allowDragging = !Ire.GameCore.StickLock;
        }

        public override void TouchBegan(Touch touch)
        {
            // While the stick is active, a second touch is ignored.
            if (IsActive)
            {
                return;
            }

            // Same division as in Awake, so the touch is compared in the rescaled units of ring
            // and area.
            beganPosition = TouchManager.ScreenToWorldPoint(touch.position) / uiCam.orthographicSize;

            var withinRing = ring.Contains(beganPosition);
            var withinArea = worldActiveArea.Contains(beganPosition);

            if (snapToInitialTouch && (withinArea || withinRing))
            {
                KnobPosition = beganPosition;

                // The start point becomes the ring position, so later movement is measured from
                // the ring rather than from the touch point.
                beganPosition = RingPosition;
                currentTouch = touch;
            }
            else
            {
                // With snapping off, only a touch inside the ring is claimed.
                if (withinRing)
                {
                    KnobPosition = beganPosition;
                    beganPosition = RingPosition;
                    currentTouch = touch;
                }
            }

            if (IsActive)
            {
                TouchMoved(touch);

                ring.State = true;
                knob.State = true;
            }
        }
    }
}
