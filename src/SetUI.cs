/*
 * Settings window that stores the audio, music and vibration switches in PlayerPrefs as 1 or 0,
 * plus buttons that set progress or add currency. OnShown copies the stored values back into the
 * buttons each time it opens.
 */
using UnityEngine;
using FairyGUI;

public class SetUI :Window{

	GButton btn_audio;
	GButton btn_music;
	GButton btn_vibrate;

	public SetUI ():base (){
		
	}
	protected override void OnInit()
	{
		contentPane = UIPackage.CreateObject("JumpRun","SetUI").asCom;
		GRoot.inst.AddChild(this);
		MakeFullScreen();
		this.AddRelation(GRoot.inst, RelationType.Size);
		this.Center();
		this.sortingOrder = 2;

		contentPane.GetChild ("txt_title").text = LanguageManger.OnLanguageChage(13);
		contentPane.GetChild ("txt_yx").text = LanguageManger.OnLanguageChage(20);
		contentPane.GetChild ("txt_bjy").text = LanguageManger.OnLanguageChage(21);
		contentPane.GetChild ("txt_zd").text = LanguageManger.OnLanguageChage(22);
		btn_audio = contentPane.GetChild ("btn_audio").asButton;
		btn_music = contentPane.GetChild ("btn_music").asButton;
		btn_vibrate = contentPane.GetChild ("btn_vibrate").asButton;
		btn_vibrate.onClick.Add (()=>{
			if (btn_vibrate.selected) {
				PlayerPrefs.SetInt(PlayerDataInfo.data_vibration_state, 1);
			} else {
				PlayerPrefs.SetInt(PlayerDataInfo.data_vibration_state, 0);
			}
		});
		btn_music.onClick.Add (()=>{
			if (btn_music.selected) {
				PlayerPrefs.SetInt(PlayerDataInfo.data_music_state, 1);
			} else {
				PlayerPrefs.SetInt(PlayerDataInfo.data_music_state, 0);
			}
			// Music broadcasts 2 and the audio switch broadcasts 1, so listeners can tell the two
			// switches apart.
			Messenger.Broadcast<int>(PlayerEvent.evt_audio_state, 2);
		});

		contentPane.GetChild ("n28").onClick.Add (()=>{
			// Reads the typed level and an optional scene suffix; a suffix of 3 makes Step load
			// "Scene3". Only levels above 1 are saved and trigger OnTest.
			int level = int.Parse(contentPane.GetChild("level").text);
			if (contentPane.GetChild("sceneName").text.Length > 0) {
				Step.istest = true;
				Step.sceneName = "Scene" + contentPane.GetChild("sceneName").text;
			}
			if (level > 1) {
				PlayerPrefs.SetInt (PlayerDataInfo.data_player_guanka, level);
				MainUI.GetInstance ().OnSendTips (LanguageManger.OnLanguageChage (92)) ;
				MainUI.GetInstance ().OnTest ();
			}
		});

		btn_audio.onClick.Add (()=>{
			if (btn_audio.selected) {
				PlayerPrefs.SetInt(PlayerDataInfo.data_audio_state, 1);
				// Besides saving the flag, the stage AudioSource volume switches at once between 1
				// and 0.
				Stage.inst.gameObject.GetComponent<AudioSource>().volume=1.0f;

			} else {
				PlayerPrefs.SetInt(PlayerDataInfo.data_audio_state, 0);
				Stage.inst.gameObject.GetComponent<AudioSource>().volume=0;
			}
			Messenger.Broadcast<int>(PlayerEvent.evt_audio_state, 1);
		});
		contentPane.GetChild ("btn_close").onClick.Add (()=>{
			Hide();
		});

		contentPane.GetChild ("btn_jinbi").onClick.Add (()=>{
			MainUI.GetInstance ().OnGoldAdd ("30000000000");
		});

		contentPane.GetChild ("btn_zuanshi").onClick.Add (()=>{
			// Adds 100 to the stored total, then OnDiamondNumber refreshes the display from it.
			int diamond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + 100;
			PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond);
			MainUI.GetInstance ().OnDiamondNumber ();
		});

	}

	protected override void OnShown(){
		// Any stored value but 1, including the 0 an unset key returns, shows the switch as off.
		if (PlayerPrefs.GetInt (PlayerDataInfo.data_audio_state) == 1) {
			btn_audio.selected = true;
		} else {
			btn_audio.selected = false;
		}

		if (PlayerPrefs.GetInt (PlayerDataInfo.data_music_state) == 1) {
			btn_music.selected = true;
		} else {
			btn_music.selected = false;
		}

		if (PlayerPrefs.GetInt (PlayerDataInfo.data_vibration_state) == 1) {
			btn_vibrate.selected = true;
		} else {
			btn_vibrate.selected = false;
		}
	}

}
