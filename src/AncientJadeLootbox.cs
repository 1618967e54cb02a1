/*
 * Drives the bingo chest: it shows or hides its glow overlay and alert badge, and sets the badge
 * text. The chest effects run a DOTween sequence that swaps the chest sprite at once, then invokes
 * the callback after 0.5 s when opening or 0.3 s when closing. A null callback throws only when
 * that interval ends.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class AncientJadeLootbox : MonoBehaviour
{
    public SpriteButton button;
    public GameObject effectOverlay;
    public AlertIcon alertIcon;
    public tk2dTextMesh alertText;
    public tk2dBaseSprite chestSprite;
    public tk2dSpriteData openSprite;
    public tk2dSpriteData closedSprite;

    public void ToggleEffectOverlay(bool isActive)
    {
        effectOverlay.SetActive(isActive);
    }

    public void ToggleAlertIcon(bool isActive)
    {
        alertIcon.gameObject.SetActiveWithCheck(isActive);
    }

    public void SetAlertText(string text)
    {
        alertText.SetText(text);
    }

    public void PlayOpenChestEffect(Action callback)
    {
        DOTween.Sequence().AppendCallback(() => chestSprite.SetSprite(openSprite)).AppendInterval(0.5f).AppendCallback(() => callback());
    }

    public void PlayCloseChestEffect(Action callback)
    {
        DOTween.Sequence().AppendCallback(() => chestSprite.SetSprite(closedSprite)).AppendInterval(0.3f).AppendCallback(() => callback());
    }
}
