/*
 * Tests the sound system and sound references by advancing simulated time with EngineHost and
 * checking each AudioSource's clip, volume and playing state. NewEffect lists one effect in its
 * own SoundReference so that Play and Stop can find it by code. The voices test changes the static
 * EngineHost.ResourcesPath, and Dispose puts back the value captured in mGameResources. The title
 * card test registers BuildAlarmClockCard as a level builder; loading that level fills mTitle,
 * mHand and mButton, which the test then reads.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Music and effects at the configured volumes, music events, effect fades and voice sections.
public class SoundTests : EngineTest
{
	/// <summary>
	/// Captured when the test object is built, before any test body can change the path.
	/// </summary>
	readonly string mGameResources = EngineHost.ResourcesPath;

	/// <summary>
	/// Restores the path before base disposal, so the voices folder set by one test does not carry
	/// into the next.
	/// </summary>
	public override void Dispose()
	{
		EngineHost.ResourcesPath = mGameResources;
		base.Dispose();
	}

	static SoundSystem StartMusic()
	{
		SoundSystem music = SoundSystem.GetInstance();
		music.Startup();
		return music;
	}

	/// <summary>
	/// Each call adds another "Sounds" object whose only config is this effect: a clip of the given
	/// length in seconds on its own AudioSource, with the given fade times.
	/// </summary>
	static AudioSource NewEffect(string code, float length, float fadeIn, float fadeOut)
	{
		AudioSource source = new GameObject(code).AddComponent<AudioSource>();
		SoundReference.SoundConfigs config = new SoundReference.SoundConfigs();
		config.mCode = code;
		config.mClip = AudioClip.Create(code, length);
		config.mAudioSource = source;
		config.mFadeIn = fadeIn;
		config.mFadeOut = fadeOut;
		SoundReference effects = new GameObject("Sounds").AddComponent<SoundReference>();
		effects.mSoundConfigs = new SoundReference.SoundConfigs[] { config };
		return source;
	}

	[Fact]
	public void MusicAndEffectsFollowTheConfiguredVolumes()
	{
		// Both sliders' keys are set to 0.5, so music plays at 0.6 × 0.5 = 0.3 and effects at 0.5
		// × kFX_COMPENSATION.
		GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.Music), 0.5f);
		GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.FX), 0.5f);
		AudioSource music = StartMusic().GetComponent<AudioSource>();
		Assert.Equal(0.6f * 0.5f, music.volume, 3);
		AudioSource door = NewEffect("door", 1f, 0f, 0f);
		SoundReference.Play("door");
		Assert.Equal(0.5f * SoundReference.kFX_COMPENSATION, door.volume, 3);

		// The menu's sliders change what plays now as a new play would.
		SliderButton musicSlider = new GameObject("MusicSlider").AddComponent<SliderButton>();
		// Left in its default mode, which the next assert shows drives the music: 1 × 0.6 = 0.6.
		musicSlider.SetVolume(1f);
		Assert.Equal(0.6f, music.volume, 3);
		SliderButton fxSlider = new GameObject("FXSlider").AddComponent<SliderButton>();
		fxSlider.mMode = SliderButton.ButtonMode.FX;
		fxSlider.SetVolume(0.25f);
		Assert.Equal(0.25f * SoundReference.kFX_COMPENSATION, door.volume, 3);
	}

	[Fact]
	public void AMusicEventFadesInLocksOthersOutAndThenRestoresTheTrack()
	{
		SoundSystem music = StartMusic();
		AudioSource source = music.GetComponent<AudioSource>();
		AudioClip street = AudioClip.Create("street", 60f);
		AudioClip sting = AudioClip.Create("sting", 3f);
		music.PlayMusic(street);
		EngineHost.RunSeconds(1f);

		// Each of the event's times is 0.5 s, so after 1.5 s the 3 s sting plays at the normal
		// volume.
		music.MusicEvent(sting, 0.5f, 0.5f);
		EngineHost.RunSeconds(1.5f);
		Assert.Same(sting, source.clip);
		Assert.True(source.isPlaying);
		Assert.Equal(music.mNormalVolume, source.volume, 3);
		// While the event holds its lock, a new track request leaves the sting in place.
		music.PlayMusic(AudioClip.Create("other", 60f));
		Assert.Same(sting, source.clip);

		// After 4.5 s in all, the 3 s sting and its times are over, the lock is released and the
		// street track plays again.
		EngineHost.RunSeconds(3f);
		Assert.False(music.IsLocked());
		Assert.Same(street, source.clip);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void AMusicEventRestoresTheTrackAudiblyWhenItsFadeOutTakesAFrameMore()
	{
		SoundSystem music = StartMusic();
		AudioSource source = music.GetComponent<AudioSource>();
		music.PlayMusic(AudioClip.Create("street", 60f));
		EngineHost.RunSeconds(1f);
		// Here a 0.3 s fade-out needs one frame more than its time.
		music.MusicEvent(AudioClip.Create("sting", 1f), 0.3f, 0.1f);
		// Two seconds cover the 1 s sting and both times, so the restored track must be back at
		// its normal volume, not stuck at a faded level.
		EngineHost.RunSeconds(2f);
		Assert.True(source.isPlaying);
		Assert.Equal(music.mNormalVolume, source.volume, 3);
	}

	[Fact]
	public void AnEffectFadingInAboveFullVolumeFadesOutAtItsEndAndCallsBack()
	{
		AudioSource alarm = NewEffect("alarm", 2f, 0.5f, 0.5f);
		bool ended = false;
		SoundReference.Play("alarm", delegate { ended = true; });
		EngineHost.RunSeconds(1f);
		// One second into a 2 s clip with a 0.5 s fade-in, the volume reads 1, the top of
		// AudioSource's range.
		Assert.Equal(1f, alarm.volume, 3);
		Assert.False(ended);

		Assert.True(EngineHost.RunUntil(() => ended, 60));
		Assert.False(alarm.isPlaying);
	}

	[Fact]
	public void AnEffectPlayedAgainOrStoppedIsTimedOnlyByItsLastPlay()
	{
		AudioSource knock = NewEffect("knock", 2f, 0f, 0f);
		int first = 0, second = 0, stopped = 0;
		SoundReference.Play("knock", delegate { first++; });
		// The second play starts at 1 s, so its clip runs to 3 s; at 2.5 s the sound still plays
		// and neither callback has run.
		EngineHost.RunSeconds(1f);
		SoundReference.Play("knock", delegate { second++; });
		EngineHost.RunSeconds(1.5f);
		Assert.True(knock.isPlaying);
		Assert.Equal(0, first + second);
		Assert.True(EngineHost.RunUntil(() => second == 1, 60));
		EngineHost.RunSeconds(1f);
		// The first play's callback, due at 2 s, never runs after the replay.
		Assert.Equal(0, first);
		Assert.Equal(1, second);

		SoundReference.Play("knock", delegate { stopped++; });
		// Stopped at once, this play's callback does not run within the next 3 s.
		SoundReference.Stop("knock");
		EngineHost.RunSeconds(3f);
		Assert.Equal(0, stopped);

		// Stopped while it waits on its start delay, it never starts.
		SoundReference.GetConfig("knock").mStartDelay = 1f;
		SoundReference.Play("knock");
		EngineHost.RunSeconds(0.5f);
		SoundReference.Stop("knock");
		EngineHost.RunSeconds(1f);
		Assert.False(knock.isPlaying);
	}

	[Fact]
	public void AVoicesSectionComesFromTheIndexOfTheCurrentAudioLanguage()
	{
		// The languages are the game's; the merged voice files' indexes are test data.
		LanguageManager.SGetAudioLanguageString();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "voices");
		// With the default language's index, this clip's section lasts 1.75 s.
		Assert.Equal(1.75f, AudioSplitInfo.GetClipInfo("1010002").length, 3);

		// In Spanish, the same clip id maps to a different section: it starts at 2 s and lasts 1.5
		// s.
		LanguageManager.SSetAudioLanguageString("es");
		AudioSplitInfo.AudioTimeInfo spanish = AudioSplitInfo.GetClipInfo("1010002");
		Assert.Equal(2f, spanish.begin, 3);
		Assert.Equal(1.5f, spanish.length, 3);
	}

	/// <summary>
	/// These fields are filled when the level builder runs and are read by the title card test.
	/// </summary>
	tk2dTextMesh mTitle;
	tk2dAnimatedSprite mHand;
	AudioSource mButton;

	// The first day's title card: the day's title with music, then the alarm clock's hand hits the button.
	void BuildAlarmClockCard()
	{
		SecondaryCamera second = VideoTests.NewSecondaryCamera();
		GameObject title = new GameObject("Title");
		title.AddComponent<MeshRenderer>();
		mTitle = title.AddComponent<tk2dTextMesh>();

		// The hand's clip hits the button twice.
		tk2dSpriteAnimationFrame hit = new tk2dSpriteAnimationFrame();
		hit.triggerEvent = true;
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.fps = 10f;
		clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
		// The same triggering frame appears twice, so at 10 fps the 0.3 s clip fires two events.
		clip.frames = new tk2dSpriteAnimationFrame[] { hit, new tk2dSpriteAnimationFrame(), hit };
		GameObject hand = new GameObject("Hand");
		tk2dSpriteAnimation library = hand.AddComponent<tk2dSpriteAnimation>();
		library.clips = new tk2dSpriteAnimationClip[] { clip };
		mHand = hand.AddComponent<tk2dAnimatedSprite>();
		mHand.anim = library;

		GameObject card = new GameObject("Despertador");
		// The card stays inactive until every field is set, so its components see them filled when
		// activation runs them.
		card.SetActive(false);
		card.AddComponent<Camera>().orthographicSize = 82.4f;
		mButton = card.AddComponent<AudioSource>();
		mButton.volume = 0.8f;
		StartupDespertador despertador = card.AddComponent<StartupDespertador>();
		despertador.mSecondCamera = second;
		despertador.mTextPrefab = mTitle;
		despertador.mSprite = mHand;
		despertador.mSoundSystem = new GameObject("SoundSystem").AddComponent<SoundSystem>();
		despertador.mMusic = AudioClip.Create("title", 5f);
		despertador.mBoton = AudioClip.Create("button", 0.5f);
		// One level text id; the test expects it to show as "Day one".
		despertador.mLevelText = new int[] { 1100100001 };
		card.SetActive(true);
	}

	[Fact]
	public void TheTitleCardKeepsItsButtonVolumeOnEveryHitAndGoesToTheFirstLevel()
	{
		GameConfiguration.SetFloat(SliderButton.GetConfigString(SliderButton.ButtonMode.FX), 0.5f);
		EngineHost.RegisterLevel("Despertador", BuildAlarmClockCard);
		// A null builder registers an empty level, which is enough for the level change to be
		// seen.
		EngineHost.RegisterLevel("dormitorioRandal", null);
		EngineHost.LoadLevel("Despertador");
		EngineHost.RunFrames(2);
		Assert.Equal("Day one", mTitle.text);

		// Waits for the hand's clip to play out; after both hits the button keeps 0.8 × 0.5.
		Assert.True(EngineHost.RunUntil(() => mHand.CurrentClip != null && !mHand.Playing, 400));
		Assert.Equal(0.8f * 0.5f, mButton.volume, 3);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "dormitorioRandal", 200));
		// After the card, the game counts its first Monday.
		Assert.Equal(1, GameData.GetMondayNumber());
	}
}
