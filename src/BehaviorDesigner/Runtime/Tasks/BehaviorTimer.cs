/*
 * Millisecond timers driven by per-frame delta times given in seconds. BehaviorTimer counts
 * elapsed time against a length, BehaviorBetweenTimer adds a window test on the remaining time,
 * and EventTimer calls a callback once when its length runs out. Time only advances when Update is
 * called.
 */
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    public class AiException : Exception
    {
        public AiException(string message)
            : base(message)
        {
        }
    }

    public class BehaviorTimer
    {
        public Double MilliSeconds;
        public Double elapse;

        public BehaviorTimer(float timeMilliSecond)
        {       
            MilliSeconds = timeMilliSecond;
        }

        public bool Update(float deltaTime)
        {
            // Seconds become milliseconds: a 500 ms timer updated twice with 0.3 has elapse 600,
            // CheckTime -100 and IsOver true.
            this.elapse += deltaTime * 1000;
            return this.IsOver();
        }

        public virtual Double CheckTime()
        {
            return this.MilliSeconds - this.elapse;
        }

        public virtual double OverTime()
        {
            // Past the end this is the overshoot truncated to whole milliseconds (100 in that
            // example); before the end it is the remaining time negated, so 200 ms left gives
            // -200.
            return this.IsOver() ? Mathf.Abs((int)this.CheckTime()) : this.CheckTime() * -1;
        }

        public bool IsOver()
        {
            return this.CheckTime() <= 0;
        }

        public void Reset()
        {
            this.elapse = 0;
        }
    }

    public class BehaviorBetweenTimer : BehaviorTimer
    {
        private int startMS;
        private int endMS;

        /// <summary>
        /// The total length is start plus end, and IsInTime tests the remaining time, not the
        /// elapsed time. With 100 and 300, the timer lasts 400 ms and is in time while 100 to 300
        /// ms remain.
        /// </summary>
        public BehaviorBetweenTimer(int _startMS, int _endMS)
            : base(_startMS + _endMS)
        {
            if (_startMS > _endMS) throw new System.Exception("end value must bigger than start");

            startMS = _startMS;
            endMS = _endMS;        
        }

        public bool IsInTime()
        {
            return this.CheckTime() >= startMS && this.CheckTime() <= endMS ? true : false;
        }

    }

    //Millisecond로 이벤트를 발생해주는 클래스
    public class EventTimer
    {    
        private Double MilliSeconds;
        private Double elapse;
        private Func<int> onEvent;
        private bool enable = true;

        public EventTimer(float timeMilliSecond, Func<int> method)
        {
            onEvent = method;             
            MilliSeconds = timeMilliSecond;        
            // A negative length creates the timer disabled, so it does not fire until AddNew or
            // Reset re-arms it.
            enable = timeMilliSecond >= 0f;
        }

        public void AddNew(float timeMilliSecond)
        {
            MilliSeconds = timeMilliSecond;
            elapse = 0;       
            enable = true;
        }

        public void Update(float deltaTime)
        {
            this.elapse += deltaTime * 1000;
            // Firing clears enable so the callback runs only once per arming; elapse keeps growing
            // afterwards, and the callback's return value is ignored.
            if (enable == true && this.CheckTime() <= 0)
            {            
                enable = false;
                if (onEvent != null) onEvent();
            }
        }

        public Double CheckTime()
        {
            return this.MilliSeconds - this.elapse;
        }
        
        public void Reset()
        {
            enable = true;
            this.elapse = 0;
        }

        public void Disable()
        {
            enable = false;
        }
    }
}
