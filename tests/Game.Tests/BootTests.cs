/*
 * Each test runs the game from a boot scene through GameRun, feeds it typed commands such as
 * "wait" and "key", and then checks the active scene's name, saved values from DataManager and
 * Animator flags on the loading overlay and the back hint. The two-run tests keep the first run's
 * DataPath and pass it to a second GameRun, so the second run starts from what the first one
 * saved. This is how they check that a later run skips the story.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using ZalsaZa.DataManager;

/// <summary>Jobs 1-2: the boot scenes (ScrSceneManager, ScrLoadingManager), the story and the back button.</summary>
public class BootTests
{
    /// <summary>
    /// Read again on each use, so every assert sees the scene that is active after the preceding
    /// Run.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    // ---- 1. boot ----
    [Fact]
    public void FirstRunTellsTheStoryLetterByLetterThenLaterRunsGoStraightToTheMainMenu()
    {
        string data;
        using (var g = new GameRun(GameHost.BootScene))
        {
            // Kept for the second GameRun, which then starts with ShowStory already saved by this
            // run.
            data = g.DataPath;
            g.Run("wait 0.2");
            Assert.Equal("Story", Scene);
            Assert.Equal(1, DataManager.GetInt("ShowStory"));
            Text story = g.Get<Text>("Canvas/Story");
            // The first letters, shaped and in visual order: "پدر".
            Assert.Equal("ﺭﺪﭘ ", story.text);
            g.Run("wait 1");
            Assert.Equal("ﻩ‌ﻝﺎﺳ ﺭﺎﯾﺪﻬﻣ ﮒﺭﺰﺑﺭﺪﭘ ", story.text);
            g.Run("wait 3");
            // Rows of six words; the first words, with what is left over, in the top row.
            string[] rows = story.text.Split('\n');
            Assert.True(rows.Length >= 2);
            Assert.EndsWith("ﮒﺭﺰﺑﺭﺪﭘ ", rows[0]);
            // Each word is followed by a space, so a row of six words splits on ' ' into seven
            // parts, the last one empty.
            for (int i = 1; i < rows.Length; i++) Assert.Equal(7, rows[i].Split(' ').Length);
            g.Run("wait 8");
            Assert.Equal(Helper.Data.mainMenuNameScene, Scene);
            Assert.NotNull(EngineLoop.Find("MainMenu"));
        }
        using (var g = new GameRun(GameHost.BootScene, data))
        {
            g.Run("wait 0.2");
            Assert.Equal(Helper.Data.mainMenuNameScene, Scene);
        }
    }

    [Fact]
    public void LoadingBootSendsAFirstRunToTheStoryWithTheOverlayOpeningAndLaterRunsToTheMainMenu()
    {
        string data;
        using (var g = new GameRun(GameHost.LoadingScene))
        {
            data = g.DataPath;
            g.Run("wait 0.2");
            Assert.Equal("Story", Scene);
            Assert.True(g.Get<Animator>("LoadingManager/Overlay").GetBool(ScrLoadingManager.openTrigger));
            g.Run("wait 12");
            Assert.Equal(Helper.Data.mainMenuNameScene, Scene);
        }
        using (var g = new GameRun(GameHost.LoadingScene, data))
        {
            g.Run("wait 0.2");
            Assert.Equal(Helper.Data.mainMenuNameScene, Scene);
            // The open trigger is set on a first run that goes to the story, and not set on a run
            // that goes straight to the main menu.
            Assert.False(g.Get<Animator>("LoadingManager/Overlay").GetBool(ScrLoadingManager.openTrigger));
        }
    }

    [Fact]
    public void OverlayClosesAndOpensThenCallsBackAfterItsDelay()
    {
        using var g = new GameRun(GameHost.BootScene);
        ScrLoadingManager loading = g.Get<ScrLoadingManager>("LoadingManager");
        int closed = 0, opened = 0;
        loading.Close(() => closed++);
        loading.Open(() => opened++);
        Assert.True(g.Get<Animator>("LoadingManager/Overlay").GetBool(ScrLoadingManager.closeTrigger));
        // Close and Open were both started at once: neither callback has run after 0.3 s, and each
        // has run once by 0.6 s.
        g.Run("wait 0.3");
        Assert.Equal(0, closed + opened);
        g.Run("wait 0.3");
        Assert.Equal(1, closed);
        Assert.Equal(1, opened);
    }

    // ---- 2. back button ----
    [Fact]
    public void OneBackShowsTheHintTwoWithinTheDelayQuit()
    {
        using var g = new GameRun(GameHost.BootScene);
        g.Run("wait 1");
        Animator hint = g.Get<Animator>("LoadingManager/BackHint");
        g.Run("key Escape", "wait 1");
        Assert.True(hint.GetBool("Show"));
        // Cleared so the next assert sees the flag set by the second hint, not the one left from
        // the first.
        hint.SetBool("Show", false);
        // Slower than delayTouch (0.5 s): a hint again, no quit.
        g.Run("key Escape", "wait 1");
        Assert.True(hint.GetBool("Show"));
        Assert.False(EngineLoop.QuitRequested);
        // The two presses are 0.2 s apart, inside the 0.5 s delayTouch, so the second one quits.
        g.Run("key Escape", "wait 0.2", "key Escape");
        Assert.True(EngineLoop.QuitRequested);
        Assert.Contains("Exit", g.Log);
    }
}
