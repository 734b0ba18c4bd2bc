using UnityEngine;

/// <summary>
/// The pet guide's shared state: whether it runs, the running guide and whether its drag step is
/// done.
/// </summary>
public class PetGuide : MonoBehaviour
{
    public static bool isGuiding;
    public static PetGuide guide;
    public static bool draggingFinished;
}
