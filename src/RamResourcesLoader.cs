/*
 * Loads GameObject prefabs from the RAM_Prefabs folder under Resources and can clone them into the
 * scene.
 */
using System;

using UnityEngine;

public class RamResourcesLoader : MonoBehaviour
{
    public static GameObject GetPrefab(string name)
    {
        UnityEngine.Object newObj = Resources.Load("RAM_Prefabs/" + name);
        if (newObj == null)
            return null;

        // If an asset at that path exists but is not a GameObject, this cast throws
        // InvalidCastException.
        return (GameObject)newObj;
    }

    public static GameObject Instantiate(string name)
    {
        GameObject newObj = GetPrefab(name);
        // A missing prefab yields null rather than an exception.
        if (newObj == null)
            return null;

        return (GameObject)GameObject.Instantiate(newObj);
    }
}
