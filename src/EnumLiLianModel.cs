/// <summary>
/// Battle mode. The normal stage goes by several names (all 0); the training modes 1..7 follow
/// MainUI.OnGetRand and the rows of cfg_lilianModelData_list.
/// </summary>
public enum EnumLiLianModel
{
    None = 0,
    TiaoZhanModel = 0,
    ZhengChangModel = 0,
    XouLieModel = 0,
    LingShiWuModel = 1,
    BingSiModel = 2,
    FanYingModel = 3,
    BossModel = 4,
    JiShuModel = 5,
    HuDunModel = 6,
    DanShouModel = 7
}
