/*
 * Grants the boss box's diamond reward and advances to the next boss. OnShown reads the amount
 * from the boss config for the current level. Claiming gives it once, and a completed rewarded ad
 * (index 9) gives it three times. Either path saves the new total, raises the boss level,
 * broadcasts evt_merge_diamond and hides.
 */
using System;
using FairyGUI;
using UnityEngine;

public class BoxUI : Window
{
    int diamond_number = 0;
    GButton btn_get;
    GButton btn_ads;
    protected override void OnInit()
    {
        base.OnInit();
        this.contentPane = UIPackage.CreateObject("JumpRun", "BoxUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        Center();
        this.sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        contentPane.GetChild("btn_close").onClick.Add((() =>
        {
            Hide();
        }));

        btn_get = contentPane.GetChild("btn_get").asButton;
        btn_ads = contentPane.GetChild("btn_ads").asButton;

        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(75);
        contentPane.GetChild("des").text = LanguageManger.OnLanguageChage(76);
        btn_get.title = LanguageManger.OnLanguageChage(16);
        btn_ads.title=LanguageManger.OnLanguageChage(67);



        btn_get.onClick.Add((() =>
        {
            OnAddDiamond(1);
        }));
        btn_ads.onClick.Add((() =>
        {
            AdsManger.GetInstance().showRewardVideoAd(9);
        }));

        Messenger.AddListener(PlayerEvent.evt_reward_index_9, OnAds);
    }

    protected override void OnShown()
    {
        int bossLevel= PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
        // Read at show time, before OnNextBoss raises the level, so the amount belongs to the
        // level current when the box opened; that level must be a valid index into
        // cfg_bossData_list.
        diamond_number = InitData.cfg_bossData_list[bossLevel].RewardNumber2;

        contentPane.GetChild("txt_zuanshi").text = "x" + diamond_number;
      
    }

    protected override void OnUpdate()
    {
        btn_ads.visible= AdsManger.GetInstance().loadRewardVideoAd();
    }

    private void OnAddDiamond(int beishu)
    {
        // beishu multiplies the configured amount; the get button passes 1, so a RewardNumber2 of
        // 20 adds 20, while OnAds adds 60.
        int diamond_num = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + diamond_number * beishu;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond_num);
        OnNextBoss();
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
        Hide();
    }

    private void OnAds()
    {
        int diamond_num = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + diamond_number*3;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond_num);
        OnNextBoss();
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
        Hide();
    }

    private void OnNextBoss()
    {
        MainUI.GetInstance().OnShowBox(false);
        int boss_lv = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
        PlayerPrefs.SetInt(PlayerDataInfo.data_main_boss_level,boss_lv+1);
        MainUI.GetInstance().OnBossShow(1);
        
        // Range with int arguments excludes the upper bound, so rd is 1 to 9; values 3 to 9 show
        // the dialog, 7 chances in 9.
        int rd = UnityEngine.Random.Range(1, 10);
        if (rd > 2)
        {
            MainUI.GetInstance().OnDialog(0, 1);
        }
    }
}
