/*
 * Lucky-wheel window. A spin costs either 5 saved diamonds or one free ad spin through reward
 * video 12. OnRotatrluck picks a weighted result, tweens the wheel to that sector, and after a
 * short delay reveals the prize and its claim button; OnGetReward then applies the prize. Free
 * spins are stored as a count plus a refill timestamp in PlayerPrefs. OnShown adds refills for
 * time already elapsed, OnUpdate shows the countdown and adds a spin when it ends, and each ad
 * spin spends one. isBtnClick blocks closing, paid spins and ad spins while the wheel turns.
 */
using FairyGUI;
using UnityEngine;

public class RewardUI : FairyGUI.Window
{
    private GImage _gwheel;
    private GButton btn_close;
    private GButton btn_get;
    private GButton btn_ads;
    private GComponent reward;
    private GButton btn_reward;

    Transition t_open;

    /// <summary>
    /// Holds the last spin's result, which OnGetReward reads when the prize button is pressed.
    /// </summary>
    int reward_id;

    /// <summary>
    /// False from the start of a spin until its prize is revealed, and set true again on show.
    /// </summary>
    bool isBtnClick;
    GTextField txt_number;
    GTextField txt_time;


    protected override void OnInit()
    {


        this.contentPane = FairyGUI.UIPackage.CreateObject("JumpRun", "RewardUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, FairyGUI.RelationType.Size);
        this.Center();
        this.sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        _gwheel = this.contentPane.GetChild("wheel").asImage;
        btn_close = this.contentPane.GetChild("btn_close").asButton;
        btn_get = this.contentPane.GetChild("btn_get").asButton;

        btn_ads = this.contentPane.GetChild("btn_ads").asButton;

        reward = this.contentPane.GetChild("reward").asCom;

        btn_reward = reward.GetChild("btn_reward").asButton;


        t_open = this.contentPane.GetTransition("t_open");
        
        txt_number= this.contentPane.GetChild("txt_number").asTextField;

        txt_time= this.contentPane.GetChild("txt_time").asTextField;

        btn_close.onClick.Add(()=> {
            if (isBtnClick)
            {
                Hide();
            }
           
        });

        // ** default
        btn_get.onClick.Add(() => {
            if (isBtnClick)
            {
                int diamond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
                // A paid spin deducts and saves the 5 diamonds before spinning. With fewer than 5,
                // tip text 53 is shown and nothing spins.
                if (diamond >= 5)
                {
                    diamond -= 5;
                    PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond);
                    OnRotatrluck(1);
                    MainUI.GetInstance().OnDiamondNumber();
                }
                else
                {
                    
                   MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(53));
                }

            }
        });


        btn_reward.onClick.Add(() => {
           

            OnGetReward();
            // n11 appears together with a revealed prize and is hidden again once the prize is
            // claimed or the window is shown.
            contentPane.GetChild("n11").visible = false;
        });


        btn_ads.onClick.Add(() => {
            int number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            // The count is only checked here before requesting the ad. The spin itself is spent
            // when the reward event calls OnRotatrluck(2).
            if (number >= 1 && isBtnClick)
            {
                AdsManger.GetInstance().showRewardVideoAd(12);
            }
        });

        Messenger.AddListener(PlayerEvent.evt_reward_index_12, ()=> {
            OnRotatrluck(2);

        });
    }


    /// <summary>
    /// Weighted draw over 1 to 100. Result 2 has 2%, 6 has 5%, 3 has 8%, 5 has 10%, 4 has 40% and 1
    /// has 35%. For example, a roll of 30 gives 4.
    /// </summary>
    int OnResultId()
    {
        int id = 100;
        int roll = Random.Range(1, 101);
        if (roll <=2)
        {
            id = 2;
        }
        else if (roll >=3 && roll<=7)
        {
            id = 6;
        }
        else if (roll >= 8 && roll <= 15)
        {
            id = 3;
        }
        else if (roll >= 16 && roll <= 25)
        {
            id = 5;
        }
        else if (roll >= 26 && roll <= 65)
        {
            id = 4;
        }
        else if (roll >= 66)
        {
            id = 1;
        }
        return id;
    }

    void OnRotatrluck(int ads_or_money )
    {
        OnPlayerMusic();
        // Ad spins (2) spend one free spin, while paid spins (1) skip this block. The ad button's
        // state is set from the count as it was before the decrement.
        if (ads_or_money == 2)
        {
            int number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (number >=1) {
                btn_ads.enabled = true;
            }
            else
            {
                btn_ads.enabled = false;
            }

            // cha is the number of seconds until the next refill. If that time has passed, a new
            // timestamp from GetLiftTimes of 8 hours is saved so the countdown restarts.
            double cha = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_reward_time)) - TimeManger.GetTimeStamp();

            if (cha <= 0)
            {
                cha = TimeManger.GetLiftTimes(3600 * 8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, cha.ToString());
            }
            number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (number > 0)
            {
                // The count never goes below 0.
                number--;
            }
            PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, number);

            txt_number.text = "免费次数：[b](" + number + "/" + PlayerDataInfo.Count_reward_total_number + ")[/b]";
        }
         
        isBtnClick = false;
        _gwheel.SetPivot(0.5f, 0.5f, true);


        int result = OnResultId();
        // Five full turns plus the result's 60° sector, aimed at the sector's middle. Result 4
        // gives 1800 + 240 + 30 = 2070°, tweened from 0 over 2 s.
        float angle = 1800+ result * 60+30;
        reward_id = result;
        GTween.To(0, angle, 2).OnUpdate((GTweener gtween) => {
            _gwheel.rotation = gtween.value.x;
        }).OnComplete(()=> {

            OnGetTxtReward(result);
            // The prize icon, n11 and t_open appear 0.5 s after the wheel stops. Only then are the
            // buttons unblocked.
            GTween.DelayedCall(0.5f).OnComplete(()=> {
                OnPlayerMusicReward();
                reward.GetChild("reward_"+ result).visible = true;
                contentPane.GetChild("n11").visible = true;
                t_open.Play();
                isBtnClick = true;
            });
          
        });
    }


    void OnGetTxtReward(int id)
    {
        string awardStr = string.Empty;
        // The labels follow the prize ids from OnResultId. Any other id leaves the text empty.
        switch (id)
        {
            case 1:
                awardStr = "5倍收益";
                break;
            case 2:
                awardStr = "1天金币收益";
                break;
            case 3:
                awardStr = "10倍收益";
                break;
            case 4:
                awardStr = "英雄x4";
                break;
            case 5:
                awardStr = "钻石x10";
                break;
            case 6:
                awardStr = "4小时金币收益";
                break;
            default:
                break;
        }

        reward.GetChild("txt_reward").text = awardStr;
    }
    void OnGetReward() {
        // Hides all six prize icons, reward_1 to reward_6, before applying the prize.
        for (int i = 1; i < 7; i++)
        {
           
            reward.GetChild("reward_" + i).visible = false;
        }
        if (reward_id==1)
        {
            // The leftover boost seconds, with negatives clamped to 0, are added to
            // GetLiftTimes(60), so an unexpired boost keeps its remainder. The global multiplier
            // then becomes 2, which MergeButton uses to shorten its timers and raise its payouts.
            double shou = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiaben)) - TimeManger.GetTimeStamp();
            shou = shou > 0 ? shou : 0;

            double allshou = shou + TimeManger.GetLiftTimes(60);
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiaben, allshou.ToString());
            PlayerDataInfo.COUNT_DATA_BEILV = 2;
        }
        else if (reward_id == 2)
        {
            // Pays 86400 s of income, computed by OnChangeMoney from the saved income value.
            // Result 6 pays 14400 s the same way.
            System.Numerics.BigInteger money = TimeManger.OnChangeMoney(86400, System.Numerics.BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money)));
            MainUI.GetInstance().OnGoldAdd(money.ToString());
        }
        else if (reward_id == 3)
        {
            double shou10 = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiabei_10)) - TimeManger.GetTimeStamp();
            shou10 = shou10 > 0 ? shou10 : 0;

            double all10shou = shou10 + TimeManger.GetLiftTimes(60);
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiabei_10, all10shou.ToString());
            // Result 3 sets the multiplier to 4 and extends both the 10x timestamp and the
            // standard boost timestamp in the same way.
            PlayerDataInfo.COUNT_DATA_BEILV = 4;


            double shou2 = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiaben)) - TimeManger.GetTimeStamp();
            shou2 = shou2 > 0 ? shou2 : 0;
            double all2shou = shou2 + TimeManger.GetLiftTimes(60);
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiaben, all2shou.ToString());

        }else if (reward_id == 4)
        {
            int heroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
            // Uses the same target rule as MaxLiftUI: top hero minus 8, with a floor of 1. The
            // count before '#' grows by 4, so "2#5" with a top hero of 14 becomes "6#6". The saved
            // string must already hold a count that parses.
            int targetId = heroId - 8 >0?heroId - 8:1;
            string[] maxlift = PlayerPrefs.GetString(PlayerDataInfo.data_max_lift_hero_id).Split('#');
            PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_hero_id, (int.Parse(maxlift[0])+4).ToString() + "#"+ targetId);
        }
        else if (reward_id == 5)
        {
            int diamondTotalNumber = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
            diamondTotalNumber += 10;
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamondTotalNumber);

            MainUI.GetInstance().OnDiamondNumber();
        }
        else if(reward_id ==6) {
            System.Numerics.BigInteger money = TimeManger.OnChangeMoney(14400, System.Numerics.BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money)));
            MainUI.GetInstance().OnGoldAdd(money.ToString());
        }
    }


    protected override void OnShown()
    {
        double cha = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_reward_time)) -TimeManger.GetTimeStamp();
        // These refills follow time elapsed past the refill timestamp. Past about 84780 s, the
        // count refills to 3. At 8 h or more it gains 2, and once the timestamp has passed it
        // gains 1, always capped at 3.
        if (cha< -84779.99725341797)
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, 3);
        }
        else if (cha <= -28800)
        {
            int number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            // A refill applies only while the count is below Count_reward_total_number, and then
            // the timestamp restarts 8 hours ahead. At the cap, the old timestamp is kept.
            if (number < PlayerDataInfo.Count_reward_total_number)
            {
                number += 2;
                number = number > 3 ? 3 : number;
                PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, number);

                cha = TimeManger.GetLiftTimes(3600*8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, cha.ToString());
            }
        }
        else if (cha <= 0)
        {
            int number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (number < PlayerDataInfo.Count_reward_total_number)
            {
                number++;
                number = number > 3 ? 3 : number;
                PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, number);
                cha = TimeManger.GetLiftTimes(3600 * 8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, cha.ToString());
            }
        }

        // The ad button is enabled only while at least one free spin remains.
        int rewardNumber = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
        if (rewardNumber >= 1)
        {
            btn_ads.enabled = true;
        }
        else
        {
            btn_ads.enabled = false;
        }

       

        txt_number.text = LanguageManger.OnLanguageChage(94) + "[b]("+ PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number) + "/" + PlayerDataInfo.Count_reward_total_number + ")[/b]";
        isBtnClick = true;
        contentPane.GetChild("n11").visible = false;
        for (int i = 1; i < 7; i++)
        {

            reward.GetChild("reward_" + i).visible = false;
        }
    }


    protected override void OnUpdate()
    {
        // With no free spins, the ad button is disabled. Otherwise its visibility follows whether
        // a reward video is loaded.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number) <= 0)
        {
            btn_ads.enabled = false;
        }
        else {
            btn_ads.visible = AdsManger.GetInstance().loadRewardVideoAd();
        }


        // A non-positive saved timestamp, or a count of 3 or more, shows the full 08:00:00 instead
        // of a countdown.
        if (double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_reward_time)) <=0 || PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number) >=3)
        {
            txt_time.text = LanguageManger.OnLanguageChage(95) + "[b]08:00:00[/b]";
        }
        else
        {
            double cha = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_reward_time)) -TimeManger.GetTimeStamp();
            if (cha > 0)
            {
                

                txt_time.text = LanguageManger.OnLanguageChage(95) + "[b]" + TimeManger.parseTimeSeconds((int)cha, 0) + "[/b]";
                
                // In the last second before the refill time, one spin is added if the count is
                // below the total, and the timestamp restarts 8 hours ahead. The count text is
                // redrawn in either case.
                if (cha <= 1)
                {
                    int number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
                    if (number < PlayerDataInfo.Count_reward_total_number)
                    {
                        number++;
                        PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, number);
                        cha = TimeManger.GetLiftTimes(3600 * 8);
                        PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, cha.ToString());
                    }
                    txt_number.text = LanguageManger.OnLanguageChage(94) + "[b](" + PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number) + "/" + PlayerDataInfo.Count_reward_total_number + ")[/b]";
                }
            }
                
            
        }
    }


    void OnPlayerMusic() {
        // Finds the "Musci" object and lowers its AudioSource to 0.3 for the spin sound.
        // OnPlayerMusicReward sets it back to 1.
        GameObject musci = GameObject.Find("Musci");
        if (musci && musci.GetComponent<AudioSource>()) {
            musci.GetComponent<AudioSource>().volume = 0.3f;
        }
        MainUI.GetInstance().OnAudioClip("choujiang3");
    }

    void OnPlayerMusicReward()
    {
        GameObject musci = GameObject.Find("Musci");
        if (musci && musci.GetComponent<AudioSource>())
        {
            musci.GetComponent<AudioSource>().volume = 1f;
        }
        MainUI.GetInstance().OnAudioClip("jiangli");
    }
}
