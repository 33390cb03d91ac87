/*
 * Debug helper that survives scene loads and logs managed heap size on Left Alt combinations: A
 * runs a collection, F forces a full collection of every generation, S unloads unused assets, M
 * only logs. GetTotalMemory(false) counts only the managed heap and does not wait for collection.
 */
using UnityEngine;

public class MemTests : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.A))
		{
			Debug.Log("Previous memory usage: " + System.GC.GetTotalMemory(false));
			System.GC.Collect();
			Debug.Log("Collecting. Memory in use: " + System.GC.GetTotalMemory(false));
		} else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.F))
		{
			Debug.Log("Previous memory usage: " + System.GC.GetTotalMemory(false));
			System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);
			Debug.Log("Collecting (forced). Memory in use: " + System.GC.GetTotalMemory(false));
		} else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("Previous memory usage: " + System.GC.GetTotalMemory(false));
			// UnloadUnusedAssets runs asynchronously, so the next reading may not reflect it.
			Resources.UnloadUnusedAssets();
			Debug.Log("Unloading unused assets. Memory in use: " + System.GC.GetTotalMemory(false));
		} else if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.M))
		{
			Debug.Log("Memory usage: " + System.GC.GetTotalMemory(false));
		}
	}
}
