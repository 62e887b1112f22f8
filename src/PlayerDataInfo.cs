/// <summary>
/// 玩家存储数据
/// </summary>
public class PlayerDataInfo
{
    //玩家等级
    public static string data_player_level = "data_player_level";
    //关卡
    public static string data_player_guanka = "data_player_guanka";
    //历练时间
    public static string data_challenge_enter_time = "data_challenge_enter_time";
    //场景编号
    public static string data_scene_number = "data_scene_number";
    //场景最大值
    public static string data_scene_Max_id = "data_scene_Max_id";
    //钻石加速时间
    public static string data_speed_diamond_time = "data_speed_diamond_time";
    //广告加速时间
    public static string data_speed_ad_time = "data_speed_ad_time";

    //当前经验值
    public static string data_player_atExp = "data_player_atExp";
    //升级经验值
    public static string data_player_upExp = "data_player_upExp";

    //玩家现有金币总数
    public static string data_player_total_gold = "data_player_total_gold";
    //钻石总数
    public static string data_player_total_diamond = "data_player_total_diamond";

    //角色点击次数
    public static string data_hero_click_Number = "data_hero_click_Number";
    //点击图鉴图片次数
    public static string data_hero_click_Number2 = "data_hero_click_Number2";
    //暂时记录英雄id
    public static string data_store_role_time_ = "data_store_role_time_";
    /// <summary>
    /// Its value ends in an underscore, like data_store_role_time_ above, so it can serve as a
    /// prefix to which a suffix is appended; otherwise the value equals the field name.
    /// </summary>
    public static string data_role_select_time_ = "data_role_select_time_";

    //Hero 模型设置当前选择模型 8888隐藏
    public static string data_model_hero_idMax = "data_model_hero_idMax";
    /// <summary>
    /// Like every key here, this is a public static field rather than a const, so code elsewhere
    /// can reassign it at run time and change the stored key.
    /// </summary>
    public static string data_model_hero_id = "data_model_hero_id";
    /// <summary>
    /// This is a different string from data_model_hero_id, so the two are saved and read
    /// independently.
    /// </summary>
    public static string data_model_isSelect = "data_model_isSelect";

    //当前合成类型
    public static string data_merge_type = "data_merge_type";
    //合成蛋蛋id
    public static string data_merge_id = "data_merge_id_";
    /// <summary>
    /// Unlike its field name, the value ends in an underscore, the same shape as data_merge_id's
    /// value "data_merge_id_" above.
    /// </summary>
    public static string data_merge_level = "data_merge_level_";
    //金币类型
    public static string data_merge_money_type_ = "data_merge_money_type_";
    //合成时间
    public static string data_merge_time = "data_merge_time";
    //加倍发射
    public static string data_shouyi_jiaben = "data_shouyi_jiaben";
    //加倍十倍
    public static string data_shouyi_jiabei_10 = "data_shouyi_jiabei_10";
    //战斗时间
    public static string data_fire_game_time = "data_fire_game_time";
    //加速倍速
    public static string data_add_speed_beishu = "data_add_speed_beishu";
    //一秒游戏
    public static string data_one_game = "data_one_game";
    //离线时间
    public static string data_player_offline_time = "data_player_offline_time";
    //收益金币
    public static string data_shouyi_money = "data_shouyi_money";
    //音效开启
    public static string data_audio_state = "data_audio_state";
    //背景乐器
    public static string data_music_state = "data_music_state";
    //震动开关
    public static string data_vibration_state = "data_vibration_state";

    //合成英雄的最大值
    public static string data_merge_max_hero_id = "data_merge_max_hero_id";
    //登录英雄最大值
    public static string data_max_lift_hero_id = "data_max_lift_hero_id";
    //最大登录判断
    public static string data_max_lift_check = "data_max_lift_check";
    //签到天数
    public static string data_sign_day_times = "data_sign_day_times";
    //签到系列时间
    public static string data_sign_time = "data_sign_time";
    //登录时间
    public static string data_login_time = "data_login_time";
    //签到种子英雄
    public static string data_sign_seed_heroId = "data_sign_seed_heroId";
    //签到种子时间
    public static float COUNT_SEED_HERO_USE_TIME = 1 * 24 * 3600f;
    //任务时间
    public static string data_today_= "data_today_";
    //运送金锭
    public static string data_today_task_hc = "data_today_task_hc";
    //挑战
    public static string data_today_task_tz = "data_today_task_tz";
    //打广告
    public static string data_today_task_ads = "data_today_task_ads";
    //不可以点击开始
    public static string data_today_task_not = "data_today_task_not";
    //英雄回池次数
    public static string data_hero_hc_number = "data_hero_hc_number";
    //英雄发射次数
    public static string data_hero_use_number = "data_hero_use_number";
    //点击开始
    public static string data_fire_not = "data_fire_not";
    //金币雨
    public static string data_arrain_ = "data_arrain_"; 
    //金币雨冷却时间
    public static float COUNT_DATA_JUMPMONEY_TIME = 5f;
    //金币下落倍率平常
    public static float COUNT_DATA_BEILV = 1f;
    //发射钻石默认选择5倍
    public static int COUNT_DIAMOND_BEISHU = 5;
    //十倍发射
    public static int COUNT_ADDSPEED_DIAMOND = 5;
    //每天播放广告次数有限
    public static int COUNT_DATA_DIMOND = 2;
    //英雄发射总次数
    public static int COUNT_HERO_TOTAL_NUMBER = 25;
    //金币奖励钻石个数
    public static int COUNT_ADS_DIAMOND_REWARD = 3;
    /// <summary>
    /// This holds the same number as COUNT_ADS_DIAMOND_REWARD but is a separate field, so changing
    /// one leaves the other at 3.
    /// </summary>
    public static int COUNT_ADS_REWARD = 3;
    //商店关卡锁定
    public static int Count_shop_jinbi_lock_level = 8;
    //钻石锁定关卡
    public static int Count_shop_zuanshi_lock_level = 6;
    //英雄设置默认血量
    public static float COUNT_ONE_BLOOD_VALUE = 8000;
    //英雄默认攻击
    public static float COUNT_ONE_ATTACK_VALUE = 800f;
    //怪物默认的攻击
    public static float COUNT_GuaiWu_attack_value = 100f;

    // Buff使用时间
    public static float Count_Buff_Active_Time = 0.8f;

    //每日赠送钻石个数
    public static string data_diamond_add_number = "data_diamond_add_number";
    //英雄血量属性
    public static string data_hero_blood_value_ = "data_hero_blood_value_";
    //英雄伤害属性
    public static string data_hero_attack_value_ = "data_hero_attack_value_";
    //英雄等级升级
    public static string data_hero_level_ = "data_hero_level_";

    //*******************battle体验区************//
    //体验现在关卡boss等级
    public static string data_main_boss_level = "data_main_boss_level";
    // 体验当前boss,英雄信息
    public static string data_main_boss_Info = "data_main_boss_Info";
    /// <summary>
    /// The four hero keys differ only in their trailing digit (the first has none), so each holds
    /// its own stored entry.
    /// </summary>
    public static string data_main_info_hero = "data_main_info_hero";
    public static string data_main_info_hero1 = "data_main_info_hero1";
    public static string data_main_info_hero2 = "data_main_info_hero2";
    public static string data_main_info_hero3 = "data_main_info_hero3";
    /// <summary>
    /// This key shares the data_main_boss_ prefix with data_main_boss_level and data_main_boss_Info
    /// but is a separate string.
    /// </summary>
    public static string data_main_boss_boss = "data_main_boss_boss";
    //体验改变id
    public static string data_main_scene_change_id = "data_main_scene_change_id";
    //新手引导战斗
    public static string data_gudie_zhandou = "data_gudie_zhandou";
    //新手引导加速
    public static string data_gudie_jiasu_number = "data_gudie_jiasu_number";
    //加速图标飞出
    public static string data_gudie_jiasu_tips_number = "data_gudie_jiasu_tips_number";

    // 判断奖励总数量
    public static int Count_reward_total_number = 3;
    //导向博士
    public static string data_reward_number = "data_reward_number";
    /// <summary>
    /// This is its own key beside data_reward_number; Count_reward_total_number above is a plain
    /// int value, not a storage key.
    /// </summary>
    public static string data_reward_time = "data_reward_time";

    //*******************Df战斗选择区************ *//
    //boss 战斗选择模式 选择 0 二连发模式 1三连发模式
    public static string data_battle_model = "data_battle_model";
    // 二连发，三连发记录数量
    public static string data_xulie_times_str = "data_xulie_times_str";
    /// <summary>
    /// The plain key and the _str key above it are two different strings, so values stored under
    /// them never overwrite each other.
    /// </summary>
    public static string data_xulie_times = "data_xulie_times"; 
    // 二连发，三连发动画数量
    public static string data_fanying_time_str = "data_fanying_time_str";
    /// <summary>
    /// Same split as the two xulie keys: data_fanying_time_str and data_fanying_time are separate
    /// entries.
    /// </summary>
    public static string data_fanying_time = "data_fanying_time";
    // 判断是否进入战斗 第一次进入战斗
    public static string data_is_enter_battle = "data_is_enter_battle";
    // 记录打开英雄
    public static string data_first_battle_model = "data_first_battle_model";

    // 胜利的时间
    public static float Count_Battle_xulie_shengli_time = 0.35f;
    // 战斗模式 打开等级
    public static int Count_Battle_model_open = 20;
    // 打开倍速
    public static string data_quick_fanying_time = "data_quick_fanying_time";
    /// <summary>
    /// The three fanying keys at the end share a suffix but have distinct prefixes, so each names
    /// its own stored entry.
    /// </summary>
    public static string data_last_fanying_time = "data_last_fanying_time";
    /// <summary>
    /// As with every key here, the string value matches the field name, so a new key is added as
    /// one more field with a matching value.
    /// </summary>
    public static string data_danju_fanying_time = "data_danju_fanying_time";
}
