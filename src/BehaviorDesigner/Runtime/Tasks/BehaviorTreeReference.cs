/*
 * Declares a behavior tree task with editor attributes for its description, help link and icon;
 * its only member is a parameterless constructor, so all behavior comes from BehaviorReference.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Behavior Tree Reference allows you to run another behavior tree within the current behavior tree.")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/documentation.php?id=53")]
    [TaskIcon("BehaviorTreeReferenceIcon.png")]
    public class BehaviorTreeReference : BehaviorReference
    {   
        public BehaviorTreeReference() { }
    }
}
