/*
 * Shows the full-screen failure window from the "JumpRun" package, labels it with the training
 * mode or level that was lost, and sends the player back to the Main scene. OnShown reads
 * fail_index, so OnFailIndex has to be called before the window is shown; without that call the
 * value stays 0 and the level title is used. Whenever the current mode is not ZhengChangModel,
 * OnShown also raises a stored float by 5 percent, so repeated failures compound it. The back
 * button adds the elapsed play time to a running total and then hides the window.
 */
using FairyGUI;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFailUI : Window
{
	private GTextField txt_level;

	/// <summary>
	/// Set through OnFailIndex. A value of 1 selects the fixed title in OnShown, but only when no
	/// training mode matched first.
	/// </summary>
	private int fail_index;

	public GameFailUI()
	{
	}

	protected override void OnInit()
	{
		contentPane = UIPackage.CreateObject("JumpRun", "GameFailUI").asCom;
		GRoot.inst.AddChild(this);
		MakeFullScreen();
		AddRelation(GRoot.inst, RelationType.Size);
		Center();
		sortingOrder = 2;
		position = new Vector3(0f, 0f, -300f);
		contentPane.GetChild("tips").text = LanguageManger.OnLanguageChage(73);
		contentPane.GetChild("btn_back").onClick.Add(() => {
			// SceneManager.LoadScene completes on the next frame, so the rest of this handler
			// still runs in the current scene.
			SceneManager.LoadScene("Main");
			// Elapsed time is Time.time minus the start time stored under data_fire_game_time. A
			// stored start later than now is clamped to 0: a start of 50 with Time.time 30 gives
			// -20, which becomes 0.
			float playTime = Time.time - PlayerPrefs.GetFloat(PlayerDataInfo.data_fire_game_time);
			playTime = (playTime > 0f ? playTime : 0f);
			MainUI.GetInstance().OnGetTotalTime(0, playTime);
			MainUI.isClickGame = true;
			MainUI.gcom_main_ui.position = new Vector3(0f, 0f, 0f);
			Hide();
		});
		txt_level = contentPane.GetChild("txt_level").asTextField;
	}

	public void OnFailIndex(int index)
	{
		fail_index = index;
	}

	protected override void OnShown()
	{
		// Each training mode maps to a fixed entry of cfg_lilianModelData_list, indexes 1 through
		// 7 in branch order, and hides the tips text. Only the plain level branch shows tips.
		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.LingShiWuModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[1].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BingSiModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[2].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.FanYingModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[3].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BossModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[4].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.JiShuModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[5].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.HuDunModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[6].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.DanShouModel)
		{
			txt_level.text = InitData.cfg_lilianModelData_list[7].Name_english;
			contentPane.GetChild("tips").visible = false;
		}
		else if (fail_index == 1)
		{
			txt_level.text = "大冒险";
			contentPane.GetChild("tips").visible = false;
		}
		else
		{
			// Every "1" in the localized template is replaced with the current level number, so on
			// level 12 each "1" becomes "12". The same number is also reported as a failed level.
			txt_level.text = LanguageManger.OnLanguageChage(8).Replace("1", PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
			Umeng.GA.FailLevel(PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
			contentPane.GetChild("tips").visible = true;
		}
		if (MainUI.GetInstance().liLian_Model != EnumLiLianModel.ZhengChangModel)
		{
			// The stored value is multiplied by 1.05 on each failure, so 2.0 becomes 2.1 and then
			// 2.205.
			float xulieTimes = PlayerPrefs.GetFloat(PlayerDataInfo.data_xulie_times) * 1.05f;
			PlayerPrefs.SetFloat(PlayerDataInfo.data_xulie_times, xulieTimes);
		}
	}

	protected override void OnHide()
	{
	}
}
