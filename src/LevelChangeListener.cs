/*
 * Keeps a static registry that listeners join in Awake; StartLevelChange or EndLevelChange calls
 * the matching virtual hook on each entry that is not null or destroyed, then empties the list, so
 * a registration is notified by only one of the two calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelChangeListener : MonoBehaviour 
{
	public static List<LevelChangeListener> mList = null;

	public static void StartLevelChange()
	{
		if (mList == null)
		{
			return;
		}
		
		for (int i = 0; i < mList.Count; ++i)
		{
			if (mList[i] == null)
			{
				continue;
			}
			
			mList[i].OnLevelChangeStart();
		}
		
		mList.Clear();
	}
	
	public static void EndLevelChange()
	{
		if (mList == null)
		{
			return;
		}
		
		for (int i = 0; i < mList.Count; ++i)
		{
			if (mList[i] == null)
			{
				continue;
			}
		
			mList[i].OnLevelChangeEnd();
		}
		
		mList.Clear();
	}
	
	public virtual void Awake()
	{
		if (mList == null)
		{
			mList = new List<LevelChangeListener>();
		}
	
		mList.Add(this);
	}
	
	public virtual void OnLevelChangeStart()
	{
	}
	
	public virtual void OnLevelChangeEnd()
	{
	}
}
