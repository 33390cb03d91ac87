/*
 * Plays a mug-handover scene across several sprites. These are the main clip, a keyed head,
 * MattCogeBirras, and a separate clip that stands in for the player character's body while it
 * takes the mug. The main clip's frame event plays the slide sound, and its completion calls the
 * callback given to Play. The character clip finishes on its own timing, then restores the body
 * and shows a full mug.
 */
using UnityEngine;

public class SallyPasaBirras : MonoBehaviour {
	
	public Transform mHead;
	public tk2dAnimatedSprite mSprite;
	public FacialExpression mFacialExpression;
	public MattCogeBirras mMattCogeBirra;
	public tk2dAnimatedSprite mRandalCerveza;
	public tk2dAnimatedSprite mRandalArms;
	public tk2dAnimatedSprite mRandalCogeBirra;
	public RandalIntroDrink mRandalDrink;
	public CinematicInterface.BodyParts mRandalBody;

	tk2dAnimatedSprite.AnimationCompleteDelegate mvCallback;
	
	// Use this for initialization
	void Awake () {
		SetPasaBirrasVisibility(false);
		
		mSprite = this.GetComponent<tk2dAnimatedSprite>();
		
		mFacialExpression.Startup();
	}
	
	public void SetPasaBirrasVisibility(bool visibility)
	{
		this.GetComponent<Renderer>().enabled = visibility;
		// The head renderer is switched off whatever the visibility, but the loop below sets it
		// again if the head is an active child.
		mHead.GetComponent<Renderer>().enabled = false;
		
		// GetComponentsInChildren also returns this object's own renderer.
		Renderer[] renderers = this.GetComponentsInChildren< Renderer >();
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = visibility;
		}
	}
	
	public void Play(tk2dAnimatedSprite.AnimationCompleteDelegate callback)
	{
		// The second argument works out to 40.
		mFacialExpression.mEyelids.MoveTopEyelid(0.7f, 0.1f * 400.0f);
		
		mvCallback = callback;
		mSprite.animationCompleteDelegate = CompleteDelegate;
		mSprite.animationEventDelegate = EventDelegate;
		mSprite.Play();
		
		mHead.GetComponent<KeyableElement>().Play(null);
		
		mMattCogeBirra.Play(null);
		
		mRandalCerveza.GetComponent<Renderer>().enabled = false;
		mRandalCogeBirra.gameObject.SetActive(true);
		// Only the character clip gets RandalComplete, so it and the main clip end independently.
		mRandalCogeBirra.animationCompleteDelegate = RandalComplete;
		mRandalArms.GetComponent<Renderer>().enabled = false;
		mRandalCogeBirra.Play();
		mRandalBody.SetRenderStatus(false);
	}

	public void RandalComplete(tk2dAnimatedSprite sprite, int id)
	{
		mRandalBody.SetRenderStatus(true);
		mRandalCerveza.GetComponent<Renderer>().enabled = true;
		mRandalCogeBirra.gameObject.SetActive(false);
		mRandalCerveza.SetSprite("jarra llena");
	}
	
	public void EventDelegate(tk2dAnimatedSprite sprite,
							  tk2dSpriteAnimationClip clip,
							  tk2dSpriteAnimationFrame frame,
							  int nr)
	{
		
		if(frame.eventInfo == "deslizarJarra")
		{
			SoundReference.SoundConfigs config = SoundReference.GetConfig("deslizarJarra");
			GetComponent<AudioSource>().clip = config.mClip;
			GetComponent<AudioSource>().loop = false;
			// The volume is the configured clip volume scaled by the FX volume, so 0.8 and 0.5
			// give 0.4.
			GetComponent<AudioSource>().volume = config.mVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
			GetComponent<AudioSource>().Play();
		}
	}
	
	public void CompleteDelegate(tk2dAnimatedSprite sprite, int id)
	{
		// The clip is cleared once the main clip ends; mvCallback receives the same sprite and id.
		GetComponent<AudioSource>().clip = null;
		mvCallback(sprite, id);
	}
	
}
