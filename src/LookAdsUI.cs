/*
 * Runs a four-second revive countdown with a draining bar, offering revival by reward ad or for 3
 * diamonds. OnShown resets the timer and flags, and OnUpdate counts down each frame, stops once an
 * ad revive has started, and on timeout ends the game unless fuhuo_index is 1. The static
 * isCloseAds flag lets other code hide the window on its next update.
 */
using FairyGUI;
using UnityEngine;
public class LookAdsUI : Window
{
    private GTextField txt_time;
    private GImage ima_bar;
    private GButton btn_fuhuo;
    private GButton btn_zuanshi;

    private float fill_time;
    private bool isFuHuo;

    /// <summary>
    /// Static so other code can ask for a close; OnUpdate hides the window and clears the flag on
    /// the next frame.
    /// </summary>
    public static bool isCloseAds = false;
    /// <summary>
    /// Set through OnFuHuoModel; the value 1 picks the ChangliAdsFuHuo reward and skips OnGameFail
    /// on timeout or close.
    /// </summary>
    public int fuhuo_index = 0;

    public LookAdsUI()
    {

    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "LookAdsUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 5;
        position = new Vector3(0, 0, -300);

        txt_time = contentPane.GetChild("txt_time").asTextField;
        ima_bar = contentPane.GetChild("img_bar").asImage;
        btn_fuhuo = contentPane.GetChild("btn_fuhuo").asButton;
        btn_zuanshi = contentPane.GetChild("btn_zuanshi").asButton;

        btn_fuhuo.title = LanguageManger.OnLanguageChage(63);
        btn_fuhuo.onClick.Add(OnFuHuo);
        btn_zuanshi.onClick.Add(OnMoneyGet);
    }

    public void OnFuHuoModel(int index)
    {
        fuhuo_index = index;
    }

    void OnFuHuo()
    {
        // isFuHuo is set only when an ad is loaded, which freezes the countdown; with no ad
        // loaded, the show call still goes out and the timer keeps running.
        if (AdsManger.GetInstance().isRewardVideoAdLoaded())
        {
            isFuHuo = true;
        }

        if (fuhuo_index == 1)
        {
            AdsManger.GetInstance().showRewardVideoAd(EnumRewardPos.ChangliAdsFuHuo);
            return;
        }
        AdsManger.GetInstance().showRewardVideoAd(EnumRewardPos.AdsFuHuo);
    }

    void OnMoneyGet()
    {
        int moneySum = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        // Spends 3 gems, then revives through the evt_reward_index_6 listeners, as the ad does.
        if (moneySum >= 3)
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, moneySum - 3);
            Messenger.Broadcast(PlayerEvent.evt_reward_index_6);
        }
        else
        {
            MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(53));
        }
    }

    protected override void OnShown()
    {
        isFuHuo = false;
        fill_time = 4;
        ima_bar.fillAmount = 1;
        isCloseAds = false;
    }

    protected override void OnUpdate()
    {
        btn_fuhuo.visible = AdsManger.GetInstance().loadRewardVideoAd();

        if (isCloseAds)
        {
            Debug.Log("CloseAds === ");
            isCloseAds = false;
            Hide();
        }

        if (isFuHuo)
        {
            return;
        }
        // With 2.7 s left, the bar fills to 2.7 / 4 = 0.675 and the text shows "2"; at 0.3 s it
        // shows "0".
        fill_time -= Time.deltaTime;
        if (fill_time > 0)
        {
            ima_bar.fillAmount = fill_time / 4;
            txt_time.text = Mathf.Floor(fill_time).ToString();
        }
        else
        {
            ima_bar.fillAmount = 0;
            // Timeout with fuhuo_index 1 just hides; any other index calls OnGameFail first.
            if (fuhuo_index == 1)
            {
            }
            else
            {
                PlayerController.GetInstance().OnGameFail();
            }
            Hide();
        }
    }

    /// <summary>
    /// Closes with the same outcome as a timeout: OnGameFail unless fuhuo_index is 1, then hide.
    /// </summary>
    public void OnCloseUI()
    {
        if (fuhuo_index == 1)
        {
        }
        else
        {
            PlayerController.GetInstance().OnGameFail();
        }
        Hide();
    }
}
