/*
 * Lists achievements from cfg_attainData_list, sorted so unclaimed progress comes first, and pays
 * their diamond rewards. Each achievement's state is a PlayerPrefs string "flag#progress", where
 * flag "0" means unclaimed. OnSort refreshes progress for ShowType 1 to 3 from other counters,
 * then rebuilds cjShuju, which RenderListItem reads by list index. Claiming writes flag 1,
 * resorts, refreshes the virtual list and adds the reward to the diamond total.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;

public class ChengJiuUI : Window
{
    GList vir_list;
    /// <summary>
    /// One entry per config item, ordered by OnSort; the virtual list's item index maps into it.
    /// </summary>
    List<ChengJiuSort> cjShuju = new List<ChengJiuSort>();
    protected override void OnInit()
    {
        // Sorted before the list is created, because setting numItems below calls RenderListItem,
        // which reads cjShuju.
        OnSort();
        this.contentPane = UIPackage.CreateObject("JumpRun", "ChengJiuUI").asCom;

        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);
        Center();
        this.sortingOrder = 2;
        this.position = new Vector3(0, 0, -300);

        contentPane.GetChild("btn_close").onClick.Add((() =>
        {
            Hide();
        }));
        vir_list = contentPane.GetChild("vir_list").asList;
        vir_list.SetVirtual();
        vir_list.itemRenderer = RenderListItem;
        vir_list.numItems = InitData.cfg_attainData_list.Count;

    }


    private void OnSort()
    {

        cjShuju.Clear();
        foreach (var item in InitData.cfg_attainData_list)
        {
            ChengJiuSort cs = new ChengJiuSort();
            string[] datas = PlayerPrefs.GetString(PlayerDataInfo.data_arrain_ + item.Value.Data).Split('#');

            if (item.Value.ShowType == 1)
            {
                // ShowType 1 progress sums two click counters keyed by 1000 + HeroLevel and a
                // counter keyed by HeroLevel; the claim flag in datas[0] is kept unchanged.
                int number_ = PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number + (1000 + item.Value.HeroLevel)) +
                    PlayerPrefs.GetInt(PlayerDataInfo.data_hero_click_Number2 + (1000 + item.Value.HeroLevel))
                    + PlayerPrefs.GetInt(PlayerDataInfo.data_hero_hc_number + (item.Value.HeroLevel));
                PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, datas[0] + "#" + number_);
            }
            else if (item.Value.ShowType == 2)
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, datas[0] + "#" + PlayerPrefs.GetInt(PlayerDataInfo.data_hero_use_number + (item.Value.HeroLevel)));
            }
            else if (item.Value.ShowType == 3)
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + item.Value.Data, datas[0] + "#" + PlayerPrefs.GetInt(PlayerDataInfo.data_fire_not));
            }

            // Read again so the sort uses the progress just saved.
            datas = PlayerPrefs.GetString(PlayerDataInfo.data_arrain_ + item.Value.Data).Split('#');
            //未领取成就按进度最大排，已经领取的按成就id排
            if (datas[0] == "0")
            {
                // Unclaimed entries with progress get ratio + 1000000; for example, 5 of 10 gives
                // 1000000.5, which outranks zero-progress entries ranked by Count and claimed ones
                // at -1.
                float bar_ = (float.Parse(datas[1]) / item.Value.Count);
                if (bar_ > 0)
                {
                    //未领取成就按进度最大排
                    cs.sort = (float.Parse(datas[1]) / item.Value.Count) + 1000000;
                }
                else
                {
                    cs.sort = item.Value.Count;
                }

            }
            else
            {
                //已经领取的一究成就id排
                cs.sort = -1;
            }
            cs.ID = item.Value.ID;
            cjShuju.Add(cs);


        }
        // Sorted by key descending, with ties broken by ID descending, so higher progress ratios
        // lead.
        cjShuju.Sort(
            (a, b) =>
            {
                if (a.sort.CompareTo(b.sort) != 0)
                {
                    return b.sort.CompareTo(a.sort);
                }
                else
                {
                    return b.ID.CompareTo(a.ID);
                }
            }
            );
    }

    private void RenderListItem(int index, GObject obj)
    {
        // cjShuju holds IDs, which are then used as keys into cfg_attainData_list.
        int _cjId = cjShuju[index].ID;
        GComponent item = (GComponent)obj;
        string icon_ = InitData.cfg_attainData_list[_cjId].Icon;
        item.GetChild("icon").asLoader.url = "ui://JumpRun/" + icon_;

        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            item.GetChild("title").text = InitData.cfg_attainData_list[_cjId].Name;
            item.GetChild("txt_des").text = InitData.cfg_attainData_list[_cjId].Des;

        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            item.GetChild("title").text = InitData.cfg_attainData_list[_cjId].Name_vietnamese;
            item.GetChild("txt_des").text = InitData.cfg_attainData_list[_cjId].Des_vietnamese;
        }
        else
        {
            item.GetChild("title").text = InitData.cfg_attainData_list[_cjId].Name_english;
            item.GetChild("txt_des").text = InitData.cfg_attainData_list[_cjId].Des_english;
        }


        GButton btn_get = item.GetChild("btn_get").asButton;
        string[] datas = PlayerPrefs.GetString(PlayerDataInfo.data_arrain_ + InitData.cfg_attainData_list[_cjId].Data).Split('#');


        // Progress as a percentage, e.g. 3 of 4 gives 75.
        float bar_ = float.Parse(datas[1]) / InitData.cfg_attainData_list[_cjId].Count * 100;
        item.GetChild("bar").asProgress.value = bar_;
        if (int.Parse(datas[1]) < (InitData.cfg_attainData_list[_cjId].Count))
        {
            btn_get.enabled = false;
        }
        else
        {
            btn_get.enabled = true;
        }

        if (datas[0] == "0")
        {
            btn_get.visible = true;
            btn_get.title = InitData.cfg_attainData_list[_cjId].RewardNumber.ToString();
            item.GetChild("ok").visible = false;
        }
        else
        {
            btn_get.visible = false;
            item.GetChild("ok").visible = true;
        }

        // The label is clamped, so progress 12 of 10 shows (10/10).
        int new_number = int.Parse(datas[1]) >= InitData.cfg_attainData_list[_cjId].Count ? InitData.cfg_attainData_list[_cjId].Count : int.Parse(datas[1]);

        item.GetChild("txt_bar").text = "(" + new_number + "/" + InitData.cfg_attainData_list[_cjId].Count + ")";
        // Set replaces any earlier handler, which matters because the virtual list reuses item
        // objects for different achievements; datas is the string read when this item was
        // rendered.
        btn_get.onClick.Set(() =>
        {
            // Claiming writes flag 1 with the same progress, so OnSort gives the entry -1 and the
            // refreshed item shows ok instead of the button.
            if (int.Parse(datas[1]) >= InitData.cfg_attainData_list[_cjId].Count)
            {
                PlayerPrefs.SetString(PlayerDataInfo.data_arrain_ + InitData.cfg_attainData_list[_cjId].Data, 1 + "#" + datas[1]);
                OnSort();
                vir_list.RefreshVirtualList();
                OnAddDiamond(InitData.cfg_attainData_list[_cjId].RewardNumber);


            }

        });


    }

    protected override void OnShown()
    {
        // Resorts on every showing, so progress changed while hidden is reflected.
        OnSort();
        vir_list.RefreshVirtualList();

    }

    private void OnAddDiamond(int number)
    {
        int diamond_num = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + number;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, diamond_num);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
    }
}

public class ChengJiuSort
{
    public int ID { get; set; }
    public float sort { get; set; }
}
