// 路线编号：RoleData.RoadIndex 保存其中一个值，RoleAndBuildControlSystem 按它选择路点数组
public static class RoadIndex
{
    // 主路
    public const int road01 = 0;
    public const int road02 = 1;
    public const int road03 = 2;
    // 第一个路牌后的岔路
    public const int fork01 = 3;
    /// <summary>
    /// Forks number on from the main roads without gaps, so 0 to 10 cover all eleven routes.
    /// </summary>
    public const int fork02 = 4;
    public const int fork03 = 5;
    public const int fork04 = 6;
    // 第二个路牌后的岔路
    public const int fork11 = 7;
    /// <summary>
    /// Second-sign forks start at 7, right after fork04.
    /// </summary>
    public const int fork12 = 8;
    public const int fork13 = 9;
    public const int fork14 = 10;
}
