using System;
using System.IO;
using UnityEngine;
using Xunit;

// The player walks where the floor is clicked, around the level's forbidden
// areas, and a click on an NPC runs his talk event; the camera follows. The level is built as a
// scene would hold it and run by GameManager, the level's game loop.
public class WalkTests : EngineTest
{
	const string kLevel = "walk";

	readonly string mResourcesPath;
	readonly System.Random mGenerator;
	CharacterController2D mPlayer;
	ForbiddenAreasManager mAreas;
	NPC mNed;

	public WalkTests()
	{
		mResourcesPath = EngineHost.ResourcesPath;
		mGenerator = UnityEngine.Random.sGenerator;
		// The language list is read from the game's Resources before the test's data take over.
		new LanguageManager();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "walk");
	}

	public override void Dispose()
	{
		EngineHost.ResourcesPath = mResourcesPath;
		UnityEngine.Random.sGenerator = mGenerator;
		base.Dispose();
	}

	// A fixed camera (zero bounds) or one that scrolls within the bounds, a raycast plane for floor
	// clicks, a forbidden square of side 100 in the middle, and the player.
	void BuildLevel(Vector2 cameraBounds, Vector3 playerPosition, bool zooming = false)
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -100);
		camera.AddComponent<Camera>().orthographicSize = 384f;
		(zooming ? camera.AddComponent<ScrollZoomCamera>() : camera.AddComponent<Camera2D>()).mBounds = cameraBounds;

		GameObject plane = new GameObject("RaycastPlane");
		plane.layer = LayerMask.NameToLayer("RaycastPlane");
		plane.AddComponent<BoxCollider>().size = new Vector3(10000, 10000, 1);

		new GameObject("GameManager").AddComponent<GameManager>();

		mAreas = new GameObject("ForbiddenAreas").AddComponent<ForbiddenAreasManager>();
		ForbiddenAreasManager.Area square = new ForbiddenAreasManager.Area();
		square.mVertices = new Vector3[] { new Vector3(-50, -50, 0), new Vector3(50, -50, 0), new Vector3(50, 50, 0), new Vector3(-50, 50, 0) };
		mAreas.mAreas = new ForbiddenAreasManager.Area[] { square };

		GameObject player = new GameObject("Randal");
		player.transform.position = playerPosition;
		mPlayer = player.AddComponent<CharacterController2D>();
		mPlayer.mAnimatedSprite = Child(player, "Walk").AddComponent<tk2dAnimatedSprite>();
		GameObject cinematic = Child(player, "Cinematic");
		cinematic.AddComponent<tk2dAnimatedSprite>();
		mPlayer.mCinematicControl = cinematic.AddComponent<CharacterCinematicControl>();
		mPlayer.mBodyExpression = Child(player, "Body").AddComponent<BodyExpression>();
		mPlayer.mBodyExpressionBack = Child(player, "BodyBack").AddComponent<BodyExpression>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.AddComponent<MeshRenderer>();
		return child;
	}

	// Ned stands above the square; his go-to point is right of the square, and his talk event
	// (tests' Data/walk/events/walk.xml) switches the player to talk and back.
	NPC AddNed()
	{
		GameObject ned = new GameObject("Ned");
		ned.SetActive(false);
		ned.layer = LayerMask.NameToLayer("IZone");
		ned.transform.position = new Vector3(120, 150, 0);
		ned.AddComponent<BoxCollider>().size = new Vector3(60, 150, 1);
		mNed = ned.AddComponent<NPC>();
		mNed.mID = "Ned";
		mNed.mEventsID = new int[] { 100 };
		mNed.mDontScale = true;
		mNed.mGoToPickPosition = new Vector3(200, 0, 20);
		mNed.mOverridePickDirection = true;
		ned.SetActive(true);
		return mNed;
	}

	// The scene where the player hands Ned the tape: the player's clip starts Ned's at its second frame.
	void AddTapeScene()
	{
		BrunosTest tape = new GameObject("TapeScene").AddComponent<BrunosTest>();
		tape.mBrunoNPC = mNed;
		tape.mBrunoRandalAnimatedSprite = Clip(Child(tape.gameObject, "GivesTape"), tape.mRandalGivesMeasureTapeAnimationName = "give", 4, "brunoMetro");
		tape.mBrunoAnimatedSprite = Clip(Child(tape.gameObject, "TakesTape"), tape.mBrunoReceivesMeasureTapeAnimationName = "take", 6, "");
	}

	void StartLevel(Action builder)
	{
		EngineHost.RegisterLevel(kLevel, builder);
		EngineHost.LoadLevel(kLevel);
		EngineHost.Frame();
	}

	static void Click(Vector3 world)
	{
		EngineHost.Click(Camera.main.WorldToScreenPoint(world), 0);
	}

	static bool InSquare(Vector3 p)
	{
		return Mathf.Abs(p.x) < 50f && Mathf.Abs(p.y) < 50f;
	}

	bool At(Vector3 target)
	{
		return Helpers.Vector2Distance(mPlayer.transform.position, target) < 1f;
	}

	// Runs frames until the condition holds, checking that the player never stands in the square.
	bool WalkUntil(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++)
		{
			EngineHost.Frame();
			Assert.False(InSquare(mPlayer.transform.position), "the player walked into the forbidden area at " + mPlayer.transform.position);
		}
		return condition();
	}

	[Fact]
	public void AClickOnTheFloorWalksThePlayerThereAroundTheForbiddenArea()
	{
		StartLevel(delegate { BuildLevel(Vector2.zero, new Vector3(-200, 0, 0)); });
		Vector3 target = new Vector3(200, 0, 0);
		Click(target);
		Assert.True(WalkUntil(delegate { return At(target); }));
	}

	[Fact]
	public void AClickOnAnNPCWalksThePlayerToHimAndTurnsHimToTalkAndBack()
	{
		StartLevel(delegate { BuildLevel(Vector2.zero, new Vector3(-200, 0, 0)); AddNed(); AddTapeScene(); });
		Renderer walking = mPlayer.mAnimatedSprite.GetComponent<Renderer>();
		Click(mNed.transform.position);
		Assert.True(WalkUntil(delegate { return mPlayer.IsInTalkMode() && !walking.enabled; }));
		Assert.True(At(new Vector3(200, 0, 0)));
		BodyExpression body = mPlayer.mBodyExpression.gameObject.activeSelf ? mPlayer.mBodyExpression : mPlayer.mBodyExpressionBack;
		Assert.True(body.transform.localScale.x < 0f, "the player faces Ned, on his left");
		Assert.True(EngineHost.RunUntil(delegate { return !mPlayer.IsInTalkMode() && walking.enabled; }, 10));

		// The scene script leaves the player as a puppet and calls back twice, as the player's clip and
		// Ned's own end; the event's switch back to walking runs once.
		bool ended = false;
		Assert.True(Persistence.GetEvent(101).ExecuteActions(IEvent.EventMode.NORMAL, delegate(bool c) { ended = true; }));
		Assert.True(EngineHost.RunUntil(delegate { return ended; }, 60));
		EngineHost.RunSeconds(1f);
		Assert.False(mPlayer.IsInTalkMode());
	}

	[Fact]
	public void DepthAndScaleFollowTheHeightOnScreen()
	{
		StartLevel(delegate
		{
			BuildLevel(Vector2.zero, new Vector3(-200, 0, 0));
			new GameObject("Scale").AddComponent<ScaleSystem>();
		});
		mPlayer.ForceDestination(new Vector3(-200, -150, 0), false);
		Assert.True(EngineHost.RunUntil(delegate { return At(new Vector3(-200, -150, 0)); }, 100));
		// 0.01 of depth per unit above the view's bottom edge (-384); halfway between the near
		// (y -300, scale 1) and far (y 0, scale 0.5) points.
		Assert.Equal(2.34f, mPlayer.transform.position.z, 3);
		Assert.Equal(0.75f, mPlayer.transform.localScale.x, 3);
	}

	[Fact]
	public void DestinationCallbacksSayWhetherTheWalkWasCancelled()
	{
		StartLevel(delegate { BuildLevel(Vector2.zero, new Vector3(-200, 0, 0)); });
		bool? cancelled = null;
		mPlayer.ForceDestination(new Vector3(200, 0, 0), true, true, delegate(bool c) { cancelled = c; });
		EngineHost.RunFrames(5);
		Assert.Null(cancelled);

		// The player may break this walk: a click elsewhere cancels it.
		Vector3 floor = new Vector3(-200, -200, 0);
		Click(floor);
		Assert.Equal(true, cancelled);
		Assert.True(WalkUntil(delegate { return At(floor); }));

		// A walk to where the player already stands, after a walk has ended there, is reached at once.
		cancelled = null;
		mPlayer.ForceDestination(mPlayer.transform.position, false, true, delegate(bool c) { cancelled = c; });
		Assert.Equal(false, cancelled);
	}

	[Fact]
	public void ASwitchedOffForbiddenAreaNoLongerBendsThePath()
	{
		StartLevel(delegate { BuildLevel(Vector2.zero, new Vector3(-200, 0, 0)); });
		mAreas.ChangeAreaStatus(0, false);
		Click(new Vector3(200, 0, 0));
		bool crossed = false;
		Assert.True(EngineHost.RunUntil(delegate { crossed |= InSquare(mPlayer.transform.position); return At(new Vector3(200, 0, 0)); }, 100));
		Assert.True(crossed);
	}

	[Fact]
	public void TheCameraFollowsThePlayerUntilTheViewReachesTheLevelEdge()
	{
		StartLevel(delegate { BuildLevel(new Vector2(-2000, 2000), new Vector3(0, -200, 0)); });
		mPlayer.ForceDestination(new Vector3(1900, -200, 0), false);
		Assert.True(EngineHost.RunUntil(delegate { return At(new Vector3(1900, -200, 0)); }, 300));
		EngineHost.RunSeconds(5f);
		Camera camera = Camera.main;
		Assert.Equal(2000f - camera.orthographicSize * camera.aspect, camera.transform.position.x, 2);
	}

	// The zooming camera's startup reads the player, whom the level's start sets up first; he then walks.
	[Fact]
	public void TheZoomingCameraStartsAfterThePlayerWhoThenWalks()
	{
		// The first level of a game: no player was set up before.
		CharacterController2D.sInstance = null;
		StartLevel(delegate { BuildLevel(new Vector2(-2000, 2000), new Vector3(-200, 0, 0), true); });
		Vector3 target = new Vector3(200, 0, 0);
		Click(target);
		Assert.True(WalkUntil(delegate { return At(target); }));
	}

	// A random idle pose can be the last of the NPC's list (the int Range excludes its maximum).
	[Fact]
	public void AnNPCsRandomIdleCanPlayTheLastPose()
	{
		UnityEngine.Random.sGenerator = new TopRandom();
		StartLevel(delegate
		{
			BuildLevel(Vector2.zero, new Vector3(-200, 0, 0));
			NPC ned = AddNed();
			ned.gameObject.SetActive(false);
			GameObject body = Child(ned.gameObject, "Body");
			body.AddComponent<BodyExpression>();
			tk2dAnimatedSprite sprite = body.AddComponent<tk2dAnimatedSprite>();
			sprite.anim = body.AddComponent<tk2dSpriteAnimation>();
			sprite.anim.clips = new tk2dSpriteAnimationClip[] { Pose("Shrug"), Pose("Scratch") };
			ned.mPlayRandomIdle = true;
			// The top draw, 100, is even and above mHigherThanRandom: a pose plays.
			ned.mMaxRandom = 101;
			ned.mRandomAnimations = new string[] { "Shrug", "Scratch" };
			ned.mRandomAnimationsInv = new string[] { "Shrug" };
			ned.gameObject.SetActive(true);
		});
		tk2dAnimatedSprite pose = mNed.GetComponentInChildren<tk2dAnimatedSprite>();
		Assert.True(EngineHost.RunUntil(delegate { return pose.CurrentClip != null; }, 200));
		Assert.Equal("Scratch", pose.CurrentClip.name);
	}

	// A sprite that plays one clip once, at 10 frames a second; the second frame carries the event.
	static tk2dAnimatedSprite Clip(GameObject go, string name, int frames, string eventInfo)
	{
		tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
		sprite.anim = go.AddComponent<tk2dSpriteAnimation>();
		tk2dSpriteAnimationFrame[] clipFrames = new tk2dSpriteAnimationFrame[frames];
		for (int i = 0; i < frames; i++)
			clipFrames[i] = new tk2dSpriteAnimationFrame { spriteId = i, eventInfo = i == 1 ? eventInfo : "" };
		sprite.anim.clips = new[] { new tk2dSpriteAnimationClip { name = name, fps = 10f, frames = clipFrames, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once } };
		return sprite;
	}

	static tk2dSpriteAnimationClip Pose(string name)
	{
		tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
		clip.name = name;
		clip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Single;
		return clip;
	}

	// Always draws the highest value allowed.
	class TopRandom : System.Random
	{
		public override int Next(int minValue, int maxValue) { return maxValue - 1; }
		public override int Next(int maxValue) { return maxValue - 1; }
	}
}
