/*
 * Plays effects that already sit in the scene, picked by their Effects value. The second overload
 * moves and turns the effect before playing it, and both overloads return the effect so callers
 * can adjust it further.
 */
using System;
using UnityEngine;

public class EffectsManager : MonoSingleton<EffectsManager>
{
    public enum Effects
    {
        NewBingoItem,
        BingoLineComplete,
        BingoChestFly,
        BingoChestItem
    }

    [Tooltip("The scene's effects, in the order of Effects")]
    public BaseEffect[] sceneEffects = new BaseEffect[0];

    public BaseEffect GetSceneEffect(Effects type)
    {
        // The array index is the enum value, so sceneEffects needs an entry at every Effects
        // position, in the enum's order.
        return sceneEffects[(int)type];
    }

    public BaseEffect PlayEffect(Effects type, Action callback = null)
    {
        BaseEffect effect = GetSceneEffect(type);
        effect.PlayEffect(callback);
        return effect;
    }

    public BaseEffect PlayEffect(Effects type, Vector3 position, Quaternion rotation, Action callback = null)
    {
        BaseEffect effect = GetSceneEffect(type);
        effect.transform.position = position;
        effect.transform.rotation = rotation;
        effect.PlayEffect(callback);
        return effect;
    }
}
