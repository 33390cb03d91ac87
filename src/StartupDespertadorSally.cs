/*
 * Runs Sally's wake-up intro. After 1.5 s it shows the title phrase with music for 6 s, then
 * starts the "ManotazoSally" video. About 0.7 s into the video it stops the music and plays the
 * button clip on this object's AudioSource. The video's completion, Delegate2, waits 0.7 s and
 * then saves Monday 5 and loads mLevelName.
 */
using UnityEngine;
using System.Collections;
public class StartupDespertadorSally : MonoBehaviour {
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
	// Use this for initialization
	void Awake() {
        // The base volume is stored once so the FX scaling below is applied to the original value
        // every time.
        mvStartVolume = GetComponent<AudioSource>().volume;
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize / GetComponent<Camera>().aspect * mBaseAspectRatio;
        mSecondCamera.Startup(mBaseOrthoSize, GetComponent<Camera>().orthographicSize, GetComponent<Camera>());
        mSecondCamera.SetFadeValue(1);
        if (SoundSystem.sInstance) {
            mSoundSystem = SoundSystem.sInstance;
        } else {
            mSoundSystem.Startup();
        }
        
		StartCoroutine("TimedExecution");
	}
	IEnumerator TimedExecution() {
        
        // Unlike the other intros, it reads no Monday number; the day saved later is fixed at 5.
        yield return new WaitForSeconds(1.5f);
        yield return null;

        XMLTextReader.Phrase p = XMLTextReader.GetPhrase(mLevelText);
        
        if (p == null)
        {
            Debug.Log("Error finding phrase");
        }
		// A missing phrase gives an empty title but does not stop the sequence.
		mTextPrefab.text = p != null ? p.mText : string.Empty;
        mTextPrefab.Commit();
        
		mSoundSystem.Unlock();
		mSoundSystem.PlayMusicOnceFade (0.2f, mMusic, null);

		yield return new WaitForSeconds(6f);

        mTextPrefab.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(0.2f);

        // The coroutine keeps running while the video plays; the level change waits for the
        // video's callback.
        VideoPlayer.PlayVideo("ManotazoSally", Delegate2, 0);

        yield return  new WaitForSeconds(0.7f);

        // Unlock comes before StopMusic, and the click volume is the stored volume times the FX
        // setting.
        mSoundSystem.Unlock();
        mSoundSystem.StopMusic(false);
        GetComponent<AudioSource>().clip = mBoton;
        GetComponent<AudioSource>().volume = mvStartVolume * SoundReference.GetVolume(SoundReference.SourceType.FX);
        GetComponent<AudioSource>().Play();
    }

    public void Delegate2()
    {
        StartCoroutine("TimedExecution2");
    }

    private IEnumerator TimedExecution2()
    {
        yield return new WaitForSeconds(0.7f);

        // Both branches save the same Monday; they differ only in how mLevelName is loaded.
        if (GameData.GetInstance() != null)
        {
            SaveGameManager.SetInt("Monday", 5);

            GameData.ChangeLevel(mLevelName, false, null, 0f);
        }
        else
        {
            SaveGameManager.SetInt("Monday", 5);

            Application.LoadLevel(mLevelName);
        }
    }
    public delegate void Callback();
}
