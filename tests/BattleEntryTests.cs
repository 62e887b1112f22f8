// The battle entries (challenge, training, adventure) through the start; battle scenes are level art and
// load empty, so a run ends at the scene load.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class BattleEntryTests
{
    // Stage 1 enters the tutorial; a later stage shows the banner, opens the level for Umeng, counts the entry
    // and loads the newly unlocked scene; the main UI leaves the screen.
    [Fact]
    public void ChallengeEntersTheTutorialAtStageOneAndLaterTheStagesScene()
    {
        var run = new GameRun();
        Assert.StartsWith("scene Scene_xszy\nMainUI (off screen)\n", run.Play("wait 1", "click MainUI/btn_game", "wait 0.5", "screen"));
        Assert.DoesNotContain("Ads: banner shown", run.Log);
        Assert.Equal(1, run.Int(PlayerDataInfo.data_challenge_enter_time));

        run.Edit(p => p[PlayerDataInfo.data_player_guanka] = 5);
        Assert.StartsWith("scene guanka2\nMainUI (off screen)\n", run.Play("wait 1", "click MainUI/btn_game", "wait 0.5", "screen"));
        Assert.Contains("Ads: banner shown", run.Log);
        Assert.Contains("Umeng level start: 5", run.Log);
        Assert.Contains("Umeng event: challenge_enter_time", run.Log);
        Assert.Equal(2, run.Int(PlayerDataInfo.data_challenge_enter_time));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_scene_number));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_scene_Max_id));
    }

    // The stored scene stays while unlocked and falls back to the first past the unlocked ones; a second tap
    // before the load doesn't enter twice.
    [Fact]
    public void TheChallengeKeepsTheStoredSceneFallsBackPastTheUnlockedOnesAndEntersOnce()
    {
        var run = new GameRun();
        run.Play("wait 0.5");
        foreach (var (stored, scene) in new[] { (2, "guanka2"), (5, "guanka1") })
        {
            run.Edit(p =>
            {
                p[PlayerDataInfo.data_player_guanka] = 7;
                p[PlayerDataInfo.data_scene_Max_id] = 3;
                p[PlayerDataInfo.data_scene_number] = stored;
            });
            Assert.StartsWith("scene " + scene + "\n", run.Play("wait 0.5", "click MainUI/btn_game", "click MainUI/btn_game", "wait 0.5", "screen"));
        }
        Assert.Equal(2, run.Int(PlayerDataInfo.data_challenge_enter_time));
    }

    // The LiLianModel row whose field has the value.
    static JToken Mode(string field, int value) =>
        JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/DataConfigs/LiLianModel.json")))
            ["LiLianModel"].First(m => (int)m[field] == value);

    // Locked (with a tip) until stage 20 is passed; then LiLianUI shows the mode in the fixed order, its ad
    // rerolls it, and btn_enter loads one of the unlocked scenes.
    [Fact]
    public void TrainingOpensAfterStageTwentyShowsItsModeRerollsItByAdAndEntersAnUnlockedScene()
    {
        var run = new GameRun();
        string screen = run.Play("wait 1", "click MainUI/btn_lilian", "wait 0.2", "screen");
        Assert.Contains("btn_lilian [button] \"通关第20关解锁\"\n    suo\n", screen);
        Assert.Contains("TipBoxUI\n  title \"通关第20关解锁\"", screen);
        Assert.DoesNotContain("LiLianUI", screen);

        run.Edit(p => p[PlayerDataInfo.data_player_guanka] = 21);
        int first = run.Int(PlayerDataInfo.data_first_battle_model);
        string[] screens = run.Play("wait 1", "click MainUI/btn_lilian", "wait 0.2", "screen", "click LiLianUI/btn_model", "wait 0.2", "screen",
            "click LiLianUI/btn_enter", "wait 0.5", "screen").Split("scene ").Skip(1).ToArray();
        Assert.Contains("  btn_lilian [button]\n", screens[0]);
        Assert.DoesNotContain("btn_lilian [button]\n    suo", screens[0]);
        Assert.Contains("txt_moshi \"" + Mode("Sort", first)["Name"] + "\"", screens[0]);
        Assert.Contains("txt_moshi \"" + Mode("ID", run.Int(PlayerDataInfo.data_battle_model))["Name"] + "\"", screens[1]);
        Assert.Matches(@"^guanka[1-5]\nMainUI \(off screen\)\n", screens[2]);
        Assert.DoesNotContain("LiLianUI", screens[2]);
    }

    // The adventure prototype's scene.
    [Fact]
    public void AdventureLoadsItsScene()
    {
        Assert.StartsWith("scene d_Scene2\n", new GameRun().Play("wait 1", "click MainUI/btn_dmx", "wait 0.5", "screen"));
    }
}
