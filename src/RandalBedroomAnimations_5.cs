/*
 * Plays Randal's bed cutscene and leaves the game set to Monday number 5. StartBedAnimation hides
 * the player and forces the cinematic camera, then WaitForFade waits until the minigame input lock
 * is released, locks cut-scene input and plays the bed sprite. When the sprite completes, the
 * secondary camera fades out, the player and the Sally bed zone are restored, and it fades back in
 * before the stored callback runs. RunRandalDresses takes the same fade path without the
 * animation.
 */
using UnityEngine;
using System.Collections;

public class RandalBedroomAnimations_5 : MonoBehaviour {
    public tk2dAnimatedSprite mCama;
    MultiplexedAnimation.Callback mvCallback;

    public void StartBedAnimation(MessageInfo.MessageParameters parameters)
    {
        CharacterController2D.GetCharacter().SetRendererStatus(false);

        Camera2D.sInstance.SwitchToCinematic();

        // Places the camera at the scene origin, at z -10, with the given speed arguments.
        Camera2D.sInstance.ForcePosition(new Vector3(0, 0, -10), 0.001f, 100000);

        mvCallback = parameters.mCallback;

        mCama.GetComponent<Renderer>().enabled = true;

        // The Monday number is written here, again after the wait, in SetMonday's retries and in
        // BedAnimationEndCallback, so it holds 5 at every stage.
        GameData.SetMondayNumber(5);

        StartCoroutine("WaitForFade");
    }

    IEnumerator WaitForFade()
    {

        // Polls once per frame; cut-scene input is locked only after the minigame lock has gone.
        while (InputManager.IsLocked(InputManager.MapMaskType.MINIGAME))
        {
            yield return null;
        }
        InputManager.Lock(InputManager.MapMaskType.CUT_SCENE);
        GameData.SetMondayNumber(5);
        if (GameData.sInstance == null)
            Debug.LogError("++++ No game data ++++");

        yield return new WaitForSeconds(1.5f);

        mCama.animationEventDelegate = BedAnimationEvent;
        mCama.animationCompleteDelegate = BedAnimationComplete;
        mCama.Play();
    }


    public void BedAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int nr)
    {
        if (frame.eventInfo.Equals("susto"))
        {
            SoundReference.Play("RandalSusto");
        }

    }

    public void BedAnimationComplete(tk2dAnimatedSprite sprite, int id)
    {
        SecondaryCamera.sInstance.FadeOut(1.5f, BedAnimationFadeOutEndCallback);

    }

    /// <summary>
    /// Shared by both entry points; it hides the bed sprite and shows the player, facing back-left,
    /// with the Sally bed zone turned on.
    /// </summary>
    public void BedAnimationFadeOutEndCallback()
    {
        mCama.GetComponent<Renderer>().enabled = false;
        CharacterController2D.GetCharacter().SetRendererStatus(true);

        CharacterController2D.GetCharacter().SetTalkDirection(Controller2D.TalkDirection.BACK_LEFT, false);
        IZonesManager.SetZoneStatus("Sally_Cama_5", true);
        IZonesManager.SetZoneVisibility("Sally_Cama_5", true);

        SecondaryCamera.sInstance.FadeIn(1.0f, BedAnimationEndCallback);
        

        StartCoroutine("SetMonday");
    }
    /// <summary>
    /// Rewrites the value while it is not 5, every 0.5 s, at most 5 times; if the value never
    /// takes, it gives up after 0.5 + 5 × 0.5 = 3 s.
    /// </summary>
    IEnumerator SetMonday() {

        int numeroDeIntentos = 5;
        yield return new WaitForSeconds(0.5f);
        while (GameData.GetMondayNumber() != 5 && numeroDeIntentos > 0)
        {
            GameData.SetMondayNumber(5);
            numeroDeIntentos--;
            yield return new WaitForSeconds(0.5f);

        }
    }
    public void BedAnimationEndCallback()
    {
        GameData.SetMondayNumber(5);
        mvCallback.Invoke();

    }

    /// <summary>
    /// Stores the callback and goes straight to the fade-out, skipping the bed animation.
    /// </summary>
    public void RunRandalDresses(MessageInfo.MessageParameters parameters) {
        mvCallback = parameters.mCallback;
        SecondaryCamera.sInstance.FadeOut(1.5f, BedAnimationFadeOutEndCallback);
        

    }

}
