/*
 * Daily task window. Saved progress is read as "flag#count" under data_today_ plus the task icon,
 * where flag "0" means unclaimed. OnSort orders task ids by progress ratio, with claimed tasks
 * last, and the virtual list renders rows in that order. Claiming writes flag 1, refreshes the
 * rows and adds the reward to the saved diamond total. OnShown re-sorts, but a claim only
 * refreshes, so the order changes on the next show.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class TodayTaskUI : Window
{
    /// <summary>
    /// Task ids in display order, rebuilt by OnSort; row index n shows taskShuju[n].ID.
    /// </summary>
    List<TaskDataSort> taskShuju=new List<TaskDataSort>();
    GList vir_list;
    public TodayTaskUI()
    {

    }

    protected override void OnInit()
    {
        OnSort();

        this.contentPane = UIPackage.CreateObject("JumpRun", "TodayTaskUI").asCom;

        GRoot.inst.AddChild(this);
        this.MakeFullScreen();
        this.AddRelation(GRoot.inst, RelationType.Size);

        this.Center();

        sortingOrder = 2;

        contentPane.GetChild("btn_close").onClick.Add(() =>
        {
            Hide();
        });

        vir_list = contentPane.GetChild("vir_list").asList;
        vir_list.SetVirtual();
        vir_list.itemRenderer = RenderListItem;
        vir_list.numItems = InitData.cfg_taskData_list.Count;

    }

    /// <summary>
    /// An unclaimed task sorts by count / target: 3 of 5 gives 0.6, and an overshoot such as 7 of 5
    /// gives 1.4, which comes first. Claimed tasks get -1 and sort last. The comparison is
    /// descending.
    /// </summary>
    void OnSort()
    {
        taskShuju.Clear();
        foreach (var item in InitData.cfg_taskData_list)
        {
            TaskDataSort _so = new TaskDataSort();
            string str_icon = item.Value.Icon;
            string[] taskData = PlayerPrefs.GetString(PlayerDataInfo.data_today_ + str_icon).Split('#');
            if (taskData[0] == "0")
            {
                _so.sort = float.Parse(taskData[1]) / item.Value.Count;
            }
            else
            {
                _so.sort =-1;
            }
            _so.ID = item.Value.ID;
            taskShuju.Add(_so);
        }
        taskShuju.Sort(delegate (TaskDataSort a,TaskDataSort b){
            return b.sort.CompareTo(a.sort);
        });
    }

    void RenderListItem(int index, GObject obj)
    {
        int id = taskShuju[index].ID;
        GComponent item = (GComponent)obj;
        string str_icon = InitData.cfg_taskData_list[id].Icon;
        item.GetChild("icon").asLoader.url = "ui://JumpRun/" + str_icon;
        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
        {
            item.GetChild("txt_des").text = InitData.cfg_taskData_list[ id].Des;
        }
        else if (MainUI.language == SystemLanguage.Vietnamese)
        {
            item.GetChild("txt_des").text = InitData.cfg_taskData_list[id].Des_vietnamese;
        }
        else
        {
            item.GetChild("txt_des").text = InitData.cfg_taskData_list[id].Des_english;
        }

        GButton btn_get= item.GetChild("btn_get").asButton;
        btn_get.text = InitData.cfg_taskData_list[id].RewardNumber.ToString();
        string[] taskData = PlayerPrefs.GetString(PlayerDataInfo.data_today_ + str_icon).Split('#');
        // Bar value as a percentage of the target; it goes above 100 when the count passes the
        // target.
        float values = (float.Parse(taskData[1]) / InitData.cfg_taskData_list[id].Count)*100;
        item.GetChild("bar").asProgress.value = values;
        // The claim button is enabled only once the count reaches the target.
        if (int.Parse(taskData[1]) < InitData.cfg_taskData_list[id].Count)
        {
            btn_get.enabled = false;
        }
        else
        {
            btn_get.enabled = true;
        }
        // Unclaimed rows show the button; claimed rows hide it and show the "ok" mark.
        if (taskData[0] == "0")
        {
            btn_get.visible = true;
            item.GetChild("ok").visible = false;
        }
        else
        {
            btn_get.visible = false;
            item.GetChild("ok").visible = true;
        }
        // The shown count is capped at the target, so 7 of 5 reads "(5/5)".
        int showValue = int.Parse(taskData[1]) >= InitData.cfg_taskData_list[id].Count ? InitData.cfg_taskData_list[id].Count : int.Parse(taskData[1]);
        item.GetChild("txt_bar").text = "(" + showValue + "/" + InitData.cfg_taskData_list[id].Count + ")";

        // The handler uses the taskData captured when the row was rendered, and checks the target
        // again before claiming.
        btn_get.onClick.Set(() =>
        {
            Debug.Log(str_icon + "      " + taskData[0] + "       " + taskData[1] + "  "+ values);
            if (int.Parse(taskData[1]) >= InitData.cfg_taskData_list[id].Count)
            {
                // Sets the flag to 1 and keeps the count, marking the reward as claimed.
                PlayerPrefs.SetString(PlayerDataInfo.data_today_ + str_icon, 1 + "#" + taskData[1]);
                vir_list.RefreshVirtualList();
                OnAddDiamond(InitData.cfg_taskData_list[id].RewardNumber);

            }
        });



    }
    protected override void OnShown()
    {
        OnSort();
        vir_list.RefreshVirtualList();
    }
    /// <summary>
    /// Adds the reward to the saved diamond total and broadcasts evt_merge_diamond.
    /// </summary>
    void OnAddDiamond(int number)
    {
        int pDiamond = PlayerPrefs.GetInt(PlayerDataInfo.data_player_total_diamond) + number;
        PlayerPrefs.SetInt(PlayerDataInfo.data_player_total_diamond, pDiamond);
        Messenger.Broadcast(PlayerEvent.evt_merge_diamond);
    }
}
/// <summary>
/// One sortable row entry: a task id paired with the key OnSort computes for it.
/// </summary>
public class TaskDataSort
{
    public TaskDataSort()
    {
    }

    public int ID { get; set; }
    public float sort { get; set; }
}
