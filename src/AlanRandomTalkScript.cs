/*
 * Makes an NPC speak a phrase at random intervals. A coroutine started in Awake waits until
 * GameData exists, then pauses for a random time from mInitRandomRange. After that it polls every
 * frame and shows phrase mPhraseId when ConversacionAlan is unset, receptionMusicA is set, and the
 * time since the last phrase exceeds a value drawn from mRandomRange.
 */
using UnityEngine;
using System.Collections;

public class AlanRandomTalkScript : MonoBehaviour {
	
	public string mVariable = "AlanIsTalking";
	
	public Vector2 mInitRandomRange = new Vector2(2.0f, 4.0f);
	public Vector2 mRandomRange = new Vector2(5.0f, 8.0f);
	
	public bool mLeftLimit = false;
	
	public int mPhraseId = 2102682;
	
	public NPC mAlanNPC = null;
    
	private float mLastRandomTime;
    
    private Vector2 mvPhraseData;

	public void Awake()
	{
		StartCoroutine("WaitForStart");
	}
	
	private IEnumerator WaitForStart()
	{
		
		while (!GameData.GetInstance())
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(Random.Range(mInitRandomRange.x, mInitRandomRange.y));
		
		AudioSource aSource = null;
		
		mLastRandomTime = Time.time;
		while (true)
		{
                // A new threshold is drawn on every frame, so with the default 5–8 s range the
                // phrase can fire as soon as 5 s have passed.
                if (!GameData.IsSetVariable("ConversacionAlan") && GameData.IsSetVariable("receptionMusicA") && Time.time - mLastRandomTime > Random.Range(mRandomRange.x, mRandomRange.y))
                {
                    mvPhraseData = DialogAction.ShowPhrase(mPhraseId, true, false, ref aSource, null, false, false, true, false, 0.1f,true);
                    // Waits mvPhraseData.y seconds before resetting the timer, so the next
                    // interval counts from the end of that wait.
                    yield return new WaitForSeconds(mvPhraseData.y);
	                mLastRandomTime = Time.time;
                }
            
			
			yield return null;
		}
	}
}
