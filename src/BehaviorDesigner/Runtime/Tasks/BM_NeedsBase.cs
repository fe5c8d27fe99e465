/*
 * Base for condition-gated composites. Up to eight slots, each a need, a comparison and a value,
 * are wrapped in BM_Determine objects on first start and tested in CanExecute. The slots are
 * combined with AND by default, or with OR when the OR flag is set. A LOOP_COUNT slot is not
 * evaluated by BM_Determine; it compares CurrentloopCount, the number of passes made through the
 * children, against its value. Subclasses supply the child-order rules and read currentChildIndex
 * and executionStatus, which OnChildExecuted updates.
 */
namespace BehaviorDesigner.Runtime.Tasks
{
	using UnityEngine;
	using System;

    [System.Serializable]
	public abstract class BM_NeedsBase : BM_Composite
    {
        /// <summary>
        /// The default first slot, LOOP_COUNT LESS_OR_EQUAL 1, passes only while CurrentloopCount
        /// is 1, that is, during the first pass through the children.
        /// </summary>
        public NeedsNumeric Needs = NeedsNumeric.LOOP_COUNT;
        public NeedsCompare Compare = NeedsCompare.LESS_OR_EQUAL;

		public float value = 1;
        
        public bool OR;

        /// <summary>
        /// Slots 2 to 8 start at the enums' zero values. A slot set to NONE always passes, which
        /// leaves an AND result unchanged but makes any OR check true.
        /// </summary>
        public NeedsNumeric Needs2;
        public NeedsCompare Compare2;
        public float value2;

        public NeedsNumeric Needs3;
        public NeedsCompare Compare3;
        public float value3;

        public NeedsNumeric Needs4;
        public NeedsCompare Compare4;
        public float value4;

        public NeedsNumeric Needs5;
        public NeedsCompare Compare5;
        public float value5;

        public NeedsNumeric Needs6;
        public NeedsCompare Compare6;
        public float value6;


        public NeedsNumeric Needs7;
        public NeedsCompare Compare7;
        public float value7;
        

        public NeedsNumeric Needs8;
        public NeedsCompare Compare8;
        public float value8;

	  
		/// <summary>
		/// Starts at 1, rises by one each time the last child finishes, and returns to 1 in OnEnd.
		/// </summary>
		protected int CurrentloopCount = 1;

		protected BM_Determine determine;
        protected BM_Determine determine2;
        protected BM_Determine determine3;
	    protected BM_Determine determine4;
	    protected BM_Determine determine5;
	    protected BM_Determine determine6;
        protected BM_Determine determine7;
	    protected BM_Determine determine8;


        protected int currentChildIndex;
        protected TaskStatus executionStatus;
      
        /// <summary>
        /// Counts the AND-mode evaluations that passed and is read by TRUE_COUNT needs; it survives
        /// OnEnd and is cleared only by a behavior reset.
        /// </summary>
        public int TrueCount;

		public override void OnAwake() {
            base.OnAwake();
			behaviorTree.OnBehaviorReset += behaviorTree_OnBehaviorReset;
		}

		public override void OnStart()
		{
			base.OnStart();

            // Each wrapper is built once and then kept, so the slot values are captured at first
            // start; later changes to Needs, Compare or value are not seen.
            if (determine == null)
                determine = new BM_Determine(this , behaviorTree.aiController , Needs, Compare, value);
            if (determine2 == null)
                determine2 = new BM_Determine(this , behaviorTree.aiController, Needs2, Compare2, value2);
            if (determine3 == null)
                determine3 = new BM_Determine(this , behaviorTree.aiController, Needs3, Compare3, value3);
            if (determine4 == null)
                determine4 = new BM_Determine(this , behaviorTree.aiController, Needs4, Compare4, value4);
            if (determine5 == null)
                determine5 = new BM_Determine(this , behaviorTree.aiController, Needs5, Compare5, value5);
            if (determine6 == null)
                determine6 = new BM_Determine(this , behaviorTree.aiController, Needs6, Compare6, value6);
            if (determine7 == null)
                determine7 = new BM_Determine(this , behaviorTree.aiController, Needs7, Compare7, value7);
            if (determine8 == null)
                determine8 = new BM_Determine(this , behaviorTree.aiController, Needs8, Compare8, value8);
        }

		void behaviorTree_OnBehaviorReset (object o)
		{
			TrueCount = 0;
		}
		
		public override bool CanExecute() {
			// AND mode tests the slots in order, and the first failing slot returns false, so
			// later slots and their side effects are skipped. For example, if slot 1 is TARGET_HP
			// with no target, slots 2 to 8 never run.
			if (!OR) {
				bool ret = true;
				
				if (Needs != NeedsNumeric.LOOP_COUNT) {
					ret = determine.CanExecute();
				} else {
					ret = determine.CompareValue(CurrentloopCount);
				}

				if (!ret) return false;

				if (Needs2 != NeedsNumeric.LOOP_COUNT) {
					ret = determine2.CanExecute();
				} else {
					ret = determine2.CompareValue(CurrentloopCount);
				}
				
				if (!ret) return false;

				if (Needs3 != NeedsNumeric.LOOP_COUNT) {
					ret = determine3.CanExecute();
				} else {
					ret = determine3.CompareValue(CurrentloopCount);
				}
				
				if (!ret) return false;

				if (Needs4 != NeedsNumeric.LOOP_COUNT) {
					ret = determine4.CanExecute();
				} else {
					ret = determine4.CompareValue(CurrentloopCount);
				}
				
				if (!ret) return false;
				
				if (Needs5 != NeedsNumeric.LOOP_COUNT) {
					ret = determine5.CanExecute();
				} else {
					ret = determine5.CompareValue(CurrentloopCount);
				}
				
				if (!ret) return false;

				if (Needs6 != NeedsNumeric.LOOP_COUNT) {
					ret = determine6.CanExecute();
				} else {
					ret = determine6.CompareValue(CurrentloopCount);
				}
				
				if (!ret) return false;
                
                if (Needs7 != NeedsNumeric.LOOP_COUNT) {
                    ret = determine7.CanExecute();
                } else {
                    ret = determine7.CompareValue(CurrentloopCount);
                }

                if (!ret) return false;

                if (Needs8 != NeedsNumeric.LOOP_COUNT) {
                    ret = determine8.CanExecute();
                } else {
                    ret = determine8.CompareValue(CurrentloopCount);
                }

				if (!ret) return false;

				// The inherited check is consulted only after all eight slots pass, and a true
				// result is counted in TrueCount.
				ret = base.CanExecute();
				TrueCount += ret ? 1 : 0;

				return ret;
			} else {
				// OR mode returns true at the first passing slot; the inherited CanExecute is
				// never consulted here and TrueCount is not changed.
				if (Needs != NeedsNumeric.LOOP_COUNT) {
					if (determine.CanExecute())
						return true;
				}

				// This loop-count comparison runs only for LOOP_COUNT slots,
				// so only their Value is tested against CurrentloopCount.
				if (Needs == NeedsNumeric.LOOP_COUNT && determine.CompareValue(CurrentloopCount)) return true;

				if (Needs2 != NeedsNumeric.LOOP_COUNT) {
					if (determine2.CanExecute())
						return true;
				}
				
				if (Needs2 == NeedsNumeric.LOOP_COUNT && determine2.CompareValue(CurrentloopCount)) return true;

				if (Needs3 != NeedsNumeric.LOOP_COUNT) {
					if (determine3.CanExecute())
						return true;
				}
				
				if (Needs3 == NeedsNumeric.LOOP_COUNT && determine3.CompareValue(CurrentloopCount)) return true;

				if (Needs4 != NeedsNumeric.LOOP_COUNT) {
					if (determine4.CanExecute())
						return true;
				}
				
				if (Needs4 == NeedsNumeric.LOOP_COUNT && determine4.CompareValue(CurrentloopCount)) return true;
				
				if (Needs5 != NeedsNumeric.LOOP_COUNT) {
					if (determine5.CanExecute())
						return true;
				}
				
				if (Needs5 == NeedsNumeric.LOOP_COUNT && determine5.CompareValue(CurrentloopCount)) return true;

				if (Needs6 != NeedsNumeric.LOOP_COUNT) {
					if (determine6.CanExecute())
						return true;
				}
				
				if (Needs6 == NeedsNumeric.LOOP_COUNT && determine6.CompareValue(CurrentloopCount)) return true;

				if (Needs7 != NeedsNumeric.LOOP_COUNT) {
					if (determine7.CanExecute())
						return true;
				}

				if (Needs7 == NeedsNumeric.LOOP_COUNT && determine7.CompareValue(CurrentloopCount)) return true;

				if (Needs8 != NeedsNumeric.LOOP_COUNT) {
					if (determine8.CanExecute())
						return true;
				}

				if (Needs8 == NeedsNumeric.LOOP_COUNT && determine8.CompareValue(CurrentloopCount)) return true;
			}

			// Reached only in OR mode, when no slot passed.
			return false;
		}
		public override void OnChildExecuted(TaskStatus childStatus) {
			// The pass counter rises only when the child that just finished is the last one; with
			// three children it becomes 2 when child index 2 completes, not before.
			CurrentloopCount += (currentChildIndex == children.Count - 1) ? 1 : 0;
			currentChildIndex++;
			
			executionStatus = childStatus;
		}
	
		public override void OnEnd()
		{
			base.OnEnd();
			// The next run starts again from its first pass; TrueCount is left as it is.
			CurrentloopCount = 1;
		}
    }
}
