/*
 * Plays a cutscene in which two sprites animate together while the player character is hidden,
 * disabled and stopped on its path. When the glass sprite finishes, the pickable object and a
 * floor sprite appear. When the main sprite finishes, the character comes back and a coroutine
 * shows a dialog line, whose callback calls the input, cursor and inventory lock methods. The two
 * completions are handled independently, in whichever order they arrive.
 */
using UnityEngine;

public class GolpeRadio : MonoBehaviour 
{
    #region Vars
	public tk2dAnimatedSprite mSprite, mCristales;
	public Pickable mRadioObj;
	public int mDialogID = 1141422;
	
	public InteractiveZone mCristalRotoVentana;
	public tk2dSprite mCristalRotoVentanaSuelo;
    #endregion

	/// <summary>
	/// All three renderers start hidden so nothing shows before RunRadioGolpe. The floor sprite
	/// stays hidden until the glass animation ends.
	/// </summary>
	void Awake()
	{
		mSprite.GetComponent<Renderer>().enabled = false;
		mCristales.GetComponent<Renderer>().enabled = false;
		mCristalRotoVentanaSuelo.GetComponent<Renderer>().enabled = false;
	}

	public void RunRadioGolpe(MessageInfo.MessageParameters parameters)
	{
		mSprite.GetComponent<Renderer>().enabled = true;
		mCristales.GetComponent<Renderer>().enabled = true;
		mCristalRotoVentana.SetVisibility(true);
		CharacterController2D.GetCharacter().SetStatus(false);
		CharacterController2D.GetCharacter().SetRendererStatus(false);
		CharacterController2D.GetCharacter().CancelPath();
		
		// Handlers are attached before Play so the first frame event and the completion are not
		// missed.
		mCristales.animationCompleteDelegate = CristalesAnimationEndCallback;
		
		mCristales.animationEventDelegate = CristalesAnimationEventCallback;
		
		mSprite.animationCompleteDelegate = Callback;
		
		mCristales.Play();
		mSprite.Play();
		
		SoundReference.Play("cristales");
	}

	public void CristalesAnimationEventCallback(tk2dAnimatedSprite sprite,
												tk2dSpriteAnimationClip clip,
												tk2dSpriteAnimationFrame frame,
												int nr)
	{
		if (frame.eventInfo.Equals("golpeRadio"))
		{
			SoundReference.Play("golpe radio");
		}
	}

    public void CristalesAnimationEndCallback(tk2dAnimatedSprite sprite, int id)
    {
		mCristales.animationCompleteDelegate = null;
		
		mCristales.animationEventDelegate = null;
		
        mCristales.GetComponent<Renderer>().enabled = false;
		
		mRadioObj.SetStatus(true);
		mRadioObj.SetVisibility(true);
		
		mCristalRotoVentanaSuelo.GetComponent<Renderer>().enabled = true;
    }

    public void Callback(tk2dAnimatedSprite sprite, int id)
    {
        mSprite.animationCompleteDelegate = null;
        mSprite.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetStatus(true);
        CharacterController2D.GetCharacter().SetRendererStatus(true);
		StartCoroutine("PhraseStart");
    }

    private System.Collections.IEnumerator PhraseStart()
    {
        // The one-frame wait and the 0.1 second pause place the talk switch and the dialog after
        // the frame in which the character was re-enabled.
        yield return null;
        CharacterController2D.GetCharacter().SwitchToTalk();
        yield return new WaitForSeconds(0.1f);
        // ShowPhrase takes the audio source by ref, and this local is discarded afterwards.
        AudioSource tmpAS = null;
        DialogAction.ShowPhrase(mDialogID, true, true, ref tmpAS, PhraseCallback, true, false, true, false, 0.1f, true);
    }

    public void PhraseCallback()
    {
        CharacterController2D.GetCharacter().SwitchToTalk();
		
		InputManager.FreeLock();
		Cursor.SetInstanceLockedStatus(true);
		Inventory.SetInstanceLockedStatus(true, false);
    }
}
