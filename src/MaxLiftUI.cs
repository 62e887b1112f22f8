/*
 * Window that offers a hero lift. The close button notifies MainUI and hides the window. The ad
 * button requests reward video 7, and that video's completion event, registered in OnInit, runs
 * OnAdsGetLift, which saves the lift, flashes a tip panel and hides the window.
 */
using UnityEngine;

public class MaxLiftUI : FairyGUI.Window {


    protected override void OnInit()
    {
        this.contentPane = FairyGUI.UIPackage.CreateObject("JumpRun", "MaxLiftUI").asCom;
        FairyGUI.GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(FairyGUI.GRoot.inst, FairyGUI.RelationType.Size);
        this.Center();
        this.sortingOrder = 2;
        this.contentPane.GetChild("btn_close").onClick.Add(() => {
            MainUI.GetInstance().OnMaxLiftCall();
            this.Hide();
        });


        // * 4倍领取
        contentPane.GetChild("btn_ads").onClick.Add(()=> {
            AdsManger.GetInstance().showRewardVideoAd(7);
        });


        Messenger.AddListener(PlayerEvent.evt_reward_index_7, OnAdsGetLift);
    }

    protected override void OnUpdate()
    {
        contentPane.GetChild("btn_ads").visible = AdsManger.GetInstance().loadRewardVideoAd();
    }


    void OnAdsGetLift() {
        Debug.Log(" OnAdsGetLift ");
        int heroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        // The target hero is the top hero id minus 8, with a floor of 1. A top id of 12 gives 4,
        // and a top id of 5 gives 1.
        int targetId = heroId - 8 > 0 ? heroId - 8 : 1;
        Debug.Log(" OnAdsGetLift  heroid == "+ targetId);
        // The value is saved as "count#heroId". RewardUI splits it on '#' and parses the count, so
        // this format must stay the same.
        PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_hero_id, "4#" + targetId.ToString());
        MainUI.GetInstance().OnMaxLiftCall();
        var tipui =  FairyGUI.UIPackage.CreateObject("JumpRun", "LiftTipUI").asCom;
        FairyGUI.GRoot.inst.AddChild(tipui);
        tipui.MakeFullScreen();
        tipui.AddRelation(FairyGUI.GRoot.inst, FairyGUI.RelationType.Size);
        tipui.sortingOrder = 2;
        // This centres the tip horizontally. For example, a root 1334 high and a tip 200 high give
        // y = (1334 + 200) / 2 = 767.
        tipui.position = new Vector3(FairyGUI.GRoot.inst.width/2, (FairyGUI.GRoot.inst.height + tipui.height) / 2, 0);
        // The tip panel is disposed 1.5 s later, independently of this window, which hides at
        // once.
        FairyGUI.GTween.DelayedCall(1.5f).OnComplete(()=> {
            tipui.Dispose();
        });

        this.Hide();
    }
}
