/*
 * Level-up window. On show it reads the saved player level and displays that level's diamond award
 * from cfg_playerLevel_list, plus any scene that unlocks at this level. The plain button adds the
 * award to the saved diamond total, refreshes MainUI and hides the window. The ad button requests
 * reward video 5, and that video's event adds the award times COUNT_ADS_DIAMOND_REWARD. A glow
 * effect is instantiated once at init and hosted in the "effect" graph.
 */
using FairyGUI;
using UnityEngine;

public class PlayerUpUI : FairyGUI.Window
{

    GTextField txt_level1;
    GTextField txt_scene;
    GTextField txt_diamond;

    Controller c1;


    protected override void OnInit()
    {
        
        this.contentPane = FairyGUI.UIPackage.CreateObject("JumpRun", "PlayerUpUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, FairyGUI.RelationType.Size);
        this.Center();
        this.sortingOrder = 2;

        txt_level1 = this.contentPane.GetChild("txt_level1").asTextField;
       
        contentPane.GetChild("btn_get").onClick.Add(() => {
            OnMoneySpeed();
            Hide();

        });

        // ** ads speed
        contentPane.GetChild("btn_ads").onClick.Add(() => {
            AdsManger.GetInstance().showRewardVideoAd(5);
        });

        Messenger.AddListener(PlayerEvent.evt_reward_index_5, OnAdsSpeed);

        contentPane.GetChild("btn_ads").asButton.title = "" + PlayerDataInfo.COUNT_ADS_DIAMOND_REWARD.ToString() + "倍领取";
        txt_scene = this.contentPane.GetChild("txt_scene").asTextField;
        txt_diamond = this.contentPane.GetChild("txt_diamond").asTextField;


        c1 = this.contentPane.GetController("c1");

        GGraph effect = this.contentPane.GetChild("effect").asGraph;

        // The loaded prefab is set to zero position and rotation and 180x scale before
        // Instantiate, so the copy starts with those values. GoWrapper lets the GGraph host it.
        var eff_ObjRes = Resources.Load("Effects/shangji_guang") as GameObject;
        eff_ObjRes.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        eff_ObjRes.transform.localScale = Vector3.one * 180;
        eff_ObjRes.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        var effectObj = UnityEngine.Object.Instantiate(eff_ObjRes);
        GoWrapper wrapper = new GoWrapper();
        wrapper.wrapTarget = effectObj;
        effect.SetNativeObject(wrapper);
    }

    protected override void OnUpdate()
    {
        contentPane.GetChild("btn_ads").visible = AdsManger.GetInstance().loadRewardVideoAd();
    }

    protected override void OnShown()
    {
        
        txt_level1.text = ""+ PlayerPrefs.GetInt(PlayerDataInfo.data_player_level).ToString();
        OnGetSceneId();
        // The config list is indexed by the level itself, so it needs an entry for every level the
        // player can reach.
        txt_diamond.text = "x"+ InitData.cfg_playerLevel_list[PlayerPrefs.GetInt(PlayerDataInfo.data_player_level)].Diamond.ToString();
    }

    void OnMoneySpeed()
    {
        int diamondTotalNumber = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        // The saved total is read, added to and written back. For example, 120 saved plus a level
        // award of 30 leaves 150.
        diamondTotalNumber += (int)InitData.cfg_playerLevel_list[PlayerPrefs.GetInt(PlayerDataInfo.data_player_level)].Diamond;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamondTotalNumber);

        MainUI.GetInstance().OnDiamondNumber();
    }

    void OnAdsSpeed()
    {
        int diamondTotalNumber = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        // The award is multiplied first: an award of 30 with a multiplier of 2 adds 60. Unlike the
        // plain button path, this handler hides the window itself.
        diamondTotalNumber += (int)InitData.cfg_playerLevel_list[PlayerPrefs.GetInt(PlayerDataInfo.data_player_level)].Diamond * PlayerDataInfo.COUNT_ADS_DIAMOND_REWARD;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamondTotalNumber);

        

        MainUI.GetInstance().OnDiamondNumber();
        Hide();
    }


    void OnGetSceneId() {
        int id = 0;
   
        // Checks scene ids 1 to 4 only. If several share the level as their LockLevel, the last
        // match wins; no match leaves id 0.
        for (int i = 1; i < 5; i++)
        {
            if (InitData.cfg_sceneData_list[i].LockLevel == PlayerPrefs.GetInt(PlayerDataInfo.data_player_level))
            {
                id = i;
             
            }
        }
       

        if (id!=0)
        {
        
            // The Chinese variants use Des, Vietnamese uses Des_vietnamese, and every other
            // language uses the English text.
            if (MainUI.language == SystemLanguage.ChineseSimplified
                             || MainUI.language == SystemLanguage.Chinese
                             || MainUI.language == SystemLanguage.ChineseTraditional)
            {
                txt_scene.text = InitData.cfg_sceneData_list[id].Des;
            }
            else if (MainUI.language == SystemLanguage.Vietnamese)
            {
                txt_scene.text = InitData.cfg_sceneData_list[id].Des_vietnamese;
            }
            else
            {
                txt_scene.text = InitData.cfg_sceneData_list[id].Des_english;
            }


            // Controller page 1 shows the unlocked-scene section. Page 0 hides it and clears the
            // text.
            c1.selectedIndex = 1;
        }
        else
        {
            txt_scene.text = string.Empty;
            c1.selectedIndex = 0;
        }
    }


 
    

}
