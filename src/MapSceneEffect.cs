/*
 * Keeps five fog colours. On start it sets the assigned PropertyFog to the first colour as
 * exponential fog with density 1, start 1.4 and end 2, and turns it on. It turns the fog off again
 * when this object is destroyed.
 */
using UnityEngine;

public class MapSceneEffect : MonoBehaviour
{
    [SerializeField]
    private PropertyFog fog;

    private Color[] fogColors;

    private void Start()
    {
        // Only the first colour is used in this file.
        fogColors = new Color[5];
        fogColors[0] = new Color(185f / 255f, 156f / 255f, 1f);
        fogColors[1] = new Color(29f / 255f, 193f / 255f, 227f / 255f);
        fogColors[2] = new Color(35f / 255f, 158f / 255f, 225f / 255f);
        fogColors[3] = new Color(220f / 255f, 105f / 255f, 163f / 255f);
        fogColors[4] = new Color(253f / 255f, 196f / 255f, 103f / 255f);

        if (fog != null)
        {
            fog.FogColor = fogColors[0];
            fog.FogDensity = 1f;
            fog.FogMode = FogMode.Exponential;
            fog.Open = true;
            fog.FogStart = 1.4f;
            fog.FogEnd = 2f;
        }
    }
    private void OnDestroy()
    {
        if (fog != null)
        {
            fog.Open = false;
        }
    }
}
