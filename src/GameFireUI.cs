/*
 * Runs the in-battle HUD: the jump and attack buttons forward to PlayerController, and totalTime
 * acts as the player's health, shown as seconds. OnShown seeds totalTime from the mode or from the
 * stored hero blood value, OnErrorTime subtracts hit damage, and OnUpdate shows it, triggers
 * revive or failure at zero and broadcasts it every frame. Messenger events drive combo display,
 * hit handling, the first-battle tutorial, button swapping in FanYing mode and revives. isTime
 * gates both button input and OnUpdate, so nothing happens until OnShown, or the Boss countdown,
 * sets it.
 */
using FairyGUI;
using System;
using UnityEngine;

public class GameFireUI : Window
{
	private GTextField txt_time;

	private GTextField txt_error;

	private GTextField txt_go;

	private GTextField txt_act;

	private Transition t0;

	private Transition t1;

	private Transition t_error;

	private Transition t_number;

	private Transition t_shiwu;

	private GImage tu_image;

	/// <summary>
	/// Cleared in OnShown and when health runs out on levels above 1. Set again by OnShown (after
	/// the countdown in Boss mode) and by OnGameFuHuo.
	/// </summary>
	private bool isTime;

	/// <summary>
	/// Player health, in the same units as the stored hero blood value. BingSi mode always starts
	/// and revives at 99.
	/// </summary>
	private float totalTime;

	private GComponent _guideLayer;

	private GButton btn_jump;

	private GButton btn_attack;

	private GButton btn_box;

	/// <summary>
	/// Counts tutorial events handled by OnXinshou and is reset in OnShown.
	/// </summary>
	public int click_number;

	private GGroup boss_blood;

	private GLoader tu_icon;

	/// <summary>
	/// jump_pos and attack_pos are the buttons' current home positions, which OnChangeBtn swaps in
	/// FanYing mode. The init_ pair keeps the layout positions that OnShown and OnHide restore.
	/// </summary>
	private Vector3 jump_pos;

	private Vector3 attack_pos;

	private Vector3 init_jump_pos;

	private Vector3 init_attack_pos;

	/// <summary>
	/// Static count of hits of kind 1 in OnErrorTime, reset each time the HUD is shown.
	/// </summary>
	public static int error_number;

	public GameFireUI()
	{
	}

	protected override void OnInit()
	{
		contentPane = UIPackage.CreateObject("JumpRun", "GameFireUI").asCom;
		GRoot.inst.AddChild(this);
		MakeFullScreen();
		AddRelation(GRoot.inst, RelationType.Size);
		Center();
		sortingOrder = 2;
		position = new Vector3(0f, 0f, -300f);
		btn_attack = contentPane.GetChild("btn_attack").asButton;
		// onClick.Set replaces any earlier handler instead of adding another one.
		btn_attack.onClick.Set(() => {
			if (isTime)
			{
				PlayerController.GetInstance().OnClickRightAttack();
			}
		});
		btn_jump = contentPane.GetChild("btn_jump").asButton;
		btn_jump.onClick.Set(() => {
			if (isTime)
			{
				PlayerController.GetInstance().OnClickLeftJump();
			}
		});
		btn_box = contentPane.GetChild("btn_box").asButton;
		btn_box.visible = false;
		txt_act = contentPane.GetChild("txt_act").asTextField;
		txt_time = contentPane.GetChild("txt_time").asTextField;
		txt_error = contentPane.GetChild("txt_error").asTextField;
		boss_blood = contentPane.GetChild("boss_blood").asGroup;
		boss_blood.visible = false;
		txt_go = contentPane.GetChild("go").asTextField;
		t0 = contentPane.GetTransition("t0");
		t1 = contentPane.GetTransition("t1");
		t_error = contentPane.GetTransition("t_error");
		t_shiwu = contentPane.GetTransition("t_shiwu");
		t_number = contentPane.GetTransition("t_number");
		tu_image = contentPane.GetChild("tu_shiwu").asImage;
		tu_icon = contentPane.GetChild("tu_icon").asLoader;
		tu_image.visible = false;
		Messenger.AddListener(PlayerEvent.evt_lianxu_attack, new Callback(OnContinueAttack));
		Messenger.AddListener<int, int>(PlayerEvent.evt_error_time, new Callback<int, int>(OnErrorTime));
		Messenger.AddListener<int, int>(PlayerEvent.evt_guide_state, new Callback<int, int>(OnXinshou));
		Messenger.AddListener<float>(PlayerEvent.evt_lilian_model_change_btn, new Callback<float>(OnChangeBtn));
		Messenger.AddListener(PlayerEvent.evt_reward_index_6, new Callback(OnGameFuHuo));
		// While the battle tutorial flag is 0, the HUD starts hidden, and a guide layer and a
		// ripple effect scaled 20 times are built for OnXinshou. _guideLayer exists only in this
		// case, which is why OnXinshou returns early once the flag is set.
		if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 0)
		{
			visible = false;
			_guideLayer = UIPackage.CreateObject("JumpRun", "GuideLayer").asCom;
			_guideLayer.SetSize(GRoot.inst.width, GRoot.inst.height);
			_guideLayer.AddRelation(GRoot.inst, RelationType.Size);
			_guideLayer.sortingOrder = 3;
			GGraph rippleGraph = contentPane.GetChild("effectbowei").asGraph;
			GameObject ripplePrefab = Resources.Load("Effects/xszy_bowen", typeof(GameObject)) as GameObject;
			GameObject ripple = UnityEngine.Object.Instantiate(ripplePrefab);
			ripple.transform.localScale = Vector3.one * 20f;
			rippleGraph.SetNativeObject(new GoWrapper(ripple));
			rippleGraph.visible = false;
		}
		// Both pairs start from the layout. jump_pos and attack_pos can move later, while the
		// init_ pair never changes after this.
		jump_pos = btn_jump.position;
		attack_pos = btn_attack.position;
		init_jump_pos = btn_jump.position;
		init_attack_pos = btn_attack.position;
		if (MathChange.isIphoneXDevice())
		{
			contentPane.GetChild("n20").position += new Vector3(0f, 96f, 0f);
		}
	}

	/// <summary>
	/// Step 1 highlights jump, step 2 highlights attack, and step 3 ends the tutorial. direnType 1
	/// swaps the step hint for the boss hint, and direnType 3 moves the highlight to the box
	/// button. All four hints are hidden first, so at most one remains visible.
	/// </summary>
	public void OnXinshou(int index, int direnType)
	{
		if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) != 0)
		{
			return;
		}
		_guideLayer.GetChild("y_zhan_jump").visible = false;
		_guideLayer.GetChild("y_zhan_attack").visible = false;
		_guideLayer.GetChild("y_zhan_boss").visible = false;
		_guideLayer.GetChild("y_zhan_box").visible = false;
		click_number++;
		visible = true;
		GGraph rippleGraph = contentPane.GetChild("effectbowei").asGraph;
		Debug.Log("新手 ====" + index + "    direnType =" + direnType);
		if (index == 1)
		{
			if (direnType != 1)
			{
				_guideLayer.GetChild("y_zhan_jump").visible = true;
			}
			OnSetGuideLayer(btn_jump);
			rippleGraph.visible = true;
		}
		else if (index == 2)
		{
			if (direnType != 1)
			{
				_guideLayer.GetChild("y_zhan_attack").visible = true;
			}
			OnSetGuideLayer(btn_attack);
			rippleGraph.visible = true;
		}
		else if (index == 3)
		{
			// Writing 1 makes every later call return at the top check, and OnShown then shows the
			// HUD at once.
			PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 1);
			rippleGraph.visible = false;
			contentPane.GetChild("hand").visible = false;
			_guideLayer.RemoveFromParent();
		}
		if (index != 3)
		{
			if (direnType == 1)
			{
				_guideLayer.GetChild("y_zhan_jump").visible = false;
				_guideLayer.GetChild("y_zhan_attack").visible = false;
				_guideLayer.GetChild("y_zhan_boss").visible = true;
			}
			else if (direnType == 3)
			{
				btn_box.visible = true;
				rippleGraph.visible = false;
				OnSetGuideLayer(btn_box);
				contentPane.GetChild("hand").visible = false;
				_guideLayer.GetChild("y_zhan_jump").visible = false;
				_guideLayer.GetChild("y_zhan_attack").visible = false;
				_guideLayer.GetChild("y_zhan_boss").visible = false;
				_guideLayer.GetChild("y_zhan_box").visible = true;
			}
		}
	}

	/// <summary>
	/// Acts only on visible buttons. A square of the button's width is mapped into guide-layer
	/// coordinates, and the highlight window is sized 1.2 times that and tweened there over 0.5 s:
	/// a width of 100 gives a 120 by 120 window. The hand marker is placed on the button.
	/// </summary>
	private void OnSetGuideLayer(GButton button)
	{
		if (button.visible)
		{
			GRoot.inst.AddChild(_guideLayer);
			Rect rect = button.TransformRect(new Rect(0f, 0f, button.width, button.width), _guideLayer);
			GObject guideWindow = _guideLayer.GetChild("window");
			guideWindow.size = new Vector2((int)rect.size.x, (int)rect.size.y) * 1.2f;
			guideWindow.TweenMove(new Vector2((int)rect.position.x, (int)rect.position.y), 0.5f);
			contentPane.GetChild("hand").visible = true;
			contentPane.GetChild("hand").position = button.position;
			_guideLayer.GetChild("btn_jixu").onClick.Set(delegate ()
			{
				Debug.Log("点击继续2");
			});
		}
	}

	private void OnErrorTime(int heroId, int i_shiwu)
	{
		// When MainUI.index_test is not 1, every hit costs a flat 88 and shows "-88".
		if (MainUI.index_test != 1)
		{
			heroId += 1000;
			t_shiwu.Play();
			totalTime -= 88f;
			txt_error.text = "-" + 88;
			t_error.Play(delegate
			{
				txt_error.text = string.Empty;
			});
		}
		else
		{
			float damage = 0f;
			// Kind 3 outside HuDun mode only vibrates and plays the hit effect, and returns before
			// the broadcast. In HuDun mode it falls through with damage 0.
			if (i_shiwu == 3 && MainUI.GetInstance().liLian_Model != EnumLiLianModel.HuDunModel)
			{
				VibrationManger.GetInstance().TriggerVibrate();
				t_shiwu.Play();
				return;
			}
			if (i_shiwu == 1)
			{
				VibrationManger.GetInstance().TriggerVibrate();
				t_shiwu.Play();
				// Kind 1 costs the hero blood value divided by MathChange.OnResultBlood. In
				// LingShiWu mode it costs totalTime plus 100, so a single hit is lethal.
				damage = ((MainUI.GetInstance().liLian_Model != EnumLiLianModel.LingShiWuModel) ? (int)(PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000)) / MathChange.OnResultBlood()) : (totalTime + 100f));
				error_number++;
			}
			else if (i_shiwu == 0)
			{
				// Kinds 0 and 4 take the heroId argument as the damage amount.
				damage = heroId;
			}
			else if (i_shiwu == 4)
			{
				damage = heroId;
			}
			else if (i_shiwu == 5)
			{
				// Kind 5 costs 80 percent of the hero blood value outside ZhengChang mode. In
				// ZhengChang mode it costs 1.5 times the monster attack for the current level,
				// truncated to an int.
				damage = ((MainUI.GetInstance().liLian_Model != EnumLiLianModel.ZhengChangModel) ? (PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000)) * 0.8f) : ((int)(MathChange.OnGetGuaiWuAttack(PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka)) * 1.5f)));
				PlayerData.GetInstance().OnChangeBaoZha();
			}
			// In HuDun mode, kinds 1, 5 and 0 first spend a shield charge and return with no
			// damage and no broadcast. With no charges left, the damage becomes totalTime plus
			// 100, which is lethal.
			if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.HuDunModel && (i_shiwu == 1 || i_shiwu == 5 || i_shiwu == 0))
			{
				Debug.Log("<color=red>..........i_shiwu................</color>" + i_shiwu);
				if (PlayerData.GetInstance().hudun_number > 0)
				{
					Debug.Log("<color=red>000 HuDunModel===<>/color" + PlayerData.GetInstance().hudun_number);
					PlayerData.GetInstance().hudun_number--;
					Debug.Log("<color=red>111 HuDunModel===<>/color" + PlayerData.GetInstance().hudun_number);
					return;
				}
				damage = (int)totalTime + 100;
			}
			totalTime -= damage;
			// On level 1 health never drops below 100: 150 minus 80 becomes 100.
			if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) == 1 && totalTime < 100f)
			{
				totalTime = 100f;
			}
			// A remainder strictly between 0 and 3 is raised to 10, so 2.5 becomes 10.
			if (totalTime > 0f && totalTime < 3f)
			{
				totalTime = 10f;
			}
			// The damage number appears only when the player survives and the damage is positive.
			if (totalTime > 0f && damage > 0f)
			{
				txt_error.text = "-" + (int)damage;
				t_error.Play(delegate
				{
					txt_error.text = string.Empty;
				});
			}
		}
		Messenger.Broadcast(PlayerEvent.evt_error_time_blood, totalTime);
	}

	protected override void OnShown()
	{
		// Resets all per-round visuals. The HUD is visible only once the tutorial flag is set.
		contentPane.GetChild("n28").visible = false;
		tu_icon.visible = false;
		error_number = 0;
		btn_jump.visible = true;
		btn_jump.position = init_jump_pos;
		btn_attack.position = init_attack_pos;
		tu_image.visible = false;
		boss_blood.visible = false;
		contentPane.GetChild("die_ui").visible = false;
		visible = (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) != 0);
		click_number = 0;
		isTime = false;

		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BingSiModel)
		{
			totalTime = 99f;
		}
		else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.DanShouModel)
		{
			btn_jump.visible = false;
			// In DanShou mode the attack button sits at the midpoint of the current home
			// positions: x 100 and 300 give 200.
			btn_attack.position = (jump_pos + attack_pos) / 2f;
			totalTime = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000));
		}
		else
		{
			totalTime = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000));
		}
		txt_time.text = totalTime + string.Empty;
		// Boss mode keeps input off until transition t1 finishes. It then spawns an effect scaled
		// 900 times, destroys it after 2 seconds and calls isCheckHaveMan.
		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BossModel)
		{
			txt_go.visible = true;
			t1.Play(delegate
			{
				isTime = true;
				GGraph effectGraph = contentPane.GetChild("effect").asGraph;
				GameObject effect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effects/shijian"));
				effect.transform.localScale = Vector3.one * 900f;
				GoWrapper wrapper = new GoWrapper(effect);
				effectGraph.SetNativeObject(wrapper);
				UnityEngine.Object.Destroy(wrapper.gameObject, 2f);
				txt_go.visible = false;
				PlayerController.GetInstance().isCheckHaveMan();
			});
		}
		else
		{
			isTime = true;
			txt_go.visible = false;
		}
	}

	protected override void OnUpdate()
	{
		if (isTime)
		{
			// The boss bars mirror boss_blood against boss_Total_bldod while the current target is
			// tagged "boss".
			if (PlayerController.GetInstance().at_diren != null && PlayerController.GetInstance().at_diren.tag == "boss")
			{
				BossItem boss = PlayerController.GetInstance().at_diren.GetComponent<BossItem>();
				boss_blood.visible = true;
				contentPane.GetChild("boss_right").asProgress.value = boss.boss_blood;
				contentPane.GetChild("boss_right").asProgress.max = boss.boss_Total_bldod;
				contentPane.GetChild("boss_left").asProgress.value = boss.boss_blood;
				contentPane.GetChild("boss_left").asProgress.max = boss.boss_Total_bldod;
			}
			else
			{
				boss_blood.visible = false;
			}
			PlayerController.atplayerXue = totalTime;
			if (totalTime > 0f)
			{
				txt_time.text = totalTime.ToString("#0") + "s";
			}
			else
			{
				// At zero health on levels above 1, the player revives when s_index_pos is past
				// half of u_di_list and fails otherwise. With a length of 10, index 6 revives and
				// index 5 fails. Clearing isTime makes this happen once; on level 1 isTime stays
				// set.
				if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) > 1)
				{
					if (PlayerController.GetInstance().s_index_pos > PlayerController.GetInstance().u_di_list.Length / 2)
					{
						PlayerController.GetInstance().OnGameFuHuo();
					}
					else
					{
						boss_blood.visible = false;
						PlayerController.GetInstance().OnGameFail();
					}
					txt_time.text = "0s";
					isTime = false;
				}
				PlayerData.GetInstance().OnHideBar(false);
				MainUI.isJiLuTime = false;
			}
			// The warning shows below 25 percent of max health but above zero: 20 of 100 shows it,
			// 0 hides it. BingSi mode's max is the 99 it starts with.
			float healthRatio = totalTime / ((MainUI.GetInstance().liLian_Model == EnumLiLianModel.BingSiModel) ? 99f : PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000)));
			contentPane.GetChild("die_ui").visible = (healthRatio < 0.25f && healthRatio > 0f);
			Messenger.Broadcast(PlayerEvent.evt_error_time_blood, totalTime);
		}
	}

	private void OnChangeBtn(float _speedTime)
	{
		// In FanYing mode each button travels to the "effect" child's position and then to the
		// other button's home, taking _speedTime per leg. Afterwards the stored homes are updated,
		// so the next call swaps the buttons back.
		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.FanYingModel)
		{
			Vector3 _model_pos = contentPane.GetChild("effect").position;
			GTween.To(jump_pos, _model_pos, _speedTime).OnUpdate(delegate(GTweener gtweener)
			{
				btn_jump.position = gtweener.value.vec3;
			}).OnComplete(delegate ()
			{
				GTween.To(_model_pos, attack_pos, _speedTime).OnUpdate(delegate(GTweener gtweener)
				{
					btn_jump.position = gtweener.value.vec3;
				}).OnComplete(delegate ()
				{
					jump_pos = btn_jump.position;
				});
			});
			GTween.To(attack_pos, _model_pos, _speedTime).OnUpdate(delegate(GTweener gtweener)
			{
				btn_attack.position = gtweener.value.vec3;
			}).OnComplete(delegate ()
			{
				GTween.To(_model_pos, jump_pos, _speedTime).OnUpdate(delegate(GTweener gtweener)
				{
					btn_attack.position = gtweener.value.vec3;
				}).OnComplete(delegate ()
				{
					attack_pos = btn_attack.position;
				});
			});
		}
	}

	private bool isHaveKey(int number)
	{
		// Checks keys 1 through Count for an entry whose LJNumber equals number.
		for (int i = 1; i <= InitData.cfg_LiJiBaseData_list.Count; i++)
		{
			if (InitData.cfg_LiJiBaseData_list[i].LJNumber == number)
			{
				return true;
			}
		}
		return false;
	}

	private void OnContinueAttack()
	{
		if (PlayerController.attack_Number > 1)
		{
			// In ZhengChang mode a combo count that is a key of cfg_LiJiBaseData_list shows its
			// icon, so a count of 5 loads icon_5, unless t_number is still playing. Any other
			// combo above 1 is written to txt_act and plays t0 if it is idle.
			if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.ZhengChangModel && InitData.cfg_LiJiBaseData_list.ContainsKey(PlayerController.attack_Number))
			{
				Debug.Log(PlayerController.attack_Number + "  Icon...............");
				t_number.invalidateBatchingEveryFrame = true;
				if (!t_number.playing)
				{
					contentPane.GetChild("n28").visible = true;
					tu_icon.visible = true;
					tu_icon.url = "ui://JumpRun/icon_" + PlayerController.attack_Number;
					t_number.Play(delegate
					{
						contentPane.GetChild("n28").visible = false;
						tu_icon.visible = false;
					});
				}
			}
			else
			{
				txt_act.text = PlayerController.attack_Number.ToString();
				if (!t0.playing)
				{
					t0.Play();
				}
			}
		}
	}

	private void OnGameFuHuo()
	{
		// A revive restores half the stored hero blood (200 becomes 100), or 99 in BingSi mode. It
		// also refills 3 shields in HuDun mode and calls isCheckHaveMan after a 0.3 s delay.
		isTime = true;
		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.HuDunModel)
		{
			PlayerData.GetInstance().hudun_number = 3;
		}
		if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BingSiModel)
		{
			totalTime = 99f;
		}
		else
		{
			totalTime = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000)) / 2f;
		}
		LookAdsUI.isCloseAds = true;
		PlayerData.GetInstance().OnHideBar(true);
		GTween.DelayedCall(0.3f).OnComplete(delegate ()
		{
			PlayerController.GetInstance().isCheckHaveMan();
		});
	}

	protected override void OnHide()
	{
		Debug.Log("关闭界面  gameFireUI");
		// Restores the layout positions, but jump_pos and attack_pos keep any FanYing swap, and
		// OnShown's DanShou midpoint uses them.
		btn_jump.position = init_jump_pos;
		btn_attack.position = init_attack_pos;
		contentPane.GetChild("act").visible = false;
		txt_error.text = string.Empty;
	}
}
