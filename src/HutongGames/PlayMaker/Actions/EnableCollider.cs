/*
 * A PlayMaker state action that, on entering its state, finds the first Collider on the target
 * GameObject, sets its enabled flag to the chosen value and finishes at once. The Collider found
 * is kept in a field so that OnExit can set it to the opposite value when resetOnExit is on. If
 * the target has no Collider, a warning is logged and OnExit leaves things alone. ErrorCheck
 * reports a missing Collider to the editor.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Enables/Disables a Collider on a GameObject. Optionally reset the Behaviour on exit - useful if you want the Collider to be active only while this state is active.")]
    public class EnableCollider : FsmStateAction
    {
        [RequiredField]
        [Tooltip("The GameObject that owns the Behaviour.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Set to True to enable, False to disable.")]
        [RequiredField]
        public FsmBool enable;

        public FsmBool resetOnExit;

        /// <summary>
        /// Written by DoEnableBehaviour and read by OnExit. A target without a Collider stores null
        /// here, which makes OnExit return early.
        /// </summary>
        UnityEngine.Collider collider;

        public override void Reset()
        {
            gameObject = null;
            // These defaults enable on entry and undo on exit, so the Collider is on only while
            // the state is active.
            enable = true;
            resetOnExit = true;
        }

        public override void OnEnter()
        {
            // set enable state
            DoEnableBehaviour(Fsm.GetOwnerDefaultTarget(gameObject));

            Finish();
        }

        void DoEnableBehaviour(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            // collider
            collider = go.GetComponent<UnityEngine.Collider>();
            if (collider != null)
            {
                collider.enabled = enable.Value;
            }
            else
            {
                LogWarning(" " + go.name + " missing collider: ");
                return;
            }
        }

        public override void OnExit()
        {
            if (collider == null)
            {
                return;
            }

            // reset
            if (resetOnExit.Value)
            {
                // Writes the negation of enable, not a saved earlier state. With enable true, exit
                // disables the Collider even if it was already enabled before entry.
                collider.enabled = (!enable.Value);
            }
        }

        public override string ErrorCheck()
        {
            var ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
            if (ownerDefaultTarget == null) 
                return null;

            // A null target yields no message; only a resolved object without a Collider is
            // reported.
            UnityEngine.Collider collider = ownerDefaultTarget.GetComponent<UnityEngine.Collider>();

            return collider == null ? "Collider missing" : null;
        }
    }
}
