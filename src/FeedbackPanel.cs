using UnityEngine;

/// <summary>
/// The feedback panel; Commond holds the switches its hidden commands set.
/// </summary>
public class FeedbackPanel : MonoBehaviour
{
    public static class Commond
    {
        public static bool showLogger;
        public static bool showLanguage;
    }
}
