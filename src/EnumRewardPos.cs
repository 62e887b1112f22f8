/// <summary>
/// Rewarded-ad slots: the value is the N of the evt_reward_index_N the caller listens to.
/// </summary>
public enum EnumRewardPos
{
    AddDiamond = 3,
    AdsFuHuo = 6,
    ChangeliLianModel = 11,
    ChangliAdsFuHuo = 13
}
