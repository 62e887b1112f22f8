// The game's own classes (Messenger, TimeManger, VibrationManger) and the ad service's payout, in-process
// through the game's code on the live Main scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

static class LiveGame
{
    // (Re)loads Main as a return from battle does, the windows closed first.
    internal static MainUI LoadMain()
    {
        Program.RegisterScenes();
        foreach (var w in GRoot.inst._children.OfType<Window>().ToList()) w.Hide();
        if (Engine.activeScene == "") Engine.LoadFirstScene("Main");
        else SceneManager.LoadScene("Main");
        Frames(5);
        return MainUI.GetInstance();
    }

    internal static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    internal static void Tap(string path) => Assert.True(UiDriver.Tap(UiDriver.Find(path)), path);

    // What the game logs (Debug.Log goes to standard error) while the action runs, then frames until the log
    // satisfies `until` (10 s at most).
    internal static string Log(Action action, Func<string, bool> until = null)
    {
        var log = new StringWriter();
        var old = Console.Error;
        Console.SetError(log);
        try
        {
            action();
            for (int i = 0; until != null && !until(log.ToString()) && i < 1000; i++)
            {
                Engine.Frame();
                System.Threading.Thread.Sleep(10);
            }
        }
        finally
        {
            Console.SetError(old);
        }
        return log.ToString();
    }

    internal static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
}

public class OwnClassesTests
{
    // Messenger + AdsManger: LiLianUI registers evt_reward_index_11 once, in its first OnInit; after a battle and the
    // return to Main its ad still rerolls the mode, paid on the frame after the ad and counted in the daily ads task.
    [Fact]
    public void TheTrainingAdStillRerollsAfterASceneLoadAndPaysOnALaterFrame()
    {
        LiveGame.LoadMain();
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_guanka, 21);
        LiveGame.Tap("MainUI/btn_lilian");
        Assert.True(MainUI.gcom_liLianUI.isShowing);
        MainUI.gcom_liLianUI.Hide();
        SceneManager.LoadScene("guanka1");
        LiveGame.Frames(3);
        var main = LiveGame.LoadMain();
        LiveGame.Tap("MainUI/btn_lilian");

        int model = PlayerPrefs.GetInt(PlayerDataInfo.data_battle_model);
        string ads = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_ads);
        LiveGame.Tap("LiLianUI/btn_model");
        Assert.Equal(model, PlayerPrefs.GetInt(PlayerDataInfo.data_battle_model));
        Assert.Equal(ads, PlayerPrefs.GetString(PlayerDataInfo.data_today_task_ads));
        LiveGame.Frames(1);
        int rerolled = PlayerPrefs.GetInt(PlayerDataInfo.data_battle_model);
        Assert.NotEqual(model, rerolled);
        Assert.Equal((EnumLiLianModel)rerolled, main.liLian_Model);
        Assert.Equal(InitData.cfg_lilianModelData_list[rerolled].Name, UiDriver.Find("LiLianUI/txt_moshi").text);
        string[] before = ads.Split('#'), after = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_ads).Split('#');
        Assert.Equal(int.Parse(before[1]) + 1, int.Parse(after[1]));
        MainUI.gcom_liLianUI.Hide();
    }

    // Messenger's own rules: a broadcast nobody listens to (LookAdsUI's unreachable evt_reward_index_13) does nothing;
    // one- and three-argument listeners get the arguments (no-argument: the ad above, two: the miss below);
    // the quit (MessengerHelper going) clears every listener.
    [Fact]
    public void BroadcastsReachTheirListenersNoneIsHarmlessAndQuitClearsThem()
    {
        var saved = new Dictionary<string, Delegate>(Messenger.eventTable);
        try
        {
            Messenger.Broadcast(PlayerEvent.evt_reward_index_13);
            Messenger.Broadcast<int, int>("evt_nobody", 1, 2);
            var got = new List<string>();
            Messenger.AddListener<int>("evt_one", a => got.Add("1:" + a));
            Messenger.AddListener<string, bool, int>("evt_three", (a, b, c) => got.Add("3:" + a + b + c));
            Messenger.Broadcast("evt_one", 5);
            Messenger.Broadcast("evt_three", "a", true, 2);
            Assert.Equal(new[] { "1:5", "3:aTrue2" }, got);

            UnityEngine.Object.Destroy(new GameObject("MessengerHelper").AddComponent<MessengerHelper>().gameObject);
            Engine.Frame();
            Assert.Empty(Messenger.eventTable);
        }
        finally
        {
            Messenger.eventTable = saved;
        }
    }

    // VibrationManger: a swing at nothing (PlayerController's evt_error_time with 3) vibrates through GameFireUI,
    // and not once SetUI's toggle has turned data_vibration_state off.
    [Fact]
    public void AMissVibratesOnlyWhileTheSettingsToggleIsOn()
    {
        var main = LiveGame.LoadMain();
        if (MainUI.gcom_gameFireUI == null)
        {
            // Made as the first battle makes it, during the fight guide.
            int guide = PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou);
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 0);
            MainUI.gcom_gameFireUI = new GameFireUI();
            MainUI.gcom_gameFireUI.Show();
            MainUI.gcom_gameFireUI.Hide();
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, guide);
        }
        MainUI.index_test = 1;
        main.liLian_Model = EnumLiLianModel.TiaoZhanModel;
        string Miss() => LiveGame.Log(() => Messenger.Broadcast<int, int>(PlayerEvent.evt_error_time, main.atHeroId, 3));
        PlayerPrefs.SetInt(PlayerDataInfo.data_vibration_state, 1);
        Assert.Contains("Handheld.Vibrate", Miss());

        LiveGame.Tap("MainUI/btn_set");
        LiveGame.Tap("SetUI/btn_vibrate");
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerDataInfo.data_vibration_state));
        Assert.DoesNotContain("Handheld.Vibrate", Miss());
        LiveGame.Tap("SetUI/btn_vibrate");
        LiveGame.Tap("SetUI/btn_close");
    }

    // TimeManger.OfflineMoneyFromNow: an offline stamp that can't be read is worth nothing, so Main's load offers
    // no offline gold (the seconds-away payout and a stamp in the future are StartupTests' focus and offline tests).
    [Fact]
    public void AnUnreadableOfflineStampOffersNothing()
    {
        LiveGame.LoadMain();
        PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 2);
        PlayerPrefs.SetString(PlayerDataInfo.data_player_offline_time, "");
        int exceptions = Engine.exceptionCount;
        LiveGame.LoadMain();
        Assert.Equal(exceptions, Engine.exceptionCount);
        Assert.True(MainUI.gcom_offlineUI == null || !MainUI.gcom_offlineUI.isShowing);
    }

    // welvabex.LyThread: work posted off the main thread runs on a later frame; a posted action that throws is
    // logged, and the rest of its batch and later posts still run.
    [Fact]
    public void PostedWorkRunsOnAFrameAndAThrowingActionLosesNoOtherWork()
    {
        LiveGame.LoadMain();
        welvabex.LyThread.init();
        var ran = new List<int>();
        var worker = new System.Threading.Thread(() =>
        {
            welvabex.LyThread.post(() => ran.Add(1));
            welvabex.LyThread.post(() => throw new InvalidOperationException("posted"));
            welvabex.LyThread.post(() => ran.Add(2));
        });
        worker.Start();
        worker.Join();
        Assert.Empty(ran);
        LiveGame.Frames(2);
        welvabex.LyThread.post(() => ran.Add(3));
        LiveGame.Frames(2);
        Assert.Equal(new[] { 1, 2, 3 }, ran);
    }
}
