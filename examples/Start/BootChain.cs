// The screens of the boot chain as the host builds them: only the root objects whose scripts start each
// screen, with the references that the scripts look up, and the prefabs that the game loads by name (Prefabs).
// Tests build the same screens through this class.
using System.IO;
using UnityEngine;

public static class BootChain
{
	public const string kBoot = "Boot";
	public const string kIntro = "Intro";
	public const string kControls = "Controls";
	public const string kMenu = "MenuTest";

	// Registers the levels in build order and the data and expansion folders of a device.
	public static void Register(string dataPath)
	{
		EngineHost.DataPath = dataPath;
		string obbFolder = Path.Combine(dataPath, "obb");
		Directory.CreateDirectory(obbFolder);
		string mainObb = Path.Combine(obbFolder, "main.1.game.obb");
		if (!File.Exists(mainObb))
			File.WriteAllBytes(mainObb, new byte[0]);
		GooglePlayDownloader.ExpansionFilePath = obbFolder;

		EngineHost.RegisterLevel(kBoot, BuildBoot);
		EngineHost.RegisterLevel(kIntro, BuildIntro);
		EngineHost.RegisterLevel(kControls, BuildControls);
		EngineHost.RegisterLevel(kMenu, BuildMenu);
		Prefabs.Register();
	}

	public static bool MenuIsUp()
	{
		return Application.loadedLevelName == kMenu && MenuController.IsActive();
	}

	static Camera NewCamera(string name)
	{
		GameObject go = new GameObject(name);
		go.tag = "MainCamera";
		go.AddComponent<AudioListener>();
		return go.AddComponent<Camera>();
	}

	public static void BuildBoot()
	{
		NewCamera("Main Camera");
		new GameObject("Startup").AddComponent<StartupResolution>().background = new Texture2D(1, 1);
		// The Steam client's manager lives from the first screen on.
		new GameObject("SteamManager").AddComponent<SteamManager>();
	}

	public static void BuildIntro()
	{
		Camera camera = NewCamera("Main Camera");

		NewVideoPlayer(
			new VideoPlayer.VideoSetup { mName = "Cyderix", mVideo = "Cyderix.mp4" },
			new VideoPlayer.VideoSetup { mName = "Logo", mVideo = "Logo.mp4" });

		GameObject fadePlane = new GameObject("FadePlane");
		fadePlane.AddComponent<MeshRenderer>();
		GameObject logo = new GameObject("Logo");
		LogoAnimation logoAnimation = logo.AddComponent<LogoAnimation>();

		// IntroScript sends ShowLogo to its own object, where BlendGameLogo answers it.
		GameObject intro = new GameObject("Intro");
		intro.SetActive(false);
		BlendGameLogo blend = intro.AddComponent<BlendGameLogo>();
		blend.mCamera = camera;
		blend.mLogoAnimation = logoAnimation;
		blend.mFadePlane = fadePlane.transform;
		intro.AddComponent<IntroScript>();
		intro.SetActive(true);
	}

	public static void BuildControls()
	{
		NewCamera("Main Camera");
		GameObject controls = new GameObject("Controls");
		controls.AddComponent<ControlsLevel>();
		// The control modes as the menu's options offer them: their Startup stores the mode on the first run.
		Prefabs.ControlModes(controls.transform);
	}

	// The menu screen: an instance of the menu prefab with the menu daemon beside it, which opens the menu again on
	// its key over a game.
	public static void BuildMenu()
	{
		NewCamera("Main Camera");
		Object.Instantiate(Resources.Load(Prefabs.kMenu)).name = Prefabs.kMenu;
		new GameObject("MenuDaemon").AddComponent<MenuDaemon>();

		// The fade camera that a new game fades out through, started over the menu camera.
		NewFadeCamera().Startup(1f, 1f, MenuController.GetInstance().mCamera);
	}

	// The video rig: a camera with the player, its media control on a child.
	public static VideoPlayer NewVideoPlayer(params VideoPlayer.VideoSetup[] videos)
	{
		GameObject videoObject = new GameObject("Video");
		videoObject.AddComponent<Camera>().enabled = false;
		videoObject.AddComponent<MeshRenderer>();
		videoObject.AddComponent<AudioSource>();
		GameObject control = new GameObject("MediaPlayer");
		control.transform.parent = videoObject.transform;
		VideoPlayer video = videoObject.AddComponent<VideoPlayer>();
		video.mPlayerControl = control.AddComponent<MediaPlayerCtrl>();
		video.mVideos = videos;
		return video;
	}

	// The HUD camera that fades the screen, not yet started.
	public static SecondaryCamera NewFadeCamera()
	{
		GameObject hud = new GameObject("SecondaryCamera");
		hud.AddComponent<Camera>();
		GameObject fadeScreen = new GameObject("FadeScreen");
		fadeScreen.transform.parent = hud.transform;
		fadeScreen.AddComponent<MeshRenderer>();
		SecondaryCamera secondary = hud.AddComponent<SecondaryCamera>();
		secondary.mFadeScreen = fadeScreen;
		secondary.mvFadeMaterial = new Material((Shader)null);
		return secondary;
	}
}
