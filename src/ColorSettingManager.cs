/*
 * Scene-wide UI highlight colours, set in the inspector and reached through the singleton
 * Instance.
 */
using UnityEngine;

public class ColorSettingManager : MonoSingleton<ColorSettingManager>
{
    public Color uiStatHighlightColor = new Color(1f, 0.85f, 0.2f);
    public Color uiStatHighlightColor2 = new Color(0.4f, 0.9f, 1f);
    public Color uiQueenDPSToDmgColor = new Color(1f, 0.4f, 0.4f);
}
