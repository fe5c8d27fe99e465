using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// 버튼 컬라이더 켜고 끄기
	/// </summary>
	[ActionCategoryAttribute("NGUI")]
	[TooltipAttribute("Enables/Disables a UIButton on a GameObject. Optionally reset the Behaviour on exit - useful if you want the UIButton to be active only while this state is active.")]
	public class EnableButton : FsmStateAction
	{
		/// <summary>
		/// The GameObject that owns the Behaviour.
		/// </summary>
		[RequiredField]
		[TooltipAttribute("The GameObject that owns the Behaviour.")]
		public FsmOwnerDefault gameObject;

		/// <summary>
		/// Set to True to enable, False to disable.
		/// </summary>
		[RequiredField]
		[TooltipAttribute("Set to True to enable, False to disable.")]
		public FsmBool enable;

		/// <summary>
		/// Reset the UIButton when exiting the state.
		/// </summary>
		public FsmBool resetOnExit;



		/// <summary>
		/// Cached so that OnExit restores the same component that OnEnter changed.
		/// </summary>
		private UnityEngine.Collider collider;
		private global::UIButton button;
		///////////////////////////////////////////////////////////////////
		//function
		///////////////////////////////////////////////////////////////////

		#region MemberFunction
		public override void Reset()
		{
			gameObject = null;
			enable = true;
			resetOnExit = true;
		}

		public override void OnEnter()
		{
			DoEnableBehaviour(Fsm.GetOwnerDefaultTarget(gameObject));

			Finish();
		}

		/// <summary>
		/// Enable
		/// </summary>
		private void DoEnableBehaviour(GameObject go)
		{
			if (go == null)
			{
				return;
			}

			collider = go.GetComponent<UnityEngine.Collider>();
			if (collider != null)
			{
				// The collider is what makes the NGUI button clickable; the button component
				// itself is only toggled.
				collider.enabled = enable.Value;

				button = go.GetComponent<global::UIButton>();

				if (button != null)
				{
					// Turning the button off and on again makes UIButton run its enable logic,
					// which refreshes its visual state to match the collider.
					button.enabled = false;
					button.enabled = true;
				}
				else
				{
					LogWarning(" " + go.name + " missing UIButton: ");
				}
			}
			else
			{
				LogWarning(" " + go.name + " missing collider: ");
			}
		}

		/// <summary>
		/// reset
		/// </summary>
		public override void OnExit()
		{
			if (collider == null)
			{
				return;
			}

			// reset the value
			if (resetOnExit.Value)
			{
				// The reset writes the opposite of enable, not the value the collider had before
				// the state was entered.
				collider.enabled = !enable.Value;
				if (button != null)
				{
					button.enabled = false;
					button.enabled = true;
				}
			}
		}

		public override string ErrorCheck()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return null;
			}

			// make sure the behaviour exists on the object
			var collider = go.GetComponent<UnityEngine.Collider>();
			// Only the collider is checked in the editor; a missing UIButton shows up only as a
			// runtime warning.
			return collider == null ? "Collider missing" : null;
		}
		#endregion
	}
}
