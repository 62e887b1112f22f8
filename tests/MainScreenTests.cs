// The main screen's economy jobs, played through the start.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class MainScreenTests
{
    // A fresh save holding these prefs; the game seeds the rest as on a first run.
    static GameRun Saved(Action<JObject> prefs)
    {
        var run = new GameRun();
        File.WriteAllText(Path.Combine(run.dataDir, "PlayerPrefs.json"), "{}");
        run.Edit(prefs);
        return run;
    }

    // Board cell btnName<n> holds a hero of that level.
    static void Cell(JObject j, int n, int level)
    {
        j[PlayerDataInfo.data_merge_id + "btnName" + n] = "ui://JumpRun/" + level;
        j[PlayerDataInfo.data_merge_level + "btnName" + n] = level.ToString();
    }

    // No first-run seeding: an empty board and empty fight slots, then the given cells.
    static void Board(JObject j, params (int cell, int level)[] cells)
    {
        j[PlayerDataInfo.data_one_game] = 1;
        foreach (var (cell, level) in cells) Cell(j, cell, level);
    }

    static string Gold(string screen) => GameRun.Line(screen, "txt_jinbi").Trim();

    // One run: buy a second level-1 hero, drag it onto the seeded one, then take the new-hero ad.
    static readonly Lazy<(GameRun run, string merged, string afterAd)> mergeRun = new(() =>
    {
        var run = Saved(j => j[PlayerDataInfo.data_player_total_gold] = "1000");
        string output = run.Play("wait 0.3", "click MainUI/btn_buy", "drag MainUI/merge_list/0 MainUI/merge_list/5", "wait 1", "screen",
            "click LockNewHeroUI/btn_ads", "wait 0.2", "screen");
        string[] screens = output.Split("scene Main");
        return (run, screens[1], screens[2]);
    });

    // Quick-buy places a level-1 hero in the first free cell, charges its price and raises the next price.
    [Fact]
    public void BuyPlacesHeroAndCharges()
    {
        var run = Saved(j => j[PlayerDataInfo.data_player_total_gold] = "1000");
        string screen = run.Play("wait 0.3", "click MainUI/btn_buy", "wait 0.2", "screen");
        Assert.Contains("#0 btnName1 <MergeBtn> [button] \"1\" icon=1", screen);
        Assert.Equal("txt_jinbi \"900\"", Gold(screen));
        Assert.Contains("btn_buy [button] \"107\" icon=1", screen);
        Assert.Equal(1, run.Int(PlayerDataInfo.data_hero_click_Number + 1001));
        Assert.Equal("1", run.Str(PlayerDataInfo.data_merge_level + "btnName1"));
    }

    // With every cell taken, buying shows the "no free cell" tip and charges nothing.
    [Fact]
    public void BuyOnFullBoardShowsTip()
    {
        var run = Saved(j => j[PlayerDataInfo.data_player_total_gold] = "5000");
        var fill = Enumerable.Repeat("click MainUI/btn_buy", 11).Prepend("wait 0.3");
        var commands = fill.Concat(new[] { "screen", "click MainUI/btn_buy", "wait 0.2", "screen" }).ToArray();
        string[] screens = run.Play(commands).Split("scene Main");
        Assert.DoesNotContain("TipBoxUI", screens[1]);
        Assert.Contains("TipBoxUI\n  title \"没有空位了\"", screens[2]);
        Assert.Equal(Gold(screens[1]), Gold(screens[2]));
        Assert.Equal(11, run.Int(PlayerDataInfo.data_hero_click_Number + 1001));
    }

    // Two heroes of one level merge into the next level: experience, saved cells, new max level.
    [Fact]
    public void DragMergesEqualLevels()
    {
        var (run, merged, _) = mergeRun.Value;
        Assert.Contains("#0 btnName1 <MergeBtn> [button]\n", merged);
        Assert.Contains("#5 btnName6 <MergeBtn> [button] \"2\" icon=2", merged);
        Assert.Contains("bar_player [progress 20/100]", merged);
        Assert.Equal("2", run.Str(PlayerDataInfo.data_merge_level + "btnName6"));
        Assert.Equal("", run.Str(PlayerDataInfo.data_merge_level + "btnName1"));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_merge_max_hero_id));
        Assert.Equal(10, run.Int(PlayerDataInfo.data_player_atExp));
    }

    // A level-25 pair bounces back, different levels swap, an empty target takes the hero.
    [Fact]
    public void DropBouncesSwapsAndMoves()
    {
        var run = Saved(j => Board(j, (1, 25), (2, 25), (3, 2), (4, 3)));
        string screen = run.Play("wait 0.3", "drag MainUI/merge_list/0 MainUI/merge_list/1", "wait 1",
            "drag MainUI/merge_list/2 MainUI/merge_list/3", "drag MainUI/merge_list/3 MainUI/merge_list/6", "wait 0.3", "screen");
        Assert.Contains("#0 btnName1 <MergeBtn> [button] \"25\" icon=25", screen);
        Assert.Contains("#1 btnName2 <MergeBtn> [button] \"25\" icon=25", screen);
        Assert.Contains("#2 btnName3 <MergeBtn> [button] \"3\" icon=3", screen);
        Assert.Contains("#3 btnName4 <MergeBtn> [button]\n", screen);
        Assert.Contains("#6 btnName7 <MergeBtn> [button] \"2\" icon=2", screen);
        Assert.DoesNotContain("LockNewHeroUI", screen);
        Assert.Equal("25", run.Str(PlayerDataInfo.data_merge_level + "btnName2"));
        Assert.Equal("2", run.Str(PlayerDataInfo.data_merge_level + "btnName7"));
        Assert.Equal(0, run.Int(PlayerDataInfo.data_player_atExp));
    }

    // A hero dropped on the recycle button is removed and refunds a tenth of its next price.
    [Fact]
    public void RecycleRefundsTenthOfPrice()
    {
        var run = Saved(j => Board(j, (6, 1)));
        string screen = run.Play("wait 0.3", "drag MainUI/merge_list/5 MainUI/btn_delete", "wait 0.2", "screen");
        Assert.Contains("#5 btnName6 <MergeBtn> [button]\n", screen);
        Assert.Equal("txt_jinbi \"10\"", Gold(screen));
        Assert.Equal("", run.Str(PlayerDataInfo.data_merge_level + "btnName6"));
    }

    // Each hero pays Income x5 every 5 s; the label shows the board's income a second.
    [Fact]
    public void HeroesPayIncomeOverTime()
    {
        var run = Saved(j => Board(j, (6, 1)));
        string[] screens = run.Play("wait 4.8", "screen", "wait 1", "screen").Split("scene Main");
        Assert.Contains("txt_shouyi \"4/秒\"", screens[1]);
        Assert.Equal("txt_jinbi \"0\"", Gold(screens[1]));
        Assert.Equal("txt_jinbi \"20\"", Gold(screens[2]));
    }

    // While a speed-up runs (x2 rate) the countdown runs twice as fast and a payout is Income x10 x2,
    // which its popup shows.
    [Fact]
    public void BoostedHeroesPayFasterAndMore()
    {
        var run = Saved(j =>
        {
            Board(j, (6, 1));
            j[PlayerDataInfo.data_shouyi_jiaben] = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600).ToString();
        });
        string[] screens = run.Play("wait 2.8", "screen", "wait 0.7", "screen").Split("scene Main");
        Assert.Contains("txt_shouyi \"+80\"", screens[1]);
        string screen = screens[2];
        Assert.Equal("txt_jinbi \"80\"", Gold(screen));
        Assert.Contains("txt_jiabei \"x500%\"", screen);

        // The x10 boost (rate 4) earns the 1000% its label shows: income x10.
        run = Saved(j =>
        {
            Board(j, (6, 1));
            j[PlayerDataInfo.data_shouyi_jiabei_10] = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 600).ToString();
        });
        screen = run.Play("wait 0.5", "screen");
        Assert.Contains("txt_jiabei \"x1000%\"", screen);
        Assert.Contains("txt_shouyi \"40/秒\"", screen);
    }

    // Reaching the level's experience raises the player level and opens PlayerUpUI; its claim adds the level's gems.
    [Fact]
    public void LevelUpOpensPlayerUpAndClaimAddsGems()
    {
        var run = Saved(j =>
        {
            Board(j, (1, 1), (2, 1));
            j[PlayerDataInfo.data_player_atExp] = 45.0;
        });
        string[] screens = run.Play("wait 0.3", "drag MainUI/merge_list/0 MainUI/merge_list/1", "wait 1", "screen",
            "click PlayerUpUI/btn_get", "wait 0.2", "screen").Split("scene Main");
        Assert.Contains("PlayerUpUI [window]", screens[1]);
        Assert.Contains("txt_diamond \"x6\"", screens[1]);
        Assert.Contains("txt_player_level \"2\"", screens[1]);
        Assert.DoesNotContain("PlayerUpUI", screens[2]);
        Assert.Contains("txt_zuanshi \"6\"", screens[2]);
        Assert.Equal(2, run.Int(PlayerDataInfo.data_player_level));
        Assert.Equal(6, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(5, run.Int(PlayerDataInfo.data_player_atExp));
    }

    // A merge to a new best level opens LockNewHeroUI for that hero; its ad gives 3 gems and closes it.
    [Fact]
    public void NewHeroPopupAdGivesGems()
    {
        var (run, merged, afterAd) = mergeRun.Value;
        Assert.Contains("LockNewHeroUI [window]", merged);
        Assert.Matches("txt_hero_name \"\\S+\"", merged);
        Assert.Contains("heroIcon -> 2", merged);
        Assert.DoesNotContain("LockNewHeroUI", afterAd);
        Assert.Contains("txt_zuanshi \"3\"", afterAd);
        Assert.Equal(3, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_model_hero_idMax));
    }

    // The first speed-up is free, the next costs 5 gems (none: tip), the ad one adds another 60 s; the timer shows.
    [Fact]
    public void SpeedUpByGemsAndAd()
    {
        var run = new GameRun();
        long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        string[] screens = run.Play("wait 0.3", "click MainUI/btn_speed", "click AddSpeedUI/btn_zuanshi", "wait 0.2", "screen",
            "click MainUI/btn_speed", "click AddSpeedUI/btn_zuanshi", "wait 0.2", "screen",
            "click AddSpeedUI/btn_ads", "wait 0.2", "screen").Split("scene Main");
        long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.Matches("txt_shijian \"00:0(1:00|0:5\\d)\"", screens[1]);
        Assert.Contains("txt_jiabei \"x500%\"", screens[1]);
        Assert.Contains("txt_shouyi \"20/秒\"", screens[1]);
        Assert.Contains("AddSpeedUI [window]", screens[2]);
        Assert.Contains("TipBoxUI\n  title \"钻石不足\"", screens[2]);
        Assert.Matches("txt_shijian \"00:0(2:00|1:5\\d)\"", screens[3]);
        Assert.DoesNotContain("AddSpeedUI", screens[3]);
        Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_shouyi_jiaben)), start + 120, end + 120);
        Assert.Equal(0, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_speed_diamond_time));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_speed_ad_time));
        Assert.Contains("Umeng event: speed_ad_time", run.Log);
    }
}
