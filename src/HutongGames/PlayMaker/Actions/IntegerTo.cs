/*
 * Moves an FsmInt from its current value toward integerTo in fixed steps, one every 0.1 s, over
 * time seconds, after an optional delay. OnEnter records whether the target is above the start
 * value and splits the distance into per-tick increments. OnUpdate advances a timer in scaled or
 * real time and waits out the delay. After that it adds one increment for each new tick passed.
 * When time is reached, it sets the variable to the target, finishes and sends finishEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Custom")]
    [Tooltip("Changes a Integer over time to a supplied destination.")]
    public class IntegerTo : FsmStateAction
    {
	    [RequiredField]
	    [UIHint(UIHint.Variable)]
		public FsmInt intVariable;
	    public FsmInt integerTo;
        [Tooltip("The time in seconds the animation will take to complete.")]
	    public FsmFloat time;
        [Tooltip("The time in seconds the animation will wait before beginning.")]
        public FsmFloat delay;
        public FsmEvent finishEvent;
        public FsmBool changed;
        public bool realTime;

	    private float startTime;
	    private float timer;
        private bool bdelay;
        private int intGap;
        private int gapcount;

        public override void Reset()
        {
            intVariable = null;
            integerTo = null;
            time = 1f;
            delay = 0f;
            finishEvent = null;
            realTime = false;
            bdelay = false;
            changed = null;
        }

        public override void OnEnter()
        {
            startTime = FsmTime.RealtimeSinceStartup;
            timer = 0f;
            
            if (integerTo.Value <= intVariable.Value)
            {
                // changed is true only when the target is strictly greater than the current value.
                changed.Value = false;
            }
            else
            {
                changed.Value = true;
            }
            // Counts the 100 ms ticks in the duration, e.g. time 1.5 gives 1500/100 = 15. Going
            // from 0 to 100 in 15 steps adds 100/15 = 6 per tick, which is 90 in total; the final
            // assignment covers the last 10. A time below 0.1 gives 0 steps and a zero increment,
            // so the value only jumps at the end.
            int steps = (int)(time.Value * 1000f) / 100;
            intGap = steps > 0 ? (integerTo.Value - intVariable.Value) / steps : 0;
            gapcount = 0;

            if (delay.Value > 0)
            {
                bdelay = true;
            }
        }

        public override void OnUpdate()
        {
            // update timer
            if (realTime)
                timer = FsmTime.RealtimeSinceStartup - startTime;
            else
                timer += Time.deltaTime;

            if (bdelay)
            {
                if (timer >= delay.Value)
                {
                    // Once the delay has passed, both timer and startTime restart, so the duration
                    // is measured from the end of the delay.
                    bdelay = false;
                    timer = 0f;
                    startTime = FsmTime.RealtimeSinceStartup;
                }
                return;
            }

            // Ticks elapsed so far. Only one increment is applied per frame, so when a slow frame
            // spans several ticks, the count catches up over the following frames.
            int _count = (int)(timer * 1000f) / 100;
            if (gapcount < _count)
            {
                gapcount++;
                intVariable.Value += intGap;
            }
            // test for finish
            if (timer >= time.Value)
            {
                intVariable.Value = integerTo.Value;
                Finish();
                if(finishEvent != null){ Fsm.Event(finishEvent); }
            }
        }
    }
}
