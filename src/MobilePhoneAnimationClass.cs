/*
 * Runs a phone cinematic for the player character. A clip plays under full input lock, and a frame
 * event moves and rescales the sprite. When the clip completes, the lock drops to user level,
 * dialog mDialogID opens and the phone controller is shown. The phrase chosen in that dialog is
 * then executed as a DialogAction, and its audio clip and emotion are passed to the controller.
 * CinematicAnimationClassStartup must run first, because it caches the sprite, the original
 * position and the original scale.
 */
using UnityEngine;

public class MobilePhoneAnimationClass : AnimationClass
{
	public const string kAnimationString= "RandalMovil";

	public tk2dAnimatedSprite mRandalSprite;

	public int mDialogID= 44;

	//Position and scale before and after the animation
	public Vector3 mFirstPosition= Vector3.zero;
    public float mFirstScale = 0.6829953f;

	public Vector3 mSecondPosition= Vector3.zero;
	private Vector3 mOriginalLocalPosition= Vector3.zero;
	private float mOriginalScale= 0.6f;

	private tk2dAnimatedSprite mvSprite;
	private CharacterCinematicControl.Callback mvCallback;

	public RandalMobileController mRandalMobileController;

	public void CinematicAnimationClassStartup()
	{
		mvSprite= GetComponent<tk2dAnimatedSprite>();
		mOriginalLocalPosition= transform.localPosition;
		// Only the x scale is kept; EventCallback reapplies it to both x and y and fixes z at 1.
		mOriginalScale= transform.localScale.x;
		mRandalMobileController.Startup();
	}

	public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
	{
		// Input stays fully locked until the clip completes; CompleteFirstCallback frees this lock
		// and locks again at user level.
		InputManager.Lock(InputManager.LockLevel.FULL);
		mvCallback= callback;
		mvSprite.animationCompleteDelegate= CompleteFirstCallback;
		mvSprite.animationEventDelegate= EventCallback;
		mvSprite.Play(kAnimationString);
		transform.localPosition= mFirstPosition;
		transform.localScale= new Vector3(mFirstScale, mFirstScale, 1f);
		CharacterController2D.GetCharacter().CancelPath();
		CharacterController2D.sInstance.SetTalkDirection(Controller2D.TalkDirection.FRONT_RIGHT,false);
	}

	public void EventCallback(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int id)
	{
		// Runs on every frame event, whatever its id or info.
		transform.localPosition= mSecondPosition;
		transform.localScale= new Vector3(mOriginalScale, mOriginalScale, 1f);
	}

	public void CompleteFirstCallback(tk2dAnimatedSprite sprite, int id)
	{
		InputManager.FreeLock();
		InputManager.Lock(InputManager.LockLevel.USER);
		DialogManager.ShowDialog(mDialogID, true, EndDialogCallback);
		mRandalMobileController.gameObject.SetActive(true);
		mvSprite.GetComponent<Renderer>().enabled= false;
	}

	public void EndDialogCallback(int selected)
	{
		// selected indexes the phrases of dialog mDialogID, and the selected phrase's id, code and
		// emotion drive both the action and the controller.
		XMLTextReader.Phrase lPhrase= DialogManager.GetInstance().GetDialog(mDialogID).GetSelectedPhrase(selected);
		DialogAction lAction= new DialogAction(lPhrase.mID, lPhrase.mCode, false, true);
		lAction.mSendAudioToCharacter= false;
        lAction.mRaiseAsNewSpeaker = false;
        lAction.Execute(IEvent.EventMode.NORMAL, -1, null);
		mRandalMobileController.Run(ClipRetriever.GetAudioClip(lPhrase.mCode), lPhrase.mEmotion);
	}

	public void EndCallback(tk2dAnimatedSprite sprite, int id)
	{
		// The stored callback runs before position, renderers and input are restored, so it still
		// runs while input is locked.
		if(mvCallback != null)
		{
			mvCallback.Invoke();
		}
		transform.localPosition= mOriginalLocalPosition;
        mRandalSprite.GetComponent<Renderer>().enabled = true;
		mvSprite.GetComponent<Renderer>().enabled= false;
		CharacterController2D.GetCharacter().SetStatus(true);
		InputManager.FreeLock();
	}
}
