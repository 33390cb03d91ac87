/*
 * Shows a level title card and then moves on to the next level. Awake scales the camera, starts
 * the secondary camera and uses the shared sound system when one exists, otherwise the serialized
 * one. The TimedExecution coroutine shows the phrase with music for 6 s, fades the music, saves
 * the Monday number and loads the level.
 */
using UnityEngine;
using System.Collections;
public class StartupCallejon : MonoBehaviour {
    public SecondaryCamera mSecondCamera;
    public tk2dTextMesh mTextPrefab;
    public int mLevelText;
    public AudioClip mMusic;
    public SoundSystem mSoundSystem;
    public string mLevelName = string.Empty;
    public float mBaseOrthoSize = 82.4f;
    public float mBaseAspectRatio = 16.0f / 9.0f;
    // Use this for initialization
    void Awake() {
        // Keeps the view width at the 16:9 value: for size 90 on a 4:3 screen, 90 / 1.333 × 1.778
        // = 120, a taller view instead of a cropped width.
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
        // Waits one frame before reading game data.
        yield return null;
        int currentMonday = 1;
        Vector3 newPosition = SecondaryCamera.sInstance.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
        newPosition.z = -9;
        // A Monday number of 0 or less falls back to 1.
        if(GameData.GetMondayNumber() > 0 ) {
            currentMonday = GameData.GetMondayNumber();
        }
       
        XMLTextReader.Phrase p = XMLTextReader.GetPhrase(mLevelText);
        if (p == null)
        {
            Debug.Log("Error finding phrase");
        }
        // A missing phrase leaves the text empty and the sequence goes on.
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
        yield return null;
    
        // With game data, the real Monday number is saved and the named level is loaded; without
        // it, Monday 1 is saved and the next scene in the build order is loaded.
        if(GameData.GetInstance() != null) {
            SaveGameManager.SetInt("Monday", currentMonday);

            GameData.ChangeLevel(mLevelName, false, null, 0f);
        } else {
            SaveGameManager.SetInt("Monday", 1);

            Application.LoadLevel(Application.loadedLevel + 1);
        }
    }
    public delegate void Callback();
}
