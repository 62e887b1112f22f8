/*
 * Runs a timed input-sequence panel that shows one icon per letter ("a" or "j") of
 * PlayerController's targe_buff and counts down a bar while the player enters it. OnShown sizes
 * the bar and list from the sequence and resets the shared MainUI timers. OnBuff, called through
 * evt_buff_open, receives the letters entered so far, fades the finished icons, hints the next
 * letter over evt_guide_state, and hides the panel when told the input no longer matches. OnHide
 * clears the lists and closes input through PlayerController.isBuffOnOrOff.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class BuffUI : Window
{

    GList vir_list;
    GProgressBar bar_time;
    /// <summary>
    /// Seconds since the panel was shown; static, so it is shared by every BuffUI and reset in
    /// OnShown.
    /// </summary>
    public static float at_time = 0;//攻击总时间
    public int show_type = 0;//屏幕顶部 0 ,屏幕中部 1
    private string targe_buff;

    public List<string> buffs = new List<string>();//buff 显示，全部显示
    public List<string> buff_games = new List<string>();//buff 执行，颜色随着减少

    /// <summary>
    /// False until the first letter is entered; decides whether OnUpdate adds time to
    /// MainUI.fanying_time or MainUI.xulie_time.
    /// </summary>
    private bool isTestTime = false;

    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("JumpRun", "BuffUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        Center();
        this.sortingOrder = 3;


    


        bar_time = contentPane.GetChild("bar_time").asProgress;
        Messenger.AddListener<string, bool, int>(PlayerEvent.evt_buff_open, OnBuff);

       
       

        vir_list = contentPane.GetChild("vir_list").asList;
        Messenger.AddListener(PlayerEvent.evt_boss_refre_buff, OnShowInit);
    }

    float fanying_over_time = 0;
    protected override void OnUpdate()
    {
        at_time += Time.deltaTime;
        // The bar counts in hundredths of a second: with seqTimes 1.5 and a four-letter sequence,
        // max is 600 and the value reaches 0 after 6 seconds.
        bar_time.value = bar_time.max - at_time * 100;
        if (bar_time.value <= 0)
        {
            // After the bar empties, a second countdown starting at
            // Count_Battle_xulie_shengli_time * 100 drains at 100 per second; only when it is used
            // up is the timeout recorded and reported to PlayerController with show_type.
            fanying_over_time -= Time.deltaTime * 100;
            if (fanying_over_time <= 0)
            {
                string time_s = PlayerPrefs.GetString(PlayerDataInfo.data_danju_fanying_time);
                time_s = time_s + "#" + 0.7119f;
                PlayerPrefs.SetString(PlayerDataInfo.data_danju_fanying_time, time_s);
                PlayerController.GetInstance().OnXBossBuffTimeOver(show_type);

            }

        }

        if (!isTestTime)
        {
            MainUI.fanying_time += Time.deltaTime;
        }
        else
        {
          
            MainUI.xulie_time += Time.deltaTime;
        }
        //断连击计时
        MainUI.xulei_success_time += Time.deltaTime;

    }
    protected override void OnShown()
    {
        MainUI.xulei_success_time = 0;
        MainUI.xulie_time = 0;
        MainUI.fanying_time = 0;
        isTestTime = false;
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) == 1)
        {
            contentPane.GetTransition("t_new").Play();
        }

        fanying_over_time = PlayerDataInfo.Count_Battle_xulie_shengli_time * 100;


        // Input opens 0.35 seconds after showing; OnBuff subtracts the same 0.35 from the reaction
        // time, and the total-time log adds it.
        GTween.DelayedCall(0.35f).OnComplete(() =>
         {
             PlayerController.isBuffOnOrOff = true;
         });


        targe_buff = PlayerController.GetInstance().targe_buff;

        int levels = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) - 1;

        // Level numbers above 1000 wrap into 501 to 1000: 1001 becomes 501, and 1500 becomes 1000
        // because a remainder of 0 maps to 500.
        if (levels > 1000)
        {
            levels = 500 + (levels % 500 == 0 ? 500 : levels % 500);
        }

        float seqTimes = 1;
        if (MainUI.GetInstance().liLian_Model != EnumLiLianModel.None)
        {
            seqTimes = PlayerPrefs.GetFloat(PlayerDataInfo.data_xulie_times);
            // Outside the None liLian_Model, the per-letter time comes from PlayerPrefs, and
            // data_fanying_time is added to the max as is, not scaled by 100.
            bar_time.max = seqTimes * targe_buff.Length * 100 + PlayerPrefs.GetFloat(PlayerDataInfo.data_fanying_time);
        }
        else
        {
            seqTimes = InitData.cfg_levelData_list[levels].SeqTime;
            bar_time.max = seqTimes * targe_buff.Length * 100;
        }
        at_time = 0;
        buff_games.Clear();
        // Background and bar widths grow with the sequence length, 120 and 110 per letter.
        contentPane.GetChild("n5").width = 120 * targe_buff.Length;
        contentPane.GetChild("bar_time").width = 110 * targe_buff.Length;
        OnShowInit();
        Debug.Log("-----总时间----------------" +( bar_time.max+ 0.35f));



        // Hints the first letter; Substring(0, 1) needs a non-empty sequence.
        if (targe_buff.Substring(0, 1) == "a")
        {
            Messenger.Broadcast <int, int>(PlayerEvent.evt_guide_state, 2, 1);

        }
        else if (targe_buff.Substring(0, 1) == "j")
        {
            Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 1, 1);
        }

    }

    /// <summary>
    /// 监听buff，当存在buff时，更改新的buff状态
    /// </summary>
    /// <param name="entered"></param>
    /// <param name="isFoundBuff"></param>
    private void OnBuff(string entered, bool isFoundBuff, int typeBuff)
    {
        Debug.Log(entered + "   typeBuff  ==   " + typeBuff + "  targe_buff= " + targe_buff);
        // entered holds every letter typed so far, so its length is also the position of the next
        // expected letter.
        if (entered.Length>0)
        {
            if (entered.Length==1)// 第一次点击，时间间歇不算入反应时间
            {
                isTestTime = true;
                // Subtracts the 0.35-second delay before input opens, so that delay is not counted
                // as reaction time.
                MainUI.fanying_time -= 0.35f;
            }
            // A finished sequence has no next letter to hint.
            if (entered.Length < targe_buff.Length)
            {
                Debug.Log("  targe_buff.Substring =        " + targe_buff.Substring(entered.Length, 1));
                if (targe_buff.Substring(entered.Length, 1) == "a")
                {
                    Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 2, 1);

                }
                else if (targe_buff.Substring(entered.Length, 1)== "j")
                {
                    Messenger.Broadcast<int, int>(PlayerEvent.evt_guide_state, 1, 1);
                }
            }
        }
        if (typeBuff==1)
        {
            contentPane.GetChild("n9").visible = false;
        }
       
        // Rebuilt from scratch on each call, so buff_games always mirrors entered rather than
        // accumulating.
        buff_games.Clear();
        for (int a = 0; a < entered.Length; a++)
        {
            buff_games.Add(entered.Substring(a, 1));
        }
        OnSetVirList();
        // A false isFoundBuff ends the sequence at once; OnHide then resets the shared state.
        if (!isFoundBuff)
        {
            Hide();
        }

    }

    /// <summary>
    /// 初始化buff序列列表
    /// </summary>
    private void OnShowInit()
    {
        // Reads the sequence from PlayerController rather than the field, because this also runs
        // on evt_boss_refre_buff, independently of OnShown.
        string targe_buff = PlayerController.GetInstance().targe_buff;
        buffs.Clear();
        for (int a = 0; a < targe_buff.Length; a++)
        {
            buffs.Add(targe_buff.Substring(a, 1));
        }

        // This renderer draws every icon fully visible; OnSetVirList switches to RenderListItem,
        // which hides the entered ones.
        vir_list.itemRenderer = RenderListItemInit;
        vir_list.numItems = targe_buff.Length;
    }
    /// <summary>
    /// 初始化显示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    private void RenderListItemInit(int index, GObject obj)
    {

        GButton item = (GButton)obj;
        vir_list.GetChildAt(index).visible = true;
        item.GetChild("icon").asLoader.alpha = 1;
        if (buffs[index] == "a")
        {
            item.GetChild("icon").asLoader.url = "ui://JumpRun/daji";

        }
        else if (buffs[index] == "j")
        {
            item.GetChild("icon").asLoader.url = "ui://JumpRun/sunyi";
        }
    }

    /// <summary>
    /// 执行buff过程中，把已经执行的buff刷新
    /// </summary>
    private void OnSetVirList()
    {
        string targe_buff = PlayerController.GetInstance().targe_buff;
        buffs.Clear();
        for (int a = 0; a < targe_buff.Length; a++)
        {
            buffs.Add(targe_buff.Substring(a, 1));
        }



        vir_list.itemRenderer = RenderListItem;
        vir_list.numItems = targe_buff.Length;
    }

    private void RenderListItem(int index, GObject obj)
    {

        GButton item = (GButton)obj;
        if (buffs[index] == "a")
        {
            item.GetChild("icon").asLoader.url = "ui://JumpRun/daji";

        }
        else if (buffs[index] == "j")
        {
            item.GetChild("icon").asLoader.url = "ui://JumpRun/sunyi";
        }

        // Items whose index is below buff_games.Count are already entered and get alpha 0; the
        // newest one, when it matches the target letter, also plays the hecheng effect, destroyed
        // after 0.3 seconds.
        if (buff_games.Count > 0)
        {
            if ((index == buff_games.Count - 1) && buff_games[buff_games.Count - 1] == buffs[index])
            {
                item.GetChild("icon").asLoader.alpha = 0;
                GGraph effect = item.GetChild("effect").asGraph;

                var assetGameObject = Resources.Load("Effects/hecheng");
                var gameObject = (GameObject)UnityEngine.Object.Instantiate(assetGameObject);
                GoWrapper go = new GoWrapper(gameObject);
                effect.SetNativeObject(go);
                UnityEngine.Object.Destroy(go.gameObject, 0.3f);
            }

            if (buff_games.Count > index)
            {
                item.GetChild("icon").asLoader.alpha = 0;
            }
        }

    }

    protected override void OnHide()
    {
        buffs.Clear();
        buff_games.Clear();
        PlayerController.isBuffOnOrOff = false;

        PlayerController.GetInstance().buff_str = string.Empty;


        // Setting numItems to 0 empties the list, so the next OnShown starts without old icons.
        vir_list.itemRenderer = RenderListItem;
        vir_list.numItems = 0;
    }
}
