/*
 * Holds which of three modes is current, and nothing more.
 */
using UnityEngine;

public class ThreeModeSprite : MonoBehaviour
{
    public enum Mode
    {
        Enabled,
        AlternateEnabled,
        Disabled
    }

    public Mode CurrentMode;
}
