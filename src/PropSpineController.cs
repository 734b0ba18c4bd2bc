using UnityEngine;

/// <summary>
/// Plays the named animation of a shop item (money, tili, heart, tongjiling, fish, speaker...).
/// </summary>
public class PropSpineController : MonoBehaviour
{
    public string current = string.Empty;

    public void Play(string name)
    {
        current = name;
    }
}
