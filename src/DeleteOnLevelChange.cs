/*
 * Lets other code call the static Run to unload main textures under each listed transform and then
 * destroy those objects; Awake records the latest instance, and Run does nothing if no instance
 * has woken.
 */
using UnityEngine;

public class DeleteOnLevelChange : MonoBehaviour
{
    public Transform[] mTransforms;

    protected static DeleteOnLevelChange sInstance = null;
	
	public static void Run()
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance._Run();
	}
	
	void Awake()
	{
        sInstance = this;
    }
	
	protected void _Run()
	{
		for (int i = 0; i < mTransforms.Length; ++i)
		{
            // Skips destroyed or unassigned entries.
            if (mTransforms[i] == null)
            {
                continue;
            }
            
            Renderer[] rs = mTransforms[i].GetComponentsInChildren<Renderer>();
            for (int j = 0; j < rs.Length; ++j)
            {
                if (rs[j].material != null && rs[j].material.mainTexture != null)
                {
                    Texture texture = rs[j].material.mainTexture;
                    // Clears the reference before unloading so the renderer no longer points at
                    // the unloaded texture.
                    rs[j].material.mainTexture = null;
                    Resources.UnloadAsset(texture);
                }
            }
			
			mTransforms[i].gameObject.SetActive(false);
			DestroyImmediate(mTransforms[i].gameObject);
		}
    }
}
