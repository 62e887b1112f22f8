/*
 * Shows a pre-battle panel for the hero chosen in MainUI, listing its saved stats, a bonus drawn
 * from its config multipliers, a star row and a localized challenge-mode name and rule, then loads
 * a random scene when the player enters. OnShown fills every field from PlayerPrefs and the
 * InitData tables, and on the first battle it also turns the saved timing strings into averages.
 * OnReadMode rewrites the mode texts from MainUI's liLian_Model; it runs on each show and again
 * when OnChangeModel draws a new mode. The star list draws through RenderListItemStar, which reads
 * starNumber, so OnShown sets starNumber before it assigns the item count.
 */
using System;
using System.Text;
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class LiLianUI : Window
{
    private GTextField txt_moshi;
    private GTextField txt_name;
    private GTextField txt_des;
    private GTextField txt_info;
    private GTextField txt_tip;
    private GButton btn_tips;
    private GButton btn_enter;
    private GButton btn_model;

    private GList vir_star;
    private GLoader stpe_icon;
    private GLoader hero_icon;
    /// <summary>
    /// Star count taken from the hero's level row; RenderListItemStar lights this many of the five
    /// slots.
    /// </summary>
    public int starNumber;
    /// <summary>
    /// Bonus values worked out in OnShown from the saved stats and the hero's config multipliers;
    /// they are public and keep their last values after the window hides.
    /// </summary>
    public float addBlood;
    public float addAttack;
    /// <summary>
    /// Config and PlayerPrefs id of the current hero, set in OnShown as atHeroId + 1000.
    /// </summary>
    private int heroBaseId;

    public LiLianUI()
    {
    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "LiLianUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 2;
        position = new Vector3(0, 0, -300);


        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            Hide();
        });

        txt_moshi = contentPane.GetChild("txt_moshi").asTextField;
        txt_name = contentPane.GetChild("txt_name").asTextField;
        txt_des = contentPane.GetChild("txt_des").asTextField;
        txt_info = contentPane.GetChild("txt_info").asTextField;
        txt_tip = contentPane.GetChild("txt_tip").asTextField;
        btn_tips = contentPane.GetChild("btn_tips").asButton;
        btn_enter = contentPane.GetChild("btn_enter").asButton;
        btn_model = contentPane.GetChild("btn_model").asButton;
        stpe_icon = contentPane.GetChild("stpe_icon").asLoader;
        hero_icon = contentPane.GetChild("hero_icon").asLoader;
        btn_tips.onClick.Add(OnTips);
        btn_enter.onClick.Set(OnEnterGame);
        // This button only starts a reward ad; the mode changes only when the evt_reward_index_11
        // listener below calls OnChangeModel.
        btn_model.onClick.Set(() => { AdsManger.GetInstance().showRewardVideoAd(EnumRewardPos.ChangeliLianModel); });
        
        // OnChangeModel runs on every evt_reward_index_11 broadcast, whether or not this window is
        // showing, since nothing in this class removes the listener on hide.
        Messenger.AddListener(PlayerEvent.evt_reward_index_11, OnChangeModel);
    }

    /// <summary>
    /// 重新对试练模式进行随机
    /// </summary>
    void OnChangeModel()
    {
        // The order matters: MainUI refreshes its mode data first, then a new random mode is drawn
        // with OnGetRand(true), and only after that does OnReadMode redraw the name and rule texts
        // from liLian_Model.
        MainUI.GetInstance().OnChangeEnumLiLianModel();
        MainUI.GetInstance().liLian_Model = MainUI.GetInstance().OnGetRand(true);
        OnReadMode();
    }

    void OnTips()
    {
        Debug.Log(" 显示提示 ");
        contentPane.GetChild("des").visible = true;
        // Set, so each press keeps a single close handler.
        contentPane.GetChild("close_des").onClick.Set(() =>
        {
            contentPane.GetChild("des").visible = false;
        });
    }

    void OnEnterGame()
    {
        // ling counts the scene entries under keys 1 to Count whose LockLevel is below the saved
        // stage; with saved stage 5 and LockLevels 0, 2, 4, 6 it ends at 3.
        int ling = 0;
        for (int i = 1; i <= InitData.cfg_sceneData_list.Count; i++)
        {
            if (InitData.cfg_sceneData_list[i].LockLevel < PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka))
            {
                ling++;
            }
        }
        // Integer Random.Range leaves out its upper bound, so the key drawn lies in 1..ling; with
        // ling 3, one of the entries under keys 1, 2 or 3 loads.
        SceneManager.LoadScene(InitData.cfg_sceneData_list[Random.Range(1, ling + 1)].UnitySceneName);
        MainUI.index_test = 1;
        // The offline timer below resets at once, while after 0.1 s the main UI moves to x = 3000,
        // out of view, and this window hides.
        GTween.DelayedCall(0.1f).OnComplete(() =>
        {
            MainUI.gcom_main_ui.position = new Vector3(3000, 0, 0);
            Hide();
        });
        TimeManger.OnResetOfflineTime();
        Debug.Log(" 进入游戏 ");
    }

    protected override void OnUpdate()
    {
        // Checked every frame, so the mode button shows or hides as soon as the reward ad's
        // availability changes.
        btn_model.visible = AdsManger.GetInstance().loadRewardVideoAd();
    }

    protected override void OnShown()
    {
        // Saved stats and hero config use atHeroId + 1000 (hero 3 reads id 1003), but the head
        // icon url below uses the plain atHeroId.
        heroBaseId = MainUI.GetInstance().atHeroId + 1000;

        // The saved level id picks the row of cfg_heroLevelData_list that gives the stars, the
        // step icon and the description.
        int heroLevelData_id = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_level_ + heroBaseId);

        float Blood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + heroBaseId);
        float Attack = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + heroBaseId);

        // The bonus is the saved stat times (multiplier - 1): blood 200 with BloodAdd1 1.2 gives
        // addBlood 40, and a multiplier of exactly 1 gives 0.
        addBlood = Blood * (InitData.cfg_heroBase_list[heroBaseId].BloodAdd1 - 1);
        addAttack = Attack * (InitData.cfg_heroBase_list[heroBaseId].AttackAdd1 - 1);

        txt_info.text = "生命值:" + Blood + "   攻击力:" + Attack;
        starNumber = InitData.cfg_heroLevelData_list[heroLevelData_id].StarNumber;

        //试练武将 头像
        hero_icon.url = "ui://JumpRun/" + MainUI.GetInstance().atHeroId;
        stpe_icon.url = "ui://JumpRun/L_" + InitData.cfg_heroLevelData_list[heroLevelData_id].Stpe;

        // All three Chinese settings use the base Name/Des fields, Vietnamese uses the _vietnamese
        // fields, and any other language falls back to the _english fields.
        if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name;
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name_vietnamese;
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des_vietnamese;
        }
        else
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name_english;
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des_english;
        }

        // Both bonuses are cast to int, which truncates, so 40.9 shows as +40; the [color] tags
        // are FairyGUI UBB markup that tints the numbers.
        txt_tip.text = LanguageManger.OnLanguageChage(65) + LanguageManger.OnLanguageChage(29) + "[color=#D44642]+" + (int)addBlood +
                       "[/color]  " + LanguageManger.OnLanguageChage(30) + "[color=#D44642]+" + (int)addAttack + "[/color]";
        Debug.Log("addBlood =" + (int)addBlood + "   addAttack=" + (int)addAttack + "  1--25  atHeroId == " + MainUI.GetInstance().atHeroId);

        // The list becomes virtual and gets refilled on every show; five slots always render, and
        // those below starNumber are enabled.
        vir_star = contentPane.GetChild("vir_star").asList;
        vir_star.SetVirtual();
        vir_star.itemRenderer = RenderListItemStar;
        vir_star.numItems = 5;

        OnReadMode();

        // This block runs only while data_is_enter_battle is 0: it averages the '#'-separated
        // timing strings, stores the results, then sets the flag to 1 so later shows skip it.
        if (PlayerPrefs.GetInt(PlayerDataInfo.data_is_enter_battle) == 0)
        {
            Debug.Log("历练时间序列=" + PlayerPrefs.GetString(PlayerDataInfo.data_xulie_times_str));
            string[] get_xulie_time = PlayerPrefs.GetString(PlayerDataInfo.data_xulie_times_str).Split('#');
            float get_xulie_allTime = 0f;
            for (int i = 0; i < get_xulie_time.Length; i++)
            {
                get_xulie_allTime += float.Parse(get_xulie_time[i]);
            }
            Debug.Log("_seq_time 总时间==="+get_xulie_allTime);
            // The sequence sum is divided by the entry count minus one and then capped:
            // "0.3#0.5#0.7" sums to 1.5, divided by 2 gives 0.75, and 0.55 is stored.
            get_xulie_allTime /= (get_xulie_time.Length - 1);
            if (get_xulie_allTime > 0.55f)
            {
                get_xulie_allTime = 0.55f;
            }
            Debug.Log("_seq_time 单个时间==="+get_xulie_allTime);
            PlayerPrefs.SetFloat(PlayerDataInfo.data_xulie_times, get_xulie_allTime);
            
            string[] get_fanying_time = PlayerPrefs.GetString(PlayerDataInfo.data_fanying_time_str).Split('#');
            float get_fanying_allTime = 0f;
            for (int i = 0; i < get_fanying_time.Length; i++)
            {
                get_fanying_allTime += float.Parse(get_fanying_time[i]);
            }
            // The reaction sum is divided by the full count and capped at 0.8: "0.6#0.9" gives
            // 0.75, which is kept.
            get_fanying_allTime /= (get_fanying_time.Length);
            if (get_fanying_allTime > 0.8f)
            {
                get_fanying_allTime = 0.8f;
            }
            PlayerPrefs.SetFloat(PlayerDataInfo.data_fanying_time, get_fanying_allTime);
            PlayerPrefs.SetInt(PlayerDataInfo.data_is_enter_battle, 1);
        }
        // This check runs on every show, so a stored sequence time above 0.55 gets pulled back to
        // 0.55 even when the averaging block was skipped.
        if (PlayerPrefs.GetFloat(PlayerDataInfo.data_xulie_times) > 0.55f)
        {
            PlayerPrefs.SetFloat(PlayerDataInfo.data_xulie_times, 0.55f);
        }
    }

    /// <summary>
    /// Maps liLian_Model to config row 1 to 7 and rule text id 37, 39, 41, 43, 45, 47 or 49, in
    /// order from LingShiWuModel to DanShouModel; a mode outside these seven leaves both texts as
    /// they were.
    /// </summary>
    void OnReadMode()
    {
        Debug.Log("sysLanguage==" + MainUI.language);
        
        if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.LingShiWuModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[1].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[1].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[1].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(37);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BingSiModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[2].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[2].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[2].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(39);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.FanYingModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[3].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[3].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[3].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(41);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.BossModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[4].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[4].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[4].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(43);

        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.JiShuModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[5].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[5].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[5].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(45);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.HuDunModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[6].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[6].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[6].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(47);
        }
        else if (MainUI.GetInstance().liLian_Model == EnumLiLianModel.DanShouModel)
        {
            if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[7].Name;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[7].Name_vietnamese;
            }
            else
            {
                txt_moshi.text = InitData.cfg_lilianModelData_list[7].Name_english;
            }
            contentPane.GetChild("txt_rule").text = LanguageManger.OnLanguageChage(49);

        }
    }

    /// <summary>
    /// Item at index i is enabled only when i &lt; starNumber: with starNumber 3, items 0 to 2 are
    /// on and items 3 and 4 are off.
    /// </summary>
    private void RenderListItemStar(int index, GObject obj)
    {
        GImage item = (GImage) obj;

        if (starNumber > index)
        {
            item.enabled = true;
        }
        else
        {
            item.enabled = false;
        }
    }
}
