/*
 * Plays VideoPlayer, PlayVideoOnAwake and WagonVideo against files that can't play and checks when
 * and how often each hands on: a video without sound ends at once, one with an audio clip ends
 * after that clip, and PlayVideoOnAwake changes level. Objects come from BootChain, and time moves
 * only through EngineHost frames and seconds.
 */
using UnityEngine;
using Xunit;

// There are no video files here, and a video that can't play hands on to what follows it.
public class VideoTests : EngineTest
{
	/// <summary>
	/// Returns a started fade camera, passing the camera's orthographic size as both sizes.
	/// </summary>
	internal static SecondaryCamera NewSecondaryCamera()
	{
		SecondaryCamera second = BootChain.NewFadeCamera();
		Camera camera = second.GetComponent<Camera>();
		second.Startup(camera.orthographicSize, camera.orthographicSize, camera);
		return second;
	}

	[Fact]
	public void AVideoThatCantPlayHandsOnAtOnceOrWhenItsSoundHasPlayed()
	{
		BootChain.NewVideoPlayer(
			new VideoPlayer.VideoSetup { mName = "Logo", mVideo = "Logo.mp4" },
			new VideoPlayer.VideoSetup { mName = "AZOTEA 3", mVideo = "Azotea3.mp4", mAudio = AudioClip.Create("azotea", 2f) });
		int logoEnds = 0;
		// Logo has no audio clip, so its callback runs within five frames.
		VideoPlayer.PlayVideo("Logo", delegate { logoEnds++; });
		EngineHost.RunFrames(5);
		Assert.Equal(1, logoEnds);
		Assert.False(VideoPlayer.IsPlaying());

		bool roofEnded = false;
		VideoPlayer.PlayVideo("AZOTEA 3", delegate { roofEnded = true; });
		// The 2-second clip sets the hand-over: not yet at 1.5 s, done by 2.5 s, and logoEnds
		// still 1 shows Logo's callback does not run again.
		EngineHost.RunSeconds(1.5f);
		Assert.False(roofEnded);
		EngineHost.RunSeconds(1f);
		Assert.True(roofEnded);
		Assert.Equal(1, logoEnds);
	}

	[Fact]
	public void AVideoOnAwakeStartsItsVoiceOverAfterItsDelayAndGoesToTheNextLevel()
	{
		GameConfiguration.SetString("audioLanguage", "es");
		AudioClip spanish = AudioClip.Create("trailer_es", 10f);
		AudioSource voice = null;
		EngineHost.RegisterLevel("Trailer", delegate
		{
			BootChain.NewVideoPlayer();
			GameObject trailer = new GameObject("Trailer");
			// Kept inactive until every field is set, so the component's awake sees the movie,
			// voice source and alternatives.
			trailer.SetActive(false);
			voice = trailer.AddComponent<AudioSource>();
			PlayVideoOnAwake onAwake = trailer.AddComponent<PlayVideoOnAwake>();
			onAwake.mMovie = "Trailer.mp4";
			onAwake.mOnFinishChangeLevel = true;
			onAwake.mLanguageAudioSource = voice;
			onAwake.mAlternatives = new PlayVideoOnAwake.LanguageAudioAlternative[]
			{
				new PlayVideoOnAwake.LanguageAudioAlternative { mLanguage = "en", mAudio = AudioClip.Create("trailer_en", 10f) },
				new PlayVideoOnAwake.LanguageAudioAlternative { mLanguage = "es", mAudio = spanish }
			};
			trailer.SetActive(true);
		});
		EngineHost.RegisterLevel("Menu", null);
		EngineHost.LoadLevel("Trailer");

		// The voice-over is still silent 0.9 s after the load, then starts with the clip matching
		// the configured "es".
		EngineHost.RunSeconds(0.9f);
		Assert.False(voice.isPlaying);
		Assert.True(EngineHost.RunUntil(() => voice.isPlaying, 10));
		Assert.Same(spanish, voice.clip);
		Assert.Equal("Trailer", Application.loadedLevelName);
		// mOnFinishChangeLevel moves on to Menu, registered with no builder.
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Menu", 10));
	}

	[Fact]
	public void TheWagonRideHandsBackOnceWhenItsVideoCantPlay()
	{
		NewSecondaryCamera();
		BootChain.NewVideoPlayer(new VideoPlayer.VideoSetup { mName = "vagon", mVideo = "vagon.mp4" });
		WagonVideo wagon = new GameObject("Wagon").AddComponent<WagonVideo>();
		int ends = 0;
		wagon.RunWagonAnimation(delegate { ends++; });

		// The player keeps the last frame a second before handing back.
		EngineHost.RunSeconds(1f);
		Assert.Equal(0, ends);
		EngineHost.RunSeconds(1f);
		Assert.Equal(1, ends);
		// Two more seconds show the callback runs only once.
		EngineHost.RunSeconds(2f);
		Assert.Equal(1, ends);

		// The game fades in after the ride; a click then finds the ride over.
		InputManager.GetInstance();
		SecondaryCamera.sInstance.FadeIn(0.1f);
		EngineHost.RunSeconds(0.2f);
		// A click after the fade-in must not start the ride's callback again.
		EngineHost.Click(Vector3.zero, 0);
		EngineHost.RunSeconds(1f);
		Assert.Equal(1, ends);
	}
}
