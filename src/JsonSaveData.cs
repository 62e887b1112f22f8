/*
 * Gathers progress counters from PlayerPrefs into public fields and writes them as JSON to
 * JsonTest.json under the persistent data path. Awake publishes the component as a static
 * instance, and Start performs one save. SaveToString first refreshes the fields through
 * OnChangeData, which also sends five analytics events, then serializes the whole component with
 * JsonUtility. The fields keep their inspector values whenever no player level has been saved yet.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// 解析出来的数据
/// </summary>
public class JsonSaveData : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The last instance to wake replaces any earlier one, and GetInstance returns
    /// null until some Awake has run.
    /// </summary>
    private static JsonSaveData instance;

    /// <summary>
    /// These defaults are what gets written when no saved player level exists.
    /// </summary>
    public int level=1;
    public int table_role_hight_level = 1;
    public int store_hight_level = 1;
    public int scene_id = 1;
    public int challenge_level = 1;
    /// <summary>
    /// OnChangeData does not refresh this field, so it is saved with whatever value the component
    /// holds.
    /// </summary>
    public int challenge_level_seconds = 150000;
    //关卡挑战
    public int speed_diamond_time;
    public int speed_ad_time;
    public int challenge_enter_time;
    //商店随机
    public int store_role_1_time;
    public int store_role_2_time;
    public int store_role_3_time;
    public int store_role_4_time;
    public int store_role_5_time;
    public int store_role_6_time;
    public int store_role_7_time;
    public int store_role_8_time;
    public int store_role_9_time;
    public int store_role_10_time;

    public int store_role_11_time;
    public int store_role_12_time;
    public int store_role_13_time;
    public int store_role_14_time;
    public int store_role_15_time;
    public int store_role_16_time;
    public int store_role_17_time;
    public int store_role_18_time;
    public int store_role_19_time;
    public int store_role_20_time;
    //角色随机
    public int role_1_select_time;
    public int role_2_select_time;
    public int role_3_select_time;
    public int role_4_select_time;
    public int role_5_select_time;
    public int role_6_select_time;
    public int role_7_select_time;
    public int role_8_select_time;
    public int role_9_select_time;
    public int role_10_select_time;

    public int role_11_select_time;
    public int role_12_select_time;
    public int role_13_select_time;
    public int role_14_select_time;
    public int role_15_select_time;
    public int role_16_select_time;
    public int role_17_select_time;
    public int role_18_select_time;
    public int role_19_select_time;
    public int role_20_select_time;

        /// <summary>
        /// Returns the component registered in Awake; a call made before that returns null.
        /// </summary>
        public static JsonSaveData GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// The same path is used on every save, so each save overwrites the previous file.
        /// </summary>
        private string JsonPath()
        {
            return Application.persistentDataPath + "/JsonTest.json";
        }

        /// <summary>
        /// Runs one save per component start; any later save needs an explicit SaveToString call.
        /// </summary>
        void Start()
        {
            SaveToString();
        }
        /// <summary>
        /// 保存数据
        /// </summary>
        public string SaveToString()
        {
            // Refreshing first makes the written JSON match the current PlayerPrefs rather than
            // stale field values.
            OnChangeData();
           if (!File.Exists(JsonPath()))
            {
                // File.Create returns an open stream, and disposing it at once releases the handle
                // so WriteAllText can open the file.
                File.Create(JsonPath()).Dispose();
            }
            // JsonUtility writes the component's public fields, including every counter above.
            File.WriteAllText(JsonPath(), JsonUtility.ToJson(this));
            // Serializes again for the return value; nothing changes between the two calls, so the
            // returned string matches the file.
            return JsonUtility.ToJson(this);
        }
        private void OnChangeData()
        {
            // Every read below sits inside this check, so without a saved player level no field
            // changes and no events are sent.
            if (PlayerPrefs.HasKey(PlayerDataInfo.data_player_level))
            {
                level = PlayerPrefs.GetInt(PlayerDataInfo.data_player_level);
                table_role_hight_level = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax);
                // Clamps idMax - 5 to at least 1: idMax 9 gives 4, idMax 6 gives 1, and idMax 3
                // gives 1. A missing idMax key reads as 0, which also yields 1 here but sets
                // table_role_hight_level to 0.
                store_hight_level = PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax) - 5 > 1 ? PlayerPrefs.GetInt(PlayerDataInfo.data_model_hero_idMax) - 5 : 1;
                challenge_level = PlayerPrefs.GetInt(PlayerDataInfo.data_player_guanka);
                scene_id = PlayerPrefs.GetInt(PlayerDataInfo.data_scene_Max_id);

                // Sends one analytics event per value every time a save runs with a saved level
                // present.
                Umeng.Analytics.Event("level", level.ToString());
                Umeng.Analytics.Event("table_role_hight_level", table_role_hight_level.ToString());
                Umeng.Analytics.Event("store_hight_level", store_hight_level.ToString());
                Umeng.Analytics.Event("challenge_level", challenge_level.ToString());
                Umeng.Analytics.Event("scene_id", scene_id.ToString());
            speed_diamond_time = PlayerPrefs.GetInt(PlayerDataInfo.data_speed_diamond_time);
            speed_ad_time = PlayerPrefs.GetInt(PlayerDataInfo.data_speed_ad_time);
            challenge_enter_time = PlayerPrefs.GetInt(PlayerDataInfo.data_challenge_enter_time);
            // These keys match the ones InitData.OnDataInit seeds per hero; a key that was never
            // set reads as 0.
            store_role_1_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1001);
            store_role_2_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1002);
            store_role_3_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1003);
            store_role_4_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1004);
            store_role_5_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1005);
            store_role_6_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1006);
            store_role_7_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1007);
            store_role_8_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1008);
            store_role_9_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1009);
            store_role_10_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1010);
            store_role_11_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1011);
            store_role_12_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1012);
            store_role_13_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1013);
            store_role_14_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1014);
            store_role_15_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1015);
            store_role_16_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1016);
            store_role_17_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1017);
            store_role_18_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1018);
            store_role_19_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1019);
            store_role_20_time = PlayerPrefs.GetInt(PlayerDataInfo.data_store_role_time_ + 1020);
            role_1_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1001);
            role_2_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1002);
            role_3_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1003);
            role_4_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1004);
            role_5_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1005);
            role_6_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1006);
            role_7_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1007);
            role_8_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1008);
            role_9_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1009);
            role_10_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1010);
            role_11_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1011);
            role_12_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1012);
            role_13_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1013);
            role_14_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1014);
            role_15_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1015);
            role_16_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1016);
            role_17_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1017);
            role_18_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1018);
            role_19_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1019);
            role_20_select_time = PlayerPrefs.GetInt(PlayerDataInfo.data_role_select_time_ + 1020);
        }
        }
        
    }
