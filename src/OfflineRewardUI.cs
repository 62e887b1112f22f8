/*
 * Offline-earnings window. A caller sets the static offlineGold before showing it, and OnShown
 * displays that amount formatted. Either button credits gold through MainUI, resets the offline
 * timer and hides the window. The plain button pays offlineGold. The ad button requests reward
 * video 4, and that video's event pays offlineGold times COUNT_ADS_REWARD.
 */
using UnityEngine;
using System.Numerics;
using FairyGUI;

public class OfflineRewardUI : FairyGUI.Window
{
    public static BigInteger offlineGold;

    private GButton btn_get;
    private GButton btn_ads;


    protected override void OnInit()
    {
       
        this.contentPane = UIPackage.CreateObject("JumpRun", "OfflineRewardUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, FairyGUI.RelationType.Size);
        this.Center();
        // Sorting order 6 places this window above the order 2 used by the other windows shown
        // here.
        this.sortingOrder = 6;
        this.position = new UnityEngine.Vector3(0, 0, -300);


        btn_get = contentPane.GetChild("btn_get").asButton;
        btn_ads = contentPane.GetChild("btn_ads").asButton;


        btn_ads.title = "x" + PlayerDataInfo.COUNT_ADS_REWARD.ToString();

        contentPane.GetChild("title").text = LanguageManger.OnLanguageChage(1);
        contentPane.GetChild("dec").text = LanguageManger.OnLanguageChage(2);
        btn_get.onClick.Add(()=> {
            OnMoneySpeed();
        }); ;

        btn_ads.text ="[size=50]"+ LanguageManger.OnLanguageChage(3)+ "[/size] x" + PlayerDataInfo.COUNT_ADS_REWARD;


        // ** ads speed
        btn_ads.onClick.Add(() => {
            AdsManger.GetInstance().showRewardVideoAd(4);
        });

        Messenger.AddListener(PlayerEvent.evt_reward_index_4, OnAdsSpeed);
    }


    protected override void OnShown()
    {
        contentPane.GetChild("txt_gold").text = "  "+MathChange.OnChangeGlodNumber(offlineGold.ToString());

    }

    void OnMoneySpeed() {
        MainUI.GetInstance().OnGoldAdd(offlineGold.ToString());
        TimeManger.OnResetOfflineTime();
        Hide();
    }

    void OnAdsSpeed() {
        // BigInteger keeps the multiplied amount exact at any size. For example, offlineGold 1500
        // with a reward of 3 credits "4500".
        MainUI.GetInstance().OnGoldAdd((offlineGold * PlayerDataInfo.COUNT_ADS_REWARD).ToString());
        TimeManger.OnResetOfflineTime();
        Hide();
    }

    protected override void OnUpdate()
    {
        // This is checked every frame, so the ad button shows only while a reward video reports as
        // loaded.
        btn_ads.visible = AdsManger.GetInstance().loadRewardVideoAd();
    }
}
