/*
 * Loops a sprite animation from Awake and plays one shared sound at frames tagged with event
 * strings. Two message entry points stop or restart the loop and then invoke the message's
 * callback so the caller can continue.
 */
using UnityEngine;

public class BobPintandoController : MonoBehaviour 
{
	public tk2dAnimatedSprite mBobPainting;
	
	void Awake()
	{
		StartBobPainting();
	}
	
	public void BobPaintingAnimationEventCallback(tk2dAnimatedSprite sprite, 
												  tk2dSpriteAnimationClip clip, 
												  tk2dSpriteAnimationFrame frame, 
												  int frameNr)
	{
		// Each of the six tags plays the same sound, and any other event string is ignored.
		if (frame.eventInfo.Equals("pinta"))
		{
			SoundReference.Play("BobPinta");
		}
		else if(frame.eventInfo.Equals("pinta2"))
		{
			SoundReference.Play("BobPinta");
		}
		else if(frame.eventInfo.Equals("pinta3"))
		{
			SoundReference.Play("BobPinta");
		}
		else if(frame.eventInfo.Equals("pinta4"))
		{
			SoundReference.Play("BobPinta");
		}
		else if(frame.eventInfo.Equals("pinta5"))
		{
			SoundReference.Play("BobPinta");
		}
		else if(frame.eventInfo.Equals("pinta6"))
		{
			SoundReference.Play("BobPinta");
		}
	}
	
	public void RunStopBobPainting(MessageInfo.MessageParameters parameters)
	{
		StopBobPainting();
		
		parameters.mCallback();
	}
	
	public void RunStartBobPainting(MessageInfo.MessageParameters parameters)
	{
		StartBobPainting();
		
		parameters.mCallback();
	}
	
	private void StartBobPainting()
	{
		
		mBobPainting.animationEventDelegate = BobPaintingAnimationEventCallback;
		
		mBobPainting.Play();
	}
	
	private void StopBobPainting()
	{
		mBobPainting.Stop();
		
		// Detaching the handler after Stop means no event sounds fire until StartBobPainting
		// attaches it again.
		mBobPainting.animationEventDelegate = null;
	}
}
