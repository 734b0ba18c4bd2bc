// Stand-in for Unity's pointer over a world object: the host rests the pointer over a collider, and rays then hit it as they would through that screen point.
namespace UnityEngine
{
    public static partial class Physics
    {
        internal static Collider pointerCollider;
    }

    public static partial class EngineHost
    {
        /// <summary>Puts the pointer at screen over collider c: until the pointer moves again, a raycast hits c first.</summary>
        public static void RestPointer(Collider c, Vector3 screen)
        {
            Input.pending.Add(() => { Input.s_mousePosition = screen; Physics.pointerCollider = c; });
        }
    }
}
