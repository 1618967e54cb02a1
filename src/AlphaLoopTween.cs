using UnityEngine;

/// <summary>
/// A glow that fades in and out while its object is active; with no renderer it only marks the
/// glow as shown.
/// </summary>
public class AlphaLoopTween : MonoBehaviour
{
}
