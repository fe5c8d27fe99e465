/*
 * CoroutineScheduler is run by hand: each UpdateAllCoroutines call passes a frame number and a
 * time, and a routine resumes according to what it yielded, an int for frames, a float for
 * seconds, or another IEnumerator run as a nested routine.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The spawners' manual scheduler: frame, time and nested waits.</summary>
    public class CoroutineSchedulerTests
    {
        static IEnumerator Steps(List<string> log)
        {
            log.Add("first");
            yield return 2;
            log.Add("after frames");
            yield return 1.5f;
            log.Add("after time");
            yield return Inner(log);
            log.Add("after inner");
        }

        static IEnumerator Inner(List<string> log)
        {
            log.Add("inner");
            yield return null;
        }

        [Fact]
        public void WaitsForFramesThenSecondsThenANestedRoutine()
        {
            var log = new List<string>();
            var scheduler = new CoroutineScheduler();
            scheduler.StartCoroutine(Steps(log));
            // Starting a routine runs none of it; the first update does.
            Assert.Empty(log);

            scheduler.UpdateAllCoroutines(1, 0f);
            Assert.Equal(new[] { "first" }, log);
            scheduler.UpdateAllCoroutines(2, 0f);
            scheduler.UpdateAllCoroutines(3, 0f);
            Assert.Single(log);
            // Yielded on frame 1 with 2, it stays waiting on frames 2 and 3 and resumes on frame
            // 4.
            scheduler.UpdateAllCoroutines(4, 0f);
            Assert.Equal("after frames", log[1]);

            // The 1.5-second wait began at time 0, so at time 1 it still waits and at 1.5 it
            // resumes.
            scheduler.UpdateAllCoroutines(5, 1f);
            Assert.Equal(2, log.Count);
            scheduler.UpdateAllCoroutines(6, 1.5f);
            Assert.Equal("after time", log[2]);

            // Five more frames give the nested routine time to run, wait its null frame and hand
            // back to the outer one.
            for (int frame = 7; frame < 12; frame++)
            {
                scheduler.UpdateAllCoroutines(frame, 2f);
            }
            Assert.Equal(new[] { "first", "after frames", "after time", "inner", "after inner" }, log);
        }
    }
}
