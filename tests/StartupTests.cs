// Start-up and system jobs: boot, first-run data, save snapshot, focus, offline reward, exit, SDK, cleanup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
    // One fresh install, started and quit; the boot, first-run, snapshot and SDK tests each read their part of it.
    static readonly Lazy<(GameRun run, string screen)> firstRun = new(() =>
    {
        var run = new GameRun();
        return (run, run.Play("wait 0.5", "screen"));
    });

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    // The boot scene's Step loads Main, whose MainUI builds the main screen.
    [Fact]
    public void BootLoadsMainScreen()
    {
        string screen = firstRun.Value.screen;
        Assert.StartsWith("scene Main\nMainUI\n", screen);
        Assert.Contains("merge_list [list 12]", screen);
    }

    // A first run seeds the save, one level-1 hero in cell 6 and slot 2, and shows the guide layer.
    [Fact]
    public void FirstRunSeedsDataAndGuide()
    {
        var (run, screen) = firstRun.Value;
        Assert.Contains("#5 btnName6 <MergeBtn> [button] \"1\" icon=1", screen);
        Assert.Contains("pos_hero2 [model ", screen);
        Assert.Contains("\nGuideLayer\n", screen);
        Assert.Equal(1, run.Int(PlayerDataInfo.data_player_level));
        Assert.Equal(50, run.Int(PlayerDataInfo.data_player_upExp));
        Assert.Equal("2#1#1000", run.Str(PlayerDataInfo.data_main_info_hero + 2));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_hero_level_ + 1025));
        Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_player_offline_time)), Now - 60, Now);
    }

    // JsonSaveData writes its snapshot to persistentDataPath/JsonTest.json and sends the five analytics events.
    [Fact]
    public void SnapshotFileAndAnalytics()
    {
        var run = firstRun.Value.run;
        var json = JObject.Parse(File.ReadAllText(Path.Combine(run.dataDir, "JsonTest.json")));
        Assert.Equal(1, (int)json["level"]);
        Assert.Equal(1, (int)json["scene_id"]);
        foreach (var name in new[] { "level", "table_role_hight_level", "store_hight_level", "challenge_level", "scene_id" })
            Assert.Contains("Umeng event: " + name + " = 1", run.Log);
    }

    // AppForce starts the welvabex SDK; its native thread asks for the app thread and the dispatch runs on the main thread.
    [Fact]
    public void SdkDispatchRunsOnMainThread()
    {
        string log = firstRun.Value.run.Log;
        Assert.Matches(@"\[welvabex\] init on thread \d+ \(not the main thread\)", log);
        Assert.Matches(@"\[welvabex\] dispatchAppThread on thread \d+ \(main thread\)", log);
        Assert.Contains("[welvabex] SDK started", log);
    }

    // A save as an earlier session left it: guide done (or not), income 4/s, offline since `away` seconds ago.
    static GameRun Away(long away, int guide = 2)
    {
        var run = new GameRun();
        File.WriteAllText(Path.Combine(run.dataDir, "PlayerPrefs.json"), "{}");
        run.Edit(j =>
        {
            j[PlayerDataInfo.data_gudie_zhandou] = guide;
            j[PlayerDataInfo.data_shouyi_money] = "4";
            j[PlayerDataInfo.data_player_offline_time] = (Now - away).ToString();
        });
        return run;
    }

    // Losing focus saves the snapshot and stamps the offline time; regaining it on Main offers what was earned since.
    // Played at the wall clock: the stamp is in the future at the start (nothing offered), focus 0 resets it to now.
    [Fact]
    public void FocusLossStampsOfflineTimeAndFocusOffersReward()
    {
        var run = Away(-100000);
        long before = Now;
        string output = run.Play(info => info.Arguments = info.Arguments.Replace(" --fast", ""),
            "wait 0.2", "screen", "focus 0", "wait 2.5", "focus 1", "wait 0.2", "screen");
        string[] screens = output.Split("scene Main");
        Assert.DoesNotContain("OfflineRewardUI", screens[1]);
        Assert.Contains("OfflineRewardUI [window]", screens[2]);
        Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_player_offline_time)), before, Now);
        Assert.Equal(2, Regex.Matches(run.Log, "Umeng event: level =").Count);
    }

    // The offline reward (seconds away x income) is claimed as is, or x3 through the ad; both reset the offline time.
    [Fact]
    public void OfflineRewardClaimAndAdTriple()
    {
        foreach (var (button, factor) in new[] { ("btn_get", 1), ("btn_ads", 3) })
        {
            long start = Now;
            var run = Away(1000);
            string screen = run.Play("wait 0.2", "click OfflineRewardUI/" + button, "wait 0.2", "screen");
            long end = Now;
            Assert.DoesNotContain("OfflineRewardUI", screen);
            Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_player_total_gold)), factor * 4000, factor * 4 * (1000 + end - start));
            Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_player_offline_time)), start, end);
        }
    }

    // Nothing is offered while the merge tutorial is unfinished (guide < 2), however long the player was away.
    [Fact]
    public void NoOfflineRewardBeforeTutorialEnds()
    {
        var run = Away(1000, guide: 1);
        string screen = run.Play("wait 0.2", "screen");
        Assert.DoesNotContain("OfflineRewardUI", screen);
        Assert.Equal("0", run.Str(PlayerDataInfo.data_player_total_gold));
    }

    // Escape twice within 0.5 s quits (the save is still written); two presses 0.7 s apart do not.
    [Fact]
    public void DoubleEscapeQuits()
    {
        var run = new GameRun();
        string output = run.Play("key Escape", "wait 0.7", "key Escape", "wait 0.7", "screen", "key Escape", "key Escape", "screen");
        Assert.Single(Regex.Matches(output, "^scene Main", RegexOptions.Multiline));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_player_level));
    }

    // In process, as the screen isn't visible through the start: FullScreen takes the largest resolution, full screen.
    [Fact]
    public void FullScreenTakesLargestResolution()
    {
        new GameObject("FullScreen").AddComponent<FullScreen>();
        var largest = Screen.resolutions[Screen.resolutions.Length - 1];
        Assert.True(Screen.fullScreen);
        Assert.Equal((largest.width, largest.height), (Screen.width, Screen.height));
    }

    // In process: when MessengerHelper goes, as at quit, Messenger drops every listener.
    [Fact]
    public void MessengerHelperCleansUpWhenDestroyed()
    {
        var saved = new Dictionary<string, Delegate>(Messenger.eventTable);
        try
        {
            var go = new GameObject("MessengerHelper");
            go.AddComponent<MessengerHelper>();
            Messenger.AddListener("evt_cleanup_probe", () => { });
            UnityEngine.Object.Destroy(go);
            Engine.Frame();
            Assert.Empty(Messenger.eventTable);
        }
        finally
        {
            foreach (var entry in saved) Messenger.eventTable[entry.Key] = entry.Value;
        }
    }
}
