/// <summary>
/// A beam along a completed line, placed and turned by EffectsManager and stretched to the line.
/// </summary>
public class BingoLineCompleteEffect : BaseEffect
{
    public void SetLength(float length)
    {
        transform.localScale = new UnityEngine.Vector3(length, 1f, 1f);
    }
}
