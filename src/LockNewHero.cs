/*
 * Presents the hero chosen in the static showHeroId with its localized name, saved stats, level
 * description, stars and step icon, plus a fireworks effect and the hero's 3D model wrapped into
 * the UI graph. OnShown builds the models each time, and OnHide destroys them and tells MainUI the
 * panel is done. A reward ad button offers diamonds: when the evt_reward_index_3 listener fires,
 * OnAddDiamond adds 3, broadcasts a merge event and closes the panel.
 */
using System;
using FairyGUI;
using UnityEngine;

public class LockNewHero : Window
{
    private GTextField txt_diamond;
    /// <summary>
    /// Static so a caller can choose the hero before Show; OnShown reads it for the name, the stats
    /// keys (showHeroId + 1000), the level row and the model prefab path.
    /// </summary>
    public static int showHeroId = 0;
    private GGraph graph_model;
    private GoWrapper gWarp;
    /// <summary>
    /// _gWarp wraps the fireworks and gWarp wraps the hero model; OnHide destroys the game objects
    /// of both.
    /// </summary>
    private GoWrapper _gWarp;
    private GTextField txt_des;
    private GList vir_star;
    private GLoader stpe_icon;
    private int starNumber;

    public LockNewHero()
    {

    }

    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "LockNewHeroUI").asCom;
        GRoot.inst.AddChild(this);
        MakeFullScreen();
        AddRelation(GRoot.inst, RelationType.Size);
        Center();
        sortingOrder = 2;
        position = new Vector3(0, 0, -300);

        graph_model = contentPane.GetChild("model").asGraph;
        txt_diamond = contentPane.GetChild("txt_diamond").asTextField;
        txt_des = contentPane.GetChild("txt_des").asTextField;
        stpe_icon = contentPane.GetChild("stpe_icon").asLoader;
        vir_star = contentPane.GetChild("vir_star").asList;

        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(64);
        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            Hide();
        });
        // Like the close button, this only hides the panel, which sends control through OnHide.
        contentPane.GetChild("btn_get").onClick.Add(() =>
        {
            Hide();
        });
        contentPane.GetChild("btn_ads").asButton.title = LanguageManger.OnLanguageChage(100);
        contentPane.GetChild("btn_ads").onClick.Add(() =>
        {
            AdsManger.GetInstance().showRewardVideoAd(EnumRewardPos.AddDiamond);
        });
        // OnAddDiamond runs on every evt_reward_index_3 broadcast, which also closes this panel.
        Messenger.AddListener(PlayerEvent.evt_reward_index_3,OnAddDiamond);
    }

    protected override void OnUpdate()
    {
        contentPane.GetChild("btn_ads").visible = AdsManger.GetInstance().loadRewardVideoAd();
    }

    protected override void OnShown()
    {
        // The label matches the 3 diamonds that OnAddDiamond adds.
        txt_diamond.text = "x3";
        Debug.Log("sysLanguage==" + MainUI.language);
        if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
        {
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + showHeroId].Name;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + showHeroId].Name_vietnamese;
        }
        else
        {
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + showHeroId].Name_english;
        }
        contentPane.GetChild("txt_hero_value").text = LanguageManger.OnLanguageChage(29) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (showHeroId + 1000)) + "   " +
                                                      LanguageManger.OnLanguageChage(30) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + (showHeroId + 1000));

        // Level id is read with the same +1000 key; its row gives starNumber, which is set before
        // numItems so that the stars render with the right count.
        int heroLevelData_id = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_level_ + (showHeroId + 1000));
        starNumber = InitData.cfg_heroLevelData_list[heroLevelData_id].StarNumber;
        if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des_vietnamese;
        }
        else
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevelData_id].Des_english;
        }
        stpe_icon.url = "ui://JumpRun/L_" + InitData.cfg_heroLevelData_list[heroLevelData_id].Stpe;
        vir_star.SetVirtual();
        vir_star.itemRenderer = RenderListItemStar;
        vir_star.numItems = 5;

        // A fresh fireworks object and hero model are instantiated on each show, scaled by 180 and
        // 60 for UI size; showHeroId 2 loads "juese/juese2".
        GameObject fireworksPrefab = Resources.Load("Effects/lihua") as GameObject;
        GameObject fireworks = GameObject.Instantiate(fireworksPrefab);
        fireworks.transform.localScale = Vector3.one * 180;
        _gWarp = new GoWrapper();
        _gWarp.wrapTarget = fireworks;
        // Both wrappers go in one container on the graph, the fireworks behind the hero; OnHide
        // destroys both wrapped objects through the saved fields.
        Container models = new Container();
        models.AddChild(_gWarp);

        GameObject heroPrefab = Resources.Load("juese/juese" + showHeroId) as GameObject;
        GameObject heroModel = GameObject.Instantiate(heroPrefab);
        heroModel.transform.localPosition = new Vector3(0, 0, 0);
        heroModel.transform.localScale = Vector3.one * 60;
        heroModel.transform.localEulerAngles = new Vector3(0, 0, 0);
        gWarp = new GoWrapper();
        // Tilts the wrapped hero model 12 degrees around the X axis.
        gWarp.rotationX = -12f;
        gWarp.wrapTarget = heroModel;
        models.AddChild(gWarp);
        graph_model.SetNativeObject(models);
    }

    private void RenderListItemStar(int index, GObject obj)
    {
        GImage item = (GImage)obj;

        if (starNumber > index)
        {
            item.enabled = true;
        }
        else
        {
            item.enabled = false;
        }
    }

    protected override void OnHide()
    {
        // MainUI is notified first, then both model instances made in OnShown are destroyed, so
        // showing the panel again does not stack copies.
        MainUI.GetInstance().OnOpenXnShouOver();
        UnityEngine.Object.Destroy(gWarp.gameObject);
        UnityEngine.Object.Destroy(_gWarp.gameObject);
    }

    private void OnAddDiamond()
    {
        // Adds 3 to the saved diamond total; the merge broadcast then lets listeners refresh
        // before the panel hides.
        int changciSum = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + 3;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, changciSum);
        
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);

        Hide();
    }
}
