using UnityEngine;

/// <summary>
/// Particles from a pool bursting from the effect's position and flying to particleDestination.
/// </summary>
public class ParticleExplosionEffect : BaseEffect
{
    public ObjectPool ParticlePool;
    public float explosionForce;
    public int particleAmount;
    public Transform particleDestination;

    protected override void Place()
    {
        for (int i = 0; i < particleAmount; i++)
        {
            GameObject particle = ParticlePool.Spawn();
            particle.transform.position = particleDestination.position;
            ParticlePool.Despawn(particle);
        }
    }
}
