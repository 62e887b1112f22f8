/*
 * Seven-day sign-in window driven by two PlayerPrefs strings: the last claim time as a long, and a
 * "cycle#day" pair whose day is the next one to claim. A claim is open while
 * TimeManger.OnGetActionTime() exceeds the saved time. OnGetSign and the ad callback OnAdsSign
 * both save the time, advance the day, redraw through OnRefreshDay and pay diamonds, the ad path
 * double. In cycle 1, a reward type of 3 also grants a trial hero.
 */
using UnityEngine;
using FairyGUI;

public class SevenDayUI :Window{


	GButton btn_get;

	public SevenDayUI ():base (){
		
	}
	protected override void OnInit()
	{
		contentPane = UIPackage.CreateObject("JumpRun","SevenDayUI").asCom;
		GRoot.inst.AddChild(this);
		MakeFullScreen();
		this.AddRelation(GRoot.inst, RelationType.Size);
		this.Center();
		this.sortingOrder = 2;

		contentPane.GetChild ("btn_close").onClick.Add (()=>{
			Hide();
		});
		btn_get = contentPane.GetChild ("btn_get").asButton;
		btn_get.onClick.Add (OnGetSign);

		contentPane.GetChild ("btn_ads").onClick.Add (()=>{
			AdsManger.GetInstance().showRewardVideoAd (8);
		});

		// The listener is added once, in OnInit, and runs OnAdsSign when evt_reward_index_8
		// arrives.
		Messenger.AddListener(PlayerEvent.evt_reward_index_8, OnAdsSign);

		OnRefreshDay ();

	}
	protected override void OnUpdate(){
		// This runs every frame, so the ad button follows whether a rewarded video is loaded, while
		// today is unclaimed (btn_get shown).
		contentPane.GetChild ("btn_ads").visible = btn_get.visible && AdsManger.GetInstance().loadRewardVideoAd();
	}

	protected override void OnShown(){
		OnRefreshDay ();
		// Both buttons and the done label follow the same strictly-greater test used for claiming.
		long saveSignTime = long.Parse (PlayerPrefs.GetString (PlayerDataInfo.data_sign_time));
		if (TimeManger.OnGetActionTime () > saveSignTime) {
			contentPane.GetChild ("txt_ok").visible = false;
			btn_get.visible = true;
			contentPane.GetChild ("btn_ads").visible = true;
			Debug.Log("可以签到");
		} else {
			contentPane.GetChild ("txt_ok").visible = true;
			btn_get.visible = false;
			contentPane.GetChild ("btn_ads").visible = false;
			Debug.Log("已经签到");
		}
	}

	void OnRefreshDay(){
		//   1#1
		string[] strSignDays =PlayerPrefs.GetString (PlayerDataInfo.data_sign_day_times).Split('#');
		Debug.Log("strSignDays 0 =="+ strSignDays[0] +"   " + strSignDays[1]);
		long saveSignTime = long.Parse (PlayerPrefs.GetString (PlayerDataInfo.data_sign_time));
		// Once a claim is due after day 7, the pair resets, so "1#8" becomes "2#1" and the cycle-1
		// rewards appear only in the first round.
		if (TimeManger.OnGetActionTime () > saveSignTime && int.Parse(strSignDays[1])>7) {
			string strDay = 2 + "#" + 1;
			PlayerPrefs.SetString (PlayerDataInfo.data_sign_day_times, strDay);
		}
		strSignDays =PlayerPrefs.GetString (PlayerDataInfo.data_sign_day_times).Split('#');
		Debug.Log("strSignDays 1 =="+ strSignDays[0] +"   " + strSignDays[1]);
		// Cycle 1 shows each day's first reward type, using a hero icon named RewardNumber1 - 1000
		// for type 3. Later cycles show RewardType2 and hide type 3.
		if (strSignDays [0] == "1") {
			for (int i = 1; i <= 7; i++) {
				GButton item = contentPane.GetChild ("btn_day" + i).asButton;
				contentPane.GetChild ("btn_day" + i).asButton.title = LanguageManger.OnLanguageChage (14).Replace ("1", i.ToString ());
				int type1 = InitData.cfg_signData_list [i].RewardType1;
				item.GetChild ("type" + 2).visible = false;
				item.GetChild ("type" + type1).visible = true;
				if (type1 == 3) {
					item.icon = "ui://JumpRun/" + (InitData.cfg_signData_list [i].RewardNumber1 - 1000);
					item.GetChild ("txt_diamond3").text = InitData.cfg_signData_list [i].RewardNumber2.ToString ();
				} else {
					item.GetChild ("txt_diamond2").text = InitData.cfg_signData_list [i].RewardNumber2.ToString ();
				}
				// Days before the stored day are marked claimed, so "1#4" ticks days 1 to 3.
				if (int.Parse (strSignDays [1]) > i) {
					item.GetChild("buy_ok").visible = true;
				} else {
					item.GetChild("buy_ok").visible = false;
				}
			}
		} else {
			for (int i = 1; i <= 7; i++) {
				GButton item = contentPane.GetChild ("btn_day" + i).asButton;
				contentPane.GetChild ("btn_day" + i).asButton.title = LanguageManger.OnLanguageChage (14).Replace ("1", i.ToString ());
				int type2 = InitData.cfg_signData_list [i].RewardType2;
				item.GetChild ("type" + type2).visible = true;
				item.GetChild ("type" + 3).visible = false;
				item.GetChild ("txt_diamond2").text = InitData.cfg_signData_list [i].RewardNumber2.ToString ();
				if (int.Parse (strSignDays [1]) > i) {
					item.GetChild("buy_ok").visible = true;
				} else {
					item.GetChild("buy_ok").visible = false;
				}
			}
		}
	}
		
	void OnGetSign(){
		long saveSignTime = long.Parse (PlayerPrefs.GetString (PlayerDataInfo.data_sign_time));
		if (TimeManger.OnGetActionTime () > saveSignTime) {
			// Saving the time first makes OnRefreshDay's due test false, so claiming day 7 ("1#7"
			// to "1#8") resets nothing until the next claim is due.
			PlayerPrefs.SetString (PlayerDataInfo.data_sign_time, TimeManger.OnGetActionTime().ToString ());
			string[] strSignDays =PlayerPrefs.GetString (PlayerDataInfo.data_sign_day_times).Split('#');
			Debug.Log("strSignDays ==" + strSignDays[0] + "   " + strSignDays[1]);
			int signDay = int.Parse (strSignDays [1]) + 1;
			//订阅1  ,已经签到天数2
			string strDay = strSignDays [0] + "#" + signDay;
			PlayerPrefs.SetString (PlayerDataInfo.data_sign_day_times, strDay);
			OnRefreshDay ();
			// strSignDays still holds the pre-claim values, so "1#3" pays
			// cfg_signData_list[3].RewardNumber2.
			OnAddDiamond(InitData.cfg_signData_list[int.Parse(strSignDays[1])].RewardNumber2);
			if (strSignDays [0] == "1" && InitData.cfg_signData_list[int.Parse(strSignDays[1])].RewardType1 == 3) {
				// Stored as the hero id without the 1000 offset, then "#" and the claim time, the
				// form SelectHeroUI splits.
				PlayerPrefs.SetString (PlayerDataInfo.data_sign_seed_heroId, (InitData.cfg_signData_list [int.Parse (strSignDays [1])].RewardNumber1 - 1000) + "#" + TimeManger.OnGetActionTime ());
				OnSignSeedHero (InitData.cfg_signData_list [int.Parse (strSignDays [1])].RewardNumber1);
			}

			contentPane.GetChild ("txt_ok").visible = true;
			btn_get.visible = false;
			contentPane.GetChild ("btn_ads").visible = false;
		} else {
			MainUI.GetInstance ().OnSendTips (LanguageManger.OnLanguageChage (93));
		}
	}

	void OnAdsSign(){
		long saveSignTime = long.Parse (PlayerPrefs.GetString (PlayerDataInfo.data_sign_time));
		if (TimeManger.OnGetActionTime () > saveSignTime) {
			PlayerPrefs.SetString (PlayerDataInfo.data_sign_time, TimeManger.OnGetActionTime().ToString ());
			string[] strSignDays =PlayerPrefs.GetString (PlayerDataInfo.data_sign_day_times).Split('#');
			int signDay = int.Parse (strSignDays [1]) + 1;
			//订阅1  ,已经签到天数2
			string strDay = strSignDays [0] + "#" + signDay;
			PlayerPrefs.SetString (PlayerDataInfo.data_sign_day_times, strDay);
			OnRefreshDay ();
			// Same steps as OnGetSign with double diamonds; when no claim is due nothing happens
			// and no tip is shown.
			OnAddDiamond(InitData.cfg_signData_list[int.Parse(strSignDays[1])].RewardNumber2*2);
			if (strSignDays [0] == "1" && InitData.cfg_signData_list[int.Parse(strSignDays[1])].RewardType1 == 3) {
				PlayerPrefs.SetString (PlayerDataInfo.data_sign_seed_heroId, (InitData.cfg_signData_list [int.Parse (strSignDays [1])].RewardNumber1 - 1000) + "#" + TimeManger.OnGetActionTime ());
				OnSignSeedHero (InitData.cfg_signData_list [int.Parse (strSignDays [1])].RewardNumber1);
			}
			contentPane.GetChild ("txt_ok").visible = true;
			btn_get.visible = false;
			contentPane.GetChild ("btn_ads").visible = false;
		}
	}

	void OnAddDiamond(int number){
		int addDiamond = PlayerPrefs.GetInt (PlayerDataInfo.data_player_total_diamond) + number;
		PlayerPrefs.SetInt (PlayerDataInfo.data_player_total_diamond, addDiamond);
		// The total is saved before the broadcast, so listeners read the new value.
		Messenger.Broadcast (PlayerEvent.evt_merge_diamond);
	}

	void OnSignSeedHero(int heroid){
		if(MainUI.gcom_signNewHeroUI == null){
			MainUI.gcom_signNewHeroUI = new SignNewHeroUI();

		}
		// The id passes through a static field, set before Show with the 1000 offset removed; the
		// window is created once and reused.
		SignNewHeroUI.signHeroId = heroid - 1000;
		MainUI.gcom_signNewHeroUI.Show();
	}

}
