/*
 * Assigns font1 to the referenced Text once, when the component wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationTest : MonoBehaviour
{
    public Font font1;
    public Font font2;
    public Text text;

    void Awake()
    {
        text.font = font1;
    }
}
