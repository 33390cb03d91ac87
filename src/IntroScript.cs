/*
 * Runs the start-up sequence. On Awake it fills in any missing configuration defaults, sets the
 * text language, starts the sound system and launches the VideoPlay coroutine. VideoPlay waits for
 * the video player, plays up to two videos that a touch can stop, then starts the music and sends
 * ShowLogo to this object. Video completion is reported through the FinishedVideo callback, which
 * sets the flag the coroutine polls.
 */
using System;
using System.Collections;
using UnityEngine;

public class IntroScript : MonoBehaviour
{
  #region ACCESSORS
  public AudioClip mMusic;
  public float mMusicDelay = 1.5f;
  
  public bool mFinishedVideo;
  public string mFirstLogo = "Cyderix";
  public string kDefaultLanguage = "it";

  /// <summary>
  /// When false, mOverridedLanguage is used instead of the device language to pick the language
  /// defaults below.
  /// </summary>
  public bool mUseSystemLanguage = true;
  public SystemLanguage mOverridedLanguage = SystemLanguage.Spanish;
  #endregion

  #region METHODS
  void Awake ()
  {
    Cursor.visible = false;
    GameConfiguration.GetInstance();

	  // Set whenever a missing key is filled in, so the configuration is written at most once, and
	  // only on a run that added something.
	  bool configSet = false;
	  SystemLanguage sysLanguage = Application.systemLanguage;
	  if (!mUseSystemLanguage)
	  {
	     sysLanguage = mOverridedLanguage;
	  }
	  
	  if (!GameConfiguration.Contains(TextUI.kSubtitlesConfigDeactivate))
	  {
	    GameConfiguration.SetBool(TextUI.kSubtitlesConfigDeactivate, false);
        configSet = true;
	  }

	  if (!GameConfiguration.Contains("ScrollInventory"))
	  {
	    GameConfiguration.SetBool("ScrollInventory", true);
        configSet = true;
	  }

	  if (!GameConfiguration.Contains(IZonesManager.kAIDString))
	  {
     GameConfiguration.SetBool(IZonesManager.kAIDString, true);
        configSet = true;
	  }
	  
	  // Language keys are filled only when absent, so a language already saved is kept over the
	  // device language.
	  if (!GameConfiguration.Contains("textLanguage"))
	  {
	    SetSystemTextLanguage(sysLanguage);
        configSet = true;
	  }

	  if (!GameConfiguration.Contains("audioLanguage"))
	  {
	    SetSystemAudioLanguage(sysLanguage);
        configSet = true;
	  }
	  
	  if (configSet)
	  {
	    GameConfiguration.WriteConfig();
	  }
	  // Phrases are read in the configured text language.
	  LanguageManager.SSetTextLanguageString(GameConfiguration.GetString("textLanguage"));

    SoundSystem.GetInstance().Startup();
    StartCoroutine("VideoPlay");
  }
  
  IEnumerator VideoPlay ()
  {
  	bool cancelled = false;
  	Time.timeScale = 1.0f;
    // The coroutine yields one frame at a time until the video player reports it is ready.
    while ( !VideoPlayer.IsInitialized() )
    {
      yield return null;
    }

    if (!String.IsNullOrEmpty(mFirstLogo))
    {
      // Touching during the first video stops it and marks the sequence cancelled, which also
      // skips the second video.
      VideoPlayer.PlayVideo(mFirstLogo, FinishedVideo, 0.0f, true);
      mFinishedVideo = false;
      while (!mFinishedVideo)
      {
        InputManager.UpdateInput();
        if (Input.touchCount > 0 )
        {
          cancelled = true;
          VideoPlayer.StopVideo();
        }
        yield return null;
      }
    }
    
    // The second video plays when the first was not cancelled or when mFirstLogo is empty. Unlike
    // the first, it also stops on escape.
    if(!cancelled || String.IsNullOrEmpty(mFirstLogo) )
    {
      mFinishedVideo = false;
      VideoPlayer.PlayVideo("Logo", FinishedVideo, 0.0f, true);
      while (!mFinishedVideo)
      {
        InputManager.UpdateInput();
        if (InputManager.IsEscapePressed() || Input.touchCount > 0 )
        {
          VideoPlayer.StopVideo();
        }
        yield return null;
      }
      
    }
    
    // Music starts only after every video loop has ended, that is after FinishedVideo has been
    // called for each video played.
    SoundSystem.GetInstance().MusicEvent(mMusic, 0.0f, 1.0f, false, true, true);
    SendMessage("ShowLogo");
  }
  
  IEnumerator MusicDelay ()
  {  
    // Waits mMusicDelay seconds, 1.5 by default, before starting mMusic.
    yield return new WaitForSeconds(mMusicDelay);
    
    SoundSystem.GetInstance().MusicEvent(mMusic, 0.0f, 5.0f, false, true, true);
  }
  #endregion

  public void FinishedVideo ()
  {
    mFinishedVideo = true;
  }

  public void SetSystemTextLanguage(SystemLanguage sysLanguage)
  {
	  // Five device languages map to their own two-letter codes; any other, for example Japanese,
	  // stores kDefaultLanguage.
	  switch (sysLanguage)
	  {
      case SystemLanguage.Spanish :
	        GameConfiguration.SetString("textLanguage", "es");
	        break;
	     case SystemLanguage.German:
	        GameConfiguration.SetString("textLanguage", "de");
	        break;
	     case SystemLanguage.English:
	        GameConfiguration.SetString("textLanguage", "en");
	        break;
	     case SystemLanguage.French:
	        GameConfiguration.SetString("textLanguage", "fr");
	        break;
      case SystemLanguage.Russian:
	        GameConfiguration.SetString("textLanguage", "ru");
	        break;
	     default:
	        GameConfiguration.SetString("textLanguage", kDefaultLanguage);
	        break;
	  }
  }
  
  public void SetSystemAudioLanguage(SystemLanguage sysLanguage)
  {
	  // Only Spanish, German and English get their own audio code. French and Russian store "en",
	  // and every other language stores kDefaultLanguage.
	  switch (sysLanguage)
	  {
      case SystemLanguage.Spanish :
	         GameConfiguration.SetString("audioLanguage", "es");
	         break;
	     case SystemLanguage.German:
	        GameConfiguration.SetString("audioLanguage", "de");
	        break;
	     case SystemLanguage.English:
	        GameConfiguration.SetString("audioLanguage", "en");
	        break;
	     case SystemLanguage.French:
	        GameConfiguration.SetString("audioLanguage", "en");
	        break;
      case SystemLanguage.Russian:
	        GameConfiguration.SetString("audioLanguage", "en");
	        break;
	     default:
	        GameConfiguration.SetString("audioLanguage", kDefaultLanguage);
	        break;
	  }
  }
}
