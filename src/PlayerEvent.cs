/// <summary>
/// 游戏事件
/// </summary>
public class PlayerEvent
{
    //合成设置时间
    //合成时间
    public static string evt_merge_set_time = "evt_merge_set_time";
    //发射取消设置收益动画
    public static string evt_merge_shouyi_ani = "evt_merge_shouyi_ani";
    //合成英雄刷新
    public static string evt_merge_diamond = "evt_merge_diamond";
    //设置头像加入
    public static string evt_model_show = "evt_model_show";
    //连续攻击
    public static string evt_lianxu_attack = "evt_lianxu_attack";

    //英雄错误时间
    public static string evt_error_time = "evt_error_time";

    //血条错误时间
    public static string evt_error_time_blood = "evt_error_time_blood";

    //音效设置
    public static string evt_audio_state = "evt_audio_state";
    //新手引导
    public static string evt_guide_state = "evt_guide_state";

    //三选一
    public static string evt_reward_index_1 = "evt_reward_index_1";
    // 三选一
    public static string evt_reward_index_2 = "evt_reward_index_2";
    // 三选一
    public static string evt_reward_index_3 = "evt_reward_index_3";
    // 三选一
    public static string evt_reward_index_4 = "evt_reward_index_4";
    // 三选一
    public static string evt_reward_index_5 = "evt_reward_index_5";
    // 三选一
    public static string evt_reward_index_6 = "evt_reward_index_6";
    // 三选一
    public static string evt_reward_index_7 = "evt_reward_index_7";
    // 三选一
    public static string evt_reward_index_8 = "evt_reward_index_8";
    // 三选一
    public static string evt_reward_index_9 = "evt_reward_index_9";
    // 三选一
    public static string evt_reward_index_10 = "evt_reward_index_10";
    // 三选一
    public static string evt_reward_index_11 = "evt_reward_index_11";
    // 三选一
    public static string evt_reward_index_12 = "evt_reward_index_12";
    // 三选一
    public static string evt_reward_index_13 = "evt_reward_index_13";
    // 三选一
    public static string evt_reward_index_14 = "evt_reward_index_14";
    // 三选一
    public static string evt_reward_index_15 = "evt_reward_index_15";
    //随机buff效果
    public static string evt_buff_effect = "evt_buff_effect";

    //物体移动
    public static string evt_gameobject_move = "evt_gameobject_move";

    //当怪死亡es3
    public static string evt_attack_die_diren = "evt_attack_die_diren";
    //复活
    public static string evt_game_fuhuo_ads = "evt_game_fuhuo_ads";

    //随机buff
    public static string evt_buff_open = "evt_buff_open";

    //boss召唤小怪
    public static string evt_boss_refre_buff = "evt_boss_refre_buff";
    //BOSS受到攻击
    public static string evt_attack_boss = "evt_attack_boss";
    //英雄受到攻击
    public static string evt_attack_hero = "evt_attack_hero";
    //英雄受到攻击
    public static string evt_attack_hero1 = "evt_attack_hero1";
    //英雄受到攻击
    public static string evt_attack_hero2 = "evt_attack_hero2";
    //英雄受到攻击
    public static string evt_attack_hero3 = "evt_attack_hero3";
    //历练发射蛋
    public static string evt_lilian_model_change_btn = "evt_lilian_model_change_btn";
}
