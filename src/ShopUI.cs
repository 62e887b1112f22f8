/*
 * Shop window that lists every hero in a virtual list. Each row is in one of three states, based
 * on the saved max hero id minus Count_shop_jinbi_lock_level: buyable with gold, buyable with
 * diamonds (one row past that limit) or locked. The gold price grows with the hero's two saved
 * purchase counters through two MathChange.OnGetPow calls. A gold purchase increments one of those
 * counters, chosen by the cached player level. Purchases write PlayerPrefs and go through MainUI;
 * gold buys refresh the list.
 */
using UnityEngine;
using FairyGUI;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Numerics;
using Vector3 = UnityEngine.Vector3;

public class ShopUI : Window
{
    GList virList_shops;
    /// <summary>
    /// Player level cached on init and re-read in OnShown. OnGoldBuy compares it with the hero's
    /// BeiLv2 level to decide which purchase counter grows.
    /// </summary>
    int _playerLevel;
    public ShopUI()
    {

    }

    /// <summary>
    /// Registers the stage-wide key handler, builds the full-screen pane and sets up the virtual
    /// list, with one item per hero in COUNT_HERO_TOTAL_NUMBER.
    /// </summary>
    protected override void OnInit()
    {
        Stage.inst.onKeyDown.Add(OnKeyDown);
        _playerLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        this.contentPane = UIPackage.CreateObject("JumpRun", "ShopUI").asCom;

        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);

        this.Center();

        sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            Hide();
        });
        contentPane.GetChild("txt_title").text = LanguageManger.OnLanguageChage(54);

        virList_shops = contentPane.GetChild("vir_list").asList;
        virList_shops.SetVirtual();
        virList_shops.itemRenderer = RenderListItemShop;
        virList_shops.numItems = PlayerDataInfo.COUNT_HERO_TOTAL_NUMBER;

    }
    void RenderListItemShop(int index, GObject obj)
    {
        GComponent item = (GComponent)obj;

        item.GetChild("txt_hero_level").text = (index + 1).ToString();
        item.GetChild("icon").asLoader.url = "ui://JumpRun/" + (index + 1) + "";
        Controller _con = item.GetController("c_btn_active");
        int heroId = 1000 + (index + 1);

        GButton ab_btn = item.GetChild("btn_jinbi").asButton;

        int heroLeve = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            item.GetChild("txt_name").text = InitData.cfg_heroBase_list[heroId].Name;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            item.GetChild("txt_name").text = InitData.cfg_heroBase_list[heroId].Name_vietnamese;
        }
        else
        {
            item.GetChild("txt_name").text = InitData.cfg_heroBase_list[heroId].Name_english;
        }

        item.GetChild("txt_smz").text = "生命值:" + InitData.cfg_heroBase_list[heroId].Blood + "\n攻击力:" + InitData.cfg_heroBase_list[heroId].Attack;

        // Row 0 is always gold. If the max id minus the lock level is 3, rows 0 to 3 are gold, row
        // 4 is diamond and rows 5 and up are locked, drawn with a black icon.
        if (index == 0 || heroLeve - PlayerDataInfo.Count_shop_jinbi_lock_level >= index)
        {
            _con.selectedIndex = 1;
            item.GetChild("icon").asLoader.color = UnityEngine.Color.white;
            int i_beilv = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + heroId);
            int i_beilv2 = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + heroId);
            // BeiLv2 holds "level,ratio". The level is the player level at which purchases switch
            // to the second counter, and the ratio is parsed with the invariant culture so the
            // decimal point is read the same way on every locale.
            string[] b_lv = Regex.Split(InitData.cfg_heroBase_list[heroId].BeiLv2, ",");
            int beiLv2level = int.Parse(b_lv[0]);
            float ratioBeiLv2 = float.Parse(b_lv[1], CultureInfo.InvariantCulture);
            // The base Gold is scaled first by the ratio to the power of the second counter, then
            // by BeiLv to the power of the first counter.
            BigInteger goldNumber = MathChange.OnGetPow(MathChange.OnGetPow(BigInteger.Parse(InitData.cfg_heroBase_list[heroId].Gold), ratioBeiLv2, i_beilv2), InitData.cfg_heroBase_list[heroId].BeiLv, i_beilv);
            Debug.Log(heroId + "  goldNumber  ===" + goldNumber);
            ab_btn.title = MathChange.OnChangeGlodNumber(goldNumber.ToString());
            // Set, not Add, so a recycled virtual item does not keep the click handler of the hero
            // it showed before.
            ab_btn.onClick.Set(() =>
            {
                Debug.Log("<color=red>" + heroId + "    " + i_beilv + "     " + goldNumber + "  </color>");
                OnGoldBuy(heroId, i_beilv, i_beilv2, beiLv2level, goldNumber);
            });
        }
        else if (heroLeve - PlayerDataInfo.Count_shop_jinbi_lock_level + 1 >= index)
        {
            ab_btn = item.GetChild("btn_zuanshi").asButton;
            ab_btn.title = InitData.cfg_heroBase_list[heroId].Diamond + "";
            _con.selectedIndex = 2;
            ab_btn.onClick.Set(() =>
            {
                OnDiamondBuy(heroId, InitData.cfg_heroBase_list[heroId].Diamond);
            });

            item.GetChild("icon").asLoader.color = UnityEngine.Color.white;
        }
        else if (index != 0)
        {
            item.GetChild("icon").asLoader.color = UnityEngine.Color.black;
            _con.selectedIndex = 0;
        }
    }
    protected override void OnShown()
    {
        _playerLevel = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
        virList_shops.RefreshVirtualList();
    }

    /// <summary>
    /// Buys only if the saved total gold covers the price and MainUI.isCheckKongWei(heroid, 0)
    /// returns true. The deduction goes through MainUI.OnGoldAdd with a negative string. Below the
    /// BeiLv2 level the first counter is incremented, otherwise the second, which raises the next
    /// price on refresh.
    /// </summary>
    void OnGoldBuy(int heroid, int i_beilv, int i_beilv2, int beiLv2level, BigInteger gold)
    {
        BigInteger playerTotalGold = BigInteger.Parse(PlayerPrefs.GetString(PlayerDataInfo.data_player_total_gold));
        Debug.Log("gold=" + heroid + "  金币： " + gold + "   总金币：" + playerTotalGold);
        if (playerTotalGold >= gold)
        {
            if (MainUI.GetInstance().isCheckKongWei(heroid, 0))
            {
                playerTotalGold -= gold;

                if (_playerLevel < beiLv2level)
                {
                    i_beilv++;
                }
                else
                {
                    i_beilv2++;
                }
                MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(51));
                PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number + heroid, i_beilv);
                PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number2 + heroid, i_beilv2);
                MainUI.GetInstance().OnGoldAdd("-" + gold);
                virList_shops.RefreshVirtualList();
            }
        }
        else
        {
            MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(52));
        }
    }
    /// <summary>
    /// The per-hero counter and the analytics event are recorded before the balance check, so they
    /// count failed attempts too. On success the diamond total is saved and evt_merge_diamond is
    /// broadcast; the list is not refreshed here.
    /// </summary>
    void OnDiamondBuy(int heroid, int diamond)
    {
        int storeVedioCount = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + heroid) + 1;
        PlayerPrefs.SetInt(PlayerDataInfo.data_store_role_time_ + heroid, storeVedioCount);
        Umeng.Analytics.Event("store_role_" + (heroid - 1000) + "_time");
        int pDiamond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond);
        if (pDiamond >= diamond)
        {
            if (MainUI.GetInstance().isCheckKongWei(heroid, 1))
            {
                pDiamond -= diamond;
                MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(51));
                PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, pDiamond);
                Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
            }
        }
        else
        {
            MainUI.GetInstance().OnSendTips(LanguageManger.OnLanguageChage(53));
        }
    }
    /// <summary>
    /// Pressing S selects row 8 and scrolls to it. The handler is added to Stage in OnInit and is
    /// not removed on hide.
    /// </summary>
    void OnKeyDown(EventContext eventContext)
    {
        if (eventContext.inputEvent.keyCode == KeyCode.S)
        {
            Debug.Log("跳转 8");
            virList_shops.AddSelection(8, true);
        }
    }
}
