/*
 * Runs the alarm-clock intro for the current Monday. It picks that day's title text and first
 * level from arrays indexed by Monday − 1, plays music under the text for 6 s, then fades in and
 * plays the hand animation, whose event frame stops the music and plays a button click. Before it
 * loads the level it destroys the sound system's GameObject. mLevelText and mFirstLevelName need
 * at least as many entries as the highest Monday number.
 */
using UnityEngine;
using System.Collections;
public class StartupDespertador : MonoBehaviour {
    public SecondaryCamera mSecondCamera;
    public tk2dAnimatedSprite mSprite;
    /// <summary>
    /// Not read by the code shown here.
    /// </summary>
    public Vector3 mArmDestination = new Vector3( -410.6887f, -0.8408f, 281 );
	public tk2dTextMesh mTextPrefab;
    public int[] mLevelText;
	public AudioClip mMusic;	
	public SoundSystem mSoundSystem;
    public AudioClip mBoton;
    public string[] mFirstLevelName;
    public string mNextLevel = "dormitorioRandal";
    public float mMondayTime = 4.0f;
    public float mBaseOrthoSize = 82.4f;
    public float mBaseAspectRatio = 16.0f/9.0f;
    /// <summary>
    /// Phrase id used whenever the Monday's mLevelText entry equals 8.
    /// </summary>
    public long mLastLevelText = 8100110882;
    private float mvStartVolume;
	// Use this for initialization
	void Awake() {
        // The original volume is captured once, so each FX scaling in ManoEventCallback starts
        // from it rather than from an already scaled value.
        mvStartVolume = GetComponent<AudioSource>().volume;
        GetComponent<Camera>().orthographicSize = GetComponent<Camera>().orthographicSize / GetComponent<Camera>().aspect * mBaseAspectRatio;
        mSecondCamera.Startup(mBaseOrthoSize, GetComponent<Camera>().orthographicSize, GetComponent<Camera>());
        mSecondCamera.SetFadeValue(1);
        if(SoundSystem.sInstance) {
            mSoundSystem = SoundSystem.sInstance;
        } else {
            mSoundSystem.Startup();
        }
        
		StartCoroutine("TimedExecution");
	}
	IEnumerator TimedExecution() {
		yield return null;
        int currentMonday = 1;
		
        Vector3 newPosition = SecondaryCamera.sInstance.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f ,0));
        newPosition.z = -9;
        // A Monday number of 0 or less stays 1, so the array index is 0.
        if(GameData.GetMondayNumber() > 0 ) {
            currentMonday = GameData.GetMondayNumber();
        }
        XMLTextReader.Phrase p;
       
        // Monday 3 reads mLevelText[2], unless that entry is 8, in which case mLastLevelText is
        // used.
        if (mLevelText[currentMonday -1] != 8)
        {
            p = XMLTextReader.GetPhrase(mLevelText[currentMonday -1]);
        }
        else
        {
            p = XMLTextReader.GetPhrase(mLastLevelText);
        }

        if (p == null)
        {
            Debug.Log("Error finding phrase");
        }
		// Without a phrase the text mesh keeps whatever text it had.
		if (p != null) mTextPrefab.text = p.mText;
        mTextPrefab.Commit();
        
		mSoundSystem.Unlock();
		mSoundSystem.PlayMusicOnceFade (0.2f, mMusic, null);

		yield return new WaitForSeconds(6f);

        mTextPrefab.GetComponent<Renderer>().enabled = false;

        yield return new WaitForSeconds(0.2f);

        SecondaryCamera.sInstance.FadeIn(0.9f, null);

        yield return new WaitForSeconds(0.5f);

        // The delegate is set before Play() so the button event on the early frames is not missed.
        mSprite.animationEventDelegate = ManoEventCallback;
        mSprite.Play();

        yield return new WaitForSeconds(1f);

        SecondaryCamera.sInstance.FadeOut(1f, null);
       
        yield return new WaitForSeconds(1.2f);

        // Destroys whatever instance mSoundSystem refers to, including the shared
        // SoundSystem.sInstance when it was adopted in Awake.
        DestroyImmediate(mSoundSystem.gameObject);

        if(GameData.GetInstance() != null) {
            SaveGameManager.SetInt("Monday", currentMonday);

            // The level name comes from the same Monday index as the text, e.g. Monday 3 loads
            // mFirstLevelName[2].
            GameData.ChangeLevel(mFirstLevelName[currentMonday - 1], false, null, 0f);
        } else {
            SaveGameManager.SetInt("Monday", 1);

            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
    public void ManoEventCallback( tk2dAnimatedSprite sprite , tk2dSpriteAnimationClip animation , tk2dSpriteAnimationFrame frame , int clip  ) {
        // Only frames whose eventInt is 0 act; the click plays at the start volume scaled by the
        // FX volume setting.
        if(frame.eventInt == 0) {
			
			mSoundSystem.Unlock();
			mSoundSystem.StopMusic (false);
			GetComponent<AudioSource>().volume = mvStartVolume		* SoundReference.GetVolume( SoundReference.SourceType.FX );
			GetComponent<AudioSource>().PlayOneShot(mBoton);
		}
	}
    public delegate void Callback();
}
