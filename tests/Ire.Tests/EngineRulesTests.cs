using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The engine stand-in's rules that the game's jobs rest on.</summary>
    public class EngineRulesTests
    {
        class Probe : MonoBehaviour
        {
            public bool scaledDone, realtimeDone;
            public IEnumerator Scaled() { yield return new WaitForSeconds(0.5f); scaledDone = true; }
            public IEnumerator Realtime() { yield return new WaitForSecondsRealtime(0.5f); realtimeDone = true; }
        }

        public EngineRulesTests() { HeadlessLoop.Reset(); }

        [Fact]
        public void ScaledWaitsStopUnderTimeScaleZeroWhileRealtimeWaitsGoOn()
        {
            var p = new GameObject("p").AddComponent<Probe>();
            p.StartCoroutine(p.Scaled());
            p.StartCoroutine(p.Realtime());
            Time.timeScale = 0f;
            HeadlessLoop.RunSeconds(1f);
            Assert.False(p.scaledDone);
            Assert.True(p.realtimeDone);
            Time.timeScale = 1f;
            HeadlessLoop.RunSeconds(0.6f);
            Assert.True(p.scaledDone);
        }

        [Fact]
        public void DestroyTakesEffectAtTheEndOfTheFrameAndLeavesAFakeNull()
        {
            var go = new GameObject("doomed");
            var p = go.AddComponent<Probe>();
            Object.Destroy(go);
            Assert.True(go != null);
            HeadlessLoop.Step();
            Assert.True(go == null);
            Assert.True(p == null);
            Assert.False(p);
            Assert.Null(GameObject.Find("doomed"));
        }

        [Fact]
        public void SceneLoadsRunAtTheEndOfTheFrameAndKeepDontDestroyOnLoad()
        {
            SceneManager.RegisterScene("A", () => new GameObject("inA"));
            SceneManager.RegisterScene("B", () => new GameObject("inB"));
            SceneManager.LoadScene("A");
            Assert.Null(GameObject.Find("inA"));
            HeadlessLoop.Step();
            Assert.NotNull(GameObject.Find("inA"));
            var keep = new GameObject("keep");
            Object.DontDestroyOnLoad(keep);
            SceneManager.LoadScene("B");
            HeadlessLoop.Step();
            HeadlessLoop.Step();
            Assert.Null(GameObject.Find("inA"));
            Assert.NotNull(GameObject.Find("inB"));
            Assert.NotNull(GameObject.Find("keep"));
        }
    }
}
