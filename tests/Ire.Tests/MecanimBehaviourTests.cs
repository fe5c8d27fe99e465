/*
 * Checks MecanimBehaviour's state table with a small Swing subclass that logs the Attack state's
 * start, a mark halfway in and its end, and binds the Animator's Command integer to a field. The
 * test builds a controller with a looping Idle and a one-second Attack that returns to Idle, then
 * steps HeadlessLoop and reads the log as time passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The states DSL that the weapon animation classes hang their attacks on.</summary>
    public class MecanimBehaviourTests
    {
        class Swing : MecanimBehaviour
        {
            public readonly List<string> log = new List<string>();
            public int command = 3;

            protected override void Awake()
            {
                base.Awake();
                states["Base Layer.Attack"]
                    .Start(() => log.Add("start"))
                    .At(0.5f, () => log.Add("hit"))
                    .Finally(() => log.Add("finally"));
                // Binds the "Command" parameter to the field, so the animator reads command's
                // value, 3 at first.
                states[() => command] = "Command";
            }
        }

        [Fact]
        public void StateCallbacksFireAsTheAnimatorPlaysAndParametersFollowTheirBinding()
        {
            HeadlessLoop.Reset();
            var go = new GameObject("fighter");
            var controller = new RuntimeAnimatorController();
            controller.AddState("Idle", 1f, true);
            controller.AddState("Attack", 1f, false, "Idle");
            go.AddComponent<Animator>().runtimeAnimatorController = controller;
            var swing = go.AddComponent<Swing>();
            // A single step is enough to copy the bound field into the parameter, while no state
            // callback has fired yet.
            HeadlessLoop.Step();
            Assert.Equal(3, swing.animator.GetInteger("Command"));
            Assert.Empty(swing.log);

            swing.animator.Play("Attack");
            HeadlessLoop.RunSeconds(0.3f);
            Assert.Equal(new[] { "start" }, swing.log);
            // At 0.6 s the state has passed its 0.5 mark, so "hit" follows "start".
            HeadlessLoop.RunSeconds(0.3f);
            Assert.Equal(new[] { "start", "hit" }, swing.log);
            // At 1.2 s the one-second clip has ended and returned to Idle, so Finally has run.
            HeadlessLoop.RunSeconds(0.6f);
            Assert.Equal(new[] { "start", "hit", "finally" }, swing.log);
        }
    }
}
