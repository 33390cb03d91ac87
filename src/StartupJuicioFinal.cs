/*
 * Runs the title card before the final judgement level. After 1.5 s it reads the phrase; if the
 * phrase is missing it changes level at once and ends. Otherwise it shows the phrase with music
 * for 6 s, hides it, stops the music and plays the button clip. There is no video here, so
 * Delegate2 is called directly, and it loads mLevelName 0.7 s later with Monday saved as 7.
 */
using UnityEngine;
using System.Collections;

public class StartupJuicioFinal : MonoBehaviour
{
    public SecondaryCamera mSecondCamera;
    public tk2dTextMesh mTextPrefab;
    public int mLevelText;
    public AudioClip mMusic;
    public SoundSystem mSoundSystem;
    public AudioClip mBoton;
    public float mBaseOrthoSize = 82.4f;
    public float mBaseAspectRatio = 16.0f / 9.0f;

    public string mLevelName = string.Empty;
    private float mvStartVolume;
 
    public delegate void Callback();

    void Awake()
    {
        // The AudioSource volume is captured before anything changes it, as the base for FX
        // scaling.
        mvStartVolume = GetComponent<AudioSource>().volume;
        // Converts the authored size to the 16:9 base so the view width stays the same on any
        // aspect ratio.
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize / GetComponent<Camera>().aspect * mBaseAspectRatio;
        mSecondCamera.Startup(mBaseOrthoSize, GetComponent<Camera>().orthographicSize, GetComponent<Camera>());
        mSecondCamera.SetFadeValue(1);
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
        yield return new WaitForSeconds(1.5f);

        yield return null;

        XMLTextReader.Phrase p = XMLTextReader.GetPhrase(mLevelText);
        // A missing phrase logs its id and skips the card entirely; this path calls
        // GameData.ChangeLevel and saves no Monday.
        if (p == null)
        {
            Debug.Log("Error finding phrase " + mLevelText);
            GameData.ChangeLevel(mLevelName, false, null, 0f);
            yield break;
        }
        mTextPrefab.text = p.mText;
        mTextPrefab.Commit();

        mSoundSystem.Unlock();
        mSoundSystem.PlayMusicOnceFade(0.2f, mMusic, null);

        yield return new WaitForSeconds(6f);

        mTextPrefab.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(0.2f);


        // The music is unlocked and stopped before the button clip plays, so only the clip is
        // heard.
        mSoundSystem.Unlock();
        mSoundSystem.StopMusic(false);
        GetComponent<AudioSource>().clip = mBoton;
        GetComponent<AudioSource>().volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
        GetComponent<AudioSource>().Play();
        // Called directly, not from a video callback, so the level change comes 0.7 s after the
        // click starts.
        Delegate2();
    }

    public void Delegate2()
    {
        StartCoroutine("TimedExecution2");
    }

    private IEnumerator TimedExecution2()
    {
        yield return new WaitForSeconds(0.7f);

        // Both branches save Monday 7; only the way the level is loaded differs.
        if (GameData.GetInstance() != null)
        {
            SaveGameManager.SetInt("Monday", 7);

            GameData.ChangeLevel(mLevelName, false, null, 0f);
        }
        else
        {
            SaveGameManager.SetInt("Monday", 7);

            Application.LoadLevel(mLevelName);
        }
    }
}
