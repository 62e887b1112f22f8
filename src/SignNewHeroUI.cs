/*
 * Shows the hero whose number is in the static signHeroId, which must be set before the window is
 * shown. OnShown fills in the saved blood and attack values, the localized name and level
 * description, a step icon and five star slots. It also instantiates an effect and the hero model
 * into the graph. Both the close and the use button save this hero as the selected model,
 * broadcast evt_model_show with 1, then hide. OnHide destroys the objects created by the last
 * OnShown.
 */
using UnityEngine;
using FairyGUI;

public class SignNewHeroUI : Window
{

    GGraph graph_model;
    /// <summary>
    /// One-based hero number: config and PlayerPrefs keys use 1000 + signHeroId, and the model
    /// prefab is "juese/juese" + signHeroId.
    /// </summary>
    public static int signHeroId;
    GoWrapper gWarp;
    GoWrapper _gWarp;
    GTextField txt_des;
    GList vir_star;
    GLoader stpe_icon;
    /// <summary>
    /// Set from the hero's level row in OnShown and read by RenderListItemStar.
    /// </summary>
    int starNumber;
    public SignNewHeroUI()
    {

    }



    protected override void OnInit()
    {
        this.contentPane = UIPackage.CreateObject("JumpRun", "SignNewHeroUI").asCom;

        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);

        this.Center();

        sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        graph_model = contentPane.GetChild("model").asGraph;
        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(56);
        txt_des = contentPane.GetChild("txt_des").asTextField;
        stpe_icon = contentPane.GetChild("stpe_icon").asLoader;
        vir_star = contentPane.GetChild("vir_star").asList;

        // Closing also selects the hero, exactly like the use button.
        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_isSelect, 1);
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, signHeroId);
            Messenger.Broadcast<int>(PlayerEvent.evt_model_show, 1);
            Hide();
        });

        contentPane.GetChild("btn_use").asButton.title = LanguageManger.OnLanguageChage(57);
        contentPane.GetChild("btn_use").onClick.Add(() =>
        {
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_isSelect, 1);
            PlayerPrefs.SetInt(PlayerDataInfo.data_model_hero_id, signHeroId);
            Debug.Log(signHeroId+ "===============");
            Messenger.Broadcast<int>(PlayerEvent.evt_model_show, 1);
            Hide();
        });
    }

    protected override void OnShown()
    {
        Debug.Log("signHeroId ==== "+ signHeroId);
        // Stat labels come from language ids 29 and 30; the values are floats saved per hero.
        contentPane.GetChild("txt_hero_value").text = LanguageManger.OnLanguageChage(29) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_blood_value_ + (signHeroId + 1000)) + "   " + LanguageManger.OnLanguageChage(30) + PlayerPrefs.GetFloat(PlayerDataInfo.data_hero_attack_value_ + (signHeroId + 1000));
        // The saved hero level is the key into cfg_heroLevelData_list for star count, description
        // and step icon.
        int heroLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_level_ + (signHeroId + 1000));

        starNumber = InitData.cfg_heroLevelData_list[heroLevel].StarNumber;
        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevel].Des;
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + signHeroId].Name;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevel].Des_vietnamese;
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + signHeroId].Name_vietnamese;
        }
        else
        {
            txt_des.text = InitData.cfg_heroLevelData_list[heroLevel].Des_english;
            contentPane.GetChild("txt_hero_name").text = InitData.cfg_heroBase_list[1000 + signHeroId].Name_english;
        }

        stpe_icon.url = "ui://JumpRun/L_" + InitData.cfg_heroLevelData_list[heroLevel].Stpe;
        vir_star.SetVirtual();
        vir_star.itemRenderer = RenderListItemStar;
        // Five slots; RenderListItemStar enables the first starNumber of them, so 3 stars enable
        // indices 0 to 2.
        vir_star.numItems = 5;

        // Both wrappers go in one container on the graph: the effect behind, then the model.
        GameObject obj_litihua = Resources.Load("Effects/lihua") as GameObject;
        GameObject litihua = GameObject.Instantiate(obj_litihua);
        litihua.transform.localScale = Vector3.one * 180;
        _gWarp = new GoWrapper();
        _gWarp.wrapTarget = litihua;
        Container models = new Container();
        models.AddChild(_gWarp);

        GameObject obj_model = Resources.Load("juese/juese" + signHeroId) as GameObject;

        GameObject model = GameObject.Instantiate(obj_model);
        model.transform.localPosition = new Vector3(0, 0, 0);
        model.transform.localScale = Vector3.one * 60;
        model.transform.localEulerAngles = new Vector3(0, 0, 0);
        gWarp = new GoWrapper();
        // Tilts the model wrapper by -12 on the x axis.
        gWarp.rotationX = -12;

        gWarp.wrapTarget = model;
        models.AddChild(gWarp);
        // The container holding both wrappers becomes the graph's native display object.
        graph_model.SetNativeObject(models);


    }
    void RenderListItemStar(int index, GObject obj)
    {
        GImage itemStar = (GImage)obj;
        if (starNumber > index)
        {
            itemStar.enabled = true;
        }
        else
        {
            itemStar.enabled = false;
        }
    }
    /// <summary>
    /// Each OnShown instantiates a fresh effect and model, so both wrapped objects are destroyed on
    /// hide.
    /// </summary>
    protected override void OnHide()
    {
        Object.Destroy(gWarp.gameObject);
        Object.Destroy(_gWarp.gameObject);
    }

}
