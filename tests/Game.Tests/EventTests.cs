using System;
using System.IO;
using UnityEngine;
using Xunit;

// The event engine: events of Data/EventTests/events/evtest.xml run from zones, scene scripts,
// puppets, dialogue trees and the cinematics theater, as the game's own scripts join them.
public class EventTests : EngineTest
{
	const string kLevel = "evtest";

	readonly string mGameResources = EngineHost.ResourcesPath;

	public EventTests()
	{
		// The language list is read from the game's Resources before the texts of the test take over.
		new LanguageManager();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "EventTests");
		EngineHost.FrameTime = 0.1f;
		EngineHost.RegisterLevel(kLevel, null);
		EngineHost.LoadLevel(kLevel);
		new GameObject("GameData").AddComponent<GameData>().Startup();
	}

	public override void Dispose()
	{
		EngineHost.ResourcesPath = mGameResources;
		EngineHost.FrameTime = 1f / 30f;
		base.Dispose();
	}

	// A sprite whose library holds one clip that plays once.
	static tk2dAnimatedSprite Sprite(string name, string clip, int frames)
	{
		GameObject go = new GameObject(name);
		tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
		sprite.anim = go.AddComponent<tk2dSpriteAnimation>();
		tk2dSpriteAnimationFrame[] clipFrames = new tk2dSpriteAnimationFrame[frames];
		for (int i = 0; i < frames; i++)
			clipFrames[i] = new tk2dSpriteAnimationFrame { spriteId = i };
		sprite.anim.clips = new[] { new tk2dSpriteAnimationClip { name = clip, fps = 10f, frames = clipFrames, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once } };
		return sprite;
	}

	// The pawn shop's scene script, its thief sprite playing a clip of that many frames.
	static AnimacionesTiendaEmpenyos PawnShop(string name, int frames, Vector3 end)
	{
		AnimacionesTiendaEmpenyos shop = new GameObject(name).AddComponent<AnimacionesTiendaEmpenyos>();
		shop.mLadronSprite = Sprite(name + "Ladron", shop.mLadronAcercarseAnim, frames);
		shop.mLadronAcercarsePosition = end;
		return shop;
	}

	static InteractiveZone Zone(string id, params int[] events)
	{
		InteractiveZone zone = new GameObject(id).AddComponent<InteractiveZone>();
		zone.mID = id;
		zone.mEventsID = events;
		return zone;
	}

	// Looking at a zone runs its event, whose scene script plays its clip; the clip's end calls
	// the handler back, and the event goes on to its next action and ends.
	[Fact]
	public void AZoneEventRunsASceneScriptWhoseClipEndGoesOnToTheNextAction()
	{
		AnimacionesTiendaEmpenyos shop = PawnShop("TiendaEmpenyos", 4, new Vector3(120, -40, 0));
		InteractiveZone counter = Zone("Mostrador", 100);
		bool ended = false;
		bool cancelled = true;
		Persistence.GetEvent(100).mSecondaryCallback = delegate(bool c) { ended = true; cancelled = c; };

		Assert.True(counter.LeftClickDown(IEvent.EventMode.LOOK));
		Assert.True(shop.mLadronSprite.Playing);
		Assert.False(GameData.IsSetVariable("LadronEnMostrador"));

		Assert.True(EngineHost.RunUntil(() => ended, 20));
		Assert.False(cancelled);
		Assert.Equal(new Vector3(120, -40, 0), shop.mLadronSprite.transform.position);
		Assert.True(GameData.IsSetVariable("LadronEnMostrador"));
	}

	// A puppet's script, played through the character manager, calls its end callback when its clip ends.
	[Fact]
	public void APuppetScriptPlayedByNameCallsBackWhenItsClipEnds()
	{
		GameObject sally = new GameObject("Sally");
		sally.SetActive(false);
		CharacterCinematicInterface puppet = sally.AddComponent<CharacterCinematicInterface>();
		SallyIntroDrink drink = sally.AddComponent<SallyIntroDrink>();
		tk2dAnimatedSprite arms = Sprite("SallyBrazos", drink.mAnimName, 3);
		puppet.mCharacterName = "Sally";
		puppet.mBodyParts.mArmsControl = arms.gameObject.AddComponent<ArmsControl>();
		puppet.mScriptConfigs = new[] { new CinematicInterface.CustomScriptConfig { mCinematicName = "SallyBebe", mCustomCinematic = drink } };
		sally.SetActive(true);

		int calls = 0;
		CharacterCinematicInterfaceManager.Play("Sally", "SallyBebe", new CinematicInterface.PlayParameters { text = "0" }, delegate { calls++; });
		Assert.True(arms.Playing);
		Assert.Equal(0, calls);

		EngineHost.RunFrames(10);
		Assert.Equal(1, calls);
	}

	// An event's next step starts inside the callback of the step before it; when both steps belong to one scene
	// script, the second step's callback is still called when its clip ends.
	[Fact]
	public void TwoStepsInARowOfOneSceneScriptBothCallBack()
	{
		CharacterController2D.sInstance = new GameObject("Randal").AddComponent<CharacterController2D>();
		EP4CalleTrabajo street = new GameObject("CalleTrabajo").AddComponent<EP4CalleTrabajo>();
		street.mRandalPlacaAnim = "Placa";
		street.mRandalPlaca = Sprite("RandalPlaca", "Placa", 2);
		street.mRandalPlaca.gameObject.AddComponent<MeshRenderer>();
		tk2dSpriteAnimationClip show = street.mRandalPlaca.anim.clips[0];
		street.mRandalPlaca.anim.clips = new[] { show, new tk2dSpriteAnimationClip { name = "PlacaInv", fps = show.fps, frames = show.frames, wrapMode = show.wrapMode } };
		bool ended = false;
		Assert.True(Persistence.GetEvent(150).ExecuteActions(IEvent.EventMode.NORMAL, delegate(bool c) { ended = true; }));

		Assert.True(EngineHost.RunUntil(() => ended, 20));
		Assert.True(GameData.IsSetVariable("PlacaGuardada"));
	}

	// Randal hands Bruno the tape, then the soup: Bruno's clip starts at a frame of Randal's, and each
	// hand-over calls back once, when both clips have ended.
	[Fact]
	public void BrunosHandOversCallBackOnceWhenBothClipsHaveEnded()
	{
		GameObject player = new GameObject("Randal");
		CharacterController2D randal = player.AddComponent<CharacterController2D>();
		randal.mAnimatedSprite = Sprite("RandalWalk", "Idle", 1);
		randal.mAnimatedSprite.transform.parent = player.transform;
		randal.mAnimatedSprite.gameObject.AddComponent<MeshRenderer>();
		GameObject cinematic = new GameObject("RandalCinematic");
		cinematic.transform.parent = player.transform;
		cinematic.AddComponent<tk2dAnimatedSprite>();
		cinematic.AddComponent<MeshRenderer>();
		randal.mCinematicControl = cinematic.AddComponent<CharacterCinematicControl>();
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		new GameObject("GameManager").AddComponent<GameManager>();
		EngineHost.Frame();

		BrunosTest bruno = new GameObject("BrunosTest").AddComponent<BrunosTest>();
		bruno.mBrunoNPC = Zone("Bruno");
		bruno.mRandalGivesMeasureTapeAnimationName = "Metro";
		bruno.mRandalGivesLuckPotionAnimationName = "Sopa";
		bruno.mBrunoReceivesMeasureTapeAnimationName = "RecibeMetro";
		bruno.mBrunoReceivesLuckSoupAnimationName = "RecibeSopa";
		bruno.mBrunoRandalAnimatedSprite = Sprite("BrunoRandal", "Metro", 4);
		bruno.mBrunoAnimatedSprite = Sprite("Bruno", "RecibeMetro", 6);
		foreach (tk2dAnimatedSprite sprite in new[] { bruno.mBrunoRandalAnimatedSprite, bruno.mBrunoAnimatedSprite })
		{
			sprite.gameObject.AddComponent<MeshRenderer>();
			tk2dSpriteAnimationClip clip = sprite.anim.clips[0];
			sprite.anim.clips = new[] { clip, new tk2dSpriteAnimationClip { name = clip.name.Replace("Metro", "Sopa"), fps = clip.fps, frames = clip.frames, wrapMode = clip.wrapMode } };
		}
		bruno.mBrunoRandalAnimatedSprite.anim.clips[0].frames[1].eventInfo = "brunoMetro";
		bruno.mBrunoRandalAnimatedSprite.anim.clips[1].frames = new[] { new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame { eventInfo = "brunoBrebaje" }, new tk2dSpriteAnimationFrame(), new tk2dSpriteAnimationFrame() };

		int calls = 0;
		MessageInfo.MessageParameters parameters = new MessageInfo.MessageParameters(null, delegate { calls++; });
		bruno.RunRandalGivesMeasureTapeToBruno(parameters);
		EngineHost.RunSeconds(2f);
		Assert.Equal(1, calls);
		bruno.RunRandalGivesLuckSoupToBruno(parameters);
		EngineHost.RunSeconds(2f);
		Assert.Equal(2, calls);
	}

	// A scene script's step cancelled before it did anything still calls back, so the event goes on.
	[Fact]
	public void AConversationCancelledBeforeItsFirstLineLetsTheEventGoOn()
	{
		new GameObject("TiendaEmpenyos_2").AddComponent<TiendaEmpenyos_2>();
		Persistence.GetEvent(151).ExecuteActions();
		Assert.True(GameData.IsSetVariable("ConversacionCancelada"));
	}

	// An event opens a dialogue tree showing only its active options; a click on a row chooses that option,
	// whose own event runs, the event goes on, and the tree remembers the choice by its absolute index.
	[Fact]
	public void ADialogueTreeShowsItsActiveOptionsAndGoesOnWithTheOneClicked()
	{
		bool ended = false;
		Assert.True(Persistence.GetEvent(140).ExecuteActions(IEvent.EventMode.NORMAL, delegate(bool c) { ended = true; }));
		DialogManager dialogs = DialogManager.GetInstance();
		EngineHost.Frame();
		Assert.Equal(new[] { "What are you selling?", "Goodbye." }, EngineHost.Labels);

		// The rows stack up from the bottom of the screen: the lowest one is the last option.
		EngineHost.Click(new Vector3(200, DialogManager.kOptionsBottom + 10, 0), 0);

		Assert.Empty(EngineHost.Labels);
		Assert.Equal(2, DialogManager.GetLastAbsoluteIndex());
		Assert.True(dialogs.GetDialog(9001).AllChosen(new[] { 2 }));
		Assert.False(dialogs.GetDialog(9001).AllChosen(new[] { 0, 2 }));
		Assert.True(GameData.IsSetVariable("PreguntaDespedida"));
		Assert.True(GameData.IsSetVariable("DialogoTerminado"));
		Assert.True(ended);
	}

	// Scene scripts switch a tree's options on and off; their callback gets the row chosen among those shown, which
	// they read the chosen phrase by.
	[Fact]
	public void ADialogueCallbackGetsTheRowChosenAmongTheOptionsOn()
	{
		DialogManager.SetDialogOptionActiveStatus(9001, 0, false);
		DialogManager.SetDialogOptionActiveStatus(9001, 1, true);
		int selected = -1;
		DialogManager.ShowDialog(9001, true, delegate(int s) { selected = s; });
		DialogManager dialogs = DialogManager.GetInstance();
		EngineHost.Frame();
		Assert.Equal(new[] { "Where did you get the watch?", "Goodbye." }, EngineHost.Labels);

		EngineHost.Click(new Vector3(200, DialogManager.kOptionsBottom + 10, 0), 0);
		Assert.Equal(1, selected);
		Assert.Equal("Goodbye.", dialogs.GetDialog(9001).GetSelectedPhrase(selected).mText);
	}

	// A zone runs the first of its events that answers the verb and whose conditions hold; one that doesn't runs
	// nothing and says so.
	[Fact]
	public void ConditionsChooseWhichOfAZonesEventsRuns()
	{
		InteractiveZone counter = Zone("Mostrador", 110, 111, 112);

		Assert.False(Persistence.GetEvent(111).ExecuteActions(IEvent.EventMode.LOOK));
		Assert.False(GameData.IsSetVariable("MiroLadron"));

		Assert.True(counter.LeftClickDown(IEvent.EventMode.LOOK));
		Assert.True(GameData.IsSetVariable("MiroMostradorVacio"));
		Assert.False(GameData.IsSetVariable("HabloMostrador"));

		GameData.SetVariable("LadronEnMostrador");
		Assert.True(counter.LeftClickDown(IEvent.EventMode.LOOK));
		Assert.True(GameData.IsSetVariable("MiroLadron"));
	}

	// The input tests' zone in the middle of the screen, answering the counter's events above, run by the level's
	// game loop.
	static InteractiveZone ClickableCounter()
	{
		InteractiveZone counter = InputTests.BuildZoneScene();
		counter.mEventsID = new int[] { 110, 112 };
		new GameObject("GameManager").AddComponent<GameManager>();
		EngineHost.Frame();
		return counter;
	}

	// The verb menu's buttons stand in a column of 120 by 40 pixels, 16 pixels right of the click that opened it.
	internal static Vector3 VerbButton(Vector3 click, int index) { return click + new Vector3(16 + 60, -20 - 40 * index, 0); }

	// In classic mode a click on a zone opens the verb menu with a button for each verb it answers (LOOK,
	// TALK). A click off the menu closes it and runs nothing; a verb runs that verb's event and the callback set by a
	// scene gets the zone.
	[Fact]
	public void InClassicModeAClickOnAZoneOpensItsVerbsAndRunsTheOneChosen()
	{
		InteractiveZone counter = ClickableCounter();
		InteractiveZone told = null;
		ActionMenu.GetInstance().SetCallback(delegate(InteractiveZone zone) { told = zone; });

		EngineHost.Click(InputTests.ZoneScreen(), 0);
		Assert.True(ActionMenu.IsOpen());
		EngineHost.Click(InputTests.ZoneScreen() + new Vector3(-200, 0, 0), 0);
		Assert.False(ActionMenu.IsOpen());
		EngineHost.RunFrames(5);
		Assert.False(GameData.IsSetVariable("HabloMostrador") || GameData.IsSetVariable("MiroMostradorVacio"));

		EngineHost.Click(InputTests.ZoneScreen(), 0);
		EngineHost.Click(VerbButton(InputTests.ZoneScreen(), 1), 0);
		Assert.True(GameData.IsSetVariable("HabloMostrador"));
		Assert.False(GameData.IsSetVariable("MiroMostradorVacio"));
		Assert.Same(counter, told);
		Assert.False(InputManager.IsLocked(100));
	}

	// In casual mode a click acts at once, so a zone that takes no plain click opens the verb menu.
	[Fact]
	public void InCasualModeAZoneWithOnlyVerbsOpensTheVerbMenu()
	{
		GameConfiguration.SetBool(Cursor.kCasualCursorString, true);
		ClickableCounter();

		EngineHost.Click(InputTests.ZoneScreen(), 0);
		EngineHost.Click(VerbButton(InputTests.ZoneScreen(), 0), 0);
		Assert.True(GameData.IsSetVariable("MiroMostradorVacio"));
	}

	// Simultaneous branches, and the followers an action splits into, all end before the event does.
	[Fact]
	public void AnEventEndsOnlyWhenAllItsBranchesHaveEnded()
	{
		PawnShop("Corto", 2, Vector3.one);
		AnimacionesTiendaEmpenyos longer = PawnShop("Largo", 8, new Vector3(50, 0, 0));
		bool ended = false;
		Assert.True(Persistence.GetEvent(120).ExecuteActions(IEvent.EventMode.NORMAL, delegate(bool c) { ended = true; }));
		Assert.True(GameData.IsSetVariable("RamaInmediata"));

		Assert.True(EngineHost.RunUntil(() => GameData.IsSetVariable("TrasCorto"), 20));
		Assert.False(ended);
		Assert.True(longer.mLadronSprite.Playing);

		Assert.True(EngineHost.RunUntil(() => ended, 20));
		Assert.Equal(new Vector3(50, 0, 0), longer.mLadronSprite.transform.position);
	}

	// A click cuts the skippable line on screen, and only that one: the next line of the event stays up. While a skip
	// lock is held (as the credits hold one) a click leaves the line to run its reading time.
	[Fact]
	public void AClickCutsOneSkippableLineUnlessASkipLockIsHeld()
	{
		new GameObject("MainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		new GameObject("GameManager").AddComponent<GameManager>();
		EngineHost.Frame();

		Assert.True(Persistence.GetEvent(130).ExecuteActions(IEvent.EventMode.NORMAL));
		EngineHost.Frame();
		Assert.Equal(new[] { "The thief leans on the counter and waits." }, EngineHost.Labels);
		EngineHost.Click(Vector3.zero, 0);
		Assert.Equal(new[] { "Go on, then." }, EngineHost.Labels);
		EngineHost.Click(Vector3.zero, 0);
		Assert.True(GameData.IsSetVariable("FraseDicha"));
		Assert.False(TextUI.GetStatus());

		GameData.UnsetVariable("FraseDicha");
		Assert.True(Persistence.GetEvent(130).ExecuteActions(IEvent.EventMode.NORMAL));
		ActionManager.SetSkipLockStatus(0, true);
		EngineHost.Click(Vector3.zero, 0);
		Assert.Equal(new[] { "The thief leans on the counter and waits." }, EngineHost.Labels);
		Assert.True(EngineHost.RunUntil(() => GameData.IsSetVariable("FraseDicha"), 60));
	}

	// With subtitles off a line shows no text but still lasts its reading time.
	[Fact]
	public void SubtitlesOffHideTheLineButKeepItsTime()
	{
		GameConfiguration.SetBool(TextUI.kSubtitlesConfigDeactivate, true);
		float reading = TextUI.GetReadingTime("The thief leans on the counter and waits.");

		Assert.True(Persistence.GetEvent(130).ExecuteActions(IEvent.EventMode.NORMAL));
		Assert.False(TextUI.GetStatus());
		EngineHost.RunSeconds(reading - 0.2f);
		Assert.False(GameData.IsSetVariable("FraseDicha"));
		Assert.True(EngineHost.RunUntil(() => GameData.IsSetVariable("FraseDicha"), 30));
	}

	// A zone destroyed with the scene it belonged to doesn't hide a live zone of the same id.
	[Fact]
	public void GetZoneFindsTheLiveZoneAmongDestroyedOnes()
	{
		IZonesManager zones = new IZonesManager();
		InteractiveZone gone1 = Zone("Puerta");
		InteractiveZone door = Zone("Puerta");
		InteractiveZone gone2 = Zone("Puerta");
		zones.RegisterZone(gone1);
		zones.RegisterZone(door);
		zones.RegisterZone(gone2);
		UnityEngine.Object.DestroyImmediate(gone1.gameObject);
		UnityEngine.Object.DestroyImmediate(gone2.gameObject);

		Assert.Same(door, zones.GetZone("puerta"));
	}

	class InstantAnimation : AnimationClass
	{
		public override void PlayAnimationClass(CharacterCinematicControl.Callback callback = null)
		{
			callback();
		}
	}

	// A level with its main camera, its theater of one close-up that ends as soon as it starts, and its game loop.
	static void BuildTheaterLevel()
	{
		GameObject main = new GameObject("MainCamera");
		main.tag = "MainCamera";
		main.AddComponent<Camera>();
		GameObject stage = new GameObject("Theater");
		stage.AddComponent<Camera>();
		stage.AddComponent<AudioListener>();
		CinematicsTheater theater = stage.AddComponent<CinematicsTheater>();
		InstantAnimation closeUp = new GameObject("Botellazo").AddComponent<InstantAnimation>();
		theater.mConfigs = new[] { new CinematicsTheater.CinematicConfig { mAnimationCode = "Botellazo", mTransform = closeUp.transform, mAnimationClass = "InstantAnimation" } };
		new GameObject("GameManager").AddComponent<GameManager>();
	}

	// The level's start starts its theater, also after the theater of an earlier level is gone, and
	// a theater animation that ends as soon as it starts calls back the run that started it, not a later one.
	[Fact]
	public void TheaterCallsBackTheRunOfAnAnimationThatEndsAtOnce()
	{
		EngineHost.RegisterLevel(kLevel, BuildTheaterLevel);
		EngineHost.LoadLevel(kLevel);
		EngineHost.Frame();
		EngineHost.LoadLevel(kLevel);
		EngineHost.Frame();

		int first = 0;
		int second = 0;
		CinematicsTheater.RunScript("Botellazo", delegate { first++; });
		Assert.Equal(1, first);
		CinematicsTheater.RunScript("Botellazo", delegate { second++; });
		Assert.Equal(1, first);
		Assert.Equal(1, second);
		Assert.False(InputManager.IsLocked(0));
	}
}
