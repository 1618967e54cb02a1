/// <summary>
/// Names the sound effects that the audio manager accepts and logs.
/// </summary>
public enum Audio
{
    BINGO,
    PRIZED_SCARAB_OPEN
}
