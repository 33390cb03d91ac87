/*
 * Drives an alley cutscene through message handlers. Each handler receives MessageInfo parameters,
 * stores their callback and fires it when that step's animation, coroutine or video ends.
 * InitCallejon swaps Matt to the vomit puppet, hides the player, locks the inventory and opens a
 * dialog; its answer advances the Monday count and loads another level. Later steps chain sprite
 * animations, a walk, a falling wallet and two videos. mvCallback serves the early steps and
 * mvCallback2 the later ones, so MattVuelve or Explosion must set mvCallback2 before a frame event
 * or video end invokes it.
 */
using UnityEngine;
using System.Collections;

public class CallejonBarCinematica7 : MonoBehaviour
{	
	public tk2dAnimatedSprite mMattBrocha;
	public tk2dAnimatedSprite mMattGiro;
	public CharacterCinematicInterface mMattTalkPuppet;
	public CharacterCinematicInterface mMattVomitPuppet;
	
	public NPC mRandalSpeakRootBack;
	
	public tk2dAnimatedSprite mMattCarteraBrocha;
	public tk2dTextMesh mText;
	
	public tk2dAnimatedSprite mMattVuelve;
	public tk2dAnimatedSprite mRandalFinal;
	
	
	
	public int m2DaysPhraseID = 70410881;
	
	
	public float mFadeLength       = 0.6f;
	public float mTextDuration     = 4.0f;
	public float mTextStartTime    = 1.1f;
	public float mTextFadeSpeed    = 2.0f;
	public float mAfterTextTime    = 0.8f;
	
	MultiplexedAnimation.Callback mvCallback = null;
	MultiplexedAnimation.Callback mvCallback2 = null;
	
	public void InitCallejon(MessageInfo.MessageParameters parameters)
	{
		// Fires the message callback before the coroutine starts, so the message sequence
		// continues while the intro plays.
		parameters.mCallback();
		StartCoroutine("InitCallejonCoroutine");
	}
		
	IEnumerator InitCallejonCoroutine()
	{
		// Introduccion: Matt vomitando y levantaandose		
		yield return null;
		
		mMattBrocha.gameObject.SetActive(false);
		mMattGiro.gameObject.SetActive(false);
		mMattTalkPuppet.gameObject.SetActive(false);
		mMattVomitPuppet.gameObject.SetActive(true);
		
		
		// Turns off the player character's status and renderer; the puppets stand in for Matt
		// during the scene.
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		
		yield return new WaitForSeconds(0.8f);
		
		// Bloeo de lock a inventario
		while(GameData.GetInstance() == null)
			yield return null;
		
		// Reached only once GameData exists; the inventory is then locked under the "Callejon"
		// key.
		Inventory.SetCustomLock("Callejon");
		
		// The selected option is ignored, so any answer leads to the level change in
		// FinalCallback.
		DialogManager.ShowDialog(126500, true, FinalCallback);
	}
	
	public void FinalCallback(int selected)
	{
		GameData.IncreaseMondayNumber();

		GameData.ChangeLevel("despertador", false, null);
	}
	
	public void MattIncorporarse(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		
		
		mMattVomitPuppet.gameObject.SetActive(false);
		mMattGiro.gameObject.SetActive(true);		
		mMattGiro.GetComponent<Renderer>().enabled = true;
		// The completion delegate swaps in the talking puppet and only then fires the stored
		// callback.
		mMattGiro.animationCompleteDelegate = MattIncorporarseEnd;
		mMattGiro.Play();
	}
	
	public void MattIncorporarseEnd(tk2dAnimatedSprite sprite, int id)
	{
		mMattGiro.GetComponent<Renderer>().enabled = false;
		mMattGiro.gameObject.SetActive(false);
		mMattTalkPuppet.gameObject.SetActive(true);
		mMattTalkPuppet.mBodyParts.SetRenderStatus(true);
		
		mvCallback();
	}
	
	public void MattArranca(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mMattBrocha.Play();
		
		StartCoroutine("MattMovement");
	}
	
	IEnumerator MattMovement()
	{				
		mMattTalkPuppet.mBodyParts.SetRenderStatus(false);
		
		mMattBrocha.gameObject.SetActive(true);
		mMattBrocha.GetComponent<Renderer>().enabled = true;
		
		// Move returns the travel duration, and the wallet drop is scheduled at 76% of it. For
		// example, a 5 s move drops the wallet at 3.8 s.
		float time = mMattBrocha.GetComponent<MoveObject>().Move(null);
		
		mMattBrocha.GetComponent<tk2dAnimatedSprite>().Play();
		mMattCarteraBrocha.Play();
		
		SoundReference.Play("pasosMatt");
		
		yield return new WaitForSeconds(time * 0.76f);
		
		mMattCarteraBrocha.animationCompleteDelegate = CarteraCaeCallback;
		
		// Unparenting after the clip starts leaves the wallet where it falls instead of carrying
		// it along with Matt.
		mMattCarteraBrocha.Play("CarteraCae");
		
		// Desligamos la cartera de su padre
		mMattCarteraBrocha.transform.parent = null;
	}
	
	public void CarteraCaeCallback(tk2dAnimatedSprite sprite, int id)
	{		
		VideoPlayer.PlayVideo("DevolverA", CarteraCaidaVideoFin, 0.1f, true);
	}
	
	public void CarteraCaidaVideoFin()
	{	
		mMattBrocha.GetComponent<Renderer>().enabled = false;
		
		mMattVuelve.GetComponent<Renderer>().enabled = true;
		
		mRandalFinal.GetComponent<Renderer>().enabled = true;
		
		mMattCarteraBrocha.GetComponent<Renderer>().enabled = false;
		
		mRandalSpeakRootBack.transform.position += new Vector3(0, 0, 1500);
		
		
		// Matt's walk back is scripted by frame events in MattPaseillo. mvCallback fires right
		// away and does not wait for the walk.
		mMattVuelve.animationEventDelegate = MattPaseilloEvents;
		mMattVuelve.Play("MattPaseillo");
		
		
		
		
		mvCallback();
	}
		
	public void MattPaseilloEvents(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int i)
	{	
		if(frame.eventInfo == "pasosInicio")
		{
			SoundReference.Play("pasosMatt");
		}
		else if(frame.eventInfo == "RandalGiro") 
		{
			mRandalFinal.Play("RandalGiro");
		}
		else if(frame.eventInfo == "soltarFrase2") 
		{
			SoundReference.Stop("pasosMatt");
			// mvCallback2 must already be set by MattVuelve before the clip reaches this frame.
			mvCallback2();
		}
		else if(frame.eventInfo == "RandalGestoCartera") 
		{
			mRandalFinal.Play("RandalGestoCartera");
		
		}
	}


	
	
	
	// Utils
	IEnumerator TextFadeCoroutine(int textID)
	{
		// Shows a phrase over a fade. The text alpha starts at 0 and the screen fades out through
		// SecondaryCamera. The text then fades in at mTextFadeSpeed per second, holds for
		// mTextDuration and fades out, and the screen fades back in. With a speed of 2, each text
		// fade takes about 0.5 s.
		XMLTextReader.Phrase ph = XMLTextReader.GetPhrase(textID);
		
		// A missing phrase ends the coroutine before the text or any fade is touched.
		if(ph == null)
		{
			Debug.Log("Phrase not found");
			yield break;
		}
		
		mText.text = ph.mText;
		
		// Configure fade
		Material m = mText.GetComponent<Renderer>().material;
		Color c = Color.white;
		c.a=0;
		m.color = c;
		
		mText.Commit();
		
		mText.GetComponent<Renderer>().enabled = true;
		
		SecondaryCamera.sInstance.FadeOut(mFadeLength, null);
		
		yield return new WaitForSeconds(mTextStartTime);
		
		while(c.a < 1)
		{
			c.a += Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 1;
		m.color = c;
		
		yield return new WaitForSeconds(mTextDuration);
		
		
		while(c.a > 0)
		{
			c.a -= Time.deltaTime * mTextFadeSpeed;
			m.color = c;
			yield return null;
		}
		c.a = 0;
		m.color = c;
		
		mText.GetComponent<Renderer>().enabled = false;
		
		yield return new WaitForSeconds(mAfterTextTime);
		
		SecondaryCamera.sInstance.FadeIn(mFadeLength, null);
		
		// Ends 0.5 s before the fade-in completes; with mFadeLength 0.6, this is a 0.1 s wait.
		yield return new WaitForSeconds(mFadeLength-0.5f);
	}
	
	public void MattVuelve(MessageInfo.MessageParameters parameters)
	{
		mvCallback2 = parameters.mCallback;
	}
	
	public void Explosion(MessageInfo.MessageParameters parameters)
	{
		// The stored callback is held until video DevolverB ends and ExplosionCallback fires it.
		SecondaryCamera.sInstance.FadeOut(0.1f, null);
		mvCallback2 = parameters.mCallback;
		VideoPlayer.PlayVideo("DevolverB", ExplosionCallback, 0.1f, true);
	}
	
	public void ExplosionCallback()
	{
		mvCallback2();
	}
}
