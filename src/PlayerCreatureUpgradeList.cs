/*
 * Plays the upgrade particle system assigned in the inspector when asked.
 */
using UnityEngine;

public class PlayerCreatureUpgradeList : MonoBehaviour
{
    public ParticleSystem upgradeEffect;

    public void PlayCreatureUpgradeEffects()
    {
        upgradeEffect.Play();
    }
}
