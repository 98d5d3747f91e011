// Stand-in for the community object-pool extension's Spawn(): a copy of the template, as Instantiate
// makes; callers parent and activate it themselves.
using UnityEngine;

public static class ObjectPool
{
    public static GameObject Spawn(this GameObject prefab)
    {
        return (GameObject)Object.Instantiate(prefab);
    }

    public static T Spawn<T>(this T prefab) where T : Component
    {
        return (T)Object.Instantiate(prefab);
    }
}
