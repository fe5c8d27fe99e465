/*
 * The debug menu scene, the PlayMaker custom actions, the static command executor and the CSV
 * table loaders are tested here. Scene tests start a Runner, on the default start scene or the
 * named one, and check the text screen dump after clicks and waits; the scroll test steps a
 * HeadlessLoop on a hand-built FSM instead, and the executor and table tests call their classes
 * directly.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using IrePlayer;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>The debug menu, the PlayMaker custom actions and the CSV table importers.</summary>
    public class DebugJobsTests
    {
        static Runner Start(string scene = null)
        {
            var runner = new Runner();
            // A fresh temp directory per runner; with no scene name given the runner opens the
            // title, as the second test shows.
            runner.Start(Path.Combine(Path.GetTempPath(), "ire-debug-" + Guid.NewGuid().ToString("N")), scene);
            return runner;
        }

        [Fact]
        public void DebugMenuOpensAndItsEnumButtonChangesTheValue()
        {
            var runner = Start("DebugMenuExample");
            Assert.Contains("gui Button: DEBUG", runner.Run("screen"));
            runner.Run("click DEBUG");
            runner.Run("click [+]Example");
            var screen = runner.Run("screen");
            Assert.Contains("gui Toolbar: [-]Example", screen);
            Assert.Contains("gui Toolbar: [+]Scene Light", screen);
            Assert.Contains("gui Button: Apple", screen);
            runner.Run("click Apple");
            Assert.Contains("gui Button: Orange", runner.Run("screen"));
        }

        [Fact]
        public void PlayMakerActionsShowOnTheTitleAndTheDebugPanel()
        {
            var runner = Start();
            runner.Run("wait 1");
            var screen = runner.Run("screen");
            Assert.Contains("sprite HUD/Title/m_fsmSessionChange: Black alpha 0", screen); // faded out on Event_Start
            Assert.Contains("sprite HUD/m_fsmPadControl: Guide_Touch", screen);            // Event_MenuOff

            runner = Start("DebugMenuExample");
            runner.Run("wait 1.5");
            screen = runner.Run("screen");
            // The coin value is written by one action and shown by reading it back through
            // another.
            Assert.Contains("label FsmPanel/m_labelCoin: Coin 1,500", screen); // set by DefineSetPlayer, read back by DefineGetPlayer
            Assert.Contains("label FsmPanel/m_labelCount: Count 100", screen);
            Assert.Contains("slider FsmPanel/m_slider 1", screen);
            Assert.Contains("sprite FsmPanel/m_sprIcon: icon_ready color 1 0.5 0", screen);
            Assert.Contains("label FsmPanel/m_labelTitle: PlayMaker actions shadow alpha 0.5", screen);
            Assert.Contains("label FsmPanel/m_labelName: Name Hero", screen);
            Assert.Contains("label FsmPanel/m_labelEmpty: Name empty: False", screen);
            Assert.Contains("scroll FsmPanel/m_scroll: 0 -200", screen);
            Assert.Contains("sprite FsmPanel/m_barBack/m_bar: Bar height 50", screen); // a Height bar is sized along y

            runner.Run("click m_btNext");
            screen = runner.Run("screen");
            Assert.Contains("button FsmPanel/m_btOk \"OK\" (disabled)", screen);
            Assert.Contains("button FsmPanel/m_btCancel \"Cancel\" (disabled)", screen);
            runner.Run("click m_btNext"); // leaving the state gives the colliders back
            // Removing carriage returns lets the text match "OK" followed by a line end, so a
            // "(disabled)" suffix would fail it.
            Assert.Contains("button FsmPanel/m_btOk \"OK\"\n", runner.Run("screen").Replace("\r", ""));
        }

        [Fact]
        public void ScrollViewMoveTakesItsTimeInSeconds()
        {
            HeadlessLoop.Reset();
            var go = new GameObject("scroll");
            var scroll = go.AddComponent<UIScrollView>();
            var fsm = go.AddComponent<PlayMakerFSM>();
            fsm.AddState("Idle");
            fsm.AddState("Scroll", new HutongGames.PlayMaker.Actions.NguiScrollViewMove { gameObject = new HutongGames.PlayMaker.FsmOwnerDefault(go),
                fromPos = Vector3.zero, toPos = new Vector3(0f, 100f, 0f), time = 0.5f, everyFrame = true });
            // The event sends the FSM from Idle into Scroll, which moves the scroll view.
            fsm.AddTransition(null, "Event_Scroll", "Scroll");
            HeadlessLoop.Step();
            fsm.SendEvent("Event_Scroll");
            HeadlessLoop.RunSeconds(0.3f);
            // After 0.3 of the 0.5-second move the panel is part way, between 40 and 80 on y.
            Assert.InRange(scroll.panel.cachedTransform.localPosition.y, 40f, 80f); // under way, not there after 0.5 * 0.5 s
            HeadlessLoop.RunSeconds(0.3f);
            Assert.Equal(100f, scroll.panel.cachedTransform.localPosition.y);
        }

        [Fact]
        public void CommandExecutorRunsAStaticMethodAndRefusesWhatItCannotRun()
        {
            int code;
            // The command is an assembly, a colon, Type.Method, then comma-separated arguments and
            // a closing semicolon; success returns null with code 0.
            Assert.Null(DebugCommandExecutor.Execute("Ire:DebugMenuExample.TestMethod,hello,1.5,42;", out code));
            Assert.Equal(0, code);
            foreach (var bad in new[]
            {
                "Ire:DebugMenuExample.TestMethod,hello,1.5,42",  // not terminated
                "DebugMenuExample.TestMethod,hello,1.5,42;",     // no assembly
                "Ire:NoSuchType.TestMethod,a,1,2;",
                "Ire:DebugMenuExample.NoSuchMethod,a,1,2;",
                "Ire:DebugMenuExample.TestMethod,a,one,2;",      // not a float
            })
            {
                // Every bad command returns null as well, so only the code, -1, tells failure
                // apart.
                Assert.Null(DebugCommandExecutor.Execute(bad, out code));
                Assert.Equal(-1, code);
            }
        }

        [Fact]
        public void CsvExampleSheetLoadsIntoTheItemTable()
        {
            var table = new SystemData_ItemTable();
            // The path is resolved from this source file's own directory, so it does not depend on
            // the working directory.
            table.Load(File.ReadAllText(Path.Combine(SourceDir(), "../../examples/CsvTable/items.csv")));
            Assert.Equal(3, table.NumRows());
            Assert.Equal("Training Blade", table.Find_Index(755000).Name);
            Assert.Equal("Revive Potion", table.Find_Type("Revive").Name);
        }

        static string SourceDir([CallerFilePath] string here = "") => Path.GetDirectoryName(here);

        [Fact]
        public void CsvImporterSkipsTheHeaderReadsEmptyCellsAsZeroAndStopsAtAShortRow()
        {
            var table = new SystemData_RandomSkillTable();
            // The header line is skipped and the empty MinSkillPoint cell reads as 0.
            table.Load("Index,SkillIndex,MinSkillPoint,MaxSkillPoint\n1,5,,9\n");
            Assert.Equal(1, table.NumRows());
            Assert.Equal(5, table.GetAt(0).SkillIndex);
            Assert.Equal(0, table.GetAt(0).MinSkillPoint);

            // The row "2,6" has too few cells, and loading it throws.
            Assert.Throws<IndexOutOfRangeException>(() => table.Load("Index,SkillIndex,MinSkillPoint,MaxSkillPoint\n1,5,2,9\n2,6\n"));
            Assert.Equal(1, table.NumRows()); // the rows before the short one stay
        }
    }
}
