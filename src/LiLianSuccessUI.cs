/*
 * Level-up result window for the hero chosen by MainUI.atHeroId. OnShown records the new hero
 * level and computes the blood and attack gains, which wait in the public fields until a claim.
 * Either btn_ok (+2 diamonds) or the evt_reward_index_10 message into OnAds (+6 diamonds) applies
 * those gains through OnAddHeroInfo, loads Main and hides. OnUpdate shows btn_ads only while a
 * rewarded ad is loaded.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LiLianSuccessUI : Window
{
    GTextField txt_name;
    GTextField txt_des;
    GTextField txt_blood;
    GTextField txt_attack;
    GButton btn_ads;
    GList vir_star;
    GLoader stpe_icon;
    GLoader hero_icon;
    /// <summary>
    /// Set in OnShown and read later by the star renderer and by OnAddHeroInfo, so OnShown must run
    /// before any claim.
    /// </summary>
    public int starNumber;
    public float addBlood;
    public float addAttack;
    int heroBaseId;
    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "LiLianSuccessUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 2;
        position = new Vector3(0, 0, -300);
        contentPane.GetChild("btn_ok").asButton.title = LanguageManger.OnLanguageChage(16);
        contentPane.GetChild("btn_ok").onClick.Add(() =>
        {
            // LoadScene takes effect on the next frame, so the saves and Hide below still run.
            SceneManager.LoadScene("Main");
            OnAddHeroInfo();
            MainUI.gcom_main_ui.position = new Vector3(0, 0, 0);
            int oldDimond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
            oldDimond +=  2;
            PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, oldDimond);
            Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
            Hide();
        });
        this.txt_name = contentPane.GetChild("txt_name").asTextField;
        this.txt_des = contentPane.GetChild("txt_des").asTextField;
        this.txt_blood = contentPane.GetChild("txt_blood").asTextField;
        this.txt_attack = contentPane.GetChild("txt_attack").asTextField;
        this.btn_ads = contentPane.GetChild("btn_ads").asButton;
        btn_ads.title = LanguageManger.OnLanguageChage(67);
        this.stpe_icon = this.contentPane.GetChild("stpe_icon").asLoader;
        this.hero_icon = this.contentPane.GetChild("hero_icon").asLoader;

        btn_ads.onClick.Add(() =>
        {
            AdsManger.GetInstance().showRewardVideoAd(10);
        });
        // Registered once, since OnInit runs once per window.
        Messenger.AddListener(PlayerEvent.evt_reward_index_10, OnAds);
    }
    void OnAds()
    {
        SceneManager.LoadScene("Main");
        int oldDimond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        oldDimond += 6;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, oldDimond);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
        OnAddHeroInfo();
        MainUI.gcom_main_ui.position = new Vector3(0, 0, 0);
        Debug.Log(" 返回主页 ");
        Hide();
    }
    protected override void OnUpdate()
    {
        if (AdsManger.GetInstance().loadRewardVideoAd())
        {
            btn_ads.visible = true;

        }
        else
        {

            btn_ads.visible = false;
        }
    }
    protected override void OnShown()
    {
        AdsManger.GetInstance().ShowFullScreenAd();
        // Shrinks the stored value by 5% on each showing; for example, 20 becomes 19.
        float at_Times = PlayerPrefs.GetFloat(PlayerDataInfo.data_xulie_times) * 0.95f;
        PlayerPrefs.SetFloat(PlayerDataInfo.data_xulie_times, at_Times);
        // For example, atHeroId 3 gives 1003, which serves both as the config key and as the
        // suffix of the PlayerPrefs keys below.
        heroBaseId = MainUI.GetInstance().atHeroId + 1000;
        // The hero level is incremented on each showing, before any claim is made.
        int levelIndexData = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_level_ + heroBaseId) + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_level_ + heroBaseId, levelIndexData);
        float baseBlood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + heroBaseId);
        float baseAttack = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + heroBaseId);
        // The gain is the base value times (multiplier − 1); for example, base blood 200 with
        // BloodAdd1 1.1 gives +20.
        addBlood = baseBlood * (InitData.cfg_heroBase_list[heroBaseId].BloodAdd1 - 1.0f);
        addAttack = baseAttack * (InitData.cfg_heroBase_list[heroBaseId].AttackAdd1 - 1.0f);
        starNumber = InitData.cfg_heroLevelData_list[levelIndexData].StarNumber;
        hero_icon.url = "ui://JumpRun/" + MainUI.GetInstance().atHeroId;
        stpe_icon.url = "ui://JumpRun/L_" + InitData.cfg_heroLevelData_list[levelIndexData].Stpe;

        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name;
            txt_des.text = InitData.cfg_heroLevelData_list[levelIndexData].Des;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name_vietnamese;
            txt_des.text = InitData.cfg_heroLevelData_list[levelIndexData].Des_vietnamese;
        }
        else
        {
            txt_name.text = InitData.cfg_heroBase_list[heroBaseId].Name_english;
            txt_des.text = InitData.cfg_heroLevelData_list[levelIndexData].Des_english;
        }

        // Gains are shown truncated with (int), matching the amounts that OnAddHeroInfo actually
        // adds.
        txt_blood.text = LanguageManger.OnLanguageChage(29) + baseBlood + "    [color=#FF0000]" + "+" + (int)addBlood + "[/color]";
        txt_attack.text = LanguageManger.OnLanguageChage(30) + baseAttack + "    [color=#FF0000]" + "+" + (int)addAttack + "[/color]";
        Debug.Log("addBlood =" + (int)addBlood + "   addAttack=" + (int)addAttack + "  1--25  atHeroId == " + MainUI.GetInstance().atHeroId);
        vir_star = contentPane.GetChild("vir_star").asList;
        vir_star.SetVirtual();
        vir_star.itemRenderer = RenderListItemStar;
        // Five star slots, each drawn by RenderListItemStar.
        vir_star.numItems = 5;
    }
    /// <summary>
    /// Adds the truncated gains to the stored blood and attack, increments data_first_battle_model,
    /// and reports the elapsed time clamped at zero.
    /// </summary>
    void OnAddHeroInfo()
    {
        MainUI.GetInstance().OnChangeEnumLiLianModel();

        float newBlood = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + heroBaseId) + (int)this.addBlood;
        float newAttack = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + heroBaseId) + (int)this.addAttack;
        PlayerPrefs.SetFloat(PlayerDataInfo.data_hero_blood_value_ + heroBaseId, newBlood);
        PlayerPrefs.SetFloat(PlayerDataInfo.data_hero_attack_value_ + heroBaseId, newAttack);
        int battleModelNum = PlayerPrefs.GetInt(PlayerDataInfo.data_first_battle_model) + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_first_battle_model, battleModelNum);
        float useTime = Time.time - PlayerPrefs.GetFloat(PlayerDataInfo.data_fire_game_time);
        useTime = useTime > 0 ? useTime : 0;
        MainUI.GetInstance().OnGetTotalTime(1, useTime);

    }

    /// <summary>
    /// Slots below starNumber are enabled. The slot at starNumber − 1 also gets a spawned effect,
    /// destroyed after 2 seconds. For example, with starNumber 3, slots 0–2 are enabled, slot 2
    /// gets the effect, and slots 3–4 are disabled.
    /// </summary>
    void RenderListItemStar(int index, GObject obj)
    {
        GButton starButton = obj.asButton;
        if (starNumber - 1 == index)
        {
            Debug.Log("特效====================");
            GGraph _holder = starButton.GetChild("effect").asGraph;
            GameObject NGObj = (GameObject)GameObject.Instantiate(Resources.Load("Effects/hecheng"));
            NGObj.transform.localPosition = Vector3.zero;
            NGObj.transform.localScale = Vector3.one * 200;
            GoWrapper _warp = new GoWrapper(NGObj);
            _holder.SetNativeObject(_warp);
            GameObject.Destroy(_warp.gameObject, 2);
        }
        if (starNumber > index)
        {
            starButton.enabled = true;
        }
        else
        {
            starButton.enabled = false;
        }
    }

}
