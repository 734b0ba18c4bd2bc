/*
 * Holds a ship's purchase cost and a reward amount as plain get/set properties.
 */
using UnityEngine;

public class ShipInfo
{
    /// <summary>
    /// 购买消耗
    /// </summary>
    private int money;
    /// <summary>
    /// 到了五级的奖励
    /// </summary>
    private int reward;


    public int Money
    {
        get { return money; }
        set { money = value; }
    }

    public int Reward
    {
        get { return reward; }
        set { reward = value; }
    }
}
