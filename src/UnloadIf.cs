/*
 * In Start, deactivates every listed object when the variable is set, or when it is unset if
 * mNegated is true.
 */
using UnityEngine;

public class UnloadIf : MonoBehaviour
{
	public GameObject[] mGameObjects;
    public string mConditionVariable;
    public bool mNegated;
	// Use this for initialization
	void Start ()
	{
        if ((!mNegated && !GameData.IsSetVariable(mConditionVariable)) || (mNegated && GameData.IsSetVariable(mConditionVariable)))
		{
			return;
		}
		
		for (int i = 0; i < mGameObjects.Length; ++i)
		{
			mGameObjects[i].SetActive(false);
		}
	}
}
