/*
 * Plays the "AZOTEA 3" video and then a title card before it loads the next level. Awake scales
 * the camera to the 16:9 base, starts the secondary camera and chooses a sound system.
 * TimedExecution fades in and starts the video. The video's completion, Delegate2, runs
 * TimedExecution2, which fades out, shows the phrase with music, stops the music and loads
 * mLevelName.
 */
using UnityEngine;
using System.Collections;
public class StartupCarcel : MonoBehaviour {
    public SecondaryCamera mSecondCamera;
    public tk2dTextMesh mTextPrefab;
	public AudioClip mMusic;
    public SoundSystem mSoundSystem;
    public float mBaseOrthoSize = 82.4f;
    public float mBaseAspectRatio = 16.0f / 9.0f;

    public int mLevelText;

    public string mLevelName = string.Empty;
    public delegate void Callback();

    void Awake() {
        // The orthographic size is divided by the screen aspect and multiplied by 16/9, so the
        // horizontal extent stays the same on any screen shape.
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize / GetComponent<Camera>().aspect * mBaseAspectRatio;
        mSecondCamera.Startup(mBaseOrthoSize, GetComponent<Camera>().orthographicSize, GetComponent<Camera>());
        mSecondCamera.SetFadeValue(1);
        // The shared sound system is used when it exists; the serialized one is started only when
        // there is none.
        if (SoundSystem.sInstance)
        {
            mSoundSystem = SoundSystem.sInstance;
        }
        else
        {
            mSoundSystem.Startup();
        }

        StartCoroutine("TimedExecution");
    }

    IEnumerator TimedExecution()
    {
        SecondaryCamera.sInstance.FadeIn(0.8f, null);
        yield return new WaitForSeconds(0.7f);
        // The sequence stops here until the video reports its end through Delegate2.
        VideoPlayer.PlayVideo("AZOTEA 3", Delegate2, 0);
    }

    public void Delegate2()
    {
        StartCoroutine("TimedExecution2");
    }

    private IEnumerator TimedExecution2()
    {
        SecondaryCamera.sInstance.FadeOut(0.8f, null);
        yield return new WaitForSeconds(1.5f);

        yield return null;
        int currentMonday = 1;

        // A Monday number of 0 or less is saved as 1.
        if (GameData.GetMondayNumber() > 0)
        {
            currentMonday = GameData.GetMondayNumber();
        }

        XMLTextReader.Phrase p = XMLTextReader.GetPhrase(mLevelText);
        if (p == null)
        {
            Debug.Log("Error finding phrase");
        }
        // With no phrase the title text is empty, but the timing and level change still happen.
        mTextPrefab.text = p != null ? p.mText : string.Empty;
        mTextPrefab.Commit();

        mSoundSystem.Unlock();
        mSoundSystem.PlayMusicOnceFade(0.2f, mMusic, null);

        yield return new WaitForSeconds(6f);

        mTextPrefab.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(2f);

        mSoundSystem.FadeOut(0.9f, 0, null);

        yield return new WaitForSeconds(1f);
        mSoundSystem.StopMusic(false);
        // Both branches load mLevelName; only the saved Monday differs, the current one with game
        // data and 1 without.
        if (GameData.GetInstance() != null)
        {
            SaveGameManager.SetInt("Monday", currentMonday);

            GameData.ChangeLevel(mLevelName, false, null, 0f);
        }
        else
        {
            SaveGameManager.SetInt("Monday", 1);
            Application.LoadLevel(mLevelName);
        }
    }
}
