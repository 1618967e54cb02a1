/// <summary>
/// A sprite button whose label text UpdateText can replace.
/// </summary>
public class LoginButton : SpriteButton
{
    public tk2dTextMesh buttonText;

    public void UpdateText(string text)
    {
        buttonText.SetText(text);
    }
}
