// PlayerController's rules, each on a small battle level built in code: tiles di1..diN (with di_pos),
// enemies, a buff, a boss tagged "boss", a box.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Runs once per test process, before any test, so the game's data folder and HTTP proxy are chosen
/// before game code first reads them.
/// </summary>
static class PlayerControllerSetup
{
    // The stats server's stand-in on this machine, where the game's posts in this process go (through the proxy
    // setting HttpClient reads once per process).
    internal static string statsLog;

    /// <summary>
    /// The module initializer runs when the assembly loads. Setting the environment here means
    /// GAME_DATA_DIR and the proxy variables exist before any game type or HttpClient looks at
    /// them.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // A new GUID in "N" format (32 hex digits, no dashes) gives each process its own folder.
        // Saves and the stats log of separate runs therefore never mix.
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // An existing GAME_DATA_DIR is kept, and only an unset one points at the new folder.
        // statsLog always lives in the new folder either way.
        if (Environment.GetEnvironmentVariable("GAME_DATA_DIR") == null) Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        statsLog = Path.Combine(dir, "stats.log");
        // Port 0 lets the OS choose a free port, which comes back through `port`. With
        // CancellationToken.None the server keeps running for the life of the process.
        StatsServer.Start(0, statsLog, System.Threading.CancellationToken.None, out int port);
        // Both spellings are set so the proxy is found whichever casing gets read. It points at
        // the loopback port just opened.
        foreach (string name in new[] { "HTTP_PROXY", "http_proxy" }) Environment.SetEnvironmentVariable(name, "http://127.0.0.1:" + port);
        // NO_PROXY is cleared in both casings so that an inherited exclusion list cannot send
        // posts past the local server.
        foreach (string name in new[] { "NO_PROXY", "no_proxy" }) Environment.SetEnvironmentVariable(name, null);
    }
}

/// <summary>
/// Tests share process-wide state: Messenger listeners, PlayerPrefs, MainUI statics and the reused
/// GameFireUI. Battle resets the parts the assertions depend on before each level.
/// </summary>
public class PlayerControllerTests
{
    /// <summary>
    /// Makes Boot run only once. Every later Battle reuses the Main scene's data and the GameFireUI
    /// built then.
    /// </summary>
    static bool booted;
    /// <summary>
    /// Gives each battle scene a new name, so RegisterScene is never handed a name it already
    /// holds.
    /// </summary>
    static int sceneCount;

    // The Main scene first (tables, UI package, prefs as MainUI.OnInitData seeds them); GameFireUI made once
    // during the battle tutorial, as in the game, so it has its guide layer.
    static void Boot()
    {
        if (booted) return;
        booted = true;
        Program.RegisterScenes();
        Engine.LoadFirstScene("Main");
        // Five frames let Main's start-up seed tables and prefs before the guide pref below
        // overwrites the tutorial state.
        Frames(5);
        PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 0);
        // GameFireUI is created only if Main did not already make one. Show followed by Hide
        // builds its content while the pref reads 0, then leaves it hidden until a battle shows
        // it.
        if (MainUI.gcom_gameFireUI == null)
        {
            MainUI.gcom_gameFireUI = new GameFireUI();
            MainUI.gcom_gameFireUI.Show();
            MainUI.gcom_gameFireUI.Hide();
        }
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>
    /// The division is truncated and one frame is added, so at least the requested time passes. For
    /// example, a 0.25 s step and 0.6 s give (int)2.4 + 1 = 3 frames, or 0.75 s.
    /// </summary>
    static void Wait(float seconds) => Frames((int)(seconds / Engine.frameStep) + 1);

    static GameObject Tile(int k)
    {
        // The object stays inactive while it is built. Awake on the added DiMianItem is deferred
        // until SetActive(true), by which time the di_pos child and the empty goMove_list already
        // exist.
        var go = new GameObject("di" + k);
        go.SetActive(false);
        // Tiles are 10 units apart on x: di1 sits at 0, di2 at 10 and di3 at 20.
        go.transform.position = new Vector3(10 * (k - 1), 0, 0);
        new GameObject("di_pos").transform.SetParent(go.transform, false);
        go.AddComponent<DiMianItem>().goMove_list = new List<GoMove>();
        go.SetActive(true);
        return go;
    }

    static DiRenItem Enemy(int pos)
    {
        var go = new GameObject("diren" + pos);
        // x = 10 * pos puts the enemy on tile index pos counted from 0. Enemy(2) therefore stands
        // on di3 at x = 20, one tile past a hero standing on di2.
        go.transform.position = new Vector3(10 * pos, 0, 0);
        var e = go.AddComponent<DiRenItem>();
        e.index_pos = pos;
        return e;
    }

    static BuffEffect Buff(int pos, string seq, int attackNumber)
    {
        var b = new GameObject("buff").AddComponent<BuffEffect>();
        b.buff_pos = pos;
        // The controller exposes this string as targe_buff, and the buff tests assert on it.
        b.buss_str = seq;
        b.attack_number = attackNumber;
        // A plain object stands in as the buff's effect, so anything the buff shows or destroys
        // exists.
        b.buff_effect = new GameObject("buff_fx");
        return b;
    }

    static BossItem Boss(int pos, float blood)
    {
        // The "boss" tag lets the level find the boss by tag. Both health fields start equal, and
        // a test may rewrite both after the scene loads.
        var go = new GameObject("boss") { tag = "boss" };
        go.AddComponent<Animator>();
        var b = go.AddComponent<BossItem>();
        b.isDelete = true;
        b.index_pos = pos;
        b.boss_blood = b.boss_Total_bldod = blood;
        b.boss_attack = 10;
        b.boss_shouji = new GameObject("boss_shouji");
        b.boss_shouji.transform.SetParent(go.transform);
        return b;
    }

    static BaoXiangItem Box(int pos, int hits)
    {
        // Clones the baoxiang/baoxiang prefab from Resources and adds BaoXiangItem to the clone.
        // The box's index and hit count are set on that clone.
        var box = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("baoxiang/baoxiang")).AddComponent<BaoXiangItem>();
        box.pos_index = pos;
        box.box_attack_number = hits;
        return box;
    }

    // Loads a battle scene holding the camera, tiles di1..di<tiles>, what build adds and the controller.
    static PlayerController Battle(int tiles, Action build, EnumLiLianModel model = EnumLiLianModel.TiaoZhanModel, int guanka = 5, int guide = 2)
    {
        Boot();
        // Hides result windows left over from an earlier battle, so that isShowing checks reflect
        // this level only. The `?.` skips windows that were never created.
        foreach (Window w in new Window[] { MainUI.gcom_gameSuccessUI, MainUI.gcom_lilianSuccessUI, MainUI.gcom_gameFailUI, MainUI.gcom_lookAdsUI, MainUI.gcom_buffUI })
        {
            w?.Hide();
        }
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_guanka, guanka);
        // The default guide of 2 runs the level without the tutorial; the tutorial test passes 0.
        PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, guide);
        // This pref is reset to two '#'-separated parts. A completed buff or a time-out then
        // leaves three parts, which the buff tests count.
        PlayerPrefs.SetString(PlayerDataInfo.data_danju_fanying_time, "0#0.5");
        MainUI.index_test = 1;
        // Cleared so that the first test's check that Start turns it back on is meaningful.
        MainUI.isJiLuTime = false;
        MainUI.GetInstance().liLian_Model = model;
        // The pre-increment names the first battle PcBattle1, the next PcBattle2, and so on.
        string name = "PcBattle" + ++sceneCount;
        Engine.RegisterScene(name, () =>
        {
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraMove>();
            cam.transform.position = new Vector3(0, 20, -30);
            for (int k = 1; k <= tiles; k++) Tile(k);
            build?.Invoke();
            // The controller is created last, so the camera, the tiles and the objects from
            // `build` already exist when it starts up.
            new GameObject("PlayerController").AddComponent<PlayerController>();
        });
        Frames(8);
        SceneManager.LoadScene(name);
        // These frames let the loaded scene's components start, so GetInstance returns this
        // level's controller rather than the last one.
        Frames(3);
        return PlayerController.GetInstance();
    }

    // A tap on GameFireUI's button; what it runs must not throw.
    static void Tap(string button)
    {
        // Engine.exceptionCount is snapshotted first. Any rise after the tap means the click
        // handler threw, and the button name labels a failed find-or-tap.
        int exceptions = Engine.exceptionCount;
        Assert.True(UiDriver.Tap(UiDriver.Find("GameFireUI/" + button)), button);
        Assert.Equal(exceptions, Engine.exceptionCount);
    }

    static List<string> Listen(string evt)
    {
        var got = new List<string>();
        // The listener is never removed. From here on, each broadcast of `evt` adds one entry, so
        // Count equals the number of broadcasts.
        Messenger.AddListener(evt, () => got.Add(evt));
        return got;
    }

    /// <summary>
    /// The hero's full health is read from prefs under the hero id plus 1000; for example, atHeroId
    /// 25 reads the key ending in 1025.
    /// </summary>
    static float MaxBlood => PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000));

    [Fact]
    public void StartPlacesTheHeroOnTheFirstTileAndShowsTheFireWindowReusedAcrossBattles()
    {
        var pc = Battle(4, null);
        var fire = MainUI.gcom_gameFireUI;
        // The tile list comes back in name order from di1 to di4, and the hero stands on index 0.
        Assert.Equal(new[] { "di1", "di2", "di3", "di4" }, Array.ConvertAll(pc.u_di_list, d => d.name));
        Assert.Equal(0, pc.s_index_pos);
        Assert.NotNull(pc.u_player.GetComponent<PlayerData>());
        Assert.Equal(pc.u_di_list[0].transform.Find("di_pos").position + pc.s_vec3, pc.u_player.transform.position);
        Assert.True(MainUI.isJiLuTime);
        Assert.True(fire is GameFireUI && fire.isShowing);
        Assert.IsType<BuffUI>(MainUI.gcom_buffUI);

        Battle(4, null);
        // A second battle reuses the same GameFireUI object and shows it again rather than
        // building a new one.
        Assert.Same(fire, MainUI.gcom_gameFireUI);
        Assert.True(fire.isShowing);
        // Only this battle's hero follows the health; the heroes gone with earlier battles stopped listening.
        Assert.Single(Messenger.eventTable[PlayerEvent.evt_error_time_blood].GetInvocationList());
    }

    [Fact]
    public void JumpMovesOnAndTheCameraFollowsButJumpingIntoAnEnemyIsAMistake()
    {
        DiRenItem enemy = null;
        var pc = Battle(4, () => enemy = Enemy(2));
        var moved = Listen(PlayerEvent.evt_gameobject_move);
        var camera = Camera.main.transform;
        float camX = camera.position.x;
        Tap("btn_jump");
        Wait(0.5f);
        Assert.Equal(1, pc.s_index_pos);
        Assert.Single(moved);
        Assert.Same(enemy.gameObject, pc.at_diren);
        // One jump moves the hero from di1 to di2 (x = 10). The camera shifts by the same 10
        // units, and Enemy(2) on di3 becomes the current target.
        Assert.Equal(10f, pc.u_player.transform.position.x, 3);
        Assert.Equal(camX + 10, camera.position.x, 3);

        // The static error counter is zeroed so that the assertion counts only this jump into the
        // enemy. The jump leaves the hero on index 1 and costs health.
        GameFireUI.error_number = 0;
        Tap("btn_jump");
        Frames(2);
        Assert.Equal(1, pc.s_index_pos);
        Assert.Equal(1, GameFireUI.error_number);
        Assert.True(PlayerController.atplayerXue < MaxBlood);
    }

    [Fact]
    public void TheNextEnemyAttacksOnceThePlayerStandsBeforeIt()
    {
        // Enemy(1) stands on di2, directly ahead of the hero. Within two seconds it hits without
        // any tap.
        var pc = Battle(4, () => Enemy(1));
        Assert.Equal(MaxBlood, PlayerController.atplayerXue);
        Wait(2f);
        Assert.True(PlayerController.atplayerXue < MaxBlood);
    }

    [Fact]
    public void AttackKillsTheEnemyCountsTheComboAndASwingAtNothingIsNoMistake()
    {
        DiRenItem first = null, second = null;
        var pc = Battle(5, () => { first = Enemy(1); second = Enemy(2); });
        var combo = Listen(PlayerEvent.evt_lianxu_attack);
        Assert.Same(first.gameObject, pc.at_diren);
        Tap("btn_attack");
        Frames(1);
        // Unity's overloaded == makes a destroyed component compare equal to null. Each kill
        // raises attack_Number and broadcasts evt_lianxu_attack once.
        Assert.True(first == null);
        Assert.Null(pc.at_diren);
        Assert.Equal(1, PlayerController.attack_Number);
        Tap("btn_jump");
        Tap("btn_attack");
        Frames(1);
        Assert.True(second == null);
        Assert.Equal(2, PlayerController.attack_Number);
        Assert.Equal(2, combo.Count);

        GameFireUI.error_number = 0;
        // With no enemy ahead, an attack counts no error and leaves the hero where it is.
        Tap("btn_attack");
        Frames(1);
        Assert.Equal(0, GameFireUI.error_number);
        Assert.Equal(1, pc.s_index_pos);
    }

    [Fact]
    public void AWrongBuffTapExplodesTheBuff()
    {
        BuffEffect buff = null;
        var pc = Battle(4, () => buff = Buff(1, "aj", 1));
        Assert.True(MainUI.gcom_buffUI.isShowing);
        Assert.Equal("aj", pc.targe_buff);
        Wait(0.5f);
        // Half a second after loading, the buff on di2 has switched buff input on. A jump is the
        // wrong input here: it hides BuffUI, destroys the buff, keeps the hero on index 0 and
        // costs health.
        Assert.True(PlayerController.isBuffOnOrOff);
        float blood = PlayerController.atplayerXue;
        Tap("btn_jump");
        Frames(2);
        Assert.False(MainUI.gcom_buffUI.isShowing);
        Assert.True(buff == null);
        Assert.Equal(0, pc.s_index_pos);
        Assert.True(PlayerController.atplayerXue < blood);
    }

    [Fact]
    public void ACompletedBuffRecordsTheTimesAndChainAttacks()
    {
        DiRenItem enemy = null;
        var pc = Battle(5, () => { Buff(1, "aj", 1); enemy = Enemy(3); });
        var opened = new List<string>();
        Messenger.AddListener<string, bool, int>(PlayerEvent.evt_buff_open, (s, found, t) => opened.Add(s + ":" + found));
        string xulie = PlayerPrefs.GetString(PlayerDataInfo.data_xulie_times_str);
        string fanying = PlayerPrefs.GetString(PlayerDataInfo.data_fanying_time_str);
        Wait(0.5f);
        Tap("btn_attack");
        Frames(3);
        Tap("btn_jump");
        // Completing the sequence broadcasts evt_buff_open twice. After that, each of the three
        // timing strings grows by one '#' part; the single-run string goes from two parts to
        // three.
        Assert.Equal(new[] { "a:True", ":False" }, opened);
        Assert.False(MainUI.gcom_buffUI.isShowing);
        Assert.Equal(3, PlayerPrefs.GetString(PlayerDataInfo.data_danju_fanying_time).Split('#').Length);
        Assert.Equal(xulie.Split('#').Length + 1, PlayerPrefs.GetString(PlayerDataInfo.data_xulie_times_str).Split('#').Length);
        Assert.Equal(fanying.Split('#').Length + 1, PlayerPrefs.GetString(PlayerDataInfo.data_fanying_time_str).Split('#').Length);

        Wait(1.5f);
        // After the buff, the chained attack kills Enemy(3) and carries the hero to index 2 within
        // 1.5 s.
        Assert.True(enemy == null);
        Assert.Equal(2, pc.s_index_pos);
        Assert.Equal(1, PlayerController.attack_Number);
    }

    [Fact]
    public void ABuffTimeOutExplodesItAtOnce()
    {
        BuffEffect buff = null;
        Battle(4, () => buff = Buff(1, "aj", 1));
        Wait(3f);
        Assert.False(MainUI.gcom_buffUI.isShowing);
        Assert.True(buff == null);
        // With no input for three seconds the buff explodes, and its timing is appended as a third
        // part.
        Assert.Equal("0#0.5#0.7119", PlayerPrefs.GetString(PlayerDataInfo.data_danju_fanying_time));
    }

    [Fact]
    public void TheChallengeBossCutToZeroBringsTheBoxWhoseOpeningWins()
    {
        BossItem boss = null;
        BaoXiangItem box = null;
        var pc = Battle(3, () => { boss = Boss(1, 1); box = Box(1, 1); });
        Assert.Same(boss.gameObject, pc.at_diren);
        Assert.False(box.gameObject.activeSelf);
        float attack = pc.u_player.GetComponent<PlayerData>().play_attack;
        // Boss health is set to 1.5 times the hero's attack. With attack 20, the boss starts at
        // 30, the first tap leaves 10 and the second kills it. The box then activates and becomes
        // the target.
        boss.boss_blood = boss.boss_Total_bldod = attack * 1.5f;
        Tap("btn_attack");
        Assert.Equal(attack * 0.5f, boss.boss_blood, 3);
        Tap("btn_attack");
        Frames(2);
        Assert.True(box.gameObject.activeSelf);
        Assert.Same(box.gameObject, pc.at_diren);
        Assert.False(pc.isBossBox);

        Tap("btn_attack");
        Frames(1);
        // A third tap opens the box, which marks isBossBox, shows GameOverUI and hides the fire
        // window.
        Assert.True(pc.isBossBox);
        Assert.True(MainUI.gcom_gameSuccessUI is GameOverUI && MainUI.gcom_gameSuccessUI.isShowing);
        Assert.False(MainUI.gcom_gameFireUI.isShowing);
    }

    [Fact]
    public void TrainingSuccessOpensLiLianSuccessAndTheEndOfThePathWinsTheChallenge()
    {
        BaoXiangItem box = null;
        // In JiShuModel, killing the boss opens LiLianSuccessUI, and the box stays inactive.
        var pc = Battle(3, () => { Boss(1, 1); box = Box(2, 1); }, EnumLiLianModel.JiShuModel);
        Tap("btn_attack");
        Frames(1);
        Assert.True(MainUI.gcom_lilianSuccessUI is LiLianSuccessUI && MainUI.gcom_lilianSuccessUI.isShowing);
        Assert.False(box.gameObject.activeSelf);
        Assert.False(pc.isBossBox);

        pc = Battle(2, null);
        // With two tiles, one jump reaches the last tile and wins a challenge that has no boss or
        // box.
        Tap("btn_jump");
        Frames(1);
        Assert.True(MainUI.gcom_gameSuccessUI.isShowing);
        Assert.False(pc.isBossBox);
    }

    // The won challenge's GameOverUI posts the level's timings, which reach the stats server's stand-in;
    // with no reaction time recorded in the run, it shows the default one.
    [Fact]
    public void AWonChallengePostsItsTimingsToTheStatsServer()
    {
        MainUI.game_time = 0;
        Battle(2, null, guanka: 7);
        // Battle ran three frames after the load. Backing up three steps estimates when the level
        // began, and the posted game_time must lie within two steps below and one step above the
        // measured run.
        float start = Time.time - 3 * Engine.frameStep;
        PlayerPrefs.SetString(PlayerDataInfo.data_danju_fanying_time, "0");
        // The post must carry this value as 12.34.
        MainUI.xulie_time = 12.3456f;
        Wait(1.5f);
        float ran = Time.time - start;
        Tap("btn_jump");
        // The post arrives off the test thread, so the loop polls the log. Each round runs one
        // frame and sleeps 10 ms, for up to 500 rounds (at least 5 s), until a "level=7 " line
        // appears.
        for (int i = 0; i < 500 && !(File.Exists(PlayerControllerSetup.statsLog) && File.ReadAllText(PlayerControllerSetup.statsLog).Contains("level=7 ")); i++)
        {
            Frames(1);
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(MainUI.gcom_gameSuccessUI.isShowing);
        Assert.Equal("0.711s", MainUI.gcom_gameSuccessUI.contentPane.GetChild("txt_at_time").text);
        var post = System.Text.RegularExpressions.Regex.Match(File.ReadAllText(PlayerControllerSetup.statsLog),
            @"uuid=\S+ level=7 game_time=(\S{5}) xulie_time=12\.34 fanying_time=\S{5} xuelie_success_time=\S{5}");
        Assert.True(post.Success);
        Assert.InRange(float.Parse(post.Groups[1].Value), ran - 2 * Engine.frameStep, ran + Engine.frameStep);
    }

    // Back on the board after a won challenge (Start runs again on the kept main view): a tap buys one hero, and a
    // drag merges two once, the MainUI the battle's scene load destroyed taking no part.
    [Fact]
    public void AfterAWonChallengeATapBuysOneHeroAndADragMergesOnce()
    {
        Battle(2, null);
        Tap("btn_jump");
        Frames(1);
        // btn_get leaves GameOverUI for the board. The ten frames let the main view start again.
        Assert.True(UiDriver.Tap(UiDriver.Find("GameOverUI/btn_get")));
        Frames(10);
        // A large gold balance keeps either purchase from failing for lack of gold.
        MainUI.GetInstance().OnGoldAdd("100000000");
        var list = MainUI.gcom_main_ui.GetChild("merge_list").asList;
        var empty = new List<GButton>();
        // Only the cells with no icon among the 12 are collected, in list order. The first
        // purchase fills empty[0] only, and the second fills empty[1].
        for (int i = 0; i < 12; i++) if (list.GetChildAt(i).icon == null) empty.Add(list.GetChildAt(i).asButton);
        int exceptions = Engine.exceptionCount;
        Assert.True(UiDriver.Tap(UiDriver.Find("MainUI/btn_buy")));
        Assert.NotNull(empty[0].icon);
        Assert.Null(empty[1].icon);
        Assert.True(UiDriver.Tap(UiDriver.Find("MainUI/btn_buy")));
        Assert.Null(empty[2].icon);
        int level = int.Parse(empty[0].title);
        // Both cells hold bought heroes of the same level. Dragging one onto the other empties the
        // source and leaves one hero one level higher in the target.
        Assert.True(UiDriver.Drag(empty[0], empty[1]));
        Frames(30);
        Assert.Null(empty[0].icon);
        Assert.Equal((level + 1).ToString(), empty[1].title);
        Assert.Equal(exceptions, Engine.exceptionCount);
    }

    [Fact]
    public void DeathInTheFirstHalfFailsAndInTheSecondOffersARevive()
    {
        Battle(4, null);
        // A penalty of 1,000,000 drains any health. On index 0 of four tiles, the first half of
        // the path, death opens the fail window.
        Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, 1000000, 0);
        Frames(2);
        Assert.True(MainUI.gcom_gameFailUI != null && MainUI.gcom_gameFailUI.isShowing);
        Assert.False(MainUI.gcom_gameFireUI.isShowing);

        var pc = Battle(6, null);
        // Four jumps over six tiles put the hero on index 4, in the second half, so death offers a
        // revive in lookAdsUI instead.
        for (int i = 0; i < 4; i++) Tap("btn_jump");
        Assert.Equal(4, pc.s_index_pos);
        Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, 1000000, 0);
        Frames(2);
        Assert.True(MainUI.gcom_lookAdsUI.isShowing);
        Assert.Equal(0, MainUI.gcom_lookAdsUI.fuhuo_index);
        Assert.False(MainUI.gcom_gameFailUI.isShowing);
        // The reward broadcast closes the offer and brings the hero back with health above zero. A
        // second death here ends in the fail window with no revive offered.
        Messenger.Broadcast(PlayerEvent.evt_reward_index_6);
        Frames(2);
        Assert.False(MainUI.gcom_lookAdsUI.isShowing);
        Assert.True(PlayerController.atplayerXue > 0);

        Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, 1000000, 0);
        Wait(5f);
        Assert.False(MainUI.gcom_lookAdsUI.isShowing);
        Assert.True(MainUI.gcom_gameFailUI.isShowing);
    }

    [Fact]
    public void TheTutorialGuidesJumpAttackAndFinishes()
    {
        var steps = new List<string>();
        Messenger.AddListener<int, int>(PlayerEvent.evt_guide_state, (i, t) => steps.Add(i + "," + t));
        // Level 1 with guide 0 runs the tutorial. Enemy(2) on di3 makes the path jump, attack,
        // then jump onto the last of three tiles, which wins and sets the guide pref to 1.
        Battle(3, () => Enemy(2), guanka: 1, guide: 0);
        Assert.True(MainUI.gcom_gameFireUI.visible);
        Tap("btn_jump");
        Tap("btn_attack");
        Tap("btn_jump");
        Frames(1);
        Assert.Equal(new[] { "1,0", "2,0", "1,0", "3,0" }, steps);
        Assert.Equal(1, PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou));
        Assert.True(MainUI.gcom_gameSuccessUI.isShowing);
    }
}
