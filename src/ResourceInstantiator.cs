/*
 * Loads a Transform prefab from Resources and instantiates it. An InteractiveZone is registered
 * with the zones manager and started; otherwise an NPC is. Logs and returns null if loading fails.
 */
using UnityEngine;

public class ResourceInstantiator
{
	public static Transform InstantiateTransform(string path, Vector3 position, Quaternion rotation = new Quaternion())
	{
		Object obj = Resources.Load(path, typeof(Transform));
		if (obj == null)
		{
            Debug.LogError("Couldn't load " + path);
		    return null;
		}
        Transform result = (Transform)Object.Instantiate(obj, position, rotation);
        if (result.GetComponent<InteractiveZone>() != null)
        {
            // Registration happens before Startup.
            IZonesManager.GetIZonesManager().RegisterZone(result.GetComponent<InteractiveZone>());
            result.GetComponent<InteractiveZone>().Startup();
        }
        else if (result.GetComponent<NPC>() != null)
        {
            IZonesManager.GetIZonesManager().RegisterZone(result.GetComponent<NPC>());
            result.GetComponent<NPC>().Startup();
        }

        return result;
    }

}
