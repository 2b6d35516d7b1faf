/// <summary>
/// 强化属性: the ddlPower dropdown indices, in its order.
/// </summary>
public enum EquipPower
{
    dc = 0,
    ac = 1,
    mac = 2,
    mp = 3,
    sc = 4,
    hp = 5,
    mc = 6,
    lucky = 7
}
