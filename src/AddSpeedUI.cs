/*
 * Offers the player a timed speed-up and records the result in PlayerPrefs. It can be paid with
 * stored diamonds or earned by watching a rewarded ad. OnInit builds the window once and wires the
 * buttons, and OnShown sets the price before each showing. Both purchase paths push the
 * data_shouyi_jiaben value forward and set COUNT_DATA_BEILV to 2 before hiding. The diamond path
 * also deducts the price and saves data_gudie_jiasu_number as 1, so every later showing charges
 * COUNT_ADDSPEED_DIAMOND.
 */
using FairyGUI;
using UnityEngine;

public class AddSpeedUI : Window
{
    private GButton btn_zuanshi;
    private int needMoney = 0;
    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("JumpRun", "AddSpeedUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        Center();
        this.sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);
      

        contentPane.GetChild("txt_beishu").text = "x"+PlayerDataInfo.COUNT_DIAMOND_BEISHU.ToString();
        contentPane.GetChild("btn_close").onClick.Add((() =>
        {
            Debug.Log("关闭界面");
            Hide();
        }));
        btn_zuanshi=  contentPane.GetChild("btn_zuanshi").asButton;
        btn_zuanshi.onClick.Add((() =>
        {
            OnMoneySpeed();
        }));
        contentPane.GetChild("btn_ads").onClick.Add((() =>
        {
            // The ad requests reward index 1, and OnAdsSpeed is registered on evt_reward_index_1
            // below; the two numbers must stay paired or the reward never reaches this window.
            AdsManger.GetInstance().showRewardVideoAd(1);
        }));

        Messenger.AddListener(PlayerEvent.evt_reward_index_1,OnAdsSpeed);

        //文本多语言
        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(25);
        contentPane.GetChild("txt_60").text = LanguageManger.OnLanguageChage(26);
        contentPane.GetChild("btn_ads").asButton.title = LanguageManger.OnLanguageChage(27);

    }

    /// <summary>
    /// 钻石购买加速
    /// </summary>
    public void OnMoneySpeed()
    {
        int _diamond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        // needMoney is set in OnShown, so this relies on the window having been shown first; on a
        // free first use it is 0 and the check always passes.
        if (_diamond >= needMoney)
        {
            Umeng.Analytics.Event("speed_diamond_time");
            int time = PlayerPrefs.GetInt(PlayerDataInfo.data_speed_diamond_time);
            PlayerPrefs.SetInt(PlayerDataInfo.data_speed_diamond_time, time + 1);
            _diamond -= needMoney;
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, _diamond);
            // Broadcast only after the new total is saved, so listeners that read PlayerPrefs see
            // the deducted amount.
            Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
            // Remaining time is the stored value minus GetTimeStamp, clamped at 0 so an expired
            // value adds nothing negative. For example, stored 1000 ahead of now gives 1000 +
            // GetLiftTimes(60), while stored 50 behind gives 0 + GetLiftTimes(60). The key must
            // already hold a number, since double.Parse throws otherwise.
            double _kuatianTime = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiaben)) - TimeManger.GetTimeStamp();
            _kuatianTime = _kuatianTime > 0 ? _kuatianTime : 0;
            double _timeNow = _kuatianTime + TimeManger.GetLiftTimes(60);
            
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiaben, _timeNow.ToString());
            Debug.Log("钻石加速:" + _timeNow);
            PlayerDataInfo.COUNT_DATA_BEILV = 2;
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_jiasu_number,1);
            Hide();
        }
        else
        {
            MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(53));
        }

    }

    protected override void OnUpdate()
    {
        // Rechecked every frame, so the ad button appears as soon as loadRewardVideoAd reports
        // true.
        contentPane.GetChild("btn_ads").visible = AdsManger.GetInstance().loadRewardVideoAd();
    }

    protected override void OnShown()
    {
        // A stored 0 means the diamond speed-up has not been bought yet, so it is offered for 0.
        if (PlayerPrefs.GetInt( PlayerDataInfo.data_gudie_jiasu_number)==0)
        {
            btn_zuanshi.title = "0";
            needMoney = 0;
        }
        else
        {
            btn_zuanshi.title = PlayerDataInfo.COUNT_ADDSPEED_DIAMOND.ToString();
            needMoney = PlayerDataInfo.COUNT_ADDSPEED_DIAMOND;
        }
       
    }
    /// <summary>
    /// 广告加速
    /// </summary>
    public void OnAdsSpeed()
    {

        Umeng.Analytics.Event("speed_ad_time");
        int time = PlayerPrefs.GetInt(PlayerDataInfo.data_speed_ad_time);
        PlayerPrefs.SetInt(PlayerDataInfo.data_speed_ad_time, time + 1);
        double _kuatianTime = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiaben)) - TimeManger.GetTimeStamp();
        _kuatianTime = _kuatianTime > 0 ? _kuatianTime : 0;
        double _timeNow = _kuatianTime + TimeManger.GetLiftTimes(60);
        PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiaben, _timeNow.ToString());

        PlayerDataInfo.COUNT_DATA_BEILV = 2;
        Hide();

    }
    protected override void OnHide()
    {

        if (MainUI.gcom_main_ui.GetChild("dia_jiasu").visible)
        {
            MainUI.gcom_main_ui.GetChild("dia_jiasu").visible = false;
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_jiasu_tips_number, 1);
        }

    }
}
