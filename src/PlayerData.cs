/*
 * Drives the hero in a battle scene: its stats, a FairyGUI head bar with three blood bars, click
 * effects and, depending on the MainUI mode, a shield or an auto-jump loop. Awake publishes the
 * instance, and Start finds named child objects and builds the bar. Start must run before any
 * blood event arrives, because the bars are only created there. Blood values come in through the
 * Messenger event evt_error_time_blood. OnUpdataBlood pushes them into all three bars, and
 * OnChangeBlood picks the bar style. Each frame, Update moves the bar to follow the headBar marker
 * and keeps the shield text current.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;

public class PlayerData : MonoBehaviour
{ 
    /// <summary>
    /// Assigned in Awake, so GetInstance returns the most recently awakened hero, and null before
    /// any Awake has run.
    /// </summary>
    static PlayerData instance;
    public float play_blood;//英雄血量值
	public float play_attack;//英雄攻击值
	/// <summary>
	/// Only written by OnUpdataBlood; the auto-jump in Update stays off until this is above zero.
	/// </summary>
	public float at_blood;	// 当前英雄血量值
    public GameObject headBar;
	public GameObject youEffect;//右边点击效果
	public GameObject zuoEffect;//左边点击效果
	public GameObject daoguangEffect;//刀光后还会粒子
	public GameObject hunDunEffect;//护盾效果
    GComponent gcom_bar;
    GProgressBar bloodbar1, bloodbar2;
    public GProgressBar bloodbar3;
    Controller c1;
    GTextField txt_hudun;
	/// <summary>
	/// Time of the last OnPlayEffect call made while both side effects exist; a call within 0.5 s
	/// of it counts as a combo.
	/// </summary>
	float f_click_time;
	Transform[] grandFa;
    public Transform juese;//该需要修改动画种类基类
	public int hudun_number;//护盾层数 实际减伤效果 护盾层数/3
	public Material material;//用来修改自耀变颜色
	public GameObject matObj;//用来修改自耀变颜色-父类物体
	bool isAttack;//英雄是否攻击 —— 为了自动连续斩
	float jump_time;//单手刺手动点击时间间隔跳跃
    void Start () {

		jump_time = 0;
		isAttack = true;//开始为true一直攻击，停止英雄攻击isAttack为false，开始攻击isAttack为true
        // Every child is turned 180° around Y, and juese ends up as the last child.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Debug.Log(" -------juese------- "+ transform.GetChild(i).name);
            juese = transform.GetChild(i);
            juese.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        // Bobs the hero one unit up and back, 0.5 s each way, looping forever, relative to its
        // start height.
        juese.DOLocalMoveY(1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
		 // Includes this object's own transform. Where names repeat, the last match wins. A later
		 // self-illuminated renderer also overwrites material and matObj.
		 grandFa = this.GetComponentsInChildren<Transform>();//暂时先用这种方法 获取初始化物体和组件
		for (int j = 0; j < grandFa.Length; j++) {
			if (grandFa [j].name == "you") {
				youEffect = grandFa [j].gameObject;
			} else if (grandFa [j].name == "zuo") {
				zuoEffect = grandFa [j].gameObject;
			} else if (grandFa [j].name == "daoguang") {
				daoguangEffect = grandFa [j].gameObject;
			} else if (grandFa [j].name == "headBar") {
				headBar = grandFa [j].gameObject;
            } else if(grandFa[j].name == "hudun"){
                continue;
            }else {
				if (grandFa [j].GetComponent<Renderer> () != null&&grandFa [j].GetComponent<Renderer> ().material.shader.name =="Legacy Shaders/Self-Illumin/Diffuse" ) {//后续观察 万一不是这个material 而下面的函数用到 则会出现问题
					material = grandFa [j].GetComponent<Renderer> ().material;
					matObj = grandFa [j].gameObject;
				}
			}
		}
        if (gcom_bar == null)
        {
            UIPackage.AddPackage("UI/JumpRun");
            gcom_bar = UIPackage.CreateObject("JumpRun", "headBar").asCom;
            GRoot.inst.AddChild(gcom_bar);
        }
        gcom_bar.AddRelation(GRoot.inst, RelationType.Size);
        bloodbar1 = gcom_bar.GetChild("blood1").asProgress;
        bloodbar2 = gcom_bar.GetChild("blood2").asProgress;
        bloodbar3 = gcom_bar.GetChild("blood3").asProgress;
        txt_hudun = gcom_bar.GetChild("txt_hudun").asTextField;
        c1 = gcom_bar.GetController("c1");
        c1.selectedIndex = 0;
		// The key is the prefix followed by the hero id plus 1000, so hero 3 reads the prefix with
		// 1003. PlayerPrefs returns 0 when the key is absent.
		play_blood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (MainUI.GetInstance().atHeroId + 1000));
		play_attack = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + (MainUI.GetInstance().atHeroId + 1000));
		bloodbar1.max = play_blood;//进度条有些朝向相反，不过数字没什么差别
		bloodbar2.max = play_blood;
		bloodbar3.max = play_blood;
		// Only bar 1 starts full; bars 2 and 3 stay unset until the first blood event.
		bloodbar1.value = play_blood;
		// Removed again in OnDestroy.
		Messenger.AddListener<float> (PlayerEvent.evt_error_time_blood,OnUpdataBlood);
		if (PlayerPrefs.GetInt (PlayerDataInfo.data_gudie_zhandou) == 0) {
		} else {
			
		}
		// Shield mode starts with three layers. The effect is parented to juese so it bobs with
		// the hero.
		if (MainUI.GetInstance ().liLian_Model == EnumLiLianModel.HuDunModel) {
			hudun_number = 3;
			txt_hudun.text = hudun_number.ToString ();
			hunDunEffect = GameObject.Instantiate (Resources.Load ("Effects/hudun", typeof(GameObject)) as  GameObject);
			hunDunEffect.transform.SetParent(this.juese.transform);
			hunDunEffect.transform.localPosition = Vector3.zero;
		} else if (MainUI.GetInstance ().liLian_Model == EnumLiLianModel.DanShouModel) {
			// After one second isAttack turns false, which lets Update's auto-jump begin.
			Invoke ("OnPlayJump", 1f);
		}
	}

	public static PlayerData GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}



	/// <summary>
	/// Darkens matObj's material to near-black over 0.5 s, then fades it to mid grey over 4 s.
	/// </summary>
	public void OnChangeBaoZha(){//添加变化颜色动画
        if (this != null)
        { 
            //要十分注意 被调用时如果没有生成主角，动画没有被注销，会调用matObj会报错题
            matObj.GetComponent<Renderer>().material.DOColor(new Color32(10, 10, 10, 255), 0.5f).OnComplete(() => {
                // Unity's overloaded equality reports a destroyed component as null, so the second
                // tween is skipped once the hero is gone.
                if (this == null)
                {
                    return;
                }
                //把动画注销，还是会继续执行，因为动画在协程里面 所以会报错
                matObj.GetComponent<Renderer>().material.DOColor(new Color32(130, 130, 130,255), 4);
            });
		}
	}


	void OnPlayJump(){
		isAttack = false;
	}


	void Update () {//目前我将判断点击放在这里// 将判断 isAttack 时有效性的判断遮罩放在这里
		if (MainUI.GetInstance ().liLian_Model == EnumLiLianModel.DanShouModel&&this.gameObject.activeSelf) {
			if (Input.GetMouseButtonDown (0) || Input.GetKeyDown (KeyCode.D)) {
				isAttack = true;
				jump_time = 0;
			}//单手刺手游 点击起跳
			if (Input.GetMouseButtonUp (0) || Input.GetKeyUp (KeyCode.D)) {
				isAttack = false;
			}
			// While the hero is alive, not pressing, and has no current enemy, it jumps every 0.4
			// s until the last position is reached. With a list of 5 positions, jumps happen while
			// s_index_pos is below 4.
			if (at_blood >0&&isAttack == false) {
				if (PlayerController.GetInstance ().at_diren == null
				    && PlayerController.GetInstance ().s_index_pos < (PlayerController.GetInstance ().u_di_list.Length - 1)) {
					jump_time += Time.deltaTime;
					if (jump_time >= 0.4f) {
						PlayerController.GetInstance ().OnClickLeftJump ();
						jump_time = 0f;
					}
				}
			}//单手刺 英雄自动进入跳跃程序
			} 
        if (headBar)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(headBar.transform.position);
            // Screen coordinates start at the bottom, FairyGUI at the top, hence the flip before
            // converting.
            screenPos.y = Screen.height - screenPos.y;//转成ui坐标
            Vector2 uiPos = GRoot.inst.GlobalToLocal(screenPos);
            gcom_bar.position = uiPos + new Vector2(gcom_bar.width / 2 - 100, gcom_bar.height / 2);
        }
		if (MainUI.GetInstance ().liLian_Model == EnumLiLianModel.HuDunModel && hudun_number <= 0) {
			//关掉护盾特效
			if (hunDunEffect) {
				hunDunEffect.SetActive (false);//不使用注销护盾 避免重新生成
			}
            txt_hudun.text = string.Empty;
		}
		// Shows the layer count every frame while any layers remain.
		if (hudun_number > 0) {
			txt_hudun.text = hudun_number.ToString ();
		}
	}
	void OnUpdataBlood(System.Single totalTime){//先暂时不用改变条和动画的衔接性
		at_blood = totalTime;
        bloodbar1.value = totalTime;
        bloodbar2.value = totalTime;
        bloodbar3.value = totalTime;
        OnChangeBlood(totalTime);
	}

	void OnChangeBlood(System.Single totalTime){
		// With play_blood 200, blood 40 gives 0.2 and style 2, 80 gives 0.4 and style 1, and 150
		// gives 0.75 and style 0.
		float fs = totalTime / play_blood;
        if (fs < 0.25f)
        {
            c1.selectedIndex = 2;
        }
        else if (fs < 0.5f && fs >= 0.25f)
        {
            c1.selectedIndex = 1;
        }
        else
        {
            c1.selectedIndex = 0;
        }
	}

	/// <summary>
	/// Shows or hides the head bar; does nothing if the bar does not exist.
	/// </summary>
	public void OnHideBar(Boolean isShow)
	{
		if (isShow) {
            if(gcom_bar!=null)
                gcom_bar.visible = true;
		} else {
            if (gcom_bar != null)
                gcom_bar.visible = false;
		}
	}

	public void OnPlayEffect(){//播放刀光后还粒子连击 点击区域可以对public函数进行注销
		//刀光后还
		if (daoguangEffect != null) {
			if (daoguangEffect.activeSelf == false) {
				daoguangEffect.SetActive (true);
			} else {
				daoguangEffect.GetComponent<ParticleSystem> ().Play ();
			}
		}
		//左右区域
		if (youEffect && zuoEffect) {
			// A second call within 0.5 s fires the right effect, then the left one 0.2 s later.
			// Otherwise only the right effect plays.
			if (Time.time - f_click_time < 0.5f) {//点击时间区分粒子连击
				if (youEffect.activeSelf == false) {
					youEffect.SetActive (true);
					if (zuoEffect.activeSelf == false) {
						GTween.DelayedCall (0.2f).OnComplete (() => {
							zuoEffect.SetActive (true);
						});
					}
				} else {
					youEffect.GetComponent<ParticleSystem> ().Play ();
					GTween.DelayedCall (0.2f).OnComplete (() => {
						zuoEffect.GetComponent<ParticleSystem> ().Play ();
					});
				}
			} else {
				if (youEffect.activeSelf == false) {
					youEffect.SetActive (true);
				} else {
					youEffect.GetComponent<ParticleSystem> ().Play ();
				}
			}
			// Only updated when both side effects exist, so the combo window is measured between
			// such calls.
			f_click_time = Time.time;
		}
	}
    void OnDisable()//避免直接删除游戏对象导致ui出现错误
    {
        if (gcom_bar != null)
        {
            gcom_bar.Dispose();
        }
    }

    void OnDestroy()
    {
        // The next battle's hero registers its own handler; this one would keep updating the
        // disposed bars.
        Messenger.RemoveListener<float>(PlayerEvent.evt_error_time_blood, OnUpdataBlood);
    }
}
