/*
 * Keeps one ObjectPool per name and creates it on the first request; later requests with the same
 * name get that same pool.
 */
using System.Collections.Generic;

public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
{
    private Dictionary<string, ObjectPool> pools = new Dictionary<string, ObjectPool>();

    public ObjectPool GetPool(string poolName)
    {
        ObjectPool pool;
        if (!pools.TryGetValue(poolName, out pool))
        {
            pool = new ObjectPool(poolName);
            pools[poolName] = pool;
        }
        return pool;
    }
}
