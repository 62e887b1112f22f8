/*
 * Offers limited diamond top-ups through rewarded ads. data_diamond_add_number holds the remaining
 * count, and each completed ad (reward index 15) adds 5 diamonds and uses one top-up. OnShown
 * enables the button and shows the count.
 */
using FairyGUI;
using UnityEngine;

public class DiamondAddUI : Window
{
    GTextField txt_tip;
    GButton btn_ads;
    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("JumpRun", "DiamondAddUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        Center();
        this.sortingOrder = 2;
        txt_tip = contentPane.GetChild("txt_tip").asTextField;
        btn_ads = contentPane.GetChild("btn_ads").asButton;
        contentPane.GetChild("btn_close").onClick.Add((() =>
        {
            Hide();
        }));
        btn_ads.onClick.Add((() =>
        {
            int time = PlayerPrefs.GetInt(PlayerDataInfo.data_diamond_add_number);
            // The click only starts an ad while top-ups remain, even if the button is enabled.
            if (time>0)
            {
                AdsManger.GetInstance().showRewardVideoAd(15);
            }
        }));
        Messenger.AddListener(PlayerEvent.evt_reward_index_15, OnAddDiamond);
    }

    private void OnAddDiamond()
    {
        int diamond_num = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        diamond_num += 5;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond_num);
        // The count is lowered only when the reward arrives, so an ad that never completes uses
        // nothing.
        int time = PlayerPrefs.GetInt(PlayerDataInfo.data_diamond_add_number)-1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_diamond_add_number, time);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
        Hide();
    }

    protected override void OnUpdate()
    {
        // Visibility follows ad readiness each frame, separately from enabled, which follows the
        // count.
        btn_ads.visible = AdsManger.GetInstance().loadRewardVideoAd();
    }


    protected override void OnShown()
    {
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_diamond_add_number) <= 0)
        {
            // Disables the button when no top-ups are left, and enables it again once the count
            // is refilled.
            btn_ads.enabled = false;
        }
        else
        {
            btn_ads.enabled = true;
        }
        // Text 110 is followed directly by the remaining count.
        txt_tip.text = LanguageManger.OnLanguageChage(110)+ PlayerPrefs.GetInt(PlayerDataInfo.data_diamond_add_number);


    }
}
