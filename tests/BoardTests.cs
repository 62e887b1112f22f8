// The board's and main boss's jobs, played through the start.
using System;
using Xunit;

public class BoardTests
{
    static string Last(string o) => o.Substring(o.LastIndexOf("scene Main"));
    static string BeforeLast(string o) => o.Substring(0, o.LastIndexOf("scene Main"));
    static int Count(string text, string part) => text.Split(part).Length - 1;

    // From player level 8 a free box drops (level best−9, at least 1), key L drops a level-2 box, a tap
    // opens a box into its cell; at level 5 the 90 s gift button's ad drops 4 boxes of level best−8.
    [Fact]
    public void GiftBoxesDropAndOpenIntoHeroes()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_player_level] = 8;
            p[PlayerDataInfo.data_model_hero_idMax] = 12;
        });
        string o = run.Play("wait 5.5", "key L", "wait 0.7", "screen", "click LiftUI/btn_lihe", "wait 0.2", "screen");
        Assert.Contains("LiftUI\n  btn_lihe [button] \"btnName1#3\"\nLiftUI\n  btn_lihe [button] \"btnName2#2\"\n", BeforeLast(o));
        Assert.Contains("#1 btnName2 <MergeBtn> [button] \"2\" icon=2", Last(o));
        Assert.DoesNotContain("btnName2#2", Last(o));

        run.Edit(p => p[PlayerDataInfo.data_player_level] = 5);
        o = run.Play("wait 91", "click MainUI/btn_maxlift", "click MaxLiftUI/btn_ads", "wait 1.5", "screen");
        Assert.Equal(4, Count(o, "#4\""));
        Assert.Equal("0#4", run.Str(PlayerDataInfo.data_max_lift_hero_id));

        // A box opened by a tap claims nothing more: a new box in its cell, once the hero is recycled, waits its own
        // 5 s instead of opening when the first box's would have.
        run = Shown.Saved(p => { });
        o = run.Play("wait 0.5", "key L", "wait 0.2", "click LiftUI/btn_lihe", "wait 0.2", "drag MainUI/merge_list/0 MainUI/btn_delete",
            "wait 0.2", "key L", "wait 4.4", "screen", "wait 1", "screen");
        Assert.Contains("#0 btnName1 <MergeBtn> [button]\n", BeforeLast(o));
        Assert.Contains("btn_lihe [button] \"btnName1#2\"", Shown.Block(BeforeLast(o), "LiftUI"));
        Assert.Contains("#0 btnName1 <MergeBtn> [button] \"2\" icon=2", Last(o));
    }

    // After four free drops a day they come every 20 s, a new weekday starts the count again, and a box
    // still closed at quit comes back over its cell at the next start.
    [Fact]
    public void FreeDropsSlowAfterFourADayAndAClosedBoxSurvivesARestart()
    {
        int today = (int)DateTime.Now.DayOfWeek;
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_player_level] = 8;
            p[PlayerDataInfo.data_max_lift_check] = "4#" + today;
        });
        string o = run.Play("wait 6", "screen", "wait 15", "screen");
        Assert.Equal("", Shown.Block(BeforeLast(o), "LiftUI"));
        Assert.Contains("btn_lihe [button] \"btnName1#1\"", Shown.Block(o, "LiftUI"));
        Assert.Equal("5#" + today, run.Str(PlayerDataInfo.data_max_lift_check));
        Assert.StartsWith("1#1#", run.Str(PlayerDataInfo.data_merge_type + "btnName1"));

        run.Edit(p => p[PlayerDataInfo.data_max_lift_check] = "9#" + (today + 1) % 7);
        o = run.Play("wait 0.5", "screen", "wait 5", "screen");
        Assert.Contains("btn_lihe [button] \"btnName1#1\"", Shown.Block(BeforeLast(o), "LiftUI"));
        Assert.Contains("#0 btnName1 <MergeBtn> [button] \"1\" icon=1", Last(o));
        Assert.Contains("btn_lihe [button] \"btnName2#1\"", Shown.Block(o, "LiftUI"));
    }

    // Every 3 s the slot hero hits the boss (100), which pays 8 gold a hit and strikes back (15);
    // the killed boss 1-1 (600) gives way to 1-2.
    [Fact]
    public void MainBossIsHitEveryThreeSecondsUntilTheNextBossComes()
    {
        var run = new GameRun();
        string o = run.Play("wait 3.5", "screen", "wait 33", "screen");
        string first = BeforeLast(o);
        Assert.Equal("  bossBar [progress 500/600]", GameRun.Line(first, "bossBar"));
        Assert.Equal("  heroBar2 [progress 985/1000]", GameRun.Line(first, "heroBar2"));
        Assert.Equal("  txt_jinbi \"8\"", GameRun.Line(first, "txt_jinbi"));
        Assert.Equal("  txt_bosslevel \"1-2\"", GameRun.Line(Last(o), "txt_bosslevel"));
        Assert.Equal("  bar_boss [progress 2/10]", GameRun.Line(Last(o), "bar_boss"));
        Assert.Equal(2, run.Int(PlayerDataInfo.data_main_boss_level));
    }

    // A bubble line's colour tag is cut off from where it starts and wraps the whole line.
    [Fact]
    public void BossBubbleKeepsAColourTagThatStartsMidLine()
    {
        Assert.Equal("[color=#FF4040]Ha x[/color]", MathChange.OnChangeString("Ha [color=#FF4040]x[/color]"));
    }

    // When every slot hero is dead the fight goes back to the stage's first boss and the heroes heal.
    [Fact]
    public void AllSlotHeroesDeadSendsTheFightBackToTheFirstBoss()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_main_boss_level] = 5;
            p[PlayerDataInfo.data_main_info_hero + 2] = "2#1#10";
        });
        string o = run.Play("wait 3.5", "screen", "wait 3.5", "screen");
        Assert.Null(GameRun.Line(BeforeLast(o), "heroBar2"));
        Assert.Equal("  txt_bosslevel \"1-5\"", GameRun.Line(BeforeLast(o), "txt_bosslevel"));
        Assert.Equal("  txt_bosslevel \"1-1\"", GameRun.Line(Last(o), "txt_bosslevel"));
        Assert.Equal("  heroBar2 [progress 1000/1000]", GameRun.Line(Last(o), "heroBar2"));
        Assert.Equal(1, run.Int(PlayerDataInfo.data_main_boss_level));
        Assert.Equal("2#1#1000", run.Str(PlayerDataInfo.data_main_info_hero + 2));
    }

    // A tapped slot opens MainHeroUI, where hero 3 is put to use; a level already in a slot can't be
    // dropped into another.
    [Fact]
    public void FightSlotsTakeAHeroFromTheListAndRefuseOneAlreadyFighting()
    {
        var run = Shown.Saved(p => p[PlayerDataInfo.data_model_hero_idMax] = 3);
        string o = run.Play("wait 1", "click MainUI/btn_hero1", "click MainHeroUI/vir_hero/2", "wait 0.2", "screen",
            "click MainHeroUI/btn_use", "wait 1", "drag MainUI/merge_list/5 MainUI/btn_hero3", "wait 0.2", "screen");
        string list = Shown.Block(BeforeLast(o), "MainHeroUI");
        Assert.Contains("model [model juese3(Clone)]", list);
        Assert.Contains("#2 HeroListItem [button] \"1003\" icon=3\n      select", list);
        Assert.Equal("", Shown.Block(Last(o), "MainHeroUI"));
        Assert.Equal("  pos_hero1 [model Player3(Clone)]", GameRun.Line(Last(o), "pos_hero1"));
        Assert.Equal("  pos_hero3 [model wenhao(Clone)]", GameRun.Line(Last(o), "pos_hero3"));
        Assert.Contains("\"该英雄已在出战中\"", Shown.Block(o, "TipBoxUI"));
        Assert.Equal("1#3#1640", run.Str(PlayerDataInfo.data_main_info_hero + 1));
        Assert.Equal("3#0#0", run.Str(PlayerDataInfo.data_main_info_hero + 3));
    }

    // A dead slot can't be opened; a level dropped on a wounded slot keeps its share of health.
    [Fact]
    public void DeadSlotsStayShutAndADroppedHeroKeepsTheHealthShare()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_main_info_hero + 1] = "1#3#0";
            p[PlayerDataInfo.data_main_info_hero + 2] = "2#1#500";
            p[PlayerDataInfo.data_merge_id + "btnName1"] = "ui://JumpRun/2";
            p[PlayerDataInfo.data_merge_level + "btnName1"] = "2";
        });
        string o = run.Play("wait 0.5", "click MainUI/btn_hero1", "wait 0.2", "screen", "drag MainUI/merge_list/0 MainUI/btn_hero2", "wait 0.2");
        Assert.Contains("\"英雄已阵亡,等待复活\"", Shown.Block(o, "TipBoxUI"));
        Assert.Equal("", Shown.Block(o, "MainHeroUI"));
        Assert.Equal("2#2#640", run.Str(PlayerDataInfo.data_main_info_hero + 2));
    }

    // The chapter boss (1-10) leaves a chest; its claim pays RewardNumber2 (12) gems and brings boss 2-1.
    [Fact]
    public void ChapterBossChestPaysGemsAndBringsTheNextStage()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_main_boss_level] = 10;
            p[PlayerDataInfo.data_main_boss_Info] = 100f;
        });
        string o = run.Play("wait 7", "screen", "click MainUI/btn_bossbox", "wait 0.2", "click BoxUI/btn_get", "wait 0.2", "screen");
        Assert.Equal("  pos_boss [model baoxiang(Clone)]", GameRun.Line(BeforeLast(o), "pos_boss"));
        Assert.NotNull(GameRun.Line(BeforeLast(o), "btn_bossbox"));
        Assert.Equal("", Shown.Block(Last(o), "BoxUI"));
        Assert.Null(GameRun.Line(Last(o), "btn_bossbox"));
        Assert.Equal("  txt_bosslevel \"2-1\"", GameRun.Line(Last(o), "txt_bosslevel"));
        Assert.Equal(12, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal(11, run.Int(PlayerDataInfo.data_main_boss_level));
    }

    // A chest left at quit is there at the next start; its ad claim pays three times.
    [Fact]
    public void AChestLeftAtQuitWaitsAndItsAdTriples()
    {
        var run = Shown.Saved(p =>
        {
            p[PlayerDataInfo.data_main_boss_level] = 10;
            p[PlayerDataInfo.data_main_boss_Info] = 100f;
        });
        run.Play("wait 7");
        Assert.Equal("10#1", run.Str(PlayerDataInfo.data_main_boss_boss));
        string o = run.Play("wait 1", "screen", "click MainUI/btn_bossbox", "click BoxUI/btn_ads", "wait 0.5");
        Assert.Equal("  pos_boss [model baoxiang(Clone)]", GameRun.Line(o, "pos_boss"));
        Assert.Equal(36, run.Int(PlayerDataInfo.data_player_total_diamond));
        Assert.Equal("0#0", run.Str(PlayerDataInfo.data_main_boss_boss));
        Assert.Equal(11, run.Int(PlayerDataInfo.data_main_boss_level));
    }

    // Guide 0 points at the challenge; at guide 1 the bought hero goes to cell 7 and the drag hint shows;
    // the first merge makes it 2; closing the new-hero window shows xin_tip, whose tap makes it 3; the next
    // merge points at an empty fight slot.
    [Fact]
    public void TutorialStepsFromBuyToMergeToTheSlotHint()
    {
        var run = new GameRun();
        string o = run.Play("wait 1", "screen");
        Assert.Contains("GuideLayer\n  y1\n", o);
        Assert.NotNull(GameRun.Line(o, "hand"));

        run.Edit(p =>
        {
            p[PlayerDataInfo.data_gudie_zhandou] = 1;
            p[PlayerDataInfo.data_player_total_gold] = "1000";
        });
        o = run.Play("wait 1", "screen", "click MainUI/btn_buy", "wait 0.5", "screen", "drag MainUI/merge_list/6 MainUI/merge_list/5", "wait 2",
            "click LockNewHeroUI/btn_close", "wait 0.2", "screen", "click MainUI/n52");
        string[] s = o.Split("scene Main\n");
        Assert.Contains("GuideLayer\n  y2\n", s[1]);
        Assert.Contains("#6 btnName7 <MergeBtn> [button] \"1\" icon=1", s[2]);
        Assert.NotNull(GameRun.Line(s[2], "btn_hand"));
        Assert.Contains("GuideLayer\n  y3\n", s[2]);
        Assert.DoesNotContain("GuideLayer", s[3]);
        Assert.NotNull(GameRun.Line(s[3], "xin_tip"));
        Assert.Equal(3, run.Int(PlayerDataInfo.data_gudie_zhandou));

        o = run.Play("wait 1", "click MainUI/btn_buy", "click MainUI/btn_buy", "wait 0.5",
            "drag MainUI/merge_list/1 MainUI/merge_list/0", "wait 2", "screen");
        Assert.NotNull(GameRun.Line(o, "dia_dian3"));
    }
}
