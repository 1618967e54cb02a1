using UnityEngine;

/// <summary>
/// Particles flying from the chest's reward point to above the chest.
/// </summary>
public class BingoChestParticleFlyEffect : BaseEffect
{
    private Vector3 endPosition;

    public void SetParams(Vector3 startPosition, Vector3 endPosition, float delay)
    {
        transform.position = startPosition;
        this.endPosition = endPosition;
    }

    protected override void Place()
    {
        transform.position = endPosition;
    }
}
