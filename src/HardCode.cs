/*
 * Static hooks that leave values as they are given: WheelRand and SelfIslandId return their
 * argument, FindNewIsland returns false, and the ref methods change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

// 游戏中一些硬代码处理
public class HardCode
{
    public static int WheelRand(int rand)
    {
        return rand;
    }

    // 检查用户是否需要进入岛屿大赛区
    public static bool FindNewIsland()
    {
        return false;
    }

    public static int SelfIslandId(int value)
    {
        return value;
    }

    public static void Shield(ref bool defend, ref bool isPetDefend)
    {
    }

    public static void Guide(ref int value)
    {
    }

    public static void AdvancedWheel(int id, ref long value)
    {
    }
}
