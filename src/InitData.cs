/*
 * Loads every game configuration table from JSON text assets into static lookup dictionaries once,
 * and seeds per-hero save defaults in PlayerPrefs. OnDataInit reads each DataConfigs asset and
 * deserializes it as JsonConfigs. It then walks the one list that file fills and adds each row to
 * its dictionary under an ID, level, sort or number key. The dictionaries are shared by all
 * callers for the life of the process and are never cleared here. Dialog text is reduced to the
 * current MainUI.language while loading, so that language must be set before the first call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Numerics;

//---------------------------------游戏数据一览表---------------------------------







// 数值变动
public class InitData
{
    /// <summary>
    /// Keyed by hero ID. Whether this table alone is empty decides if OnDataInit loads anything.
    /// </summary>
    public static Dictionary<int, HeroBase> cfg_heroBase_list = new Dictionary<int, HeroBase>();
    /// <summary>
    /// Keyed by Level rather than by an ID column.
    /// </summary>
    public static Dictionary<int, PlayerLevel> cfg_playerLevel_list = new Dictionary<int, PlayerLevel>();
    public static Dictionary<int, SceneData> cfg_sceneData_list = new Dictionary<int, SceneData>();

    public static Dictionary<int, LevelData> cfg_levelData_list = new Dictionary<int, LevelData>();
    public static Dictionary<int, SignData> cfg_signData_list = new Dictionary<int, SignData>();
    public static Dictionary<int, TaskData> cfg_taskData_list = new Dictionary<int, TaskData>();
    public static Dictionary<int, AttainData> cfg_attainData_list = new Dictionary<int, AttainData>();
    public static Dictionary<int, BossBase> cfg_bossData_list = new Dictionary<int, BossBase>();
    /// <summary>
    /// Keyed by Level.
    /// </summary>
    public static Dictionary<int, HeroLevel> cfg_heroLevelData_list = new Dictionary<int, HeroLevel>();
    /// <summary>
    /// SeqBase rows keyed by Level, so each Level may appear in only one row.
    /// </summary>
    public static Dictionary<int, SeqBase> cfg_seqBase_list = new Dictionary<int, SeqBase>();
    /// <summary>
    /// Holds the same SeqBase instances as cfg_seqBase_list, keyed by ID instead; editing a row
    /// through either table changes what both return.
    /// </summary>
    public static Dictionary<int, SeqBase> cfg_modelSeqBase_list = new Dictionary<int, SeqBase>();
    public static Dictionary<int, SeqData> cfg_seqData_list = new Dictionary<int, SeqData>();

    /// <summary>
    /// Maps each LogType to one string already localized at load time; several rows with the same
    /// LogType are joined with underscores.
    /// </summary>
    public static Dictionary<int, string> cfg_dialogData_list = new Dictionary<int, string>();
    public static Dictionary<int, LiLianModel> cfg_lilianModelData_list = new Dictionary<int, LiLianModel>();
    /// <summary>
    /// Holds the same LiLianModel instances as cfg_lilianModelData_list, keyed by Sort instead of
    /// ID.
    /// </summary>
    public static Dictionary<int, LiLianModel> cfg_lilianSortData_list = new Dictionary<int, LiLianModel>();
    /// <summary>
    /// Keyed by LJNumber rather than ID.
    /// </summary>
    public static Dictionary<int, LiJiBase> cfg_LiJiBaseData_list = new Dictionary<int, LiJiBase>();
    public static Dictionary<int, JSTimeData> cfg_jsTimeData_list = new Dictionary<int, JSTimeData>();

    /// <summary>
    /// Keeps whole rows with all three language columns; unlike dialog text, no language is chosen
    /// at load time.
    /// </summary>
    public static Dictionary<int, LanguageBase> cfg_languageBase_list = new Dictionary<int, LanguageBase>();

    /// <summary>
    /// Must run before any table is read, because the dictionaries stay empty until it does. Each
    /// asset must exist under a Resources/DataConfigs folder, since .text is read on the cast
    /// result directly. Each file's JSON root must also carry the list property named for its
    /// table, because a missing property deserializes to a null list that foreach cannot walk.
    /// </summary>
    public static void OnDataInit()
    {
        // A second call after a load that filled the hero table returns at once, which keeps
        // Dictionary.Add from meeting keys that are already present.
        if (cfg_heroBase_list.Count == 0)
        {
            // Resources.Load paths omit the file extension; the as-cast yields null if the asset
            // is missing or is not a TextAsset.
            var heroBase = Resources.Load("DataConfigs/HeroBase", typeof(TextAsset)) as TextAsset;
            var playerLevel = Resources.Load("DataConfigs/playerLevel", typeof(TextAsset)) as TextAsset;
            var sceneData = Resources.Load("DataConfigs/SceneData", typeof(TextAsset)) as TextAsset;
            var levelData = Resources.Load("DataConfigs/LevelData", typeof(TextAsset)) as TextAsset;
            var signData = Resources.Load("DataConfigs/SignData", typeof(TextAsset)) as TextAsset;
            var taskData = Resources.Load("DataConfigs/TaskData", typeof(TextAsset)) as TextAsset;
            var attainData = Resources.Load("DataConfigs/AttainData", typeof(TextAsset)) as TextAsset;
            var bossData = Resources.Load("DataConfigs/BossBase", typeof(TextAsset)) as TextAsset;
            var heroLevelData = Resources.Load("DataConfigs/HeroLevel", typeof(TextAsset)) as TextAsset;
            var seqBaseData = Resources.Load("DataConfigs/SeqBase", typeof(TextAsset)) as TextAsset;
            var seqData = Resources.Load("DataConfigs/SeqData", typeof(TextAsset)) as TextAsset;
            var dialogData = Resources.Load("DataConfigs/Dialog", typeof(TextAsset)) as TextAsset;

            var lilianModelData = Resources.Load("DataConfigs/LiLianModel", typeof(TextAsset)) as TextAsset;
            var lijiBaseData = Resources.Load("DataConfigs/LiJiBase", typeof(TextAsset)) as TextAsset;
            var jsTimeData = Resources.Load("DataConfigs/JSTimeData", typeof(TextAsset)) as TextAsset;
            var languageBase = Resources.Load("DataConfigs/LanguageBase", typeof(TextAsset)) as TextAsset;

            if (heroBase.text != null)
            {
                // Each file is parsed into the shared JsonConfigs root; only the list that matches
                // this table is filled, and the rest stay null.
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(heroBase.text);
                foreach (var valueData in jd.HeroBase)
                {

                    // Dictionary.Add throws on a repeated key, so hero IDs must be unique in the
                    // file; the same holds for each table's key below.
                    cfg_heroBase_list.Add(valueData.ID, valueData);

                    // Each PlayerPrefs key is the prefix string with the hero ID appended, e.g.
                    // prefix + 1001. Keys are written only when absent, so values from an existing
                    // save survive every launch.
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_click_Number+ valueData.ID))
                    {
                        // Click counters start at zero.
                        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number + valueData.ID, 0);
                    }
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_click_Number2 + valueData.ID))
                    {
                        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_click_Number2 + valueData.ID, 0);
                    }
                    // Store and selection counters start at zero; JsonSaveData reads these same
                    // keys for IDs 1001 to 1020.
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_store_role_time_ + valueData.ID))
                    {
                        PlayerPrefs.SetInt(PlayerDataInfo.data_store_role_time_ + valueData.ID, 0);
                    }
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_role_select_time_ + valueData.ID))
                    {
                        PlayerPrefs.SetInt(PlayerDataInfo.data_role_select_time_ + valueData.ID, 0);
                    }
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_blood_value_ + valueData.ID))
                    {
                        // Starting blood and attack come from the config row, so later config
                        // edits do not reach players whose keys already exist.
                        PlayerPrefs.SetFloat(PlayerDataInfo.data_hero_blood_value_ + valueData.ID, valueData.Blood);
                    }
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_attack_value_ + valueData.ID))
                    {
                        PlayerPrefs.SetFloat(PlayerDataInfo.data_hero_attack_value_ + valueData.ID, valueData.Attack);
                    }
                    if (!PlayerPrefs.HasKey(PlayerDataInfo.data_hero_level_ + valueData.ID))
                    {
                        // Every hero starts at level 1.
                        PlayerPrefs.SetInt(PlayerDataInfo.data_hero_level_ + valueData.ID, 1);
                    }
                }
            }
            if (playerLevel.text != null)
            {

                var jd = JsonConvert.DeserializeObject<JsonConfigs>(playerLevel.text);
                foreach (var valueData in jd.PlayerLevel)
                {
                    // Keyed by Level, so level numbers must not repeat in the file.
                    cfg_playerLevel_list.Add(valueData.Level, valueData);
                }
            }
            if (sceneData.text != null)
            {

                var jd = JsonConvert.DeserializeObject<JsonConfigs>(sceneData.text);
                foreach (var valueData in jd.SceneData)
                {
                    cfg_sceneData_list.Add(valueData.ID, valueData);
                }
            }

            if (levelData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(levelData.text);
                foreach (var valueData in jd.LevelData)
                {
                    cfg_levelData_list.Add(valueData.ID, valueData);
                }
            }
            if (signData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(signData.text);
                foreach (var valueData in jd.SignData)
                {
                    cfg_signData_list.Add(valueData.ID, valueData);
                }
            }
            if (taskData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(taskData.text);
                foreach (var valueData in jd.TaskData)
                {
                    cfg_taskData_list.Add(valueData.ID, valueData);
                }
            }
            if (attainData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(attainData.text);
                foreach (var valueData in jd.AttainData)
                {
                    cfg_attainData_list.Add(valueData.ID, valueData);
                }
            }
            if (bossData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(bossData.text);
                foreach (var valueData in jd.BossBase)
                {
                    cfg_bossData_list.Add(valueData.ID, valueData);
                }
            }
            if (heroLevelData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(heroLevelData.text);
                foreach (var valueData in jd.HeroLevel)
                {
                    // Keyed by Level, so each level number may appear only once.
                    cfg_heroLevelData_list.Add(valueData.Level, valueData);
                }
            }
            if (seqBaseData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(seqBaseData.text);
                foreach (var valueData in jd.SeqBase)
                {
                    // Both Add calls receive the same instance. A duplicate Level throws before
                    // the ID entry is added, while a duplicate ID throws after the Level entry has
                    // already gone in.
                    cfg_seqBase_list.Add(valueData.Level, valueData);
                    cfg_modelSeqBase_list.Add(valueData.ID, valueData);
                }
            }
            if (seqData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(seqData.text);
                foreach (var valueData in jd.SeqData)
                {
                    cfg_seqData_list.Add(valueData.ID, valueData);
                }
            }
            if (dialogData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(dialogData.text);
                foreach (var valueData in jd.Dialog)
                {
                    // The first row for a LogType stores its text in the chosen language; later
                    // rows with the same LogType append to that entry.
                    if (!cfg_dialogData_list.ContainsKey(valueData.LogType))
                    {
                        // All three Chinese variants pick Seq, Vietnamese picks Seq_vietnamese,
                        // and any other language falls back to Seq_english. The choice is fixed at
                        // load, so changing MainUI.language afterwards leaves these strings as
                        // they were.
                        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
                        {
                            cfg_dialogData_list.Add(valueData.LogType, valueData.Seq);
                        }
                        else if (MainUI.language == SystemLanguage.Vietnamese)
                        {
                            cfg_dialogData_list.Add(valueData.LogType, valueData.Seq_vietnamese);
                        }
                        else
                        {
                            cfg_dialogData_list.Add(valueData.LogType, valueData.Seq_english);
                        }

                    }
                    else
                    {
                        // Rows are appended in file order with an underscore separator. For
                        // example, rows "A" then "B" for LogType 3 leave "A_B" under key 3, and a
                        // third row "C" makes it "A_B_C".
                        string str = string.Empty;
                        if (MainUI.language == SystemLanguage.Chinese || MainUI.language == SystemLanguage.ChineseSimplified || MainUI.language == SystemLanguage.ChineseTraditional)
                        {
                            str = cfg_dialogData_list[valueData.LogType] + "_" + valueData.Seq;
                        }
                        else if (MainUI.language == SystemLanguage.Vietnamese)
                        {
                            str = cfg_dialogData_list[valueData.LogType] + "_" + valueData.Seq_vietnamese;
                        }
                        else
                        {
                            str = cfg_dialogData_list[valueData.LogType] + "_" + valueData.Seq_english;
                        }
                        // Writing through the indexer replaces the stored string instead of adding
                        // a key, so this branch does not throw on repeated LogTypes.
                        cfg_dialogData_list[valueData.LogType] = str;
                    }
                }
            }
            if (lilianModelData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(lilianModelData.text);
                foreach (var valueData in jd.LiLianModel)
                {
                    // The same row is stored twice, keyed by ID and by Sort, so both columns must
                    // be unique across rows.
                    cfg_lilianModelData_list.Add(valueData.ID, valueData);
                    cfg_lilianSortData_list.Add(valueData.Sort, valueData);
                }
            }
            if (lijiBaseData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(lijiBaseData.text);
                foreach (var valueData in jd.LiJiBase)
                {
                    // LJNumber is the key, so the ID column plays no part in lookups from this
                    // table.
                    cfg_LiJiBaseData_list.Add(valueData.LJNumber, valueData);
                }
            }
            if (jsTimeData.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(jsTimeData.text);
                foreach (var valueData in jd.JSTimeData)
                {
                    cfg_jsTimeData_list.Add(valueData.ID, valueData);
                }
            }
            if (languageBase.text != null)
            {
                var jd = JsonConvert.DeserializeObject<JsonConfigs>(languageBase.text);
                foreach (var valueData in jd.LanguageBase)
                {
                    cfg_languageBase_list.Add(valueData.ID, valueData);
                }
            }
        }
    }
}


/// <summary>
/// One hero row from HeroBase. Newtonsoft maps JSON keys to these property names, so renaming a
/// property stops that column from loading unless the JSON key changes too.
/// </summary>
public class HeroBase
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Name_english { get; set; }
    public string Name_vietnamese { get; set; }
    public int GoldLock { get; set; }
    public int DiamondLock { get; set; }
    public string EffectName { get; set; }
    public float Exp { get; set; }
    public string Gold { get; set; }
    public float BeiLv { get; set; }
    public string BeiLv2 { get; set; }
    public int Diamond { get; set; }
    /// <summary>
    /// BigInteger lets income exceed the range of long, while Gold and BeiLv2 are kept as raw
    /// strings.
    /// </summary>
    public BigInteger Income { get; set; }
    public float Defense { get; set; }
    public float Hurt { get; set; }
    /// <summary>
    /// Attack and Blood seed the per-hero PlayerPrefs values the first time each hero is loaded.
    /// </summary>
    public float Attack { get; set; }
    public float Blood { get; set; }
    public string Skill { get; set; }
    public float BloodAdd1 { get; set; }
    public float BloodAdd2 { get; set; }
    public float AttackAdd1 { get; set; }
    public float AttackAdd2 { get; set; }
}
/// <summary>
/// Scene row whose Name and Des columns use the same three-language layout as Dialog's Seq columns.
/// </summary>
public class SceneData
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Name_english { get; set; }
    public string Name_vietnamese { get; set; }
    public int LockLevel { get; set; }
    public string Des { get; set; }
    public string Des_english { get; set; }
    public string Des_vietnamese { get; set; }
    public string UnitySceneName { get; set; }
}
/// <summary>
/// Player level row; its Level is the dictionary key.
/// </summary>
public class PlayerLevel
{
    public int Level { get; set; }
    public float Exp { get; set; }
    public float Diamond { get; set; }
}

public class LevelData
{
    public int ID { get; set; }
    public string Pos { get; set; }
    public float SeqTime { get; set; }
    public float ActTime { get; set; }
    public float Act { get; set; }
}
public class TaskData
{
    public int ID { get; set; }
    public int showType { get; set; }
    public string Icon { get; set; }
    public string Des { get; set; }
    public string Des_english { get; set; }
    public string Des_vietnamese { get; set; }
    public int Count { get; set; }
    public int RewardType { get; set; }
    public int RewardNumber{ get; set; }

}
public class SignData
{
    public int ID { get; set; }
    public int RewardType1 { get; set; }
    public int RewardNumber1 { get; set; }

    public int RewardType2 { get; set; }
    public int RewardNumber2 { get; set; }
}
public class AttainData
{
    public int ID { get; set; }
    public int ShowType { get; set; }
    public string Name { get; set; }
    public string Name_english { get; set; }
    public string Name_vietnamese { get; set; }
    public string Icon { get; set; }
    public string Des { get; set; }
    public string Des_english { get; set; }
    public string Des_vietnamese { get; set; }
    public int HeroLevel { get; set; }
    public int Count { get; set; }
    public int RewardNumber { get; set; }
    public string Data{ get; set; }
}
/// <summary>
/// Level here is a string, unlike the integer Level keys of other tables; the boss table is keyed
/// by ID.
/// </summary>
public class BossBase
{
    public int ID { get; set; }
    public string Level { get; set; }
    public int BossType { get; set; }
    public string Prefab { get; set; }
    public string Name { get; set; }
    public float Attain { get; set; }
    public float Blood { get; set; }
    public int RewardType1 { get; set; }
    public int RewardNumber1 { get; set; }

    public int RewardType2 { get; set; }
    public int RewardNumber2 { get; set; }
}
/// <summary>
/// Keyed by Level in cfg_heroLevelData_list.
/// </summary>
public class HeroLevel
{
    public int Level { get; set; }
    public int Stpe { get; set; }
    public int StarNumber { get; set; }
    public string Des { get; set; }
    public string Des_english { get; set; }
    public string Des_vietnamese { get; set; }
}
/// <summary>
/// Its Level and its ID each key a separate dictionary that shares this instance.
/// </summary>
public class SeqBase
{
    public int ID { get; set; }
    public int Level { get; set; }
    public string Seq { get; set; }
}
public class SeqData
{
    public int ID { get; set; }
    public string Seq { get; set; }
}
/// <summary>
/// Not stored as rows: loading keeps only LogType and one language column, and ID is not read.
/// </summary>
public class Dialog
{
    public int ID { get; set; }
    public int LogType { get; set; }
    public string Seq { get; set; }
    public string Seq_english { get; set; }
    public string Seq_vietnamese { get; set; }
}
/// <summary>
/// Sort serves as a second unique key alongside ID.
/// </summary>
public class LiLianModel
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Name_english { get; set; }
    public string Name_vietnamese { get; set; }
    public float AttackTime { get; set; }
    public float BoobTime { get; set; }
    public float Attack { get; set; }
    public int Sort { get; set; }
}
/// <summary>
/// LJNumber, not ID, is the lookup key.
/// </summary>
public class LiJiBase
{
    public int ID { get; set; }
    public int LJNumber { get; set; }
    public string Icon { get; set; }
    public string LjName { get; set; }
    public string LJName_english { get; set; }
    public string LJName_vietnamese { get; set; }
}
public class JSTimeData
{
    public int ID { get; set; }
    public float JSTime0 { get; set; }
    public float JSTime1 { get; set; }
    public string Name { get; set; }
    public string Name_english { get; set; }
    public string Name_vietnamese { get; set; }
    public string Des { get; set; }
    public string Des_english { get; set; }
    public string Des_vietnamese { get; set; }
    public string Color { get; set; }
}
/// <summary>
/// Stored whole; choosing the column for a language is left to whoever reads the row.
/// </summary>
public class LanguageBase
{
    public int ID { get; set; }
    public string Chinese { get; set; }
    public string English { get; set; }
    public string Vietnamese { get; set; }
}
/// <summary>
/// Common root for every config file. Each file is expected to fill the one list whose property
/// name matches its JSON key, and the other lists stay null.
/// </summary>
public class JsonConfigs
{
    public List<HeroBase> HeroBase { get; set; }
    public List<PlayerLevel> PlayerLevel { get; set; }
    public List<SceneData> SceneData { get; set; }
    public List<LevelData> LevelData { get; set; }
    public List<SignData> SignData { get; set; }
    public List<AttainData> AttainData { get; set; }
    public List<TaskData> TaskData { get; set; }
    public List<BossBase> BossBase { get; set; }
    public List<HeroLevel> HeroLevel { get; set; }
    public List<SeqBase> SeqBase { get; set; }
    public List<SeqData> SeqData { get; set; }
    public List<Dialog> Dialog { get; set; }
    public List<LiLianModel> LiLianModel { get; set; }
    public List<LiJiBase> LiJiBase { get; set; }
    public List<JSTimeData> JSTimeData { get; set; }
    public List<LanguageBase> LanguageBase { get; set; }
}
