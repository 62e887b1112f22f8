/*
 * Shows a window listing heroes, a 3D model of the hero being viewed, and its localized name,
 * description, stats and star rating, all read from PlayerPrefs and config tables. Showing the
 * window loads the hero saved in slot main_hero_pos, so that static must be set before Show.
 * Clicking a list item swaps the model to that hero. Both paths end in isCheckHeroUse, which
 * refreshes the texts and marks whether the hero already sits in slot 1, 2 or 3. OnUseHero writes
 * the viewed hero into the slot as a "pos#heroId#blood" record.
 */
using UnityEngine;
using FairyGUI;

public class MainHeroUI : Window
{
    GTextField txt_name;
    GTextField txt_des;
    GTextField txt_info;
    GTextField txt_use;
    GButton btn_use;
    GList vir_star;
    GList vir_hero;
    GLoader stpe_icon;
    GGraph graph_hero_model;
    GoWrapper pos_hero_Warp;
    /// <summary>
    /// Slot index whose saved record is loaded on show and overwritten by OnUseHero.
    /// </summary>
    public static int main_hero_pos;
    /// <summary>
    /// One-based hero id now displayed; list item index i stands for id i+1.
    /// </summary>
    int show_heroId;
    int starNumber;
    GImage left_3;
    GImage right_3;

    static EventCallback0 gm;
    public MainHeroUI()
    {

    }
    protected override void OnInit()
    {
        contentPane = UIPackage.CreateObject("JumpRun", "MainHeroUI").asCom;
        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        this.Center();

        sortingOrder = 2;
        position = new Vector3(0, 0, -300);


        txt_name = contentPane.GetChild("txt_name").asTextField;
        txt_des = contentPane.GetChild("txt_des").asTextField;
        txt_info = contentPane.GetChild("txt_info").asTextField;
        txt_use = contentPane.GetChild("txt_use").asTextField;
        txt_use.text = LanguageManger.OnLanguageChage(31);
        btn_use = contentPane.GetChild("btn_use").asButton;
        btn_use.title = LanguageManger.OnLanguageChage(32);
        btn_use.onClick.Add(OnUseHero);
        vir_star = contentPane.GetChild("vir_star").asList;
        vir_hero = contentPane.GetChild("vir_hero").asList;
        stpe_icon = contentPane.GetChild("stpe_icon").asLoader;
        graph_hero_model = contentPane.GetChild("model").asGraph;
        left_3 = contentPane.GetChild("left_3").asImage;
        right_3 = contentPane.GetChild("right_3").asImage;
        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            this.Hide();
        });

    }

    protected override void OnShown()
    {
        // PlayerPrefs returns 0 for an unset key, which leaves the list empty.
        int total = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        // The list is virtual, so item objects are recycled and the renderer runs again for each
        // index that scrolls into view.
        vir_hero.SetVirtual();
        vir_hero.itemRenderer = RenderListHeroItem;
        vir_hero.numItems = total;
        OnShowModel(main_hero_pos);

        vir_hero.scrollPane.onScrollEnd.Add(() =>
        {
        });

    }

    void RenderListHeroItem(int index, GObject obj)
    {
        GButton heroButton = obj as GButton;
        heroButton.icon = "ui://JumpRun/" + (index + 1) + "";
        heroButton.title = (1001 + index) + "";

        if (show_heroId == index + 1)
            heroButton.GetChild("select").visible = true;
        else
            heroButton.GetChild("select").visible = false;

        // Set replaces any earlier handler, so a recycled button does not also fire the click for
        // its previous index.
        heroButton.onClick.Set(() =>
        {
            OnSetMainHero(index + 1);
        });
    }

    void OnShowModel(int hero_pos)
    {
        // Destroys the old model clone before wrapping a new one, so only one model stays alive.
        if (pos_hero_Warp != null)
            UnityEngine.Object.Destroy(pos_hero_Warp.wrapTarget);

        int heroId = 1;

        // Field 1 of the slot record is the hero id; a value of 0 or less falls back to hero 1.
        string[] hero_msg = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + hero_pos).Split('#');
        if (int.Parse(hero_msg[1]) > 0)
            heroId = int.Parse(hero_msg[1]);
        show_heroId = heroId;

        GameObject prefab = Resources.Load("juese/juese" + heroId) as GameObject;

        // These transforms are set on the loaded prefab before Instantiate, so the clone starts
        // with them; OnSetMainHero uses z 500 and scale 55 instead.
        prefab.transform.localPosition = new Vector3(0, 0, -500);
        prefab.transform.localScale = Vector3.one * 40;
        prefab.transform.localEulerAngles = new Vector3(-16, 380, -6);
        GameObject clone = UnityEngine.Object.Instantiate(prefab);

        // The wrapper is created once and reused for each model swap.
        if (pos_hero_Warp == null)
            pos_hero_Warp = new GoWrapper();

        pos_hero_Warp.wrapTarget = clone;
        graph_hero_model.SetNativeObject(pos_hero_Warp);

        isCheckHeroUse(show_heroId);
    }


    bool isCheckHeroUse(int heroId)
    {
        txt_info.text = LanguageManger.OnLanguageChage(29) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + heroId)) + "    " + LanguageManger.OnLanguageChage(30) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + (1000 + heroId)); ;
        int level_index = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_level_ + (1000 + heroId));
        // The saved level, 0 when unset, is the index into the level config list.
        HeroLevel level_data = InitData.cfg_heroLevelData_list[level_index];
        starNumber = level_data.StarNumber;
        // Any language other than the three Chinese variants or Vietnamese gets the English
        // fields.
        if (MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional || MainUI.language == SystemLanguage.Chinese)
        {
            txt_des.text = level_data.Des;
            txt_name.text = InitData.cfg_heroBase_list[1000 + heroId].Name;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            txt_des.text = level_data.Des_vietnamese;
            txt_name.text = InitData.cfg_heroBase_list[1000 + heroId].Name_vietnamese;
        }
        else
        {
            txt_des.text = level_data.Des_english;
            txt_name.text = InitData.cfg_heroBase_list[1000 + heroId].Name_english;
        }
        
        stpe_icon.url = "ui://JumpRun/L_" + level_data.Stpe;

        vir_star.SetVirtual();
        vir_star.itemRenderer = RenderListItemStar;
        // Five star slots are always drawn; RenderListItemStar enables the first starNumber of
        // them.
        vir_star.numItems = 5;
        // Redraws the hero list so the select marker moves to the new show_heroId.
        vir_hero.RefreshVirtualList();

        // Checks slots 1 to 3. OnUseHero reads txt_use's visibility as the "already used" flag.
        for (int i = 1; i <= 3; i++)
        {
            string[] hero_msg = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + i).Split('#');
            if (int.Parse(hero_msg[1]) == heroId)
            {
                txt_use.visible = true;
                return true;
            }
        }
        txt_use.visible = false;

        return false;



    }

    void RenderListItemStar(int index, GObject obj)
    {
        GImage star = obj as GImage;
        // With starNumber 3, indices 0 to 2 are enabled and 3 to 4 are disabled.
        if (starNumber > index)
            star.enabled = true;
        else
            star.enabled = false;
    }


    void OnSetMainHero(int heroId)
    {
        if (pos_hero_Warp != null)
            UnityEngine.Object.Destroy(pos_hero_Warp.wrapTarget);

        show_heroId = heroId;

        GameObject prefab = Resources.Load("juese/juese" + heroId) as GameObject;

        prefab.transform.localPosition = new Vector3(0, 0, 500);
        prefab.transform.localScale = Vector3.one * 55;
        prefab.transform.localEulerAngles = new Vector3(-16, 380, -6);
        GameObject clone = UnityEngine.Object.Instantiate(prefab);

        if (pos_hero_Warp == null)
            pos_hero_Warp = new GoWrapper();

        pos_hero_Warp.wrapTarget = clone;
        graph_hero_model.SetNativeObject(pos_hero_Warp);

        isCheckHeroUse(show_heroId);
    }

    void OnUseHero()
    {
        // A hero already placed in a slot cannot be placed again; a tip is shown instead.
        if (txt_use.visible)
        {
            MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(89));
            return;
        }

        float hero_bloodValue = 0;

        string[] hero_msg = PlayerPrefs.GetString(PlayerDataInfo.data_main_info_hero + main_hero_pos).Split('#');
        // Keeps the old hero's health ratio. For example, 50 of max 100, moved to a hero whose max
        // is 200, gives 50/100*200 = 100. An empty slot or zero health gives the new hero's full
        // max.
        if (float.Parse(hero_msg[1]) > 0 && float.Parse(hero_msg[2]) > 0)
        {
            hero_bloodValue = float.Parse(hero_msg[2]) / (PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + int.Parse(hero_msg[1])))) * (PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + show_heroId)));
        }
        else
        {
            hero_bloodValue = PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (1000 + show_heroId));
        }

        // Written in the same "pos#heroId#blood" format that OnShowModel and isCheckHeroUse split
        // on '#'.
        string hero_data = main_hero_pos + "#" + show_heroId + "#" + hero_bloodValue;
        PlayerPrefs.SetString(PlayerDataInfo.data_main_info_hero + main_hero_pos, hero_data);

        //设置英雄血量界面

        MainUI.GetInstance().OnBossHero(main_hero_pos, show_heroId.ToString(), hero_bloodValue);
        txt_use.visible = true;

        this.Hide();
    }
    protected override void OnUpdate()
    {
        // With four or fewer items, both scroll arrows stay hidden.
        if (vir_hero.numItems <= 4)
        {
            left_3.visible = false;
            right_3.visible = false;
        }
        else
        {
            if (vir_hero.scrollPane.posX <= 216)
            {
                right_3.visible = true;
                left_3.visible = false;
            }
            else if (vir_hero.scrollPane.posX > 216)
            {
                left_3.visible = true;
                // With 6 items the limit is 220+260-5 = 475, so the right arrow hides once posX
                // reaches 475.
                if (vir_hero.scrollPane.posX >= 220 + (vir_hero.numItems - 5) * 260 - 5)
                    right_3.visible = false;
                else
                {
                    right_3.visible = true;
                }
            }

        }
    }


}
