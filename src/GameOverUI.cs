/*
 * Level-clear screen. OnInit builds the window once and wires its buttons. OnShown fills the
 * reward and reaction-time readouts each time the screen opens, and OnUpdate shows btn_get2 only
 * while a rewarded ad is loaded. Both claims, the plain button through OnAddGold(1) and the
 * evt_reward_index_2 message through OnAddGold3, advance the saved level and scene counters, grant
 * diamonds (and gold after a boss box), load Main and hide. Hiding runs OnHide, which reads the
 * already advanced level to pick the scene-unlock popup.
 */
using DG.Tweening;
using UnityEngine;
using FairyGUI;
using UnityEngine.SceneManagement;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;

public class GameOverUI : Window
{
    GTextField txt_zuansi;
    GTextField txt_level;
    GTextField txt_jinbi;
    GTextField txt_name;
    Transition t_first;
    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "GameOverUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 2;
        position = new Vector3(0, 0, -300);

        this.txt_zuansi = contentPane.GetChild("txt_zuanshi").asTextField;
        this.txt_level = contentPane.GetChild("txt_level").asTextField;
        this.txt_jinbi = contentPane.GetChild("txt_jinbi").asTextField;

        this.txt_name = contentPane.GetChild("txt_name").asTextField;
        this.t_first = contentPane.GetTransition("t_first");
        contentPane.GetChild("btn_get").asButton.title = LanguageManger.OnLanguageChage(16);
        // OnAddGold(1) grants the base rewards and hides the window. The scene counter is advanced
        // afterwards; this still runs because LoadScene takes effect on the next frame.
        contentPane.GetChild("btn_get").onClick.Add(() =>
        {
            OnAddGold(1);
            int oldLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_scene_number);
            oldLevel += 1;
            PlayerPrefs.SetInt(PlayerDataInfo.data_scene_number, oldLevel);
        });
        contentPane.GetChild("btn_get2").asButton.title = LanguageManger.OnLanguageChage(67);
        contentPane.GetChild("btn_get2").onClick.Add(() =>
        {
            // Rewards and the scene counter are not granted here; they arrive through
            // evt_reward_index_2, which runs OnAddGold3.
            AdsManger.GetInstance().showRewardVideoAd(2);



        });
        // OnInit runs once per window, so this handler is registered only once.
        Messenger.AddListener(PlayerEvent.evt_reward_index_2, OnAddGold3);

        contentPane.GetChild("txt_success").text = LanguageManger.OnLanguageChage(97);
        contentPane.GetChild("txt_fanyin").text = LanguageManger.OnLanguageChage(98);
        contentPane.GetChild("txt_lishi").text = LanguageManger.OnLanguageChage(99);

        // OnShown hides tu_tip again each time the screen opens, so it always starts closed.
        contentPane.GetChild("btn_tip").onClick.Add(() =>
        {
            if (!contentPane.GetChild("tu_tip").visible)
            {

                contentPane.GetChild("tu_tip").visible = true;
            }
            else
            {
                contentPane.GetChild("tu_tip").visible = false;
            }


        });

    }
    protected override void OnShown()
    {
        // The full-screen ad is skipped while the saved level is 1 or lower.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka)>1)
        {
            AdsManger.GetInstance().ShowFullScreenAd();
        }
        MainUI.GetInstance().OnLevelTimeData(PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka));
        contentPane.GetChild("tu_tip").visible = false;
        this.txt_zuansi.text = "x" + PlayerDataInfo.COUNT_DATA_DIMOND.ToString();
        // Shows three times the stored gold string, which is parsed as a BigInteger so large
        // totals cannot overflow. For example, "100" is shown through OnChangeGlodNumber("300"),
        // the same amount the plain claim grants after a boss box.
        this.txt_jinbi.text = "x" + MathChange.OnChangeGlodNumber((BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money)) * 3).ToString());
        // Every "1" character in language entry 8 is replaced by the saved level number.
        this.txt_level.text = LanguageManger.OnLanguageChage(8).Replace("1", PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
        Debug.Log(" txt_level.text == " + txt_level.text);
        MainUI.GetInstance().OnTaskTZ();
        if (PlayerController.GetInstance().isBossBox)
        {
            contentPane.GetChild("middle_jinbi").visible = true;
        }
        else
        {
            contentPane.GetChild("middle_jinbi").visible = false;
        }
        MainUI.isJiLuTime = false;
        if (GameFireUI.error_number == 0)
        {
            Debug.Log("<color=green>全部连击</color>");
            MainUI.GetInstance().OnTaskNot();
        }

        OnQuickTime();
    }
    protected override void OnUpdate()
    {
        // Polled every frame, so btn_get2 appears as soon as a rewarded ad is ready and hides
        // while none is.
        if (AdsManger.GetInstance().loadRewardVideoAd())
        {
            contentPane.GetChild("btn_get2").visible = true;

        }
        else
        {

            contentPane.GetChild("btn_get2").visible = false;
        }
    }
    /// <summary>
    /// Diamonds rise by COUNT_DATA_DIMOND × beisu; with a count of 5 and beisu 1, that is +5. Gold
    /// is granted only after a boss box.
    /// </summary>
    void OnAddGold(int beisu)
    {

        MainUI.gcom_main_ui.position = new Vector3(0, 0, 0);
        MainUI.isClickGame = true;
        if (PlayerController.GetInstance().isBossBox)
        {
            MainUI.GetInstance().OnGoldAdd((BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money))*3).ToString());
        }

        int level = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
        level += 1;
        // The level is saved before Hide so that OnHide sees the new value.
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_guanka, level);
        int oldDimond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        oldDimond += (PlayerDataInfo.COUNT_DATA_DIMOND* beisu);
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, oldDimond);
        // Time.time counts from app start, so a stored start time larger than it gives a negative
        // difference, which the next line clamps to zero.
        float useTime = Time.time - PlayerPrefs.GetFloat(PlayerDataInfo.data_fire_game_time);
        useTime = useTime > 0 ? useTime : 0;
        MainUI.GetInstance().OnGetTotalTime(1, useTime);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);

        SceneManager.LoadScene("Main");
        Hide();
    }
    /// <summary>
    /// Repeats OnAddGold's steps for the rewarded path, but with three times the diamonds and nine
    /// times the stored gold. For example, "100" grants 900, against 300 from the plain button.
    /// </summary>
    void OnAddGold3()
    {
        int oldLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_scene_number);
        oldLevel += 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_scene_number, oldLevel);

        MainUI.gcom_main_ui.position = new Vector3(0, 0, 0);
        MainUI.isClickGame = true;
        // Clamped as in OnAddGold, for a start time saved in an earlier session.
        float useTime = Time.time - PlayerPrefs.GetFloat(PlayerDataInfo.data_fire_game_time);
        useTime = useTime > 0 ? useTime : 0;

        int level = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
        level += 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_guanka, level);
        if (PlayerController.GetInstance().isBossBox)
        {
            MainUI.GetInstance().OnGoldAdd((BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money))*3*3).ToString());
        }

        int oldDimond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        oldDimond += (PlayerDataInfo.COUNT_DATA_DIMOND * 3);
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, oldDimond);
        MainUI.GetInstance().OnGetTotalTime(1, useTime);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);

        SceneManager.LoadScene("Main");
        Hide();
    }
    /// <summary>
    /// After either claim, saved level − 1 is the level just cleared. Once the new level is above
    /// 2, each scene config whose LockLevel equals that cleared level opens SceneOPenUI for its
    /// scene. For example, clearing level 4 gives level 5 and opens the scenes with LockLevel 4.
    /// </summary>
    protected override void OnHide()
    {
        Debug.Log("关闭成功界面===========================");

        for (int i = 1; i <= InitData.cfg_sceneData_list.Count; i++)
        {
            if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) > 2 && InitData.cfg_sceneData_list[i].LockLevel == PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) - 1)
            {

                if (MainUI.gcom_sceneopenUI == null)
                {
                    MainUI.gcom_sceneopenUI = new SceneOPenUI();
                }
                SceneOPenUI.sceneName = InitData.cfg_sceneData_list[i].UnitySceneName;
                MainUI.gcom_sceneopenUI.Show();
                Debug.Log("成功huoqu===========================" + InitData.cfg_sceneData_list[i].UnitySceneName);
            }

        }
        // When the new level is one past Count_Battle_model_open, the popup also opens for the
        // fixed scene "guanka21". If a config match above also fired, this assignment replaces its
        // scene name.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) == PlayerDataInfo.Count_Battle_model_open+1)
        {

            if (MainUI.gcom_sceneopenUI == null)
            {
                MainUI.gcom_sceneopenUI = new SceneOPenUI();
            }
            SceneOPenUI.sceneName = "guanka21";
            MainUI.gcom_sceneopenUI.Show();
        }



        Umeng.GA.FinishLevel((PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) - 1).ToString());

        contentPane.GetChild("tu_star").visible = false;
    }
    /// <summary>
    /// Sums the '#'-separated times and divides by one less than the piece count. For example,
    /// "0#0.5#0.7" sums to 1.2 over 2, giving 0.6. The result then updates the best time, the trend
    /// arrow, both texts and the rating band.
    /// </summary>
    void OnQuickTime()
    {
        string[] time_array = PlayerPrefs.GetString(PlayerDataInfo.data_danju_fanying_time).Split('#');
        Debug.Log("00000==" + PlayerPrefs.GetString(PlayerDataInfo.data_danju_fanying_time));
        float _ave_time = 0;
        for (int i = 0; i < time_array.Length; i++)
        {
            _ave_time += float.Parse( time_array[i]);
        }
        _ave_time = (_ave_time*1.0f)/(time_array.Length-1);
        // A result near zero, negative, or undefined (no time recorded this run) is replaced by the default 0.7119.
        if (!(_ave_time > 0.0001))
        {
            _ave_time = 0.7119f;
        }
        // Pads with zeros so Substring(0,5) cannot overrun a short string, then cuts to five
        // characters. So 0.6 becomes "0.60000" and then "0.600", and 0.71234 becomes "0.712".
        _ave_time = float.Parse((_ave_time.ToString() + "0000").Substring(0,5));
        Debug.Log("<color=red>结算时间 ===</color> " + _ave_time);
        float _quick_time = PlayerPrefs.GetFloat(PlayerDataInfo.data_quick_fanying_time);
        float _last_time = PlayerPrefs.GetFloat(PlayerDataInfo.data_last_fanying_time);
        // A new best is saved, and t_first plays unless it is already playing.
        if (_ave_time < _quick_time)
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_quick_fanying_time, _ave_time);
            _quick_time = _ave_time;
            if (!t_first.playing)
            {
                t_first.Play(); 
            }
            

        }
        // _last_time is overwritten only at the end, so this compares against the previous run. A
        // faster run gets a green arrow rotated 180°, and any other run gets a red upright arrow.
        if (_ave_time < _last_time)
        {
            contentPane.GetChild("tu_up").rotation = 180;
            contentPane.GetChild("tu_up").asImage.color = Color.green;
        }
        else
        {
            contentPane.GetChild("tu_up").rotation = 0;
            contentPane.GetChild("tu_up").asImage.color = Color.red;
        }
        contentPane.GetChild("txt_at_time").text = _ave_time.ToString() + "s";
        contentPane.GetChild("txt_quick_time").text =  _quick_time.ToString() + "s";
        OnGetJSid(_ave_time);
        PlayerPrefs.SetFloat(PlayerDataInfo.data_last_fanying_time, _ave_time);

    }
    /// <summary>
    /// Matches bands on (JSTime0, JSTime1], so 0.6 falls in a 0.5–0.6 band but not in one starting
    /// at 0.6. The texts use Chinese, Vietnamese or, for any other language, English. With no match
    /// the texts keep their earlier values; with several matches, the last one wins.
    /// </summary>
    void OnGetJSid(float _fyTime)
    {
        for (int i = 1; i <= InitData.cfg_jsTimeData_list.Count; i++)
        {
            if (_fyTime > InitData.cfg_jsTimeData_list[i].JSTime0 && _fyTime <= InitData.cfg_jsTimeData_list[i].JSTime1)
            {
                string ColorName = InitData.cfg_jsTimeData_list[i].Color;

                if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
                {
                    contentPane.GetChild("txt_des").text = InitData.cfg_jsTimeData_list[i].Name;
                    txt_name.text = "[color=#" + ColorName + "]" + InitData.cfg_jsTimeData_list[i].Des + "[/color]";
                }
                else if (MainUI.language == SystemLanguage.Vietnamese )
                {
                    contentPane.GetChild("txt_des").text = InitData.cfg_jsTimeData_list[i].Name_vietnamese;
                    txt_name.text = "[color=#" + ColorName + "]" + InitData.cfg_jsTimeData_list[i].Des_vietnamese + "[/color]";
                }
                else  
                {
                    contentPane.GetChild("txt_des").text = InitData.cfg_jsTimeData_list[i].Name_english;
                    txt_name.text = "[color=#" + ColorName + "]" + InitData.cfg_jsTimeData_list[i].Des_english + "[/color]";
                }

                // The same string feeds the [color=#…] markup above and this parse, so config
                // colours are held without a leading '#'.
                ColorUtility.TryParseHtmlString("#" + ColorName, out Color bandColor);

                contentPane.GetChild("tu_color").asGraph.color = bandColor;
            }
        }
    }
}
