/*
 * Tests that drive the game through the runner's text commands: a save is prepared with
 * SaveDataMgr, the game is restarted on it, and the test continues from the title into the World
 * and confirms act 1 to reach the quest scene. Each test then checks the text returned by
 * "screen", the scene's GameMgr and the dump from "save". Enter writes the save between two Start
 * calls on the same folder, so the second start reads what the first wrote. Step pairs every
 * command with a screen capture and can add both to a log, so a test can assert on scenes that
 * appeared only during loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IrePlayer;
using UnityEngine;
using Xunit;

namespace Ire.Tests
{
    /// <summary>Stage play: entering the quest scene from the World map, moving, pausing and leaving, the checkpoint.</summary>
    public class StageTests
    {
        /// <summary>A save whose first quest was cleared, continued: World, the act's marker, Play, StageLoading, the quest.</summary>
        static Runner Enter(List<string> log = null)
        {
            // A GUID in "N" form makes the folder name unique, so no test reads another test's
            // save files.
            var dir = Path.Combine(Path.GetTempPath(), "ire-stage-" + Guid.NewGuid().ToString("N"));
            var runner = new Runner();
            // The first start and its one-second wait prepare the folder that SaveDataMgr writes
            // to in the next lines.
            runner.Start(dir);
            runner.Run("wait 1");
            SaveDataMgr.WriteUserData("CurQuestAct", 1);
            // The key is 20001 * 10 + 1 = 200011, the same key the pause test later finds in the
            // save as "UserQuestClear = {200011: 3}".
            SaveDataMgr.WriteUserData("UserQuestClear", Util.ObjectToByteArray(new Dictionary<long, int> { { 20001 * 10 + 1, 3 } }));
            // Writes reach the file only when saved, so without SaveUserData and
            // SaveApplicationData the restart below would not see them.
            SaveDataMgr.SaveUserData();
            SaveDataMgr.WriteApplicationData("FirstStageClear", true);
            SaveDataMgr.SaveApplicationData();
            // A second start on the same folder, so the title sees a save and Continue can be
            // clicked.
            runner.Start(dir);
            // Continue leads to the World, the act 1 marker opens its card, and OK starts
            // StageLoading.
            foreach (var c in new[] { "wait 1", "click m_controlContinue", "wait 2", "click m_btAct1", "wait 1", "click m_btOK" })
                Step(runner, c, log);
            // Each iteration runs two screen commands, because Step adds its own capture after the
            // command.
            for (int i = 0; i < 90; i++) Step(runner, "screen", log); // the loading, the encounter and its ready-go
            return runner;
        }

        static void Step(Runner runner, string command, List<string> log)
        {
            // The command's output and a fresh screen capture are joined into one entry, so a log
            // entry shows the state right after that command.
            var s = runner.Run(command) + runner.Run("screen");
            // When no log is passed the entry is dropped.
            log?.Add(s);
        }

        /// <summary>
        /// Searched again on every access, so after a scene change it returns the current scene's
        /// GameMgr, not a stale one.
        /// </summary>
        static GameMgr Game => UnityEngine.Object.FindObjectOfType<GameMgr>();

        [Fact]
        public void PlayFromTheWorldLoadsTheQuestWithItsHudOnceAndStartsPlay()
        {
            var log = new List<string>();
            // The log holds every capture taken by Enter, so the World and StageLoading scenes can
            // be checked after they are gone.
            var runner = Enter(log);
            Assert.Contains(log, s => s.Contains("scenes: World"));
            Assert.Contains(log, s => s.Contains("scenes: StageLoading"));
            var screen = runner.Run("screen");
            // Carriage returns are removed so the "\n" matches on either line ending; the newline
            // shows that the quest and its HUD are the only scenes loaded, with no HUD loaded
            // twice.
            Assert.Contains("scenes: Quest_1_1 HUD_TypeDefault\n", screen.Replace("\r", ""));
            Assert.Contains("state: StagePlay", screen);
            Assert.Contains("slider HUD/StagePlay/m_sliderHp \"HP\" 1", screen);
            Assert.Contains("slider HUD/StagePlay/m_sliderStamina \"Stamina\" 1", screen);
            Assert.Contains("label HUD/StagePlay/m_controlPotion/m_labelPotionCount: 5", screen);
            Assert.Contains("label HUD/StagePlay/m_labelQuestName: The Broken Gate", screen);
            // Only the first digits are pinned, because some play time has already passed during
            // the ready-go.
            Assert.Contains("label HUD/StagePlay/m_labelPlayTime: 00:0", screen);
            Assert.Equal(GameMgr.GameProcess.Play, Game.CurProcess);
            var player = Game.LocalPlayer;
            Assert.Equal(ItemType.Gauntlet, player.Weapon_Type);
            // The default body parts must be present as skinned meshes directly under the player
            // object.
            foreach (var part in new[] { "Head_Default", "Upper_Default", "Lower_Default", "Gloves_Default", "Boots_Default" })
                Assert.NotNull(player.transform.Find(part)?.GetComponent<SkinnedMeshRenderer>());
            // The weapon is cloned under the right hand bone of the model.
            Assert.NotNull(player.transform.Find("Model/Bip001/Bip001 R Hand/Weapon_R(Clone)"));
        }
    
        [Fact]
        public void KeysAndTheVirtualStickMoveThePlayerAlongTheCameraWhichFollows_AutoRunAndTargetToggleAndSave()
        {
            var runner = Enter();
            var player = Game.LocalPlayer.transform;
            var cam = Camera.main.transform;
            Vector3 p0 = player.position, c0 = cam.position;
            // The camera's yaw alone, so this forward is horizontal and movement is measured along
            // the ground direction the camera faces.
            var forward = Quaternion.Euler(0f, cam.eulerAngles.y, 0f) * Vector3.forward;
            runner.Run("key W 30");
            // The player and the camera both move more than 3 units forward, which shows that the
            // camera follows.
            Assert.True(Vector3.Dot(player.position - p0, forward) > 3f);
            Assert.True(Vector3.Dot(cam.position - c0, forward) > 3f);
            // The printed position starts at x 0.0 with z beginning with 3, so the walk ran
            // straight along z.
            Assert.Contains("player: (0.0, -0.1, 3.", runner.Run("screen"));
            Vector3 p1 = player.position;
            runner.Run("key D 15");
            // The right direction is taken from the camera's yaw as it is after the forward walk.
            Assert.True(Vector3.Dot(player.position - p1, Quaternion.Euler(0f, cam.eulerAngles.y, 0f) * Vector3.right) > 1f);
            Vector3 p2 = player.position;
            runner.Run("touch 200 200 200 320 30"); // a drag up on the stick, left of the screen
            Assert.True(Vector3.Dot(player.position - p2, forward) > 3f);

            // Both toggles start on, and one click each turns them off.
            runner.Run("click m_checkAutoRun");
            runner.Run("click m_checkAutoTarget");
            var screen = runner.Run("screen");
            Assert.Contains("toggle HUD/StagePlay/m_checkAutoRun \"Auto Run\" off", screen);
            Assert.Contains("toggle HUD/StagePlay/m_checkAutoTarget \"Auto Target\" off", screen);
            var saves = runner.Run("save");
            Assert.Contains("OptionAutoRun = false", saves);
            // The Auto Target toggle is saved under the OptionAutoLock key.
            Assert.Contains("OptionAutoLock = false", saves);
        }

        [Fact]
        public void PauseStopsTimeAndShowsTheTotals_CancelResumes_ExitSavesAndGoesToTheWorld()
        {
            var runner = Enter();
            // Escape opens the pause HUD during play.
            runner.Run("key Escape");
            var screen = runner.Run("screen");
            Assert.Contains("state: StagePause", screen);
            // The pause HUD shows the run's totals, all zero because nothing was picked up yet.
            Assert.Contains("label HUD/StagePause/m_widget/m_labelCoinValue: + 0", screen);
            Assert.Contains("label HUD/StagePause/m_widget/m_labelMemorysharValue: + 0", screen);
            Assert.Contains("label HUD/StagePause/m_widget/m_labelGemValue: + 0", screen);
            // While the time scale is 0, play time must not grow across the two-second wait.
            Assert.Equal(0f, Time.timeScale);
            float played = Game.PlayTime;
            runner.Run("wait 2");
            Assert.Equal(played, Game.PlayTime);

            runner.Run("click m_btCancel");
            Assert.Contains("state: StagePlay", runner.Run("screen"));
            Assert.Equal(GameMgr.GameProcess.Play, Game.CurProcess);
            runner.Run("wait 1");
            // After Cancel, play time grows again from the value it had when paused.
            Assert.True(Game.PlayTime > played);

            // The second pause goes through the HUD's pause control instead of the Escape key.
            runner.Run("click m_controlPause");
            var log = new List<string>();
            Step(runner, "click m_btExit", log);
            // The way back to the World passes through WorldLoading, and the last capture must
            // show World.
            for (int i = 0; i < 60; i++) Step(runner, "screen", log);
            Assert.Contains(log, s => s.Contains("scenes: WorldLoading"));
            Assert.Contains("scenes: World", log[log.Count - 1]);
            var saves = runner.Run("save");
            // Leaving writes the run's record under CurQuestSuccess.
            Assert.Contains("CurQuestSuccess = ", saves);
            // The cleared entry keeps its rank 3; leaving does not lower it.
            Assert.Contains("UserQuestClear = {200011: 3}", saves);
        }

        [Fact]
        public void TheGateBehindTheStartPlaysItsCutSceneWithTheCutSceneHud_YSkipsIt_AndPlayResumesAtTheRoadsStart()
        {
            var runner = Enter();
            // Walking backwards from the start reaches the gate's trigger.
            runner.Run("key S 40");
            var screen = runner.Run("screen");
            Assert.Contains("state: StageCutScene", screen);
            Assert.Contains("label HUD/StageCutScene/m_widget/Hint: Y / Back: Skip", screen);
            Assert.Contains("button HUD/StagePlay/m_widgetSkip/m_btSkip \"Skip\"", screen);
            // The game is suspended while the cut scene plays.
            Assert.True(Game.IsSuspend);
            var actor = GameObject.Find("CutScene_Gate/Player");
            // The cut scene's player actor carries SetPlayerToActor and is dressed with the
            // player's default upper part.
            Assert.NotNull(actor.GetComponent<SetPlayerToActor>()); // dressed as the player
            Assert.NotNull(actor.transform.Find("Upper_Default"));
            runner.Run("wait 1");
            // The cut scene is still running one second later, so it does not end on its own that
            // fast.
            Assert.Contains("state: StageCutScene", runner.Run("screen"));

            // The hint names Y as the skip, and Keypad3 is the key this test presses for it.
            runner.Run("key Keypad3");
            screen = runner.Run("screen");
            Assert.Contains("state: StagePlay", screen);
            // Play resumes with the player back at the origin.
            Assert.Contains("player: (0.0, 0.0, 0.0)", screen);
            Assert.DoesNotContain("m_btSkip", screen);
            // The cut scene's object is gone and the game is no longer suspended.
            Assert.False(Game.IsSuspend || GameObject.Find("CutScene_Gate") != null);
            runner.Run("key S 40"); // once only
            Assert.Contains("state: StagePlay", runner.Run("screen"));
        }

        [Fact]
        public void TheRoadsTriggersShowATipOfferTheCheckpointWithItsRewardAndChangeTheMusic()
        {
            var runner = Enter();
            // The map music plays at the start of the road.
            Assert.Contains("music BGM_Map_01", runner.Run("screen"));
            runner.Run("key W 75");
            var screen = runner.Run("screen");
            // The tip text is wrapped in the [FFEB04]...[-] color markup as the HUD prints it.
            Assert.Contains("label HUD/m_gridTossTop/TossInfo(Clone): [FFEB04]Stand by a checkpoint and press Pick to rest and save.[-]", screen);
            Assert.Contains("button HUD/StagePlay/m_controlPick \"Pick\"", screen);

            runner.Run("click m_controlPick");
            screen = runner.Run("screen");
            // After Pick the button is hidden and the player's animator is in the Pray state.
            Assert.DoesNotContain("m_controlPick", screen);
            Assert.Contains("Base Layer.Pray", screen);
            runner.Run("wait 2");
            // After the rest, the reward of 30 memory shards is shown and added to the run's
            // recorder.
            Assert.Contains("label HUD/StagePlay/m_gridToss/TossInfo(Clone): [C9C9C9]Memory Shard (30)[-]", runner.Run("screen"));
            Assert.Equal(30, Game.Recorder.Memoryshard);

            runner.Run("key W 80");
            // Walking further into the road switches to the battle music.
            Assert.Contains("music BGM_Battle_01", runner.Run("screen"));
            runner.Run("key S 80");
            // Walking back switches to the map music again, so the trigger works both ways.
            Assert.Contains("music BGM_Map_01", runner.Run("screen"));
        }
    }
}
