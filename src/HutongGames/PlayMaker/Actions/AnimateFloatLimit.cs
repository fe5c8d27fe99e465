/*
 * Drives a float variable along an animation curve over time and clamps it between a minimum and a
 * maximum after every evaluation. OnEnter records the start time, takes the curve's last key time
 * as the end, evaluates the curve at zero and clamps. OnUpdate advances time, evaluates and clamps
 * again, and once the end is reached finishes the action unless the curve's post wrap mode loops.
 * The finish event is sent on every update where elapsed time is at or past the end, looping or
 * not.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.AnimateVariables)]
	[Tooltip("Animates the value of a Float Variable using an Animation Curve.")]
	public class AnimateFloatLimit : FsmStateAction
	{
		[Tooltip("The animation curve to use.")]
		[RequiredField]
		public FsmAnimationCurve animCurve;
		
		[Tooltip("The float variable to set.")]
		[UIHint(UIHint.Variable)]
		[RequiredField]
		public FsmFloat floatVariable;

		/// <summary>
		/// Clamp bounds read by CheckLimit after each curve evaluation; both must be assigned, as
		/// CheckLimit reads their values directly.
		/// </summary>
		public FsmFloat floatLimitMax;
		public FsmFloat floatLimitMin;

		[Tooltip("Optionally send an Event when the animation finishes.")]
		public FsmEvent finishEvent;
						
		[Tooltip("Ignore TimeScale. Useful if the game is paused.")]
		public bool realTime;
		
		// timing vars
		private float startTime;
		private float currentTime;
		private float endTime;
		private bool looping;
		
		public override void Reset()
		{
			animCurve = null;
			floatVariable = null;
			floatLimitMax = null;
			floatLimitMin = null;
			finishEvent = null;
			realTime = false;
		}
		
		public override void OnEnter()
		{
			startTime = FsmTime.RealtimeSinceStartup;
			currentTime = 0;
						
			if (animCurve != null && animCurve.curve != null && animCurve.curve.keys.Length > 0)
			{
				// The end is the time of the last key; keys at 0, 0.5 and 2 give an end of 2
				// seconds.
				endTime = animCurve.curve.keys[animCurve.curve.length - 1].time;
				looping = ActionHelpers.IsLoopingWrapMode(animCurve.curve.postWrapMode);
			}
			else
			{
				Finish();
				return;
			}
			
			// update once at start
			floatVariable.Value = animCurve.curve.Evaluate(0f);

			CheckLimit();
		}

		/// <summary>
		/// The maximum is applied before the minimum, so when min exceeds max the minimum wins:
		/// with max 1 and min 3, a value of 5 becomes 1 and then 3.
		/// </summary>
		private void CheckLimit()
		{
			if (floatVariable.Value > floatLimitMax.Value)
			{
				floatVariable.Value = floatLimitMax.Value;
			}

			if (floatVariable.Value < floatLimitMin.Value)
			{
				floatVariable.Value = floatLimitMin.Value;
			}
		}
		
		public override void OnUpdate()
		{	
			// Real time is measured from startTime and so ignores Time.timeScale; otherwise scaled
			// frame deltas are summed.
			if (realTime)
			{
				currentTime = FsmTime.RealtimeSinceStartup - startTime;
			}
			else
			{
				currentTime += Time.deltaTime;
			}
			
			if (animCurve != null && animCurve.curve != null && floatVariable != null)
			{
				floatVariable.Value = animCurve.curve.Evaluate(currentTime);

				CheckLimit();
			}
			
			// don't stop for looping animations
			if (currentTime >= endTime)
			{
				if (!looping)
				{
					Finish();
				}
				
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
			}
		}
	}
}
