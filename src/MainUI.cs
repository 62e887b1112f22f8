/*
 * Runs the main screen of a merge game: a twelve-cell board whose items are dragged onto each
 * other to become the next level, a buy button that offers the highest affordable level, three
 * hero slots that fight a boss, and many pop-up windows. Awake builds the FairyGUI view once into
 * the static gcom_main_ui and fills in missing PlayerPrefs defaults. Start runs again on every
 * return to the Main scene; it rebinds every handler on that shared view and starts the repeating
 * OnAutoMaxLift and OnTimeSeed timers. Nearly all state lives in PlayerPrefs: gold as a decimal
 * string parsed with BigInteger, each board cell under keys ending in its name, and each hero slot
 * as "pos#level#blood". A drag runs through the drag-start handler, the target's drop handler and
 * the shared drag agent's end handler, which pass results through pos_state and the my_* and you_*
 * fields; OnMergrData then saves the board and refreshes the buy choice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using UnityEngine;
using FairyGUI;
using UnityEngine.SceneManagement;
using System;
using Umeng;

/// <summary>
/// GetInstance returns the last MainUI to run Awake. Static fields such as the view, the cached
/// windows and the timing counters outlive any one instance across scene loads, while instance
/// fields are filled again in Start.
/// </summary>
public class MainUI : MonoBehaviour
{

    /// <summary>
    /// Mirrors data_model_hero_id. Each reader in this class (OnOneTime, OnGetHeroModel, OnTaskTZ)
    /// reloads it from that key before using it.
    /// </summary>
    [Header("当前英雄id")]
    public int atHeroId;

    /// <summary>
    /// Created only by the first Awake and then kept on GRoot, so it survives scene loads. Later
    /// MainUI instances reuse it, which is why Start looks up every child again and binds clicks
    /// with onClick.Set, so handlers from an earlier instance are replaced rather than stacked.
    /// </summary>
    public static GComponent gcom_main_ui;
    /// <summary>
    /// Each cached Window stays null until the first click or call that needs it. After that the
    /// same instance is shown again on later requests, and because the field is static that
    /// instance is kept across scene loads.
    /// </summary>
    public static Window gcom_addSpeedUI;
    public static Window gcom_selectHeroUI;
    public static Window gcom_shopUI;
    public static Window gcom_offlineUI;
    public static Window gcom_playerUpUI;
    public static Window gcom_lockNewHeroUI;

    public static Window gcom_maxliftUI;
    public static Window gcom_setUI;
    public static Window gcom_signUI;
    public static Window gcom_todayTaskUI;
    public static Window gcom_chengJiuUI;
    public static Window gcom_mainHeroUI;
    public static GameFailUI gcom_gameFailUI;
    public static Window gcom_gameSuccessUI;
    public static LookAdsUI gcom_lookAdsUI;
    public static Window gcom_buffUI;
    public static Window gcom_liLianUI;
    public static Window gcom_boxUI;
    public static Window gcom_signNewHeroUI;
    public static Window gcom_sceneopenUI;
    public static Window gcom_gameFireUI;
    public static Window gcom_levelDesUI;
    public static Window gcom_rewardUI;
    public static DiamondAddUI gcom_diamondUI;
    private GButton btn_dmx;

    /// <summary>
    /// Highest item level. Two items already at this level are not merged; the drop is answered as
    /// a refusal (pos_state 1). Both scans in OnAutoBuyShopItem stop at this level.
    /// </summary>
    int max_index = PlayerDataInfo.COUNT_HERO_TOTAL_NUMBER;

    public static Window gcom_lilianSuccessUI;

    /// <summary>
    /// Written in Awake, so GetInstance returns whichever MainUI woke most recently.
    /// </summary>
    static MainUI instance = null;
    /// <summary>
    /// Built in Awake only while data_gudie_zhandou is below 2, and null otherwise. Code that
    /// touches it first checks that same key, or runs at a guide step where the layer exists.
    /// </summary>
    GComponent _guideLayer;

    GButton btn_select;
    GButton btn_game;
    GButton btn_lilian;
    GButton btn_speed;
    GButton btn_shop;
    GButton btn_buy;
    GButton btn_maxlift;
    GButton btn_open;
    GButton btn_set;
    GButton btn_sign;
    GButton btn_task;
    GButton btn_chengjiu;
    GButton btn_reward;
    GButton btn_hero1;
    GButton btn_hero2;
    GButton btn_hero3;
    GButton btn_delete;
    /// <summary>
    /// The twelve board cells, named btnName1 to btnName12 by RenderListItemMerge. Every board
    /// lookup in this class walks this list by index, and the cell name is the suffix of that
    /// cell's PlayerPrefs keys.
    /// </summary>
    GList vir_merge_list;



    /// <summary>
    /// Outcome of the last drop, read by the drag agent's end handler. Drag start sets -1, meaning
    /// the source is left unchanged (a drop on a hero slot also leaves it at -1). A move into an
    /// empty cell sets 0, a swap or a refused merge sets 1, a merge sets 2 and a drop on the delete
    /// button sets 4. Outcomes 0, 2 and 4 empty the source cell; outcome 1 writes my_level and
    /// my_moneyType back into it.
    /// </summary>
    int pos_state;
    /// <summary>
    /// Level of the dragged item and of the item under the drop. In a swap the drop handler copies
    /// you_level into my_level so the end handler can put the target's old item into the source
    /// cell.
    /// </summary>
    int my_level, you_level;
    /// <summary>
    /// Names of the source and target cells for the current drag. Dropping a cell onto itself is
    /// detected by comparing these two names.
    /// </summary>
    string my_btnName, you_btnName;
    /// <summary>
    /// money_type label texts of the source and target cells, kept as strings because the labels
    /// hold them that way. They are parsed with int.Parse when saved.
    /// </summary>
    string my_moneyType, you_moneyType;
    /// <summary>
    /// Overlay that shows the two merging items. While its t0 transition plays, drag start refuses
    /// new drags, which keeps the you_* fields stable until the merge callback reads them.
    /// </summary>
    GComponent merge_anim;
    Transition t_jinbi;
    Transition t_set;
    /// <summary>
    /// True once t_set has finished playing forward and false once it has finished playing in
    /// reverse. The btn_open handler and Update read it to choose the direction of the next play.
    /// </summary>
    bool isT_set;
    GTextField txt_jinbi;
    GTextField txt_zuanshi;
    GTextField txt_shouyi;
    GTextField txt_jiabei;
    GTextField txt_player_level;
    GTextField txt_level;
    GProgressBar bar_player;
    GLoader heroIcon;
    /// <summary>
    /// Hero id (1000 plus level) picked by OnAutoBuyShopItem. OnBuyHero charges for and places
    /// exactly this id, so OnAutoBuyShopItem must run after anything that changes gold or prices.
    /// </summary>
    int autoheroId;

    [Header("合成特效")]
    public GameObject r_hecheng_effect;
    //-------------际际卷----------------
    /// <summary>
    /// 测试数据
    /// </summary>
    public static int index_test;
    /// <summary>
    /// Level, not id, of the item OnAutoBuyShopItem last picked for the buy button.
    /// </summary>
    public static int buy_hero_id;

    GoWrapper gWarp;
    GoWrapper gWarp_taizi;
    GameObject heroModel;
    /// <summary>
    /// Cleared when a battle starts in OnActionGame and again in OnGetTotalTime.
    /// </summary>
    public static bool isAudioEffect;
    public static bool isClickGame;

    public static MainUI GetInstance()
    {
        return instance;
    }
    void Awake()
    {
        // Assigned first, so GetInstance returns this object for everything that runs later in
        // startup.
        instance = this;
        // The language is set back to Chinese on every Awake.
        language = SystemLanguage.Chinese;
        // OnAutoMaxLift pauses while this is true. It is set at each drag start and cleared half a
        // second after OnMergrData.
        isAutoMaxLiftDrag = false;
        // OnDialog shows a fixed intro line on stage 1 only while this is 0. OnActionGame sets it
        // to 1 when a battle starts.
        index_test = 0;
        // True only before the first view exists. Later Awake calls skip package loading and view
        // creation and reuse the static view.
        if (gcom_main_ui == null)
        {
            // Runs only on the first Awake, before OnInitData reads the InitData tables further
            // down.
            InitData.OnDataInit();
            Debug.Log("gcom_main_ui  == null");
            // The design size is 1080 by 1920. MatchWidthOrHeight scales the content to fit the
            // screen on either axis.
            GRoot.inst.SetContentScaleFactor(1080, 1920, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
            UIPackage.AddPackage("UI/JumpRun");
            // The extensions have to be registered before any CreateObject call, so that these
            // package items are built as the given classes. Casts such as
            // (LiftUI)UIPackage.CreateObject in this class depend on it.
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/TipBoxUI", typeof(TipBoxUI));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/MergeBtn", typeof(MergeButton));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/LiftUI", typeof(LiftUI));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/BossSkill", typeof(BossSkill));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/GoldBoxUI", typeof(GoldBoxUI));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/TipUI", typeof(TipUI));
            UIObjectFactory.SetPackageItemExtension("ui://JumpRun/vir_scene", typeof(SceneItem));

            gcom_main_ui = UIPackage.CreateObject("JumpRun", "MainUI").asCom;
            GRoot.inst.AddChild(gcom_main_ui);
            gcom_main_ui.MakeFullScreen();
            // With the size relation the main view follows GRoot when the screen size changes.
            gcom_main_ui.AddRelation(GRoot.inst, RelationType.Size);
            // Order 0 keeps the main view below tips and pop-ups, which are created with
            // sortingOrder 1 or 10.
            gcom_main_ui.sortingOrder = 0;
            // Made once with the view, so a reused view is not moved again.
            if (MathChange.isIphoneXDevice())
            {
                gcom_main_ui.GetChild("right_top").position += new Vector3(0, 96, 0);
                gcom_main_ui.GetChild("n61").position += new Vector3(0, -96, 0);
            }
        }

        // Only one touch is tracked, so the board's drag and drop sees a single pointer at a time.
        Input.multiTouchEnabled = false;

        // The guide layer exists only until the merge guide step is finished (data_gudie_zhandou
        // reaches 2).
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) < 2)
        {
            _guideLayer = UIPackage.CreateObject("JumpRun", "GuideLayer").asCom;
            _guideLayer.SetSize(GRoot.inst.width, GRoot.inst.height);
            _guideLayer.AddRelation(GRoot.inst, RelationType.Size);
            // The hand effect is scaled by 20 and wrapped into the "effect" graph.
            // OnGuideLayerIndex shows or hides that graph for each guide step.
            GGraph ghand = gcom_main_ui.GetChild("effect").asGraph;
            GameObject effect_imp = Resources.Load("Effects/xszy_bowen", typeof(GameObject)) as GameObject;
            GameObject fire_hand = Instantiate(effect_imp);
            fire_hand.transform.localScale = Vector3.one * 20;
            GoWrapper warp_hand = new GoWrapper(fire_hand);
            ghand.SetNativeObject(warp_hand);
        }
        // Runs after the view exists, because OnInitData ends by setting the background loaders on
        // gcom_main_ui.
        OnInitData();
    }
    // Use this for initialization
    void Start()
    {
        // The children are looked up again on every Start because these fields belong to the new
        // MainUI while the view is shared.
        btn_set = gcom_main_ui.GetChild("btn_set").asButton;
        btn_select = gcom_main_ui.GetChild("btn_select").asButton;
        btn_game = gcom_main_ui.GetChild("btn_game").asButton;
        btn_lilian = gcom_main_ui.GetChild("btn_lilian").asButton;
        btn_speed = gcom_main_ui.GetChild("btn_speed").asButton;
        btn_shop = gcom_main_ui.GetChild("btn_shop").asButton;
        btn_buy = gcom_main_ui.GetChild("btn_buy").asButton;
        btn_maxlift = gcom_main_ui.GetChild("btn_maxlift").asButton;
        // Hidden at start. Update shows it through OnMaxLift after 90 seconds of it being hidden.
        btn_maxlift.visible = false;
        gcom_main_ui.GetChild("txt_jiasu").text = LanguageManger.OnLanguageChage(4);

        btn_open = gcom_main_ui.GetChild("btn_open").asButton;
        btn_sign = gcom_main_ui.GetChild("btn_sign").asButton;
        btn_task = gcom_main_ui.GetChild("btn_task").asButton;
        btn_chengjiu = gcom_main_ui.GetChild("btn_chengjiu").asButton;
        btn_reward = gcom_main_ui.GetChild("btn_reward").asButton;
        btn_dmx = gcom_main_ui.GetChild("btn_dmx").asButton;
        // Loads scene "d_Scene2" directly. None of the battle bookkeeping that OnActionGame does
        // happens on this path.
        btn_dmx.onClick.Set(() =>
        {
            SceneManager.LoadScene("d_Scene2");
        });
        // Same pattern for each window button: create the window on first click, then show the
        // cached instance.
        gcom_main_ui.GetChild("btn_add").onClick.Set(() =>
        {
            if (gcom_diamondUI == null)
            {
                gcom_diamondUI = new DiamondAddUI();
            }
            gcom_diamondUI.Show();
        });

        gcom_main_ui.GetChild("btn_bossbox").onClick.Set(() =>
        {
            if (gcom_boxUI == null)
            {
                gcom_boxUI = new BoxUI();
            }
            gcom_boxUI.Show();
        });

        btn_sign.onClick.Set(() =>
        {
            if (gcom_signUI == null)
            {
                gcom_signUI = new SevenDayUI();
            }
            gcom_signUI.Show();
        });
        btn_task.onClick.Set(() =>
        {
            Debug.Log("每日任务");
            if (gcom_todayTaskUI == null)
            {
                gcom_todayTaskUI = new TodayTaskUI();
            }
            gcom_todayTaskUI.Show();
        });
        btn_chengjiu.onClick.Set(() =>
        {
            Debug.Log("成就");
            if (gcom_chengJiuUI == null)
            {
                gcom_chengJiuUI = new ChengJiuUI();
            }
            gcom_chengJiuUI.Show();
        });
        // The lock check and mode choice are in OnLiLianEnter, so the button does nothing but call
        // it.
        btn_lilian.onClick.Set(() =>
        {
            OnLiLianEnter();
        });
        btn_hero1 = gcom_main_ui.GetChild("btn_hero1").asButton;
        btn_hero2 = gcom_main_ui.GetChild("btn_hero2").asButton;
        btn_hero3 = gcom_main_ui.GetChild("btn_hero3").asButton;
        // Clicking a slot opens MainHeroUI for slot 1, 2 or 3. The same buttons are also drop
        // targets (OnSetBtn below), where a dragged item assigns a hero to the slot.
        btn_hero1.onClick.Set(() =>
        {
            OnMainBossSelect(1);
        });
        btn_hero2.onClick.Set(() =>
        {
            OnMainBossSelect(2);
        });
        btn_hero3.onClick.Set(() =>
        {
            OnMainBossSelect(3);
        });

        // All four bars start hidden. OnBossShow shows the boss bar, and OnWaitBossHeroIndex shows
        // a hero bar once a hero model is placed in its slot.
        bossBar = gcom_main_ui.GetChild("bossBar").asProgress;
        heroBar1 = gcom_main_ui.GetChild("heroBar1").asProgress;
        heroBar2 = gcom_main_ui.GetChild("heroBar2").asProgress;
        heroBar3 = gcom_main_ui.GetChild("heroBar3").asProgress;
        txt_bosslevel = gcom_main_ui.GetChild("txt_bosslevel").asTextField;
        bossBar.visible = false;
        heroBar1.visible = false;
        heroBar2.visible = false;
        heroBar3.visible = false;
        // The design position is recorded before OnBossShow moves the bar. OnBossShow then always
        // offsets from this base instead of adding to an earlier shift.
        bossBar_pos = bossBar.position;
        heroIcon = gcom_main_ui.GetChild("heroIcon").asLoader;
        t_jinbi = gcom_main_ui.GetTransition("t_jinbi");
        t_set = gcom_main_ui.GetTransition("t_set");
        // isT_set changes only in the completion callbacks, so on a single click at most one of
        // the two checks runs its play; the second check still sees the old value.
        btn_open.onClick.Set(() =>
        {
            if (!isT_set)
            {
                t_set.Play(() =>
                {
                    isT_set = true;
                });
            }
            if (isT_set)
            {
                t_set.PlayReverse(() =>
                {
                    isT_set = false;
                });
            }
        });
        btn_reward.onClick.Set(() =>
        {
            if (gcom_rewardUI == null)
            {
                gcom_rewardUI = new RewardUI();
            }
            gcom_rewardUI.Show();
        });

        txt_jinbi = gcom_main_ui.GetChild("txt_jinbi").asTextField;
        txt_zuanshi = gcom_main_ui.GetChild("txt_zuanshi").asTextField;
        txt_shouyi = gcom_main_ui.GetChild("txt_shouyi").asTextField;
        txt_jiabei = gcom_main_ui.GetChild("txt_jiabei").asTextField;
        txt_level = gcom_main_ui.GetChild("txt_level").asTextField;
        txt_player_level = gcom_main_ui.GetChild("txt_player_level").asTextField;
        bar_player = gcom_main_ui.GetChild("bar_player").asProgress;

        btn_set.onClick.Set(() =>
        {
            if (gcom_setUI == null)
            {
                gcom_setUI = new SetUI();
            }
            gcom_setUI.Show();
        });
        btn_select.onClick.Set(() =>
        {
            if (gcom_selectHeroUI == null)
            {
                gcom_selectHeroUI = new SelectHeroUI();
            }
            gcom_selectHeroUI.Show();
        });
        btn_speed.onClick.Set(() =>
        {
            if (gcom_addSpeedUI == null)
            {
                gcom_addSpeedUI = new AddSpeedUI();
            }
            gcom_addSpeedUI.Show();
        });
        btn_shop.onClick.Set(() =>
        {
            if (gcom_shopUI == null)
            {
                gcom_shopUI = new ShopUI();
            }
            gcom_shopUI.Show();
        });
        // Placeholder graphs where the boss and the three heroes appear as 3D models wrapped in
        // GoWrapper objects.
        graph_boss = gcom_main_ui.GetChild("pos_boss").asGraph;
        graph_hero1 = gcom_main_ui.GetChild("pos_hero1").asGraph;
        graph_hero2 = gcom_main_ui.GetChild("pos_hero2").asGraph;
        graph_hero3 = gcom_main_ui.GetChild("pos_hero3").asGraph;
        isClickGame = true;
        // Set replaces any earlier handler: the view outlives this behaviour, and Start runs again
        // on each return to Main. isClickGame stops a second tap from starting the battle twice.
        btn_game.onClick.Set(() =>
        {
            if (isClickGame)
            {
                OnActionGame();
                isClickGame = false;
            }

        });

        // After a buy, the guide moves on to its hand-button step. Once the guide is past step 1,
        // OnGuideLayerIndex does nothing.
        btn_buy.onClick.Set(() =>
        {
            OnBuyHero();
            OnGuideLayerIndex(2);
        });
        // The button opens the MaxLiftUI window. OnMaxLiftCall hides it again and restarts its
        // 90-second timer.
        btn_maxlift.onClick.Set(OnMaxLiftBox);

        merge_anim = gcom_main_ui.GetChild("merge_anim").asCom;
        vir_merge_list = gcom_main_ui.GetChild("merge_list").asList;
        // The renderer is set before numItems, so setting 12 renders each cell once through
        // RenderListItemMerge with index 0 to 11.
        vir_merge_list.itemRenderer = RenderListItemMerge;
        vir_merge_list.numItems = 12;
        btn_delete = gcom_main_ui.GetChild("btn_delete").asButton;
        // The delete button and the three hero slots get the same drop handler as the cells. The
        // handler tells them apart by name.
        OnSetBtn(btn_delete);
        OnSetBtn(btn_hero1);
        OnSetBtn(btn_hero2);
        OnSetBtn(btn_hero3);

        // All three listeners, and the audio one added below, are removed in OnDestroy.
        Messenger.AddListener(PlayerEvent.evt_merge_shouyi_ani, OnGoldNumberAni);
        Messenger.AddListener<int>(PlayerEvent.evt_model_show, OnGetHeroModel);
        Messenger.AddListener(PlayerEvent.evt_merge_diamond, OnDiamondNumber);
        // Fills the labels and sets data_player_upExp from the level table before any merge can
        // call OnGetExpValue.
        OnSetValueData();
        // Shows the saved model hero's icon without the new-hero check that OnGetHeroModel does.
        OnOneTime();
        OnAutoBuyShopItem();
        Stage.inst.onTouchBegin.Add(OnTouchBeginModel);
        //播放音效
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_audio_state) == 1)
        {
            Stage.inst.gameObject.GetComponent<AudioSource>().volume = 1;
        }
        else
        {
            Stage.inst.gameObject.GetComponent<AudioSource>().volume = 0;
        }
        // The music follows its setting now and whenever SetUI's music toggle changes it.
        Messenger.AddListener<int>(PlayerEvent.evt_audio_state, OnMusicState);
        OnMusicState(2);
        // During the first player level this points the guide hand at the current step.
        OnGuideGame();

        // Called by name, so the method name has to stay "OnAutoMaxLift". The first call comes
        // after 5 seconds and then every 0.2 seconds.
        InvokeRepeating("OnAutoMaxLift", 5.0f, 0.2f);

        StageCamera.DefaultCameraSize = 900;
        // OnTimeSeed adds 1 before its first look, so reset to 0 the first attack is tried from
        // slot 1.
        attack_pos = 0;
        // Every 3 seconds one living hero attacks the boss and the team is checked for a wipe.
        InvokeRepeating("OnTimeSeed", 3.0f, 3f);
        // Shows or hides the lock on the battle-mode button for the current stage.
        OnLiLianSuo();

        // OnBossShow(1) switches the background only when more than 300 seconds have passed since
        // this time.
        changeBackgroud_time = Time.time;
        // Index 0 rebuilds the boss or chest and all three hero slots from their saved strings,
        // without refilling anyone's health.
        OnBossShow(0);
        // The offline reward window opens only when there is a positive amount and the guide has
        // reached step 2.
        OnCheckOfflineOpen();
        OnSetRedPoint();
        // false turns on Light_main and turns off Light_yello.
        OnLight(false);
    }

    // The main view and the messenger outlive this behaviour: its listeners go with it.
    void OnDestroy()
    {
        Messenger.RemoveListener(PlayerEvent.evt_merge_shouyi_ani, OnGoldNumberAni);
        Messenger.RemoveListener<int>(PlayerEvent.evt_model_show, OnGetHeroModel);
        Messenger.RemoveListener(PlayerEvent.evt_merge_diamond, OnDiamondNumber);
        Messenger.RemoveListener<int>(PlayerEvent.evt_audio_state, OnMusicState);
    }

    /// <summary>
    /// Stores a new battle mode from 1 to 7 that differs from the stored one. A stored 0 counts as
    /// 1. Example: stored 3, draws 3 then 5, so 5 is saved. After ten draws that all equal the
    /// stored value, the stored value is written back unchanged.
    /// </summary>
    public void OnChangeEnumLiLianModel()
    {
        int random = PlayerPrefs.GetInt(PlayerDataInfo.data_battle_model);
        if (random == 0)
        {
            random = 1;
        }
        for (int i = 0; i < 10; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so the draw is 1 to 7.
            int _random = UnityEngine.Random.Range(1, 8);
            if (random != _random)
            {
                random = _random;
                break;
            }
        }
        PlayerPrefs.SetInt(PlayerDataInfo.data_battle_model, random);
    }

    /// <summary>
    /// Maps the stored mode number to EnumLiLianModel. TiaoZhanModel is the fallback for any other
    /// number, and OnLiLianEnter treats that fallback as a failure.
    /// </summary>
    public EnumLiLianModel OnGetRand(bool isLookAds)
    {
        int _random = PlayerPrefs.GetInt(PlayerDataInfo.data_battle_model);
        int cishu = PlayerPrefs.GetInt(PlayerDataInfo.data_first_battle_model);
        // For entries that don't come from an ad, data_first_battle_model up to 7 picks the mode
        // from cfg_lilianSortData_list at that index instead of the stored random mode. The key
        // starts at 1 in OnInitData.
        if (!isLookAds && cishu <= 7)
        {
            _random = InitData.cfg_lilianSortData_list[cishu].ID;
        }
        Debug.Log("EnumLiLianModel === " + cishu + "   _random=" + _random);
        if (_random == 1)
        {
            return EnumLiLianModel.LingShiWuModel;
        }
        else if (_random == 2)
        {
            return EnumLiLianModel.BingSiModel;
        }
        else if (_random == 3)
        {
            return EnumLiLianModel.FanYingModel;
        }
        else if (_random == 4)
        {
            return EnumLiLianModel.BossModel;
        }
        else if (_random == 5)
        {
            return EnumLiLianModel.JiShuModel;
        }
        else if (_random == 6)
        {
            return EnumLiLianModel.HuDunModel;
        }
        else if (_random == 7)
        {
            return EnumLiLianModel.DanShouModel;
        }

        return EnumLiLianModel.TiaoZhanModel;
    }

    public EnumLiLianModel liLian_Model;
    /// <summary>
    /// Opens the battle-mode window once the stage number is above Count_Battle_model_open. Below
    /// that it only shows a tip.
    /// </summary>
    void OnLiLianEnter()
    {
        int _guanqia = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
        if (_guanqia > PlayerDataInfo.Count_Battle_model_open)
        {

            liLian_Model = OnGetRand(false);
            // TiaoZhanModel is the value OnGetRand returns when nothing matched, so the window is
            // not opened.
            if (liLian_Model == EnumLiLianModel.TiaoZhanModel)
            {
                Debug.LogError(" 历练模式获取失败 ");
                return;
            }
            // Stores the entry time in data_fire_game_time, the same key OnActionGame writes when
            // a normal battle starts.
            PlayerPrefs.SetFloat(PlayerDataInfo.data_fire_game_time, Time.time);
            if (gcom_liLianUI == null)
            {
                gcom_liLianUI = new LiLianUI();
            }
            gcom_liLianUI.Show();
        }
        else
        {
            // Text 9 contains the literal "20", which is replaced with the actual threshold. The
            // same text is used for the lock label in OnLiLianSuo.
            OnSendTips(LanguageManger.OnLanguageChage(9).Replace("20", PlayerDataInfo.Count_Battle_model_open.ToString()));
        }
    }
    /// <summary>
    /// Uses the same stage threshold as OnLiLianEnter: above it the lock icon and label are
    /// removed, otherwise the threshold text is shown on the button.
    /// </summary>
    void OnLiLianSuo()
    {
        int _guanqia = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
        if (_guanqia > PlayerDataInfo.Count_Battle_model_open)
        {
            btn_lilian.GetChild("suo").visible = false;
            btn_lilian.title = string.Empty;
        }
        else
        {
            btn_lilian.title = LanguageManger.OnLanguageChage(9).Replace("20", PlayerDataInfo.Count_Battle_model_open.ToString());
            btn_lilian.GetChild("suo").visible = true;
        }
    }

    /// <summary>
    /// 新手引导
    /// </summary>
    public void OnGuideGame()
    {
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_level) == 1)
        {
            if (_guideLayer != null)
            {
                _guideLayer.visible = false;
            }
            if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 0)
            {
                OnGuideLayerIndex(0);
            }
            else if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 1)
            {
                OnGuideLayerIndex(1);
            }
        }
    }

    /// <summary>
    /// Shows the icon for the saved model hero without changing it or opening any window.
    /// </summary>
    void OnOneTime()
    {
        atHeroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_id);
        heroIcon.url = "ui://JumpRun/" + atHeroId;
    }
    /// <summary>
    /// Picks the hero whose icon is shown and, for indexType 0, announces the new highest hero.
    /// Merges call it with 0; the seed-hero expiry message calls it with 1. OnGetMaxHero also
    /// raises data_model_hero_idMax, so the merge check that triggers this call does not fire again
    /// for the same level.
    /// </summary>
    public void OnGetHeroModel(int indexType)
    {
        int maxHero = OnGetMaxHero();
        atHeroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_id);
        Debug.Log("0000.....atHeroId..........." + atHeroId);
        int isSelect = PlayerPrefs.GetInt(PlayerDataInfo.data_model_isSelect);
        int showHeroId = 1;
        if (isSelect == 0)
        {//自动使用最大鸟
            showHeroId = maxHero;
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, maxHero);
        }
        else
        {
            // With manual selection on, the model moves up only when the new highest is exactly
            // one above the chosen hero and the call comes from a merge. Example: chosen 4 and new
            // highest 5 switches to 5; chosen 3 and new highest 5 keeps 3.
            if (maxHero == atHeroId + 1 && indexType == 0)
            {//自动使用最大鸟
                showHeroId = maxHero;
                PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, maxHero);
            }
            else
            {
                showHeroId = atHeroId;
            }
        }
        Debug.Log(indexType + " showHeroId   ==  " + showHeroId);
        // The unlock window always shows the new highest hero, even when the shown icon stays on
        // the chosen hero.
        if (indexType == 0)
        {
            if (gcom_lockNewHeroUI == null)
            {
                gcom_lockNewHeroUI = new LockNewHero();
            }
            LockNewHero.showHeroId = maxHero;
            gcom_lockNewHeroUI.Show();
        }
        heroIcon.url = "ui://JumpRun/" + showHeroId;
    }

    /// <summary>
    /// Only refreshes the diamond label from data_player_total_diamond; the amount itself is
    /// changed elsewhere.
    /// </summary>
    public void OnDiamondNumber()
    {
        txt_zuanshi.text = MathChange.OnChangeGlodNumber(PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond).ToString());
    }

    /// <summary>
    /// Called whenever gold changes. The buy choice is refreshed first, because whether an item is
    /// affordable depends on the new total.
    /// </summary>
    public void OnGoldNumberAni()
    {
        OnAutoBuyShopItem();
        txt_jinbi.text = MathChange.OnChangeGlodNumber(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold));
        // Starting t_jinbi only when it is not playing lets repeated gold changes ride on the
        // running animation instead of restarting it.
        if (!t_jinbi.playing)
        {
            t_jinbi.Play();
        }
    }

    /// <summary>
    /// Adds a signed decimal string to the stored gold. Callers subtract by passing a leading "-":
    /// a stored "1500" plus "-200" becomes "1300". No lower bound is enforced here, so OnBuyHero
    /// checks the balance before it calls. A string that isn't a number makes BigInteger.Parse
    /// throw.
    /// </summary>
    public void OnGoldAdd(string offlineGold)
    {
        BigInteger result = BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold)) + BigInteger.Parse(offlineGold);
        PlayerPrefs.SetString(PlayerDataInfo.data_player_total_gold, result.ToString());
        OnGoldNumberAni();
    }
    /// <summary>
    /// Builds one board cell and restores it from PlayerPrefs. Each cell is saved under keys ending
    /// in its name: data_merge_type as "kind#id#pos" (kind "1" means a gift box reserves the cell),
    /// and data_merge_id, data_merge_level and data_merge_money_type_ for the icon, level and money
    /// type.
    /// </summary>
    private void RenderListItemMerge(int index, GObject obj)
    {
        GButton btn = (GButton)obj;
        btn.draggable = true;
        btn.name = "btnName" + (index + 1);
        // Every cell starts with the visuals of an empty, plain cell; the branches below fill in
        // what was saved.
        btn.GetChild("txt_shouyi").visible = false;
        btn.GetChild("money_type").text = "0";
        GGraph g_shao = btn.GetChild("show_type").asGraph;
        // Each cell gets its own ring effect, shown only while its money type is above 0.
        // OnMergrData and isCheckKongWei toggle it by the same rule.
        GameObject ring = (GameObject)Instantiate(Resources.Load("Effects/guangquan"));
        ring.transform.localPosition = Vector3.one;
        ring.transform.localScale = Vector3.one * 85;
        g_shao.SetNativeObject(new GoWrapper(ring));
        g_shao.visible = false;
        // A new cell gets kind "0", a normal cell.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_merge_type + btn.name))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_merge_type + btn.name, "0#0#pos");
        }
        // On the first run this creates the cell's keys. Every later save in this class first
        // checks HasKey on data_merge_id + the cell name, so only cells set up here are ever
        // written back.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_merge_id + btn.name))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_merge_id + btn.name, null);
            PlayerPrefs.SetString(PlayerDataInfo.data_merge_level + btn.name, string.Empty);
            PlayerPrefs.SetInt(PlayerDataInfo.data_merge_money_type_ + btn.name, 0);
            PlayerPrefs.SetFloat(PlayerDataInfo.data_merge_time + btn.name, PlayerDataInfo.COUNT_DATA_JUMPMONEY_TIME);
        }
        else
        {
            string[] merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + btn.name).Split('#');
            if (merge_type[0] == "0")
            {
                // Only a non-empty saved icon restores an item; otherwise the cell stays empty.
                if (PlayerPrefs.GetString(PlayerDataInfo.data_merge_id + btn.name) != null && PlayerPrefs.GetString(PlayerDataInfo.data_merge_id + btn.name).Length > 0)
                {
                    btn.icon = PlayerPrefs.GetString(PlayerDataInfo.data_merge_id + btn.name);
                    btn.title = PlayerPrefs.GetString(PlayerDataInfo.data_merge_level + btn.name);
                    btn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + PlayerPrefs.GetString(PlayerDataInfo.data_merge_level + btn.name) + "_item";
                    btn.GetChild("money_type").text = PlayerPrefs.GetInt(PlayerDataInfo.data_merge_money_type_ + btn.name).ToString();
                    if (PlayerPrefs.GetInt(PlayerDataInfo.data_merge_money_type_ + btn.name) > 0)
                    {
                        btn.GetChild("show_type").visible = true;
                    }
                    // Tells listeners the cell now holds an item, passing the cell name.
                    Messenger.Broadcast(PlayerEvent.evt_merge_set_time, btn.name);
                }
            }
            else if (merge_type[0] == "1")
            {

                // A reserved cell stays empty on the board. Its floating gift box is rebuilt at
                // the saved position, and opening it fills the cell through OnLiftToHero.
                OnSetLiftPos(btn, merge_type[1], merge_type[2]);
            }
        }
        // On the very first game, the sixth cell (index 5, btnName6) gets a level-1 item.
        // data_one_game is set to 1 so this happens once.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_one_game) == 0 && index == 5)
        {
            Debug.Log("<color=green>第一次进入游戏</color>");
            PlayerPrefs.SetInt(PlayerDataInfo.data_one_game, 1);
            btn.icon = "ui://JumpRun/" + 1;
            btn.title = 1 + string.Empty;
            btn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + 1 + "_item";
            btn.GetChild("money_type").text = 0 + string.Empty;
            btn.GetChild("show_type").visible = false;
            // On that first run the keys were just created above, so this save goes through.
            if (PlayerPrefs.HasKey(PlayerDataInfo.data_merge_id + btn.name))
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_id + btn.name, btn.icon);
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_level + btn.name, btn.title);
                PlayerPrefs.SetInt(PlayerDataInfo.data_merge_money_type_ + btn.name, 0);
            }

            // Slot 2 is seeded as position 2, level 1, health 1000, in the slot string format
            // "pos#level#blood".
            string informa = 2 + "#" + 1 + "#" + 1000;
            PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + 2, informa);
            Messenger.Broadcast(PlayerEvent.evt_merge_set_time, btn.name);
        }
        // Drag handlers first, then this cell's drop handler. The scale and pivot of the shared
        // drag agent are set again for every cell with the same values.
        OnDargBtn(btn);
        OnSetBtn(btn);
        DragDropManager.inst.dragAgent.SetScale(1.2f, 1.2f);
        DragDropManager.inst.dragAgent.SetPivot(1, 4);
    }

    /// <summary>
    /// 0第一次   1第二次  2开新手英雄  3  第二次点击英雄
    /// </summary>
    /// <param name="index"></param>
    public void OnGuideLayerIndex(int index)
    {
        // Step 3 shows the same step as 2.
        index = index == 3 ? 2 : index;
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) < 2)
        {
            Debug.Log("OnGuideLayerIndex == " + index);
            // All three guide texts are hidden first, so only the text for the chosen step remains
            // visible.
            _guideLayer.GetChild("y1").visible = false;
            _guideLayer.GetChild("y2").visible = false;
            _guideLayer.GetChild("y3").visible = false;
            _guideLayer.GetChild("window").visible = true;
            GGraph ghand = gcom_main_ui.GetChild("effect").asGraph;
            if (index == 0)
            {
                _guideLayer.GetChild("y1").visible = true;
                gcom_main_ui.GetChild("hand").visible = true;
                ghand.visible = true;
                gcom_main_ui.GetChild("hand").position = btn_game.position;
                OnSetGuideLayer(btn_game);
            }
            else if (index == 1)
            {
                Debug.Log("1212-----------------------" + _guideLayer.GetChild("window").visible);
                _guideLayer.GetChild("y2").visible = true;
                gcom_main_ui.GetChild("hand").visible = true;
                // The hand is turned by -135 degrees for the buy button. Step 0 does not reset the
                // rotation.
                gcom_main_ui.GetChild("hand").rotation = -135;
                ghand.visible = true;
                gcom_main_ui.GetChild("hand").position = btn_buy.position;
                OnSetGuideLayer(btn_buy);
            }
            else if (index == 2)
            {
                gcom_main_ui.GetChild("hand").visible = false;
                ghand.visible = false;
                _guideLayer.GetChild("y3").visible = true;
                gcom_main_ui.GetChild("btn_hand").visible = true;
                OnSetGuideLayer(gcom_main_ui.GetChild("btn_hand").asButton);
                gcom_main_ui.GetChild("btn_hand").visible = true;
                // The loop count 1 plays t0 once per auto-play. The transition is applied to the
                // button's own timeline.
                gcom_main_ui.GetChild("btn_hand").asButton.GetTransition("t0").SetAutoPlay(true, 1, 0);
            }
        }
    }
    /// <summary>
    /// Switches between the two scene lights: true turns on Light_yello and turns off Light_main,
    /// false does the reverse.
    /// </summary>
    public void OnLight(bool isopen)
    {
        // The lights belong to the loaded scene. A reference left over from an earlier scene reads
        // as null here, so the lights are found again by name.
        if (light_main == null)
        {
            light_main = GameObject.Find("Light_main");
        }
        if (light_yello == null)
        {
            light_yello = GameObject.Find("Light_yello");
        }
        if (light_main)
        {
            light_main.SetActive(!isopen);
        }
        if (light_yello)
        {
            light_yello.SetActive(isopen);
        }
    }
    /// <summary>
    ///  引导层动态游戏
    /// </summary>
    /// <param name="button"></param>
    void OnSetGuideLayer(GButton button)
    {
        GRoot.inst.AddChild(_guideLayer);
        // The button's rectangle is converted into the guide layer's coordinates, so the window
        // matches the button wherever it sits in the view. Size and position are cut to whole
        // units.
        var rect = button.TransformRect(new Rect(0, 0, button.width, button.height), _guideLayer);
        var window = _guideLayer.GetChild("window");
        window.size = new Vector2((int)rect.size.x, (int)rect.size.y);
        window.TweenMove(new Vector2((int)rect.position.x, (int)rect.position.y), 0.5f);
        _guideLayer.visible = true;
    }

    /// <summary>
    /// Adds the drag start to a cell and, on the one shared drag agent, an end handler that
    /// finishes the source cell once the drop handler has set pos_state.
    /// </summary>
    void OnDargBtn(GButton gbtn)
    {
        gbtn.onDragStart.Set((context) =>
        {
            // From here until half a second after OnMergrData, OnAutoMaxLift does not place gift
            // boxes.
            isAutoMaxLiftDrag = true;
            my_btnName = gbtn.name;
            my_moneyType = gbtn.GetChild("money_type").text;
            // -1 stays if the drop lands nowhere handled, which leaves the source cell unchanged.
            pos_state = -1;
            // The button itself is not moved. The drag agent carries a copy of the icon instead.
            context.PreventDefault();
            // An empty cell has recorded its name but starts no drag.
            if (gbtn.icon == null)
            {
                return;
            }
            Transition t = merge_anim.GetTransition("t0");
            // While a merge animation plays, new drags are refused.
            if (t.playing)
            {
                return;
            }
            // title holds the level as text, e.g. "7".
            my_level = int.Parse(gbtn.title);
            // The icon URL is passed as the drag data. The drop handler uses it as the icon when
            // the item lands in an empty cell.
            DragDropManager.inst.StartDrag(gbtn, gbtn.icon, gbtn.icon, (int)context.data);
            // The source icon is faded during the drag; the end handler restores full alpha.
            gbtn.GetChild("icon").alpha = 0.4f;
        });
        // This handler is added to the one shared agent for every cell. The name check makes sure
        // only the cell that started the drag reacts, and a MainUI destroyed by a scene load no
        // longer reacts.
        DragDropManager.inst.dragAgent.onDragEnd.Add((context) =>
        {
            if (this != null && my_btnName == gbtn.name)
            {
                gbtn.GetChild("icon").alpha = 1;
                // For a move, a merge or a delete, the item has left the source cell, so the cell
                // is cleared.
                if (pos_state == 0 || pos_state == 2 || pos_state == 4)
                {
                    gbtn.icon = null;
                    gbtn.title = string.Empty;
                    gbtn.GetChild("txt_item").asLoader.url = null;
                    gbtn.GetChild("money_type").text = "0";
                }
                else if (pos_state == 1)
                {
                    gbtn.icon = "ui://JumpRun/" + my_level;
                    gbtn.title = my_level + string.Empty;
                    gbtn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + my_level + "_item";
                    gbtn.GetChild("money_type").text = my_moneyType;
                }
                // Saves the board after every handled drag end, including ones that changed
                // nothing.
                OnMergrData();
            }

        });
    }

    /// <summary>
    /// Writes the whole board back to PlayerPrefs and refreshes what depends on it. It also updates
    /// the ring effects and raises data_merge_max_hero_id, which never goes down.
    /// </summary>
    void OnMergrData()
    {
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            string btnName = vir_merge_list.GetChildAt(i).name;
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            // The money_type label must hold an integer; cells set it to "0" when cleared.
            if (int.Parse(btn.GetChild("money_type").text) > 0)
            {
                btn.GetChild("show_type").visible = true;
            }
            else
            {
                btn.GetChild("show_type").visible = false;
            }
            // An empty cell has an empty title and is skipped.
            if (btn.title.Length > 0)
            {
                if (int.Parse(btn.title) > PlayerPrefs.GetInt(PlayerDataInfo.data_merge_max_hero_id))
                {
                    PlayerPrefs.SetInt(PlayerDataInfo.data_merge_max_hero_id, int.Parse(btn.title));
                }
            }
            if (PlayerPrefs.HasKey(PlayerDataInfo.data_merge_id + btnName))
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_id + btnName, btn.icon);
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_level + btnName, btn.title);
                PlayerPrefs.SetInt(PlayerDataInfo.data_merge_money_type_ + btnName, int.Parse(btn.GetChild("money_type").text));
            }
        }
        // The offline timer is reset after each board change, and onMaxWait clears the gift pause
        // half a second later.
        OnAutoBuyShopItem();
        TimeManger.OnResetOfflineTime();
        StartCoroutine(onMaxWait());
    }

    /// <summary>
    /// When a drag set the pause flag, it is cleared after 0.5 seconds; otherwise the coroutine
    /// ends at once.
    /// </summary>
    IEnumerator onMaxWait()
    {
        if (isAutoMaxLiftDrag)
        {
            yield return new WaitForSeconds(0.5f);
            isAutoMaxLiftDrag = false;
        }
        yield return new WaitForSeconds(0);
    }
    /// <summary>
    /// The drop handler shared by the cells, the delete button and the three hero slots. It decides
    /// the outcome from what the target holds and records it in pos_state for the drag agent's end
    /// handler.
    /// </summary>
    void OnSetBtn(GButton gbtn)
    {
        gbtn.onDrop.Set((context) =>
        {
            you_btnName = gbtn.name;
            string[] merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + gbtn.name).Split('#');
            // Dropping onto the source cell itself, or onto a cell reserved for a gift box, does
            // nothing. A target without a saved type reads as an empty string, so the delete
            // button and hero slots pass this check.
            if (my_btnName == you_btnName || merge_type[0] == "1")
            {
                return;
            }
            // An empty icon means the delete button, a hero slot, or an empty board cell, told
            // apart by name below.
            if (gbtn.icon == null)
            {
                Debug.Log("  gbtn  name = " + gbtn.name);
                if (gbtn.name == "btn_delete")
                {
                    // The refund goes through OnDeleteHero, and outcome 4 makes the end handler
                    // clear the source cell.
                    pos_state = 4;
                    Debug.Log("分解图片 == " + my_level);
                    OnDeleteHero(my_level);
                    gbtn.icon = null;
                    gbtn.title = null;
                }
                else if (gbtn.name == "btn_hero1" || gbtn.name == "btn_hero2" || gbtn.name == "btn_hero3")
                {
                    // A level can be in only one slot at a time; otherwise tip 89 is shown.
                    if (!isCheckHaveuse(my_level))
                    {

                        int heroPos = 0;
                        if (gbtn.name == "btn_hero1")
                        {
                            heroPos = 1;
                        }
                        else if (gbtn.name == "btn_hero2")
                        {
                            heroPos = 2;
                        }
                        else if (gbtn.name == "btn_hero3")
                        {
                            heroPos = 3;
                        }
                        float blood;
                        string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + heroPos).Split('#');
                        // A slot holding a living hero keeps its health fraction. Example: a
                        // level-3 hero at 600 of 1000 replaced by a level-5 hero with 2000 maximum
                        // becomes 600 / 1000 × 2000 = 1200. An empty slot or a dead hero gives
                        // full health.
                        if (float.Parse(heroInfos[1]) > 0 && float.Parse(heroInfos[2]) > 0)
                        {
                            blood = ((float.Parse(heroInfos[2]) / PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroInfos[1])))) * PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + my_level)));
                        }
                        else
                        {
                            blood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + my_level));
                        }
                        // Slot strings have the form "pos#level#blood", and OnBossShow and
                        // OnCheckHeroDie read them back the same way.
                        string informa = heroPos + "#" + my_level + "#" + blood;
                        PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + heroPos, informa);
                        OnBossHero(heroPos, my_level + string.Empty, blood);
                        Debug.Log("没有上");
                    }
                    else
                    {
                        OnSendTips(LanguageManger.OnLanguageChage(89));
                    }
                }
                else
                { //没有图片  赋值
                    // Moving into an empty cell: the target takes the dragged icon, level and
                    // money type, and outcome 0 clears the source.
                    Debug.Log("  没有图片  赋值 " + (string)context.data);
                    pos_state = 0;
                    gbtn.icon = (string)context.data;
                    gbtn.title = my_level + string.Empty;
                    gbtn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + my_level + "_item";
                    gbtn.GetChild("money_type").text = my_moneyType;
                }

            }
            else
            {
                you_level = int.Parse(gbtn.title);
                you_moneyType = gbtn.GetChild("money_type").text;
                if (you_level == my_level)
                {
                    // Two items already at max_index stay as they are; outcome 1 returns the
                    // dragged item to its source cell.
                    if (you_level >= max_index)
                    {
                        pos_state = 1;
                        Debug.Log("<color=red>已经达到最大值</color>");
                        return;
                    }
                    Transition t = merge_anim.GetTransition("t0");
                    merge_anim.GetChild("left").asLoader.url = "ui://JumpRun/" + you_level;
                    merge_anim.GetChild("right").asLoader.url = "ui://JumpRun/" + you_level;
                    int heroid = 1000 + you_level;
                    merge_anim.visible = true;
                    // The overlay is placed at the target cell, moved by the fixed offset also
                    // used by OnSendMergeMaxEffects.
                    merge_anim.position = (vir_merge_list.position + gbtn.position) + new Vector3(-430, -390);
                    pos_state = 2;
                    // you_level becomes the merged level before the animation; the callback reads
                    // this field when it runs.
                    you_level++;
                    // The money types of both cells are added. Any value above 0 makes the merge
                    // fire from every occupied cell instead of once.
                    int _maxSkill = PlayerPrefs.GetInt(PlayerDataInfo.data_merge_money_type_ + you_btnName) + PlayerPrefs.GetInt(PlayerDataInfo.data_merge_money_type_ + my_btnName);
                    t.Play(() =>
                    {
                        OnTaskHC();
                        gbtn.icon = "ui://JumpRun/" + you_level;
                        gbtn.title = you_level + string.Empty;
                        gbtn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + you_level + "_item";
                        gbtn.GetChild("money_type").text = 0 + string.Empty;
                        merge_anim.visible = false;

                        // A merge with money types makes every occupied cell fire at the boss,
                        // 0.15 seconds apart. A plain merge fires once from the overlay position
                        // with the new level.
                        if (_maxSkill > 0)
                        {
                            StartCoroutine(OnSendMergeMaxEffects());
                        }
                        else
                        {
                            OnFireBossSkill(merge_anim.position, you_level);
                        }

                        // The merge counter is kept per resulting level.
                        OnAddHeroNumber(you_level);
                        GGraph g_hecheng = gbtn.GetChild("effect").asGraph;
                        GameObject effect = Instantiate(r_hecheng_effect);

                        GoWrapper gWarp = new GoWrapper(effect);
                        g_hecheng.SetNativeObject(gWarp);
                        //效果  动画
                        Destroy(gWarp.gameObject, 2f);
                        OnMergrData();
                        // heroid was fixed before you_level was raised, so experience comes from
                        // the level that was merged, not the new one.
                        OnGetExpValue(heroid);
                        // A new highest level above data_model_hero_idMax announces the new hero
                        // through OnGetHeroModel(0).
                        if (PlayerPrefs.GetInt(PlayerDataInfo.data_merge_max_hero_id) > PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax))
                        {
                            OnGetHeroModel(0);
                        }
                        Messenger.Broadcast(PlayerEvent.evt_merge_set_time, gbtn.name);
                        // The first merge during guide step 1 finishes the guide: the hands are
                        // hidden, the step becomes 2 and the guide layer is removed.
                        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 1)
                        {
                            gcom_main_ui.GetChild("btn_hand").visible = false;
                            gcom_main_ui.GetChild("hand").visible = false;
                            Debug.Log(" 合成结束 ==== 新手完成 ");
                            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 2);
                            _guideLayer.RemoveFromParent();
                        }
                        OnClickMeTip();
                    });
                }
                else
                {
                    // Different levels swap. The target takes the dragged item, and the target's
                    // old level and money type go into the my_* fields for the end handler to put
                    // in the source cell.
                    pos_state = 1;
                    gbtn.icon = "ui://JumpRun/" + my_level;
                    gbtn.title = my_level + string.Empty;
                    gbtn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + my_level + "_item";
                    gbtn.GetChild("money_type").text = my_moneyType;
                    my_level = you_level;
                    my_moneyType = you_moneyType;
                }
            }

        });
    }

    /// <summary>
    /// The key suffix is the item level, matching the counters for levels 1 to 20 seeded in
    /// OnInitData.
    /// </summary>
    void OnAddHeroNumber(int heroid)
    {
        int hecheng = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_hc_number + heroid);
        int _hecheng = hecheng + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_hc_number + heroid, _hecheng);
    }

    /// <summary>
    /// 开启新手英雄过程完成
    /// </summary>
    public void OnOpenXnShouOver()
    {
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 2)
        {
            gcom_main_ui.GetChild("xin_tip").sortingOrder = 10;
            gcom_main_ui.GetChild("xin_tip").visible = true;
            gcom_main_ui.GetChild("n52").onClick.Add(() =>
            {//开启新手信息
                gcom_main_ui.GetChild("xin_tip").visible = false;
                PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 3);
            });
        }
    }

    /// <summary>
    /// Refunds a tenth of the item's current shop price when it is dropped on the delete button.
    /// The price uses the same BeiLv2 and BeiLv growth as OnBuyHero; integer division drops the
    /// remainder, so a price of 12345 refunds 1234.
    /// </summary>
    public void OnDeleteHero(int heroId) //放入碎片算法
    {
        GGraph g_beishi = btn_delete.GetChild("effect").asGraph;
        GameObject prefab = Resources.Load("Effects/jinbihuishou", typeof(GameObject)) as GameObject;

        GameObject effect = Instantiate(prefab);
        GoWrapper gWarp_beishi = new GoWrapper(effect);
        g_beishi.SetNativeObject(gWarp_beishi);
        Destroy(gWarp_beishi.gameObject, 2f);

        AudioSource source = Instantiate(Resources.Load("Audios/lingqu_clip", typeof(AudioSource))) as AudioSource;
        source.Play();
        heroId += 1000;
        string[] beiLv2 = Regex.Split(InitData.cfg_heroBase_list[heroId].BeiLv2, ",");
        float value = float.Parse(beiLv2[1], CultureInfo.InvariantCulture);
        int buyCount = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + heroId);
        int buyCount2 = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + heroId);
        BigInteger refund = MathChange.OnGetPow(MathChange.OnGetPow(BigInteger.Parse(InitData.cfg_heroBase_list[heroId].Gold), value, buyCount2), InitData.cfg_heroBase_list[heroId].BeiLv, buyCount) / 10;
        OnGoldAdd(refund.ToString());
    }

    //--------------------------------开始战斗---------------------------
    void OnActionGame()
    {
        // Clears the single-battle reaction time and the static timers that PostUrl later reports.
        PlayerPrefs.SetString(PlayerDataInfo.data_danju_fanying_time, 0 + string.Empty);
        liLian_Model = EnumLiLianModel.TiaoZhanModel;
        game_time = 0;
        xulie_time = 0;
        fanying_time = 0;
        isAudioEffect = false;
        // The analytics event and the stored entry counter are both raised by one per battle.
        Analytics.Event("challenge_enter_time");
        PlayerPrefs.SetInt(PlayerDataInfo.data_challenge_enter_time, PlayerPrefs.GetInt(PlayerDataInfo.data_challenge_enter_time) + 1);
        // From now on OnDialog no longer shows the fixed intro line.
        index_test = 1;
        GTween.DelayedCall(0.1f).OnComplete(() =>
        {
            // The shared view survives the scene load, so 0.1 seconds later it is moved 3000 units
            // to the right, outside the 1080-wide design area.
            gcom_main_ui.position = new Vector3(3000, 0, 0);
        });
        TimeManger.OnResetOfflineTime();
        // Stage 1 loads the guide scene "Scene_xszy" and clears the boss bubble and the guide
        // layer first.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) == 1)
        {
            gcom_main_ui.GetChild("log_boss").text = string.Empty;
            gcom_main_ui.GetChild("dia_boss").visible = false;
            _guideLayer.GetChild("window").position = new Vector3(-1000, 0, 0);
            _guideLayer.RemoveFromParent();
            SceneManager.LoadScene("Scene_xszy");
        }
        else
        {
            AdsManger.GetInstance().ShowBannerAds();
            PlayerPrefs.SetFloat(PlayerDataInfo.data_fire_game_time, Time.time);
            int sceneCount = 0;
            // Counts scene entries whose LockLevel is below the current stage. The table is read
            // with keys 1 to Count.
            for (int i = 1; i <= InitData.cfg_sceneData_list.Count; i++)
            {
                if (InitData.cfg_sceneData_list[i].LockLevel < PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka))
                {
                    sceneCount++;
                }
            }
            GA.StartLevel(PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
            int sceneId = PlayerPrefs.GetInt(PlayerDataInfo.data_scene_number);
            // A saved scene number past the unlocked count wraps to 1. Example: stage 12 with
            // LockLevels 1, 10 and 20 unlocks 2 scenes, so a saved 3 becomes 1.
            sceneId = sceneId > sceneCount ? 1 : sceneId;
            // When the unlocked count has grown since the last battle, the newest scene is used.
            // In the example above, a stored maximum of 1 sends the player to scene 2.
            if (sceneCount > PlayerPrefs.GetInt(PlayerDataInfo.data_scene_Max_id))
            {
                sceneId = sceneCount;
            }
            PlayerPrefs.SetInt(PlayerDataInfo.data_scene_Max_id, sceneCount);
            PlayerPrefs.SetInt(PlayerDataInfo.data_scene_number, sceneId);
            // Step.istest replaces the chosen scene with Step.sceneName.
            if (Step.istest)
            {
                SceneManager.LoadScene(Step.sceneName);
            }
            else
            {
                SceneManager.LoadScene(InitData.cfg_sceneData_list[sceneId].UnitySceneName);
            }
        }
    }

    /// <summary>
    /// Buys the item that OnAutoBuyShopItem last chose (autoheroId). The purchase counts are kept
    /// per hero id and decide the next price.
    /// </summary>
    void OnBuyHero()
    {
        int buyCount = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + autoheroId);
        int buyCount2 = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + autoheroId);
        int playerLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        string[] beiLv2 = Regex.Split(InitData.cfg_heroBase_list[autoheroId].BeiLv2, ",");
        int threshold = int.Parse(beiLv2[0]);
        float value = float.Parse(beiLv2[1], CultureInfo.InvariantCulture);
        // Price = base Gold grown by the BeiLv2 factor once per buyCount2 purchase, then by BeiLv
        // once per buyCount purchase. Both counts start at 0, so a first purchase costs exactly Gold.
        BigInteger jinbi = MathChange.OnGetPow(MathChange.OnGetPow(BigInteger.Parse(InitData.cfg_heroBase_list[autoheroId].Gold), value, buyCount2), InitData.cfg_heroBase_list[autoheroId].BeiLv, buyCount);
        BigInteger jinbiBase = BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold));
        // The board is only touched after the gold check passes. isCheckKongWei places the item
        // itself; with no free cell it shows tip 90 and returns false, so no gold is taken and no
        // count goes up.
        if (jinbiBase >= jinbi && isCheckKongWei(autoheroId, 0))
        {
            // BeiLv2 reads as "threshold,factor". Below the threshold player level, purchases
            // raise buyCount (the BeiLv growth). From the threshold on, they raise buyCount2 (the
            // BeiLv2 growth).
            if (playerLevel < threshold)
            {
                buyCount = buyCount + 1;
            }
            else
            {
                buyCount2 = buyCount2 + 1;
            }
            PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number + autoheroId, buyCount);
            PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number2 + autoheroId, buyCount2);
            // Gold is taken through OnGoldAdd with a negative string, which also refreshes the
            // label and the buy choice.
            OnGoldAdd("-" + jinbi);
            OnAutoBuyShopItem();
        }
    }
    /// <summary>
    /// Chooses the item offered on the buy button and whether the button can be pressed. The first
    /// pass keeps the highest eligible level the player can afford. When none is affordable, the
    /// second pass shows the cheapest eligible level with the button disabled.
    /// </summary>
    public void OnAutoBuyShopItem()
    {
        BigInteger total_jinbi = 0;
        btn_buy.enabled = false;
        BigInteger jinbi = BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold));
        int heroid = 1001;
        autoheroId = 1001;
        bool touch = false;
        int maxOpenHero = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        // Levels more than 12 below the highest merged level are skipped. Example: highest merged
        // 15 gives 3 skipped levels, so the scan starts at level 4.
        int maxMerge = PlayerPrefs.GetInt(PlayerDataInfo.data_merge_max_hero_id) - 12;
        int skipLevels = maxMerge > 0 ? maxMerge : 0;
        for (int i = 1 + skipLevels; i <= max_index; i++)
        {
            heroid = 1000 + i;
            // A level is eligible when it is level 1 or not above data_model_hero_idMax minus
            // Count_shop_jinbi_lock_level plus 1. Example: idMax 10 and lock level 3 allow levels
            // up to 8.
            if (i == 1 || (maxOpenHero - PlayerDataInfo.Count_shop_jinbi_lock_level + 1) >= i)
            {
                string[] beiLv2 = Regex.Split(InitData.cfg_heroBase_list[heroid].BeiLv2, ",");
                float value = float.Parse(beiLv2[1], CultureInfo.InvariantCulture);
                int buyCount = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + heroid);
                int buyCount2 = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + heroid);
                BigInteger price = MathChange.OnGetPow(MathChange.OnGetPow(BigInteger.Parse(InitData.cfg_heroBase_list[heroid].Gold), value, buyCount2), InitData.cfg_heroBase_list[heroid].BeiLv, buyCount);
                // Each affordable level overwrites the previous choice, so the last one, the
                // highest level, wins whatever the prices are.
                if (price <= jinbi)
                {
                    touch = true;
                    buy_hero_id = i;
                    btn_buy.enabled = true;
                    btn_buy.icon = "ui://JumpRun/" + i;
                    btn_buy.title = MathChange.OnChangeGlodNumber(price + string.Empty) + string.Empty;
                    total_jinbi = price;
                    autoheroId = heroid;
                }
            }
        }

        if (!touch)
        {
            BigInteger cheapest = 0;
            for (int i = 1 + skipLevels; i <= max_index; i++)
            {
                heroid = 1000 + i;
                if (i == 1 || (maxOpenHero - PlayerDataInfo.Count_shop_jinbi_lock_level + 1) >= i)
                {
                    string[] beiLv2 = Regex.Split(InitData.cfg_heroBase_list[heroid].BeiLv2, ",");
                    float value = float.Parse(beiLv2[1], CultureInfo.InvariantCulture);
                    int buyCount = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + heroid);
                    int buyCount2 = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + heroid);
                    BigInteger price = MathChange.OnGetPow(MathChange.OnGetPow(BigInteger.Parse(InitData.cfg_heroBase_list[heroid].Gold), value, buyCount2), InitData.cfg_heroBase_list[heroid].BeiLv, buyCount);
                    if (i == 1 + skipLevels)
                    {
                        cheapest = price;
                    }
                    // With >= a later level at the same price replaces an earlier one, so among
                    // ties the highest level is shown.
                    if (cheapest >= price)
                    {
                        cheapest = price;
                        touch = false;
                        buy_hero_id = i;
                        btn_buy.enabled = false;
                        total_jinbi = price;
                        btn_buy.icon = "ui://JumpRun/" + i;
                        btn_buy.title = MathChange.OnChangeGlodNumber(price + string.Empty) + string.Empty;
                        autoheroId = heroid;
                    }
                }

            }
        }
        // The tip next to the speed button is shown once, when the chosen price is above 50000. It
        // hides after 8 seconds and data_gudie_jiasu_tips_number is set to 1, which stops it from
        // showing again.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_jiasu_tips_number) == 0)
        {
            if (total_jinbi > 50000 && !gcom_main_ui.GetChild("dia_jiasu").visible)
            {
                gcom_main_ui.GetChild("dia_jiasu").visible = true;
                GTween.DelayedCall(8.0f).OnComplete(() =>
                {
                    gcom_main_ui.GetChild("dia_jiasu").visible = false;
                    PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_jiasu_tips_number, 1);
                });
            }
        }
    }

    /// <summary>
    /// Places an item of the given hero id (1000 plus level) with the given money type in the first
    /// free cell and saves it. Returns false and shows tip 90 when there is none.
    /// </summary>
    public bool isCheckKongWei(int id, int moneyType)
    {
        GButton gbtn = null;
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            string[] merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + btn.name).Split('#');
            // During guide step 1 only the seventh cell (index 6) may take the item, so the guided
            // purchase always lands in the same cell.
            if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 1)
            {
                if (i == 6 && btn.icon == null)
                {
                    gbtn = btn;
                    break;
                }
            }
            else if (btn.icon == null && merge_type[0] != "1")
            {
                gbtn = btn;
                break;
            }
        }

        if (gbtn != null)
        {
            int level = id - 1000;
            gbtn.icon = "ui://JumpRun/" + level;
            gbtn.title = level + string.Empty;
            gbtn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + level + "_item";
            gbtn.GetChild("money_type").text = moneyType + string.Empty;
            if (moneyType > 0)
            {
                gbtn.GetChild("show_type").visible = true;
            }
            if (PlayerPrefs.HasKey(PlayerDataInfo.data_merge_id + gbtn.name))
            {
                PlayerPrefs.SetInt(PlayerDataInfo.data_merge_money_type_ + gbtn.name, moneyType);
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_id + gbtn.name, gbtn.icon);
                PlayerPrefs.SetString(PlayerDataInfo.data_merge_level + gbtn.name, gbtn.title);
            }
            Messenger.Broadcast(PlayerEvent.evt_merge_set_time, gbtn.name);
            return true;
        }
        else
        {
            OnSendTips(LanguageManger.OnLanguageChage(90));
            return false;
        }
    }

    /// <summary>
    /// Opens a gift box onto its reserved cell: the cell named btnName gets the item level heroid,
    /// its type goes back to normal and the cell is saved. Only a cell whose saved kind is "1" is
    /// changed.
    /// </summary>
    public void OnLiftToHero(string btnName, string heroid)
    {
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            string[] merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + btn.name).Split('#');
            if (btnName == btn.name && merge_type[0] == "1")
            {
                AudioSource source = Instantiate(Resources.Load("Audios/lingqu_clip", typeof(AudioSource))) as AudioSource;
                source.Play();
                btn.icon = "ui://JumpRun/" + heroid;
                btn.title = heroid + string.Empty;
                btn.GetChild("txt_item").asLoader.url = "ui://JumpRun/" + heroid + "_item";
                if (PlayerPrefs.HasKey(PlayerDataInfo.data_merge_id + btn.name))
                {
                    PlayerPrefs.SetInt(PlayerDataInfo.data_merge_money_type_ + btn.name, 0);
                    // Kind "0" releases the reservation, so drops and automatic placements can use
                    // the cell again.
                    PlayerPrefs.SetString(PlayerDataInfo.data_merge_type + btn.name, "0#" + 0 + "#");
                    PlayerPrefs.SetString(PlayerDataInfo.data_merge_id + btn.name, btn.icon);
                    PlayerPrefs.SetString(PlayerDataInfo.data_merge_level + btn.name, btn.title);
                }
                GGraph g_hecheng = btn.GetChild("effect").asGraph;
                GameObject effect = Instantiate(r_hecheng_effect);
                GoWrapper gWarp = new GoWrapper(effect);
                g_hecheng.SetNativeObject(gWarp);
                //效果  动画
                Destroy(gWarp.gameObject, 2f);
                Messenger.Broadcast(PlayerEvent.evt_merge_set_time, btn.name);
                break;
            }
        }
    }

    void AnyEventHandler(EventContext context)
    {
        Debug.Log(context.inputEvent.x + ", " + context.inputEvent.y);
        Debug.Log(" 1212 ****" + context.sender);
        Debug.Log((DisplayObject)context.initiator);
    }

    /// <summary>
    /// Only type 2 acts: it plays or stops the AudioSource on the "Musci" object according to
    /// data_music_state. The object is found by name on each call and nothing happens if it is
    /// missing.
    /// </summary>
    void OnMusicState(int type)
    {
        GameObject musci = GameObject.Find("Musci");
        if (type == 2 && musci)
        {
            if (PlayerPrefs.GetInt(PlayerDataInfo.data_music_state) == 1)
            {
                musci.GetComponent<AudioSource>().Play();
            }
            else
            {
                musci.GetComponent<AudioSource>().Stop();
            }
        }
    }

    void OnTouchBeginModel()
    {
        GObject currentCliked = GRoot.inst.touchTarget;
        if (currentCliked != null && currentCliked.name == "btn_select")
        {
        }
    }
    /// <summary>
    /// 初始化界面  回填提升按钮
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="heroid"></param>
    /// <param name="pos"></param>
    public void OnSetLiftPos(GButton btn, string heroid, string pos)
    {
        LiftUI compnent = (LiftUI)UIPackage.CreateObject("JumpRun", "LiftUI");
        compnent.scale = Vector3.one * 0.8f;
        GRoot.inst.AddChild(compnent);
        // The box button's title carries "cellName#id", the two values OnLiftToHero takes when the
        // box is opened.
        compnent.GetChild("btn_lihe").asButton.title = btn.name + "#" + heroid;
        compnent.position = MathChange.GetVec3ByString(pos) + new Vector3(0, 50);
    }
    /// <summary>
    /// 不带动画窗口
    /// </summary>
    /// <param name="liftId"></param>
    /// <returns></returns>
    public bool OnGetLift(string liftId)
    {
        GButton btn = null;
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton _btn = vir_merge_list.GetChildAt(i).asButton;
            string[] _merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + _btn.name).Split('#');
            if (_btn.icon == null && _merge_type[0] != "1")
            {
                btn = _btn;
                break;
            }
        }
        if (btn != null)
        {
            // The box starts 2000 units above its target and slides down over 0.5 seconds.
            Vector3 outCamera = new Vector3(0, -2000);
            Vector3 pos1_boss = (vir_merge_list.position + btn.position) + new Vector3(-400, -160);
            LiftUI compnent = (LiftUI)UIPackage.CreateObject("JumpRun", "LiftUI");
            GRoot.inst.AddChild(compnent);
            compnent.GetChild("btn_lihe").asButton.title = btn.name + "#" + liftId;
            compnent.scale = Vector3.one * 0.8f;
            compnent.position = pos1_boss + outCamera;

            // Outside the Main scene the box slides to a point 10000 units to the side, out of the
            // visible area.
            if (SceneManager.GetActiveScene().name == "Main")
            {
                compnent.TweenMove(pos1_boss, 0.5f);
            }
            else
            {
                compnent.TweenMove(pos1_boss + new Vector3(10000, 0), 0.5f);
            }
            // The saved type is "1#liftId#position", with the Vector3 in its text form, so
            // RenderListItemMerge can rebuild the box later.
            PlayerPrefs.SetString(PlayerDataInfo.data_merge_type + btn.name, "1" + "#" + liftId + "#" + pos1_boss);
        }
        return btn != null;
    }

    float f_min_lift_time;

    /// <summary>
    ///  推荐  小鸟
    /// </summary>
    public void OnAutoMinLift()
    {
        int maxHero = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        int playerLevle = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        string[] loginDay = PlayerPrefs.GetString(PlayerDataInfo.data_max_lift_check).Split('#');
        int giftLevelGap = 9;
        f_min_lift_time += Time.deltaTime;
        // The first four drops come every 5 seconds, later ones every 20 seconds. OnInitData
        // resets the count when the stored weekday differs from today's.
        if (int.Parse(loginDay[0]) < 4)
        {
            if (f_min_lift_time > 5)
            {
                // The count goes up and the timer restarts at each interval, even when the level
                // gate below or a full board means no box is placed.
                int _cishu = int.Parse(loginDay[0]) + 1;
                PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_check, _cishu + "#" + TimeManger.GetWeekDay());
                if (playerLevle >= PlayerDataInfo.Count_shop_jinbi_lock_level)
                {
                    // The gift is 9 levels below data_model_hero_idMax, or level 1 when that
                    // maximum is 9 or less. Example: maximum 14 gives level 5.
                    if (maxHero > giftLevelGap)
                    {
                        OnGetLift((maxHero - giftLevelGap) + string.Empty);
                    }
                    else
                    {
                        OnGetLift(1 + string.Empty);
                    }
                }
                f_min_lift_time = 0;
            }
        }
        else
        {
            if (f_min_lift_time > 20)
            {
                int _cishu = int.Parse(loginDay[0]) + 1;
                PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_check, _cishu + "#" + TimeManger.GetWeekDay());
                if (playerLevle >= PlayerDataInfo.Count_shop_jinbi_lock_level)
                {
                    if (maxHero > giftLevelGap)
                    {
                        OnGetLift((maxHero - giftLevelGap) + string.Empty);
                    }
                    else
                    {
                        OnGetLift(1 + string.Empty);
                    }
                }
                f_min_lift_time = 0;
            }
        }
    }
    /// <summary>
    /// True when any of the three slot strings holds this level. Empty slots store level 0, so an
    /// item level of 0 would match an empty slot.
    /// </summary>
    private bool isCheckHaveuse(int heroId)
    {
        for (int i = 1; i <= 3; i++)
        {
            string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
            if (int.Parse(heroInfos[1]) == heroId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Taps on these five buttons leave the t_set panel as it is. Update closes the panel on any
    /// other tap over the UI.
    /// </summary>
    private bool isCheckOpenSet(string btnName)
    {
        if (btnName == "btn_set" || btnName == "btn_open" || btnName == "btn_chengjiu" || btnName == "btn_sign" || btnName == "btn_task")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fires from every occupied cell in list order, 0.15 seconds apart, each shot using that
    /// cell's level and the same offset as the merge overlay.
    /// </summary>
    IEnumerator OnSendMergeMaxEffects()
    {
        for (int i = 0; i < vir_merge_list.numChildren; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            if (btn.title.Length > 0 && int.Parse(btn.title) > 0)
            {
                Vector3 pos = (vir_merge_list.position + btn.position) + new Vector3(-430, -390);
                OnFireBossSkill(pos, int.Parse(btn.title));
                yield return new WaitForSeconds(0.15f);
            }
        }
    }

    bool isAutoMaxLiftDrag;


    /// <summary>
    /// 自动上鸟
    /// </summary>
    public void OnAutoMaxLift()
    {
        string[] autoMaxLift = PlayerPrefs.GetString(PlayerDataInfo.data_max_lift_hero_id).Split('#');
        if (int.Parse(autoMaxLift[0]) > 0 && !isAutoMaxLiftDrag)
        {
            if (OnGetLift(autoMaxLift[1]))
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_hero_id, (int.Parse(autoMaxLift[0]) - 1) + "#" + autoMaxLift[1]);
            }
        }
    }

    public void OnMaxLiftBox()
    {
        if (gcom_maxliftUI == null)
        {
            gcom_maxliftUI = new MaxLiftUI();
        }
        gcom_maxliftUI.Show();
    }

    /// <summary>
    /// Hides the button and restarts the 90-second count that Update uses to show it again.
    /// </summary>
    public void OnMaxLiftCall()
    {
        btn_maxlift.visible = false;
        f_max_lift_time = 0;
    }

    float f_max_lift_time;
    /// <summary>
    /// At player level 5 or above this shows the button for 15 seconds. It is then hidden again if
    /// still visible while the Main scene is active. Below level 5 nothing changes, so Update keeps
    /// calling this every frame once the 90 seconds have passed.
    /// </summary>
    public void OnMaxLift()
    {
        int playerLevle = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        if (playerLevle >= 5)
        {
            btn_maxlift.visible = true;
            GTween.DelayedCall(15.0f).OnComplete(() =>
            {
                if (btn_maxlift.visible)
                {
                    if (SceneManager.GetActiveScene().name == "Main")
                    {
                        btn_maxlift.visible = false;
                        f_max_lift_time = 0;
                    }
                }
            });
        }
    }

    /// <summary>
    /// 幸运红点计算
    /// </summary>
    private void OnSetLuckyRed()
    {
        double redTime = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_reward_time)) - TimeManger.GetTimeStamp();
        // redTime is the stored end time minus now. Example: 10 hours past gives -36000. That is
        // not below -57600 but is below -28800, so 2 charges are added.
        if (redTime <= (-3600 * 16))
        {
            int reward_number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (reward_number < PlayerDataInfo.Count_reward_total_number)
            {
                reward_number = reward_number + 3;
                // The number is capped at 3 regardless of Count_reward_total_number.
                reward_number = reward_number > 3 ? 3 : reward_number;
                PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, reward_number);
                double endTime = TimeManger.GetLiftTimes(3600 * 8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, endTime + string.Empty);//重新计时
            }
        }
        else if (redTime <= (-3600 * 8))
        {
            int reward_number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (reward_number < PlayerDataInfo.Count_reward_total_number)
            {
                reward_number = reward_number + 2;
                reward_number = reward_number > 3 ? 3 : reward_number;
                PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, reward_number);
                double endTime = TimeManger.GetLiftTimes(3600 * 8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, endTime + string.Empty);//重新计时
            }
        }
        else if (redTime <= 0)
        {
            int reward_number = PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number);
            if (reward_number < PlayerDataInfo.Count_reward_total_number)
            {
                reward_number = reward_number + 1;
                reward_number = reward_number > 3 ? 3 : reward_number;
                PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, reward_number);
                double endTime = TimeManger.GetLiftTimes(3600 * 8);
                PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, endTime + string.Empty);//重新计时
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        OnSetLuckyRed();
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_reward_number) > 0)
        {
            btn_reward.GetChild("n3").visible = true;
        }
        else
        {
            btn_reward.GetChild("n3").visible = false;
        }
        // isJiLuTime is a static switch set outside this class; while it is true, game_time counts
        // up for the report in PostUrl.
        if (isJiLuTime)
        {
            game_time += Time.deltaTime;
        }
        OnDeleteSeedHero();
        // A tap over the UI closes the open t_set panel unless it hit one of the buttons named in
        // isCheckOpenSet.
        if (Stage.isTouchOnUI)
        {
            if (Input.GetMouseButtonDown(0))
            {
                GObject target = GRoot.inst.touchTarget;
                if (isCheckOpenSet(target.name))
                {
                    if (isT_set)
                    {
                        t_set.PlayReverse(() =>
                        {
                            isT_set = false;
                        });
                    }
                }

            }
        }

        // The time counts only while the button is hidden; after 90 seconds OnMaxLift decides
        // whether to show it.
        if (!btn_maxlift.visible)
        {
            f_max_lift_time += Time.deltaTime;
            if (f_max_lift_time > 90)
            {
                OnMaxLift();
            }
        }

        OnAutoMinLift();
        #region 测试
        // Test keys: L drops a level-2 gift box, G shows the new-hero window for hero 12, and K
        // raises Time.timeScale by 0.5 on each press.
        if (Input.GetKeyDown(KeyCode.L))
        {
            OnGetLift(2 + string.Empty);
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            if (gcom_lockNewHeroUI == null)
            {
                gcom_lockNewHeroUI = new LockNewHero();
            }
            LockNewHero.showHeroId = 12;
            gcom_lockNewHeroUI.Show();
        }
        OnMoneyJiaBeiTime();

        if (Input.GetKeyDown(KeyCode.K))
        {
            Time.timeScale += 0.5f;
            Debug.Log("  Time.timeScale ==" + Time.timeScale);
        }
        #endregion
    }

    /// <summary>
    /// 根据便利计算最大值
    /// </summary>
    /// <returns></returns>
    public int OnGetMaxHero()
    {
        int maxIndex = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            if (btn.icon != null)
            {
                if (int.Parse(btn.title) > maxIndex)
                {
                    maxIndex = int.Parse(btn.title);
                    PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_idMax, maxIndex);
                }
            }
        }
        return maxIndex;
    }
    /// <summary>
    /// Recomputes income per second from the occupied cells and shows it with the current boost
    /// applied.
    /// </summary>
    public void OnGetSecondMoney()
    {
        BigInteger money = 0;
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            if (btn.icon != null)
            {
                int heroId = 1000 + int.Parse(btn.title);
                money += InitData.cfg_heroBase_list[heroId].Income;
            }
        }
        // The stored data_shouyi_money is the plain sum. OnGetTotalTime applies the multiplier
        // itself when it awards battle income.
        PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_money, money + string.Empty);
        // Income per second is the sum of Income over the occupied cells. The x10 boost (rate 4)
        // multiplies it by 10, the other boost by COUNT_DIAMOND_BEISHU, not by COUNT_DATA_BEILV.
        int jiabei = PlayerDataInfo.COUNT_DATA_BEILV > 2 ? 10 : PlayerDataInfo.COUNT_DATA_BEILV > 1 ? PlayerDataInfo.COUNT_DIAMOND_BEISHU : 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_add_speed_beishu, jiabei);
        // Example: occupied cells with Income 5 and 20 under the x10 boost show 250 per second.
        txt_shouyi.text = MathChange.OnChangeGlodNumber((money * jiabei) + string.Empty) + "/" + LanguageManger.OnLanguageChage(103);
    }

    /// <summary>
    /// Reads the two boost end timestamps, sets the shared PlayerDataInfo.COUNT_DATA_BEILV to 4, 2
    /// or 1, and shows the remaining time and percentage. Called every frame from Update.
    /// </summary>
    public void OnMoneyJiaBeiTime()
    {
        double valueTime = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiabei_10)) - TimeManger.GetTimeStamp();
        double valueTime2 = double.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_jiaben)) - TimeManger.GetTimeStamp();
        // The x10 boost takes precedence; the other boost counts only when the x10 boost has run
        // out.
        if (valueTime > 0)
        {
            gcom_main_ui.GetChild("txt_shijian").text = TimeManger.parseTimeSeconds((int)valueTime, 0);
            PlayerDataInfo.COUNT_DATA_BEILV = 4;
            if (txt_jiabei == null)
            {
                txt_jiabei = gcom_main_ui.GetChild("txt_jinbi").asTextField;
            }
            txt_jiabei.text = "x" + (1000) + "%";
        }
        else if (valueTime2 > 0)
        {
            gcom_main_ui.GetChild("txt_shijian").text = TimeManger.parseTimeSeconds((int)valueTime2, 0);
            PlayerDataInfo.COUNT_DATA_BEILV = 2;
            if (txt_jiabei == null)
            {
                txt_jiabei = gcom_main_ui.GetChild("txt_jinbi").asTextField;
            }
            txt_jiabei.text = "x" + (100 * PlayerDataInfo.COUNT_DIAMOND_BEISHU) + "%";
        }
        else
        {
            gcom_main_ui.GetChild("txt_shijian").text = string.Empty;
            PlayerDataInfo.COUNT_DATA_BEILV = 1;
            if (txt_jiabei == null)
            {
                txt_jiabei = gcom_main_ui.GetChild("txt_jinbi").asTextField;
            }
            txt_jiabei.text = "x100%";
        }
        // Income is recomputed every frame so the label follows a boost as soon as it starts or
        // ends.
        OnGetSecondMoney();
    }

    /// <summary>
    /// 发射炮弹攻击boss
    /// </summary>
    public void OnFireBossSkill(Vector3 pos, int heroId)
    {

        BossSkill skill = (BossSkill)UIPackage.CreateObject("JumpRun", "BossSkill");
        var sound = Instantiate(Resources.Load("Audios/jiguangfashe_clip", typeof(AudioSource))) as AudioSource;
        sound.Play();
        // The launch sound object is destroyed after 3 seconds.
        Destroy(sound.gameObject, 3);
        skill.ShowEffect(InitData.cfg_heroBase_list[heroId + 1000].EffectName);
        skill.sortingOrder = 1;
        skill.position = pos + new Vector3(-20, 100);
        GRoot.inst.AddChild(skill);
        // A linear move over 0.6 seconds to a point offset from the boss graph; OnUpdate copies
        // each tweened value to the shot.
        GTween.To(skill.position, (graph_boss.position + new Vector3(-100, -100)), 0.6f).SetEase(EaseType.Linear).OnUpdate((tweener) => //刷新回调
        {
            skill.position = tweener.value.vec3;
        }).OnComplete(() => //完成回调
        {
            // Damage and reward apply only while the boss bar shows health left and some listener
            // is registered for evt_attack_boss. Otherwise the shot just disappears.
            if (bossBar.value > 0 && Messenger.eventTable.ContainsKey(PlayerEvent.evt_attack_boss))
            {
                Messenger.Broadcast(PlayerEvent.evt_attack_boss, 0, InitData.cfg_heroBase_list[heroId + 1000].Attack);
                Debug.Log("<color=red>击杀Boss</color>");
                //奖励
                int bossLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
                // Each shot that lands adds RewardNumber1 of the current boss level, whether or
                // not it kills the boss.
                OnGoldAdd(InitData.cfg_bossData_list[bossLevel].RewardNumber1 + string.Empty);
            }
            skill.Dispose();
        });
    }

    /// <summary>
    /// Adds twice the hero's Exp to the player's stored experience and levels up at most once per
    /// call. Example: Exp 30 with 50 of 100 stored gives 110, so the level rises and 10 carries
    /// over toward the next level's requirement from cfg_playerLevel_list.
    /// </summary>
    public void OnGetExpValue(int heroId)
    {
        float atExp = InitData.cfg_heroBase_list[heroId].Exp * 2 + PlayerPrefs.GetFloat(PlayerDataInfo.data_player_atExp);
        float upExp = PlayerPrefs.GetFloat(PlayerDataInfo.data_player_upExp);
        // Only one level is gained per call, even when the carried amount already meets the next
        // requirement.
        if (atExp >= upExp)
        {
            Debug.Log("<color=red>--------玩家等级提升++--------------</color>");
            atExp = atExp - upExp;
            int levle = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level) + 1;
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_level, levle);
            upExp = InitData.cfg_playerLevel_list[levle].Exp;
            PlayerPrefs.SetFloat(PlayerDataInfo.data_player_atExp, atExp);
            PlayerPrefs.SetFloat(PlayerDataInfo.data_player_upExp, upExp);
            txt_player_level.text = levle.ToString();
            OnAutoBuyShopItem();
            if (gcom_playerUpUI == null)
            {
                gcom_playerUpUI = new PlayerUpUI();
            }
            gcom_playerUpUI.Show();
        }
        PlayerPrefs.SetFloat(PlayerDataInfo.data_player_atExp, atExp);
        // The bar runs from 0 to 100 as a percentage of the requirement.
        bar_player.value = (atExp / upExp) * 100;
    }

    /// <summary>
    /// Same percentage as OnGetExpValue, from the stored values without adding anything.
    /// </summary>
    public void OnBarProgess()
    {
        float atExp = PlayerPrefs.GetFloat(PlayerDataInfo.data_player_atExp);
        float upExp = PlayerPrefs.GetFloat(PlayerDataInfo.data_player_upExp);
        bar_player.value = (atExp / upExp) * 100;
    }

    /// <summary>
    /// The requirement for the current player level, read from cfg_playerLevel_list by level.
    /// </summary>
    public float OnUpExpValue()
    {
        int levle = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        float upExp = InitData.cfg_playerLevel_list[levle].Exp;
        return upExp;
    }


    /// <summary>
    /// Each call creates a new TipBoxUI at order 10, above the main view and other pop-ups.
    /// </summary>
    public void OnSendTips(string msg)
    {
        TipBoxUI gcom_tip = (TipBoxUI)UIPackage.CreateObject("JumpRun", "TipBoxUI");
        gcom_tip.sortingOrder = 10;
        GRoot.inst.AddChild(gcom_tip);
        gcom_tip.GetChild("title").text = msg;
    }

    /// <summary>
    /// 金币盒子
    /// </summary>
    /// <param name="gold"></param>
    /// <param name="attack"></param>
    /// <param name="tip"></param>
    public void OnGoldBox(string gold, float attack, string tip)
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            GoldBoxUI gcom_goldBox = (GoldBoxUI)UIPackage.CreateObject("JumpRun", "GoldBoxUI");
            gcom_goldBox.sortingOrder = 1;
            gcom_goldBox.position = graph_boss.position + new Vector3(0, -100);
            GRoot.inst.AddChild(gcom_goldBox);
            gcom_goldBox.GetChild("txt_gold").text = "+" + gold;
            gcom_goldBox.GetChild("txt_attack").text = "-" + attack;
            if (tip == "hecheng")
            {
                gcom_goldBox.GetTransition("t0").timeScale = 2f;
            }
        }
    }

    /// <summary>
    /// Writes a default for each missing PlayerPrefs key and leaves existing ones alone. It also
    /// runs the daily reset of the task counters and sets the background.
    /// </summary>
    public void OnInitData()
    {
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_add_speed_beishu))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_add_speed_beishu, 1);
        }

        // A new player starts with all reward charges.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_reward_number)) //幸运红包次数
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_reward_number, PlayerDataInfo.Count_reward_total_number);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_reward_time))
        {
            // The reward timer starts at -1, so OnSetLuckyRed sees it as long expired.
            PlayerPrefs.SetString(PlayerDataInfo.data_reward_time, -1 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_boss_boss))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_main_boss_boss, 0 + "#" + 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_scene_change_id))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_main_scene_change_id, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_challenge_enter_time))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_challenge_enter_time, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_speed_diamond_time))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_speed_diamond_time, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_speed_ad_time))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_speed_ad_time, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_level)) //玩家等级
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_level, 1);
        }
        // Gold is stored as a decimal string so it can hold values of any size, parsed with
        // BigInteger.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_total_gold))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_player_total_gold, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_total_diamond))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_shouyi_jiaben))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiaben, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_shouyi_jiabei_10))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_jiabei_10, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_one_game))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_one_game, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_atExp))
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_player_atExp, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_upExp))
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_player_upExp, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_model_hero_id))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_model_hero_idMax))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_idMax, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_model_isSelect))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_isSelect, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_guanka))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_guanka, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_scene_number))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_scene_number, 1);
        }
        // The first offline timestamp is whole seconds since 1970, measured in local time.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_player_offline_time))
        {
            System.TimeSpan ts = DateTime.Now - (TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)));
            long time = (long)ts.TotalSeconds;
            PlayerPrefs.SetString(PlayerDataInfo.data_player_offline_time, time + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_shouyi_money))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_shouyi_money, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_fire_game_time))
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_fire_game_time, Time.time);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_audio_state))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_audio_state, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_music_state))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_music_state, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_vibration_state))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_vibration_state, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_merge_max_hero_id))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_merge_max_hero_id, 1); //合并最大鸟index
        }

        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_gudie_zhandou))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_zhandou, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_gudie_jiasu_number))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_jiasu_number, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_gudie_jiasu_tips_number))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_gudie_jiasu_tips_number, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_scene_Max_id))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_scene_Max_id, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_max_lift_hero_id))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_hero_id, 0 + "#" + 0);
        }
        // data_max_lift_check is "count#weekday". The count goes back to 0 whenever the stored
        // weekday differs from today's.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_max_lift_check))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_check, 0 + "#" + -1); //最大鸟下落次数
        }
        else
        {
            string[] dayInfo = PlayerPrefs.GetString(PlayerDataInfo.data_max_lift_check).Split('#');
            if (int.Parse(dayInfo[1]) != TimeManger.GetWeekDay())
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_max_lift_check, 0 + "#" + TimeManger.GetWeekDay());  //初始化下落次数
            }
        }

        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_sign_day_times))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_sign_day_times, 1 + "#1");  //登陆签到次数
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_sign_time))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_sign_time, 0 + string.Empty);  //登陆签到时间
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_sign_seed_heroId))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_sign_seed_heroId, 0 + "#" + 0);  //种子英雄id
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_today_task_hc))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_hc, 0 + "#" + 0);  //合成
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_today_task_tz))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_tz, 0 + "#" + 0);  // 开启挑战
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_today_task_ads))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_ads, 0 + "#" + 0);   //钻石领取
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_today_task_not))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_not, 0 + "#" + 0);  //累积飞行
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_login_time))
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_login_time, 0 + string.Empty);   //登录时间
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_diamond_add_number))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_diamond_add_number, 5);   //钻石领取次数
        }
        // When OnGetActionTime is past the stored login time, the four daily task counters are
        // cleared and the diamond counter goes back to 5. The stored "0" makes this run on the
        // first launch.
        long lastLoginDay = long.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_login_time));
        if (TimeManger.OnGetActionTime() > lastLoginDay)
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_hc, 0 + "#" + 0);  //合成
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_tz, 0 + "#" + 0);  // 开启挑战
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_ads, 0 + "#" + 0);   //钻石领取
            PlayerPrefs.SetString(PlayerDataInfo.data_today_task_not, 0 + "#" + 0);  //累积飞行
            PlayerPrefs.SetString(PlayerDataInfo.data_login_time, TimeManger.OnGetActionTime() + string.Empty);
            PlayerPrefs.SetInt(PlayerDataInfo.data_diamond_add_number, 5);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_fire_not))
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_fire_not, 0);
        }

        // Each achievement entry, read with keys 1 to Count, gets a "0#0" record if it has none.
        for (int i = 1; i <= InitData.cfg_attainData_list.Count; i++)
        {
            if (!PlayerPrefs.HasKey(PlayerDataInfo.data_arrain_ + InitData.cfg_attainData_list[i].Data))
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + InitData.cfg_attainData_list[i].Data, 0 + "#" + 0);
            }
        }
        // Merge and use counters are seeded for levels 1 to 20.
        for (int i = 1; i <= 20; i++)
        {
            if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_hc_number + i))
            {
                PlayerPrefs.SetInt(PlayerDataInfo.data_hero_hc_number + i, 0);  //合成英雄
            }
            if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_use_number + i)) //使用英雄
            {
                PlayerPrefs.SetInt(PlayerDataInfo.data_hero_use_number + i, 0);
            }
        }

        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_boss_level)) //boss等级
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_main_boss_level, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_boss_Info))
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_main_boss_Info, 0);
        }

        // Slot strings "pos#level#blood" start with level 0 (empty) and health 0.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_info_hero1))
        {//boss血量1 

            PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero1, "1" + "#" + 0 + "#" + 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_info_hero2))
        {//boss血量2 
            PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero2, "2" + "#" + 0 + "#" + 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_main_info_hero3))
        {//boss血量3 
            PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero3, "3" + "#" + 0 + "#" + 0);
        }

        // The first battle mode is picked at random when the key is first created.
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_battle_model)) //战斗模式
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_battle_model, 0);
            OnChangeEnumLiLianModel();
        }

        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_xulie_times_str)) //小鸟间歇冲刺
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_xulie_times_str, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_xulie_times))//小鸟间歇冲刺
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_xulie_times, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_fanying_time_str))//小鸟反应
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_fanying_time_str, 0 + string.Empty);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_fanying_time))//小鸟反应
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_fanying_time, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_first_battle_model))//历练模式 次数
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_first_battle_model, 1);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_is_enter_battle))
        {//是否进入过历练模式
            PlayerPrefs.SetInt(PlayerDataInfo.data_is_enter_battle, 0);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_quick_fanying_time))//小鸟反应
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_quick_fanying_time, 1000);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_last_fanying_time))//小鸟反应
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_last_fanying_time, 1000);
        }
        if (!PlayerPrefs.HasKey(PlayerDataInfo.data_danju_fanying_time))//单局反应时间
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_danju_fanying_time, 0 + string.Empty);
        }


        // Shows the saved background each time the data is initialised.
        OnShowBackGorund(PlayerPrefs.GetInt(PlayerDataInfo.data_main_scene_change_id));//每次打开界面  切换背景
    }

    /// <summary>
    /// data_sign_seed_heroId holds "id#startTime". Once a seed hero has been active longer than
    /// COUNT_SEED_HERO_USE_TIME, the record is cleared, the model goes back to
    /// data_model_hero_idMax, and evt_model_show is broadcast with 1, which makes OnGetHeroModel
    /// skip the unlock window.
    /// </summary>
    public void OnDeleteSeedHero()
    {
        string[] sign_info = PlayerPrefs.GetString(PlayerDataInfo.data_sign_seed_heroId).Split('#');
        if (int.Parse(sign_info[0]) > 0)
        {
            if ((TimeManger.OnGetActionTime() - long.Parse(sign_info[1])) > PlayerDataInfo.COUNT_SEED_HERO_USE_TIME)
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_sign_seed_heroId, 0 + "#" + 0);  //种子英雄id
                int maxHero = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
                PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, maxHero);
                Messenger.Broadcast<int>(PlayerEvent.evt_model_show, 1);
            }
        }
    }
    /// <summary>
    /// 每日合成
    /// </summary>
    public void OnTaskHC()
    {
        string[] task_hc = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_hc).Split('#');
        int hecheng = int.Parse(task_hc[1]) + 1;
        PlayerPrefs.SetString(PlayerDataInfo.data_today_task_hc, task_hc[0] + "#" + hecheng);
    }

    /// <summary>
    /// 挑战开启
    /// </summary>
    public void OnTaskTZ()
    {
        string[] task_tz = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_tz).Split('#');
        int tiaozhan = int.Parse(task_tz[1]) + 1;
        PlayerPrefs.SetString(PlayerDataInfo.data_today_task_tz, task_tz[0] + "#" + tiaozhan);
        atHeroId = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_id);
        int _usehero = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_use_number + atHeroId) + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_use_number + atHeroId, _usehero);
    }

    /// <summary>
    /// 钻石领取
    /// </summary>
    public void OnTaskAds()
    {
        string[] task_ads = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_ads).Split('#');
        int ads = int.Parse(task_ads[1]) + 1;
        PlayerPrefs.SetString(PlayerDataInfo.data_today_task_ads, task_ads[0] + "#" + ads);

    }

    /// <summary>
    /// 累计飞行
    /// </summary>
    public void OnTaskNot()
    {
        string[] task_not = PlayerPrefs.GetString(PlayerDataInfo.data_today_task_not).Split('#');
        int ads = int.Parse(task_not[1]) + 1;
        PlayerPrefs.SetString(PlayerDataInfo.data_today_task_not, task_not[0] + "#" + ads);
        //累积

        int today_task_fire = PlayerPrefs.GetInt(PlayerDataInfo.data_fire_not) + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_fire_not, today_task_fire);
    }

    /// <summary>
    /// Rebuilds the floating box of every cell whose saved kind is "1".
    /// </summary>
    void OnReSetLiftPos()
    {
        for (int i = 0; i < vir_merge_list.numItems; i++)
        {
            GButton btn = vir_merge_list.GetChildAt(i).asButton;
            string[] merge_type = PlayerPrefs.GetString(PlayerDataInfo.data_merge_type + btn.name).Split('#');

            if (merge_type[0] == "1")
            {
                OnSetLiftPos(btn, merge_type[1], merge_type[2]);
            }
        }
    }

    public void OnTest()
    {
        txt_level.text = "第" + PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString() + "关";
    }

    /// <summary>
    /// Finishes a return from battle: banner off, labels refreshed, and income paid for the battle
    /// time. The max-gift button is hidden after 15 seconds, the guide is updated, and a
    /// full-screen ad is shown after battles of type 1 on every fifth stage.
    /// </summary>
    public void OnGetTotalTime(int index, float useTime)
    {
        AdsManger.GetInstance().CloseBannerAds();
        isAudioEffect = false;
        OnLiLianSuo();
        // Text 8 contains "1", which is replaced with the stage number; OnSetValueData uses the
        // same text.
        txt_level.text = LanguageManger.OnLanguageChage(8).Replace("1", PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
        int jiabei = PlayerDataInfo.COUNT_DATA_BEILV > 2 ? 10 : PlayerDataInfo.COUNT_DATA_BEILV > 1 ? PlayerDataInfo.COUNT_DIAMOND_BEISHU : 1;
        // Income is the stored plain sum times the boost multiplier times the whole seconds of
        // useTime. Example: 25 × 10 × 12 for 12.7 seconds pays 3000. A negative result is replaced
        // by 0.
        BigInteger yijiData = BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_shouyi_money)) * jiabei * ((int)useTime);
        yijiData = yijiData > 0 ? yijiData : 0;
        OnGoldAdd(yijiData + string.Empty);
        TimeManger.OnResetOfflineTime();
        GTween.DelayedCall(15).OnComplete(() =>
        {
            if (btn_maxlift.visible)
            {
                if (SceneManager.GetActiveScene().name == "Main")
                {
                    btn_maxlift.visible = false;
                    f_max_lift_time = 0;
                }
            }
        });
        OnGuideGame();
        if (index == 1 && (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) % 5 == 0))
        {
            AdsManger.GetInstance().ShowFullScreenAd();
        }
    }

    /// <summary>
    /// Refreshes the currency, level and stage labels. It also stores the current level's
    /// requirement as data_player_upExp, so the bar and OnGetExpValue use the right requirement.
    /// </summary>
    public void OnSetValueData()
    {
        txt_zuanshi.text = MathChange.OnChangeGlodNumber(PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond).ToString());
        txt_jinbi.text = MathChange.OnChangeGlodNumber(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold));
        txt_player_level.text = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level).ToString();
        PlayerPrefs.SetFloat(PlayerDataInfo.data_player_upExp, OnUpExpValue());
        txt_level.text = LanguageManger.OnLanguageChage(8).Replace("1", PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka).ToString());
        OnBarProgess();
        OnAutoBuyShopItem();
    }

    /// <summary>
    /// Offline gold comes from TimeManger relative to the stored offline timestamp. It is offered
    /// only after the merge guide step is done.
    /// </summary>
    public void OnCheckOfflineOpen()
    {
        Debug.Log("是否打开离线收益--------------------" + PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou));
        BigInteger offLine = TimeManger.OfflineMoneyFromNow(PlayerPrefs.GetString(PlayerDataInfo.data_player_offline_time));
        if (offLine > 0 && PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) >= 2)
        {
            OfflineRewardUI.offlineGold = offLine;
            if (gcom_offlineUI == null)
            {
                gcom_offlineUI = new OfflineRewardUI();
            }
            gcom_offlineUI.Show();
        }
    }

    /// <summary>
    /// A slot with a dead hero (level above 0, health 0 or less) cannot be opened and shows tip 91.
    /// An empty slot or a living hero opens MainHeroUI.
    /// </summary>
    private void OnMainBossSelect(int hero_pos)
    {
        string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + hero_pos).Split('#');
        Debug.Log("选择英雄============ " + PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + hero_pos));
        if (float.Parse(heroInfos[1]) > 0 && float.Parse(heroInfos[2]) <= 0)
        {
            OnSendTips(LanguageManger.OnLanguageChage(91));
            return;
        }
        Debug.Log("hero_pos == " + hero_pos);
        if (gcom_mainHeroUI == null)
        {
            gcom_mainHeroUI = new MainHeroUI();
        }
        // The slot is passed through a static field, so it must be set before Show.
        MainHeroUI.main_hero_pos = hero_pos;
        gcom_mainHeroUI.Show();
    }

    /// <summary>
    /// Shows or hides the boss chest button and saves the state in data_main_boss_boss as
    /// "bossLevel#1" or "0#0". When shown, a chest model replaces whatever the boss graph held.
    /// </summary>
    public void OnShowBox(bool isActive)
    {
        gcom_main_ui.GetChild("btn_bossbox").visible = isActive;
        if (isActive)
        {//保存盒子
            int CurrentLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
            PlayerPrefs.SetString(PlayerDataInfo.data_main_boss_boss, CurrentLevel + "#" + 1);
            GameObject boxPrefab = Resources.Load("baoxiang/baoxiang") as GameObject;
            GameObject box = Instantiate(boxPrefab);
            box.tag = "Untagged";  //防止被物理碰撞
            box.transform.localPosition = new Vector3(0, 0, 1500);
            box.transform.localEulerAngles = new Vector3(-20, 35, -12);
            box.AddComponent<BaoXiangItem>();
            box.transform.localScale = Vector3.one * 55;
            box.GetComponent<BaoXiangItem>().isMainBox = true;
            if (pos_boss_Warp != null)
            {
                Destroy(pos_boss_Warp.wrapTarget);
            }
            if (pos_boss_Warp == null)
            {
                pos_boss_Warp = new GoWrapper();
            }
            Destroy(pos_boss_Warp.wrapTarget);
            pos_boss_Warp.wrapTarget = box;
            graph_boss.SetNativeObject(pos_boss_Warp);
        }
        else
        {
            PlayerPrefs.SetString(PlayerDataInfo.data_main_boss_boss, 0 + "#" + 0);
        }
    }

    /// <summary>
    /// Rebuilds the boss area from saved data. Index 0 restores things as saved; index 1 refills
    /// the boss and, at a first sub-stage, the heroes. data_main_boss_boss is "level#flag", where
    /// flag "1" means a chest instead of a boss.
    /// </summary>
    public void OnBossShow(int index)
    {
        string[] boss = PlayerPrefs.GetString(PlayerDataInfo.data_main_boss_boss).Split('#');
        if (boss[1] == "1")
        {
            gcom_main_ui.GetChild("btn_bossbox").visible = true;
        }
        else
        {
            gcom_main_ui.GetChild("btn_bossbox").visible = false;
            OnDialog(0, 1);
        }
        isMainHeroBlood = false;
        int CurrentLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
        BossBase boss_data = InitData.cfg_bossData_list[CurrentLevel];
        // Boss health is refilled when the saved value is 0 or less or when index is 1.
        if (PlayerPrefs.GetFloat(PlayerDataInfo.data_main_boss_Info) <= 0 || index == 1) //主界面boss使用
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_main_boss_Info, boss_data.Blood);
        }

        // The boss Level field reads "a#b": the label shows it as "a-b", and b sets the bar_boss
        // value and the boss bar layout.
        string[] level = boss_data.Level.Split('#');
        txt_bosslevel.text = string.Empty + boss_data.Level.Replace("#", "-");
        gcom_main_ui.GetChild("bar_boss").asProgress.value = int.Parse(level[1]);
        // When b is below 10 the bar is moved 80 units down from its recorded base at half size;
        // otherwise t_boss_come plays and the bar is shown at full width with half height.
        if (int.Parse(level[1]) < 10)
        {
            bossBar.position = bossBar_pos + new Vector3(0, 80);
            bossBar.SetScale(0.5f, 0.5f);
        }
        else
        {
            gcom_main_ui.GetTransition("t_boss_come").Play();
            bossBar.position = bossBar_pos;
            bossBar.SetScale(1f, 0.5f);
        }

        // Flag "0" places the boss model with its health, attack and id from the table. Any other
        // flag places the chest.
        if (boss[1] == "0")
        {
            bossBar.value = PlayerPrefs.GetFloat(PlayerDataInfo.data_main_boss_Info);
            bossBar.max = boss_data.Blood;
            bossBar.visible = true;
            GameObject bossPrefab = Resources.Load("jiemain_Boss/" + boss_data.Prefab) as GameObject;
            GameObject bossObject = Instantiate(bossPrefab);
            bossObject.transform.localPosition = new Vector3(0, 0, 1500);
            bossObject.transform.localEulerAngles = new Vector3(-20, 35, -12);
            bossObject.GetComponent<BossItem>().boss_Total_bldod = boss_data.Blood;
            bossObject.GetComponent<BossItem>().boss_blood = PlayerPrefs.GetFloat(PlayerDataInfo.data_main_boss_Info);
            bossObject.GetComponent<BossItem>().boss_attack = boss_data.Attain;
            bossObject.GetComponent<BossItem>().boss_id = int.Parse(level[1]);
            if (pos_boss_Warp == null)
            {
                pos_boss_Warp = new GoWrapper();
            }
            Destroy(pos_boss_Warp.wrapTarget);
            pos_boss_Warp.wrapTarget = bossObject;
            graph_boss.SetNativeObject(pos_boss_Warp);
        }
        else
        {
            GameObject boxPrefab = Resources.Load("baoxiang/baoxiang") as GameObject;
            GameObject box = Instantiate(boxPrefab);
            box.tag = "Untagged";
            box.transform.localPosition = new Vector3(0, 0, 1500);
            box.transform.localEulerAngles = new Vector3(-20, 35, -12);
            box.AddComponent<BaoXiangItem>();
            box.transform.localScale = Vector3.one * 55;
            box.GetComponent<BaoXiangItem>().isMainBox = true;
            if (pos_boss_Warp != null)
            {
                Destroy(pos_boss_Warp.wrapTarget);
            }
            if (pos_boss_Warp == null)
            {
                pos_boss_Warp = new GoWrapper();
            }
            Destroy(pos_boss_Warp.wrapTarget);
            pos_boss_Warp.wrapTarget = box;
            graph_boss.SetNativeObject(pos_boss_Warp);
        }
        for (int i = 1; i <= 3; i++)
        {
            string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
            // Index 0 shows each slot by its saved state: a living hero as its model, a dead hero
            // as the death marker (-1), an empty slot as the placeholder (0).
            if (index == 0)
            {
                if (int.Parse(heroInfos[1]) > 0 && (float.Parse(heroInfos[2]) > 0))
                {
                    OnBossHero(int.Parse(heroInfos[0]), heroInfos[1], float.Parse(heroInfos[2]));
                }
                else if (int.Parse(heroInfos[1]) > 0)
                {
                    OnBossHero(int.Parse(heroInfos[0]), -1 + string.Empty, 0);
                }
                else
                {
                    OnBossHero(int.Parse(heroInfos[0]), 0 + string.Empty, 0);
                }
            }
            else if (index == 1)
            {
                // Index 1 restores heroes to full health only when the boss entry is the first
                // sub-stage (b is 1), and saves that health.
                if (int.Parse(heroInfos[1]) > 0 && int.Parse(level[1]) == 1)
                {
                    OnBossHero(int.Parse(heroInfos[0]), heroInfos[1], PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroInfos[1]))));
                    PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + i, heroInfos[0] + "#" + heroInfos[1] + "#" + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroInfos[1]))));
                }
            }
        }
        // The background moves to the next one only on such a reset, at a first sub-stage, at
        // least 300 seconds after the last change.
        if (index == 1 && (Time.time - changeBackgroud_time) > 300 && int.Parse(level[1]) == 1)//5分钟  切换背景
        {
            Debug.Log("成功  切换背景");
            OnChangeBossBackgorund();
            changeBackgroud_time = Time.time;
        }
    }

    /// <summary>
    /// Shows a boss effect in the boss graph, replacing the wrapped target, and destroys the effect
    /// after 2 seconds. isMainHeroBlood becomes true until the next OnBossShow.
    /// </summary>
    public void OnBossEffect(GameObject go)
    {
        isMainHeroBlood = true;
        pos_boss_Warp.wrapTarget = go;
        graph_boss.SetNativeObject(pos_boss_Warp);
        Destroy(go, 2f);
    }

    /// <summary>
    /// Wraps an effect into the given slot's graph, creating the wrapper if needed. With isShowHero
    /// the death marker replaces it 0.4 seconds later.
    /// </summary>
    public void OnMainHeroDieEffect(GameObject go, int pos, bool isShowHero)
    {
        if (pos == 1)
        {
            if (pos_hero1_Warp == null)
            {
                pos_hero1_Warp = new GoWrapper();
            }
            pos_hero1_Warp.wrapTarget = go;

            graph_hero1.SetNativeObject(pos_hero1_Warp);
        }
        else if (pos == 2)
        {
            if (pos_hero2_Warp == null)
            {
                pos_hero2_Warp = new GoWrapper();
            }
            pos_hero2_Warp.wrapTarget = go;
            graph_hero2.SetNativeObject(pos_hero2_Warp);
        }
        else if (pos == 3)
        {
            if (pos_hero3_Warp == null)
            {
                pos_hero3_Warp = new GoWrapper();
            }
            pos_hero3_Warp.wrapTarget = go;
            graph_hero3.SetNativeObject(pos_hero3_Warp);
        }
        if (isShowHero)
        {
            GTween.DelayedCall(0.4f).OnComplete(() =>
            {
                OnBossHero(pos, -1 + string.Empty, 0);
            });
        }
    }

    /// <summary>
    ///位置 id  血量
    /// </summary>
    public void OnBossHero(int index, string heroid, float blood)
    {
        if (index == 1)
        {
            if (pos_hero1_Warp == null)
            {
                pos_hero1_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero1_Warp.wrapTarget);
            }
        }
        else if (index == 2)
        {
            if (pos_hero2_Warp == null)
            {
                pos_hero2_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero2_Warp.wrapTarget);
            }
        }
        else if (index == 3)
        {
            if (pos_hero3_Warp == null)
            {
                pos_hero3_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero3_Warp.wrapTarget);
            }
        }
        StartCoroutine(OnWaitBossHeroIndex(index, heroid, blood));

    }
    /// <summary>
    /// For a hero it first plays a one-second spawn effect in the slot. After 0.6 seconds the
    /// wrapped object is destroyed and a new instance of the chosen prefab is placed with the
    /// slot's own rotation and position.
    /// </summary>
    IEnumerator OnWaitBossHeroIndex(int index, string heroid, float blood)
    {
        Debug.Log("<color=green>OnWaitBossHeroIndex === </color>" + index + "  " + heroid + "   " + blood + "   " + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroid))));
        GameObject model = null;
        if (int.Parse(heroid) > 0)
        {
            // The slot's hint marker, shown by OnClickMeTip on an empty slot, is hidden once a
            // hero arrives.
            gcom_main_ui.GetChild("dia_dian" + index).visible = false;
            GameObject spawnEffect = Instantiate(Resources.Load("Effects/EvilDeath", typeof(GameObject)) as GameObject);
            spawnEffect.transform.localPosition = new Vector3(0, 0, -50);
            spawnEffect.transform.localEulerAngles = new Vector3(-104, 0, 0);
            spawnEffect.transform.localScale = Vector3.one * 114;
            OnMainHeroDieEffect(spawnEffect, index, false);
            Destroy(spawnEffect, 1f);
            model = Resources.Load("Players/Player" + heroid) as GameObject;
        }
        else if (int.Parse(heroid) == -1)//死亡
        {
            model = Resources.Load("Effects/siwang_heceng") as GameObject;
        }
        else//问号
        {
            model = Resources.Load("Effects/wenhao") as GameObject;
        }
        yield return new WaitForSeconds(0.6f);
        if (index == 1)
        {
            if (pos_hero1_Warp == null)
            {
                pos_hero1_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero1_Warp.wrapTarget);
            }
        }
        else if (index == 2)
        {
            if (pos_hero2_Warp == null)
            {
                pos_hero2_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero2_Warp.wrapTarget);
            }
        }
        else if (index == 3)
        {
            if (pos_hero3_Warp == null)
            {
                pos_hero3_Warp = new GoWrapper();
            }
            else
            {
                Destroy(pos_hero3_Warp.wrapTarget);
            }
        }
        GameObject bossModel = null;
        if (index == 1)
        {
            bossModel = Instantiate(model);
            if (int.Parse(heroid) > 0)
            {
                bossModel.transform.localEulerAngles = new Vector3(0, -80, 20);
                bossModel.transform.localPosition = new Vector3(41, 5, 1000);
                heroBar1.visible = true;
                heroBar1.value = blood;
                heroBar1.max = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroid)));
            }
            else if (int.Parse(heroid) == -1)
            {
                bossModel.transform.localEulerAngles = new Vector3(10, -180, 0);
                bossModel.transform.localPosition = new Vector3(16, -7.56f, 1000);
            }
            else
            {
                bossModel.transform.localEulerAngles = new Vector3(-18.879f, 0.363f, -2.18f);
                bossModel.transform.localPosition = new Vector3(10, 5, 1000);
            }
            pos_hero1_Warp.wrapTarget = bossModel;
            graph_hero1.SetNativeObject(pos_hero1_Warp);
        }
        else if (index == 2)
        {
            bossModel = Instantiate(model);
            if (int.Parse(heroid) > 0)
            {
                heroBar2.visible = true;
                heroBar2.value = blood;
                heroBar2.max = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroid)));
                bossModel.transform.localEulerAngles = new Vector3(15, -130, 10);
                bossModel.transform.localPosition = new Vector3(30, 5, 1000);
            }
            else if (int.Parse(heroid) == -1)
            {
                bossModel.transform.localEulerAngles = new Vector3(20, -180, 0);
                bossModel.transform.localPosition = new Vector3(14, 0, 1000);
            }
            else
            {
                bossModel.transform.localEulerAngles = new Vector3(-25.575f, 0, 0);
                bossModel.transform.localPosition = new Vector3(10, 5, 1000);
            }
            pos_hero2_Warp.wrapTarget = bossModel;
            graph_hero2.SetNativeObject(pos_hero2_Warp);
        }
        else if (index == 3)
        {
            bossModel = Instantiate(model);
            if (int.Parse(heroid) > 0)
            {
                heroBar3.visible = true;
                heroBar3.value = blood;
                heroBar3.max = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroid)));
                bossModel.transform.localEulerAngles = new Vector3(15, -200, -6);
                bossModel.transform.localPosition = new Vector3(0, 0, 1000);
            }
            else if (int.Parse(heroid) == -1)
            {
                bossModel.transform.localEulerAngles = new Vector3(20, 180, 0);
                bossModel.transform.localPosition = new Vector3(0, 0, 1000);
            }
            else
            {
                bossModel.transform.localEulerAngles = new Vector3(-18.665f, 0, 0);
                bossModel.transform.localPosition = new Vector3(10, 5, 1000);
            }
            pos_hero3_Warp.wrapTarget = bossModel;
            graph_hero3.SetNativeObject(pos_hero3_Warp);
        }
        // Heroes are scaled by 60, the two markers by 100.
        if (int.Parse(heroid) > 0) //优化处理
        {
            bossModel.transform.localScale = Vector3.one * 60;
        }
        else
        {
            bossModel.transform.localScale = Vector3.one * 100;
        }
        if (int.Parse(heroid) >= 1)//添加攻击的组件
        {
            // Random.Range(1, 10) gives 1 to 9, so a bubble of type 6 appears for about 2 in 9
            // hero placements.
            int _value = UnityEngine.Random.Range(1, 10);
            if (_value <= 2)
            {
                OnDialog(index, 6);
            }

            // Any PlayerData component is replaced by MainHeroItem, filled with the slot, health
            // and attack. OnTimeSeed finds heroes through this component.
            if (bossModel.GetComponent<PlayerData>())
            {
                Destroy(bossModel.GetComponent<PlayerData>());
            }
            bossModel.AddComponent<MainHeroItem>();
            bossModel.GetComponent<MainHeroItem>().hero_id = int.Parse(heroid);
            bossModel.GetComponent<MainHeroItem>().hero_pos = index;
            bossModel.GetComponent<MainHeroItem>().hero_total_blood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroid)));
            bossModel.GetComponent<MainHeroItem>().hero_blood = blood;
            bossModel.GetComponent<MainHeroItem>().hero_attack = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + (1000 + int.Parse(heroid)));
        }
    }

    /// <summary>
    /// Moves data_main_boss_level back to the first sub-stage of the current stage: the entry with
    /// the same "a" whose "b" is 1. Entries 1 to Count-1 are scanned. Example: current "3#4" goes
    /// to the entry whose Level is "3#1". With no match it returns 1 and saves nothing.
    /// </summary>
    public int OnBackSmallLevel()
    {
        int hclevel = PlayerPrefs.GetInt(PlayerDataInfo.data_main_boss_level);
        BossBase info = InitData.cfg_bossData_list[hclevel];
        string[] levels = info.Level.Split('#');
        for (int i = 1; i < InitData.cfg_bossData_list.Count; i++)
        {
            BossBase val = InitData.cfg_bossData_list[i];
            string[] val_level = val.Level.Split('#');
            if (int.Parse(levels[0]) == int.Parse(val_level[0]))
            {
                if (int.Parse(val_level[1]) == 1)
                {
                    Debug.Log("当前关卡的第一小关=" + val.ID + "   " + val.Level);
                    PlayerPrefs.SetInt(PlayerDataInfo.data_main_boss_level, val.ID);
                    return val.ID;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Run after every OnTimeSeed. When all assigned heroes are dead, it resets the boss to its
    /// first sub-stage and revives everyone.
    /// </summary>
    IEnumerator OnCheckHeroDie()
    {
        bool notWiped = false;
        int heroNumber = 0;
        for (int i = 1; i <= 3; i++)
        {
            string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
            // notWiped is set when someone is alive. An empty team also counts as not wiped.
            // Only a team that has characters and none alive triggers the reset.
            if (int.Parse(heroInfos[1]) > 0 && float.Parse(heroInfos[2]) > 0)
            {
                notWiped = true;
            }
            if (int.Parse(heroInfos[1]) > 0)
            {
                heroNumber++;
            }
        }
        if (heroNumber == 0)
        {
            notWiped = true;
        }
        // On a wipe the boss goes back through OnBackSmallLevel and OnBossShow(1). After half a
        // second each assigned hero is placed again at full health and saved, and a bubble of type
        // 3 is shown.
        if (!notWiped)
        {
            OnBackSmallLevel();
            OnBossShow(1);
            yield return new WaitForSeconds(0.5f);
            for (int i = 1; i <= 3; i++)
            {
                string[] heroInfos = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
                if (int.Parse(heroInfos[1]) > 0)//满血复活
                {
                    Debug.Log(" heroInfos[1] ===" + heroInfos[1]);
                    OnBossHero(int.Parse(heroInfos[0]), heroInfos[1], PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroInfos[1]))));
                    PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + i, heroInfos[0] + "#" + heroInfos[1] + "#" + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(heroInfos[1]))));
                }
            }
            OnDialog(0, 3);
        }
    }

    /// <summary>
    /// The red dot on btn_open shows when any of the achievement, sign-in or daily-task dots is on.
    /// </summary>
    void OnSetRedPoint()
    {
        gcom_main_ui.GetChild("red_cj").visible = MathChange.OnRedChengjiu();
        gcom_main_ui.GetChild("red_sign").visible = MathChange.OnRedSign();
        gcom_main_ui.GetChild("red_task").visible = MathChange.OnRedToday();
        if (MathChange.OnRedChengjiu() || MathChange.OnRedSign() || MathChange.OnRedToday())
        {
            gcom_main_ui.GetChild("red_open").visible = true;
        }
        else
        {
            gcom_main_ui.GetChild("red_open").visible = false;
        }
    }

    /// <summary>
    /// Runs every 3 seconds. It moves the attack turn to the next slot, 1 to 3 and back to 1, and
    /// lets a living hero there attack. Up to three slots are tried in a row. Example: attack_pos 3
    /// becomes 1, and if slot 1 is dead or empty, slot 2 is tried.
    /// </summary>
    public void OnTimeSeed()
    {
        OnSetRedPoint();
        bool hasTarget = false;
        int targetHero = 0;
        attack_pos += 1;
        attack_pos = attack_pos > 3 ? 1 : attack_pos;
        // Heroes are found by scanning the scene for MainHeroItem components, so a slot counts
        // only once its model has been placed.
        MainHeroItem[] mianHeroItem = FindObjectsOfType<MainHeroItem>();
        for (int i = 0; i < mianHeroItem.Length; i++)
        {
            if (mianHeroItem[i].hero_pos == attack_pos)
            {
                if (mianHeroItem[i].hero_blood > 0)
                {
                    hasTarget = true;
                    targetHero = i;
                }
            }
        }
        // Each retry moves one slot further, so with one living hero the turn lands on that hero.
        if (!hasTarget)
        {
            attack_pos += 1;
            attack_pos = attack_pos > 3 ? 1 : attack_pos;
            for (int i = 0; i < mianHeroItem.Length; i++)
            {
                if (mianHeroItem[i].hero_pos == attack_pos)
                {
                    if (mianHeroItem[i].hero_blood > 0)
                    {
                        hasTarget = true;
                        targetHero = i;
                    }
                }
            }
        }
        if (!hasTarget)
        {
            attack_pos += 1;
            attack_pos = attack_pos > 3 ? 1 : attack_pos;
            for (int i = 0; i < mianHeroItem.Length; i++)
            {
                if (mianHeroItem[i].hero_pos == attack_pos)
                {
                    if (mianHeroItem[i].hero_blood > 0)
                    {
                        hasTarget = true;
                        targetHero = i;
                    }
                }
            }
        }
        if (hasTarget)
        {
            mianHeroItem[targetHero].OnAttackBoss();
        }
        // The wipe check runs on every call, whether or not anyone attacked.
        StartCoroutine(OnCheckHeroDie());
    }

    /// <summary>
    /// 切换boss场景
    /// </summary>
    void OnChangeBossBackgorund()
    {
        int bgId = PlayerPrefs.GetInt(PlayerDataInfo.data_main_scene_change_id);
        bgId++;
        if (bgId > 3)
        {
            bgId = 1;
        }
        OnShowBackGorund(bgId);//设置背景
        PlayerPrefs.SetInt(PlayerDataInfo.data_main_scene_change_id, bgId);
    }
    /// <summary>
    /// 切换背景  替换=
    /// </summary>
    /// <param name="bgId"></param>
    void OnShowBackGorund(int bgId)
    {
        gcom_main_ui.GetChild("ditu_icon").asLoader.url = "ui://JumpRun/ditu_0" + bgId;
        for (int i = 1; i <= 4; i++)
        {
            gcom_main_ui.GetChild("hero_icon" + i).asLoader.url = "ui://JumpRun/zhantai_0" + bgId + "_" + i;
        }
    }

    /// <summary>
    /// Shows a speech bubble for the boss (pos 0) or a hero slot, with a random line of the given
    /// type. Type 5 is shown as type 6.
    /// </summary>
    public void OnDialog(int pos, int _logType)
    {
        _logType = _logType == 5 ? 6 : _logType;
        // On stage 1 before any battle, only a fixed intro line is shown in the boss bubble.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka) == 1 && index_test == 0)
        {
            gcom_main_ui.GetChild("log_boss").text = "[size=50]歪儿卡母 to 跳跳联盟[/size]";
            gcom_main_ui.GetChild("dia_boss").visible = true;
            return;
        }
        string _txtName = string.Empty;
        string _activeName = string.Empty;
        if (pos == 0)
        {
            _txtName = "log_boss";
            _activeName = "dia_boss";
        }
        else
        {
            _activeName = "dia_hero" + pos;
            _txtName = "log_hero" + pos;
        }

        // Only one bubble can be shown at a time; while any is visible, new lines are dropped.
        if (isGetDialog())
        {
            string[] logs = InitData.cfg_dialogData_list[_logType].Split('_');
            // The table entry is split on '_' and one part from index 1 onward is picked, so the
            // first part is never shown. Example: "x_a_b" shows a or b.
            gcom_main_ui.GetChild(_txtName).text = MathChange.OnChangeString(logs[UnityEngine.Random.Range(1, logs.Length)]);
            gcom_main_ui.GetChild(_activeName).visible = true;
            // After 10 seconds the text is cleared and the matching tu_boss image hidden. After 10
            // more the image returns and the bubble hides, which frees the bubble for new lines.
            GTween.DelayedCall(10).OnComplete(() =>
            {
                gcom_main_ui.GetChild(_txtName).text = string.Empty;
                gcom_main_ui.GetChild("tu_boss" + pos).visible = false;
                GTween.DelayedCall(10).OnComplete(() =>
                {
                    gcom_main_ui.GetChild("tu_boss" + pos).visible = true;
                    gcom_main_ui.GetChild(_activeName).visible = false;
                });
            });
        }
    }

    /// <summary>
    /// True only when none of the four bubbles is visible.
    /// </summary>
    private bool isGetDialog()
    {
        if (gcom_main_ui.GetChild("dia_boss").visible)
        {
            return false;
        }
        if (gcom_main_ui.GetChild("dia_hero1").visible)
        {
            return false;
        }
        if (gcom_main_ui.GetChild("dia_hero2").visible)
        {
            return false;
        }
        if (gcom_main_ui.GetChild("dia_hero3").visible)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// At guide step 3, this marks the first empty slot found from slot 3 down to slot 1 with its
    /// hint dot and stops there.
    /// </summary>
    public void OnClickMeTip()
    {
        Debug.Log("OnClickMeTip ---------" + PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou));
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_gudie_zhandou) == 3)
        {
            string[] maxHeroInfo = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + 2).Split('#');
            for (int i = 3; i >= 1; i--)
            {
                string[] heroInfo = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
                if (int.Parse(heroInfo[1]) >= 1)
                {
                    if (int.Parse(maxHeroInfo[1]) > int.Parse(heroInfo[1]))
                    {
                        maxHeroInfo = heroInfo;
                    }
                }
                Debug.Log("heroInfos  id= " + heroInfo[1]);
                if (heroInfo[1] == 0 + string.Empty)
                {
                    gcom_main_ui.GetChild("dia_dian" + i).visible = true;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Shows a TipUI with the health value at the given slot's position.
    /// </summary>
    public void OnKillHeroTip(int index_pos, float blood)
    {
        TipUI tip = (TipUI)UIPackage.CreateObject("JumpRun", "TipUI");
        GRoot.inst.AddChild(tip);
        tip.sortingOrder = 0;
        tip.position = gcom_main_ui.GetChild("pos_hero" + index_pos).position;
        tip.ShowMessage(blood);
    }

    public void OnLevelTimeData(int level)
    {
        // GameOverUI calls this in the battle scene, where this MainUI is gone: the post runs on the UI's timer host.
        Timers.inst.StartCoroutine(PostUrl("http://www.stats-host.example:8019/api/timeApi", level));
    }

    /// <summary>
    /// Posts the device's unique identifier, the level and four timing values as form fields and
    /// logs the reply or the error.
    /// </summary>
    IEnumerator PostUrl(string url, int level)
    {
        WWWForm form = new WWWForm();
        form.AddField("uuid", SystemInfo.deviceUniqueIdentifier);
        form.AddField("level", level + string.Empty);
        // Each time is sent as the first five characters of its text padded with "00000". Example:
        // 12.345678 is sent as "12.34".
        form.AddField("game_time", (game_time + "00000").Substring(0, 5));
        form.AddField("xulie_time", (xulie_time + "00000").Substring(0, 5));
        form.AddField("fanying_time", (fanying_time + "00000").Substring(0, 5));
        form.AddField("xuelie_success_time", (xulei_success_time + "00000").Substring(0, 5));
        WWW www = new WWW(url, form);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("error is login:" + www.error);
        }
        else
        {
            Debug.Log("wwww===" + www.text);
        }
    }

    GTextField txt_bosslevel;
    /// <summary>
    /// Placeholder graphs in the main view; models are shown in them through the wrappers below.
    /// </summary>
    GGraph graph_boss;
    GGraph graph_hero1;
    GGraph graph_hero2;
    GGraph graph_hero3;
    /// <summary>
    /// One wrapper per place, created on first use and reused. Its wrapTarget is swapped and the
    /// previous target destroyed when a model changes.
    /// </summary>
    GoWrapper pos_boss_Warp;
    GoWrapper pos_hero1_Warp;
    GoWrapper pos_hero2_Warp;
    GoWrapper pos_hero3_Warp;
    public GProgressBar bossBar;
    public GProgressBar heroBar1;
    public GProgressBar heroBar2;
    public GProgressBar heroBar3;
    /// <summary>
    /// Static, so the attack turn carries over when a new MainUI takes over; Start resets it to 0.
    /// </summary>
    public static int attack_pos;
    public Vector3 bossBar_pos;
    /// <summary>
    /// False after OnBossShow and true after OnBossEffect.
    /// </summary>
    public bool isMainHeroBlood;
    public float changeBackgroud_time;
    public static bool isJiLuTime;

    /// <summary>
    /// Static timing values for the current battle, reset in OnActionGame and reported by PostUrl.
    /// They survive scene loads because the report is sent after a battle.
    /// </summary>
    public static float game_time;
    public static float xulie_time;
    public static float fanying_time;
    public static float xulei_success_time;

    /// <summary>
    /// Scene lights cached by OnLight and looked up again by name once they have been destroyed
    /// with their scene.
    /// </summary>
    private GameObject light_main;
    private GameObject light_yello;
    /// <summary>
    /// Creates and plays an AudioSource prefab from Resources "Audios/" plus the given name.
    /// </summary>
    public void OnAudioClip(string audioName)
    {
        AudioSource source = Instantiate(Resources.Load("Audios/" + audioName, typeof(AudioSource))) as AudioSource;
        source.Play();
    }
    public static SystemLanguage language;
}
