// The menu windows' jobs, played through the start; the music and the side menu in-process.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

static class Shown
{
    // The last printed block of a top-level window or component: its line and the indented lines under it.
    public static string Block(string output, string top)
    {
        var lines = output.Split('\n');
        int start = Array.FindLastIndex(lines, l => l == top || l.StartsWith(top + " "));
        if (start < 0) return "";
        int end = start + 1;
        while (end < lines.Length && lines[end].StartsWith(" ")) end++;
        return string.Join("\n", lines, start, end - start) + "\n";
    }

    // A game with a save from one short session, changed as an earlier session or time would have left it.
    public static GameRun Saved(Action<JObject> change)
    {
        var run = new GameRun();
        run.Play("wait 1");
        run.Edit(change);
        return run;
    }

    public static long Today(JObject p) => long.Parse((string)p[PlayerDataInfo.data_login_time]);

    public static readonly string[] Rich = { "click MainUI/btn_set", "click SetUI/btn_jinbi", "click SetUI/btn_zuanshi", "click SetUI/btn_close" };
}

public class MenuTests
{
    static string[] Cmd(params object[] parts) =>
        parts.SelectMany(p => p is string[] a ? a : new[] { (string)p }).ToArray();

    // With hero 10 reached, rows 1..3 sell for gold, row 4 for gems (a boosted cell), the rest are locked.
    [Fact]
    public void ShopSellsForGoldAndGemsAndLocksTheRest()
    {
        var run = Shown.Saved(p => p[PlayerDataInfo.data_model_hero_idMax] = 10);
        string shop = Shown.Block(run.Play(Cmd("wait 1", Shown.Rich, "click MainUI/btn_shop",
            "click ShopUI/vir_list/2/btn_jinbi", "click ShopUI/vir_list/3/btn_zuanshi", "wait 0.5", "screen")), "ShopUI");
        Assert.Contains("#2 ShopItem c_btn_active=1", shop);
        Assert.Contains("btn_jinbi [button] \"675\"", shop);
        Assert.Contains("#3 ShopItem c_btn_active=2", shop);
        Assert.Contains("btn_zuanshi [button] \"17\"", shop);
        Assert.Contains("#4 ShopItem c_btn_active=0", shop);
        Assert.Equal(1, run.Int(PlayerDataInfo.data_hero_click_Number + 1003));
        Assert.Equal(83, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_store_role_time_ + 1004));
        Assert.Equal("4", run.Str(PlayerDataInfo.data_merge_level + "btnName2"));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_merge_money_type_ + "btnName2"));

        // Past the BeiLv2 level the price grows by the table's "1.05" on a device whose decimal separator is a comma too.
        run.Edit(p => p[PlayerDataInfo.data_hero_click_Number2 + 1003] = 2);
        shop = Shown.Block(run.Play(i => i.Environment["LC_ALL"] = "vi_VN.UTF-8", "wait 1", "click MainUI/btn_shop", "wait 0.5", "screen"), "ShopUI");
        Assert.Contains("btn_jinbi [button] \"730\"", shop);
    }

    // No gold or gems: a tip and nothing spent (a gem attempt is still counted); a full board takes no gold.
    [Fact]
    public void ShopSpendsNothingItCannotPayOrPlace()
    {
        var run = Shown.Saved(p => p[PlayerDataInfo.data_model_hero_idMax] = 8);
        string o = run.Play("wait 1", "click MainUI/btn_shop", "click ShopUI/vir_list/0/btn_jinbi", "wait 0.2", "screen",
            "click ShopUI/vir_list/1/btn_zuanshi", "wait 0.2", "screen");
        Assert.Contains("\"金币不足\"", Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "TipBoxUI"));
        Assert.Contains("\"钻石不足\"", Shown.Block(o, "TipBoxUI"));
        Assert.Equal(0, run.Int(PlayerDataInfo.data_hero_click_Number + 1001));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_store_role_time_ + 1002));
        Assert.Equal(0, run.Int(PlayerDataInfo.data_player_total_diamond));

        run.Edit(p =>
        {
            for (int i = 1; i <= 12; i++)
            {
                p[PlayerDataInfo.data_merge_id + "btnName" + i] = "ui://JumpRun/1";
                p[PlayerDataInfo.data_merge_level + "btnName" + i] = "1";
            }
        });
        o = run.Play(Cmd("wait 1", Shown.Rich, "click MainUI/btn_shop", "click ShopUI/vir_list/0/btn_jinbi", "wait 0.2", "screen"));
        Assert.Contains("\"没有空位了\"", Shown.Block(o, "TipBoxUI"));
        Assert.Equal("30000000000", run.Str(PlayerDataInfo.data_player_total_gold));
        Assert.Equal(0, run.Int(PlayerDataInfo.data_hero_click_Number + 1001));
    }

    // The gallery opens on the hero in use (not selectable), its tip opens LevelDesUI; the sign-in trial
    // hero, though locked, is selected: counted, saved and shown on the main screen.
    [Fact]
    public void GalleryShowsTheHeroInUseAndSelectsTheTrialHero()
    {
        var run = new GameRun();
        string o = run.Play("wait 1", "click MainUI/btn_select", "click SelectHeroUI/btn_tip", "wait 0.2", "screen");
        string gallery = Shown.Block(o, "SelectHeroUI");
        Assert.Contains("txt_Lv \"Lv 1   雏鸟\"", gallery);
        Assert.Contains("txt_use \"出战中\"", gallery);
        Assert.Contains("btn_select [button] \"选择\" (disabled)", gallery);
        Assert.Contains("txt_title \"等级说明\"", Shown.Block(o, "LevelDesUI"));

        run.Edit(p =>
        {
            p[PlayerDataInfo.data_sign_seed_heroId] = "5#" + Shown.Today(p);
            p[PlayerDataInfo.data_model_hero_id] = 5;
            p[PlayerDataInfo.data_model_isSelect] = 1;
        });
        o = run.Play("wait 1", "click MainUI/btn_select", "wait 0.2", "screen", "click SelectHeroUI/btn_select", "wait 0.2", "screen");
        gallery = Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "SelectHeroUI");
        Assert.Contains("txt_Lv \"Lv 5   黄鹂\"", gallery);
        Assert.DoesNotContain("txt_hero_info", gallery);
        Assert.Contains("btn_select [button] \"选择\"\n", gallery);
        Assert.Equal("", Shown.Block(o.Substring(o.LastIndexOf("scene Main")), "SelectHeroUI"));
        Assert.Equal("  heroIcon -> 5", GameRun.Line(o.Substring(o.LastIndexOf("scene Main")), "heroIcon"));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_role_select_time_ + 1005));
    }

    // A swipe turns the carousel to another unlocked hero, who is selected and shown on the main screen.
    [Fact]
    public void GallerySwipesToAnUnlockedHeroAndSelectsIt()
    {
        var run = new GameRun();
        run.Play("wait 0.2");
        run.Edit(p => p[PlayerDataInfo.data_model_hero_idMax] = 2);
        string o = run.Play("wait 1", "click MainUI/btn_select", "drag SelectHeroUI/vir_list/2 SelectHeroUI/vir_list/1",
            "click SelectHeroUI/btn_select", "wait 0.2", "screen");
        Assert.Equal("  heroIcon -> 2", GameRun.Line(o, "heroIcon"));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_model_hero_id));
    }

    // The three toggles are saved and shown as saved the next time.
    [Fact]
    public void SettingsTogglesAreSavedAndShownAgain()
    {
        var run = new GameRun();
        run.Play("wait 1", "click MainUI/btn_set", "click SetUI/btn_audio", "click SetUI/btn_music", "click SetUI/btn_vibrate");
        Assert.Equal(0, run.Int(PlayerDataInfo.data_audio_state) + run.Int(PlayerDataInfo.data_music_state) + run.Int(PlayerDataInfo.data_vibration_state));
        string set = Shown.Block(run.Play("wait 1", "click MainUI/btn_set", "screen"), "SetUI");
        Assert.Contains("btn_audio [button] (off)", set);
        Assert.Contains("btn_music [button] (off)", set);
        Assert.Contains("btn_vibrate [button] (off)", set);
    }

    static void MainInProcess()
    {
        Program.RegisterScenes();
        Engine.LoadFirstScene("Main");
        Frames(10);
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    static void Tap(string path)
    {
        Assert.True(UiDriver.Tap(UiDriver.Find(path)), path);
        Engine.Frame();
    }

    // The main scene's music starts silent when music is off and follows SetUI's music toggle.
    [Fact]
    public void MusicFollowsTheSavedStateAndTheToggle()
    {
        PlayerPrefs.SetInt(PlayerDataInfo.data_music_state, 0);
        MainInProcess();
        var music = GameObject.Find("Musci").GetComponent<AudioSource>();
        Assert.False(music.isPlaying);
        Tap("MainUI/btn_set");
        Tap("SetUI/btn_music");
        Assert.True(music.isPlaying);
        Tap("SetUI/btn_music");
        Assert.False(music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerDataInfo.data_music_state));
        Tap("SetUI/btn_close");
    }

    // btn_open slides the menu out; taps on its own buttons keep it, any other tap slides it back once.
    [Fact]
    public void SideMenuStaysForItsOwnButtonsAndClosesOnAnyOtherTap()
    {
        MainInProcess();
        var slide = MainUI.gcom_main_ui.GetTransition("t_set");
        Tap("MainUI/btn_open");
        Assert.True(slide.playing);
        Frames(15);
        Tap("MainUI/btn_task");
        Assert.False(slide.playing);
        Tap("TodayTaskUI/btn_close");
        Assert.True(slide.playing);
        Frames(15);
        Tap("MainUI/btn_shop");
        Assert.False(slide.playing);
        Tap("ShopUI/btn_close");
    }

    // The dots show what waits (sign-in, a finished task, a reached achievement) and go once it is claimed.
    [Fact]
    public void RedDotsShowWhatWaitsAndGoOnceClaimed()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_today_task_hc] = "0#20";
            p[PlayerDataInfo.data_hero_click_Number + 1001] = 30;
        });
        string o = run.Play("wait 3.5", "screen", "click MainUI/btn_sign", "click SevenDayUI/btn_get", "click MainUI/btn_task",
            "click TodayTaskUI/vir_list/0/btn_get", "click MainUI/btn_chengjiu", "click ChengJiuUI/vir_list/0/btn_get", "wait 3.5", "screen");
        string before = o.Substring(0, o.LastIndexOf("scene Main")), after = o.Substring(o.LastIndexOf("scene Main"));
        foreach (string dot in new[] { "red_cj", "red_sign", "red_task", "red_open" })
        {
            Assert.NotNull(GameRun.Line(before, dot));
            Assert.Null(GameRun.Line(after, dot));
        }
    }

    // Day 1 pays 10 gems once; the same day the claim doesn't pay again and the ad button is gone. The next
    // day the ad doubles day 2 (20 gems) and its trial hero is offered, shown over the fireworks, and taken into use.
    [Fact]
    public void SignInPaysOnceADayAndTheAdDoublesAndGivesTheTrialHero()
    {
        var run = new GameRun();
        string o = run.Play("wait 1", "click MainUI/btn_sign", "click SevenDayUI/btn_get", "click SevenDayUI/btn_get",
            "click SevenDayUI/btn_ads", "wait 0.5", "screen");
        string sign = Shown.Block(o, "SevenDayUI");
        Assert.Contains("txt_ok \"已签到\"", sign);
        Assert.Contains("buy_ok", sign.Substring(0, sign.IndexOf("btn_day2")));
        Assert.DoesNotContain("btn_ads", sign);
        Assert.Contains("can't tap SevenDayUI/btn_ads: 'btn_ads' is not shown", o);
        Assert.Equal(10, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal("1#2", run.Str(PlayerDataInfo.data_sign_day_times));

        run.Edit(p => p[PlayerDataInfo.data_sign_time] = (long.Parse((string)p[PlayerDataInfo.data_sign_time]) - 86400).ToString());
        o = run.Play("wait 1", "click MainUI/btn_sign", "click SevenDayUI/btn_ads", "wait 0.5", "screen", "click SignNewHeroUI/btn_use", "wait 0.2", "screen");
        string offer = Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "SignNewHeroUI");
        Assert.Contains("txt_hero_name \"黄鹂\"", offer);
        Assert.Contains("model [model lihua(Clone) + juese5(Clone)]", offer);
        Assert.Equal("  heroIcon -> 5", GameRun.Line(o.Substring(o.LastIndexOf("scene Main")), "heroIcon"));
        Assert.Equal(30, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.StartsWith("5#", run.Str(PlayerDataInfo.data_sign_seed_heroId));
        Assert.Equal(5, run.Int(PlayerDataInfo.data_model_hero_id));
    }

    // After day 7 a second round starts at day 1 and gives no trial heroes; a trial hero a day old is
    // taken back and the best unlocked hero shown again.
    [Fact]
    public void SignInSecondRoundHasNoTrialHeroesAndATrialHeroExpires()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_sign_day_times] = "1#8";
            p[PlayerDataInfo.data_sign_seed_heroId] = "5#" + (Shown.Today(p) - 2 * 86400);
            p[PlayerDataInfo.data_model_hero_id] = 5;
            p[PlayerDataInfo.data_model_isSelect] = 1;
        });
        string o = run.Play("wait 1", "screen", "click MainUI/btn_sign", "click SevenDayUI/btn_get", "wait 0.5", "screen");
        Assert.Equal("  heroIcon -> 1", GameRun.Line(o, "heroIcon"));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_sign_seed_heroId));
        Assert.Equal("2#2", run.Str(PlayerDataInfo.data_sign_day_times));
        Assert.Equal(10, run.Int(PlayerDataInfo.data_player_total_diamond));

        run.Edit(p => p[PlayerDataInfo.data_sign_time] = (long.Parse((string)p[PlayerDataInfo.data_sign_time]) - 86400).ToString());
        o = run.Play("wait 1", "click MainUI/btn_sign", "click SevenDayUI/btn_get", "wait 0.5", "screen");
        Assert.Equal("", Shown.Block(o, "SignNewHeroUI"));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_sign_seed_heroId));
        Assert.Equal(20, run.Int(PlayerDataInfo.data_player_total_diamond));
    }

    // The 20th merge of the day completes the merge task; its claim pays 10 gems and marks it done.
    [Fact]
    public void DailyTaskCompletedByAMergePaysGems()
    {
        var run = Shown.Saved(p => p[PlayerDataInfo.data_today_task_hc] = "0#19");
        string o = run.Play(Cmd("wait 1", Shown.Rich, "click MainUI/btn_buy", "wait 0.5", "drag MainUI/merge_list/0 MainUI/merge_list/5",
            "wait 2", "click MainUI/btn_task", "wait 0.2", "screen", "click TodayTaskUI/vir_list/0/btn_get", "wait 0.2", "screen"));
        string task = Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "TodayTaskUI");
        Assert.Contains("txt_bar \"(20/20)\"\n      btn_get [button] \"10\"\n", task);
        Assert.Contains("txt_bar \"(20/20)\"\n      ok\n", Shown.Block(o, "TodayTaskUI"));
        Assert.Equal("1#20", run.Str(PlayerDataInfo.data_today_task_hc));
        Assert.Equal(110, run.Int(PlayerDataInfo.data_player_total_diamond));
    }

    // A new day clears the daily tasks (claimed or not) and gives back the five gem ads.
    [Fact]
    public void ANewDayResetsTasksAndGemAds()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_login_time] = (Shown.Today(p) - 86400).ToString();
            p[PlayerDataInfo.data_today_task_hc] = "1#20";
            p[PlayerDataInfo.data_today_task_ads] = "0#2";
            p[PlayerDataInfo.data_diamond_add_number] = 0;
        });
        string o = run.Play("wait 1", "click MainUI/btn_add", "wait 0.2", "screen");
        Assert.Contains("txt_tip \"今日剩余次数:5\"", Shown.Block(o, "DiamondAddUI"));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_today_task_hc));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_today_task_ads));
    }

    // The 30th level-1 purchase reaches the first achievement; its claim pays 5 gems and it sinks as done.
    [Fact]
    public void AchievementReachedByPurchasesPaysGems()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_hero_click_Number + 1001] = 29;
            p[PlayerDataInfo.data_player_total_gold] = "1000";
        });
        string o = run.Play("wait 1", "click MainUI/btn_buy", "click MainUI/btn_chengjiu", "wait 0.2", "screen",
            "click ChengJiuUI/vir_list/0/btn_get", "wait 0.2", "screen");
        Assert.Contains("#0 ChengJiuItem\n      icon -> cj_hc\n      title \"1级收藏家\"", Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "ChengJiuUI"));
        Assert.Contains("txt_bar \"(30/30)\"\n      btn_get [button] \"5\"\n", Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "ChengJiuUI"));
        Assert.Contains("txt_bar \"(30/30)\"\n      ok\n", Shown.Block(o, "ChengJiuUI"));
        Assert.Equal("1#30", run.Str(PlayerDataInfo.data_arrain_ + "hc1"));
        Assert.Equal(5, run.Int(PlayerDataInfo.data_player_total_diamond));
    }

    // Progress is recounted from the counters of each kind (a stored figure alone claims nothing):
    // merges of a level, challenges with a hero, flawless wins.
    [Fact]
    public void AchievementProgressIsRecountedFromItsCounters()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_arrain_ + "hc3"] = "0#99";
            p[PlayerDataInfo.data_hero_hc_number + 1] = 7;
            p[PlayerDataInfo.data_hero_use_number + 1] = 2;
            p[PlayerDataInfo.data_fire_not] = 4;
        });
        run.Play("wait 1", "click MainUI/btn_chengjiu");
        Assert.Equal("0#7", run.Str(PlayerDataInfo.data_arrain_ + "hc1"));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_arrain_ + "hc3"));
        Assert.Equal("0#2", run.Str(PlayerDataInfo.data_arrain_ + "use1"));
        Assert.Equal("0#4", run.Str(PlayerDataInfo.data_arrain_ + "not5"));
    }

    // Five ads a day, 5 gems each; then the button is disabled.
    [Fact]
    public void GemsByAdFiveTimesADay()
    {
        var run = new GameRun();
        var cmds = Enumerable.Repeat(new[] { "click MainUI/btn_add", "click DiamondAddUI/btn_ads", "wait 0.2" }, 6).SelectMany(c => c);
        string add = Shown.Block(run.Play(Cmd("wait 1", cmds.ToArray(), "click MainUI/btn_add", "screen")), "DiamondAddUI");
        Assert.Contains("txt_tip \"今日剩余次数:0\"", add);
        Assert.Contains("btn_ads [button] (disabled)", add);
        Assert.Equal(25, run.Int(PlayerDataInfo.data_player_total_diamond));
    }

    // A spin costs 5 gems and shows a prize, collected once after the wheel stops; an ad spin uses a free
    // charge and no gems.
    [Fact]
    public void WheelSpinsForGemsOrAFreeCharge()
    {
        var run = new GameRun();
        string o = run.Play(Cmd("wait 1", Shown.Rich, "click MainUI/btn_reward", "click RewardUI/btn_get", "wait 0.5",
            "click RewardUI/reward/btn_reward", "wait 2.5", "screen", "click RewardUI/reward/btn_reward",
            "click RewardUI/reward/btn_reward", "click RewardUI/btn_ads", "wait 3", "screen"));
        string first = Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "RewardUI");
        Assert.Matches("txt_reward \".+\"", first);
        Assert.Contains("txt_number \"剩余次数[b](3/3)[/b]\"", first);
        Assert.Contains("txt_number \"免费次数：[b](2/3)[/b]\"", Shown.Block(o, "RewardUI"));
        Assert.Equal(2, o.Split("can't tap RewardUI/reward/btn_reward: 'btn_reward' is not shown").Length - 1);
        Assert.Equal(first.Contains("\"钻石x10\"") ? 105 : 95, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_reward_number));
    }

    // Without 5 gems there is no spin; without charges the ad button is off and the dot gone; a charge comes
    // back for each 8 h window gone by (8 h past the timer: two) and a new window starts.
    [Fact]
    public void WheelNeedsGemsOrChargesAndChargesComeBackAfterEightHours()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_reward_number] = 0;
            p[PlayerDataInfo.data_reward_time] = (Shown.Today(p) + 3 * 86400).ToString();
        });
        string o = run.Play("wait 1", "click MainUI/btn_reward", "click RewardUI/btn_get", "wait 0.2", "screen", "wait 3", "screen");
        Assert.Contains("\"钻石不足\"", Shown.Block(o.Substring(0, o.LastIndexOf("scene Main")), "TipBoxUI"));
        Assert.Contains("btn_ads [button] (disabled)", Shown.Block(o, "RewardUI"));
        Assert.DoesNotContain("txt_reward", Shown.Block(o, "RewardUI"));
        Assert.DoesNotContain("btn_reward [button]\n    n3\n", Shown.Block(o, "MainUI"));

        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        run.Edit(p => p[PlayerDataInfo.data_reward_time] = (now - 9 * 3600).ToString());
        o = run.Play("wait 1", "click MainUI/btn_reward", "screen");
        Assert.Contains("txt_number \"剩余次数[b](2/3)[/b]\"", Shown.Block(o, "RewardUI"));
        Assert.InRange(long.Parse(run.Str(PlayerDataInfo.data_reward_time)) - now, 8 * 3600, 8 * 3600 + 60);
    }
}
