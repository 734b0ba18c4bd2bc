/*
 * Holds one road group's roads and, for each road, a fade start value, an end value and a
 * direction, with StartIslandNO subtracted from the zero-based island index.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadsRootChildren : MonoBehaviour
{
    public GameObject[] Roads;
    /// <summary>
    /// 渐变动画需要的数据
    /// 包括起点数值、终点数值、方向
    /// </summary>
    [SerializeField]
    public List<Vector3> RoadsProperty;

    public int StartIslandNO;
}
