/*
 * Keeps a stack of inactive GameObjects. Spawn reuses the most recently despawned one or makes a
 * new empty object named after the pool, and Spawn and Despawn switch the object's active state on
 * and off.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objects handed out and taken back for reuse.
/// </summary>
public class ObjectPool
{
    private readonly string name;
    private readonly Stack<GameObject> idle = new Stack<GameObject>();

    public ObjectPool(string name)
    {
        this.name = name;
    }

    public GameObject Spawn()
    {
        GameObject pooled = idle.Count > 0 ? idle.Pop() : new GameObject(name);
        pooled.SetActive(true);
        return pooled;
    }

    public void Despawn(GameObject pooled)
    {
        pooled.SetActive(false);
        idle.Push(pooled);
    }
}
