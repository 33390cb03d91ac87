using System;
using System.IO;
using UnityEngine;
using Xunit;

// Items are carried by the event engine, combined and expanded in the open
// book through their inventory events, and an item is dropped on a zone through DropModeController.
// The level is built as a scene would hold it (camera, player, HUD camera with the book, its frames
// and its items) and run by GameManager, the level's game loop.
public class InventoryTests : EngineTest
{
	const string kLevel = "invtest";
	const int kCarryRopeEvent = 100;

	// Item ids; an item's inventory index is its id - 1.
	const int kKey = 1, kWallet = 2, kCard = 3, kCoin = 4, kRope = 5, kHook = 6, kGrapple = 7;
	const int kItems = 7;

	readonly string mResourcesPath;
	Inventory mInventory;
	Camera mHudCamera;
	tk2dSprite[] mFrames;

	public InventoryTests()
	{
		Screen.SetResolution(1280, 720, false);
		mResourcesPath = EngineHost.ResourcesPath;
		// The language list is read from the game's Resources before the test's data take over.
		new LanguageManager();
		EngineHost.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Data", "inventory");
	}

	public override void Dispose()
	{
		EngineHost.ResourcesPath = mResourcesPath;
		base.Dispose();
	}

	// startFrames: the frame each item is carried in when the level starts (-1: not carried), as the
	// scene holds them.
	void StartLevel(int[] startFrames, Action extra)
	{
		// A new game makes the game data in the menu, before its first level is loaded.
		new GameObject("Game data").AddComponent<GameData>().Startup();
		EngineHost.RegisterLevel(kLevel, delegate
		{
			BuildLevel(startFrames);
			if (extra != null)
				extra();
		});
		EngineHost.LoadLevel(kLevel);
		EngineHost.Frame();
	}

	void BuildLevel(int[] startFrames)
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -100);
		camera.AddComponent<Camera>().orthographicSize = 384f;
		// A fixed camera: the level is no wider than the view.
		camera.AddComponent<Camera2D>().mBounds = Vector2.zero;

		GameObject hud = new GameObject("HUD Camera");
		hud.transform.position = new Vector3(0, 0, -100);
		mHudCamera = hud.AddComponent<Camera>();
		mHudCamera.orthographicSize = 384f;
		SecondaryCamera secondary = hud.AddComponent<SecondaryCamera>();
		secondary.mvFadeMaterial = new Material(Shader.Find("Diffuse"));
		secondary.mFadeScreen = Child(hud, "Fade");
		hud.AddComponent<TextUI>();

		tk2dSpriteCollectionData sprites = new GameObject("Sprites").AddComponent<tk2dSpriteCollectionData>();
		sprites.spriteDefinitions = new tk2dSpriteDefinition[]
		{
			SpriteDefinition("slot", 90), SpriteDefinition("item", 60), SpriteDefinition("itemDrag", 70),
			SpriteDefinition("bookClosed", 120), SpriteDefinition("bookOpen", 1100)
		};

		// The first page: 16 frames in a 4x4 grid on the HUD layer.
		mFrames = new tk2dSprite[Inventory.kBGPerPage];
		for (int i = 0; i < mFrames.Length; i++)
		{
			mFrames[i] = HudSprite("Frame" + i, new Vector3(-300 + 200 * (i % 4), 150 - 100 * (i / 4), 0), sprites, 0);
			mFrames[i].gameObject.layer = LayerMask.NameToLayer("HUD");
			mFrames[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
		}

		InventoryObject[] items = new InventoryObject[kItems];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new InventoryObject();
			items[i].mID = i + 1;
			items[i].mTransform = HudSprite("Item" + (i + 1), new Vector3(0, 0, -1), sprites, 1).transform;
			items[i].mSleepSpriteIndex = 1;
			items[i].mDragSpriteIndex = 2;
			items[i].mBGFrameIndex = startFrames[i];
			items[i].mCombinesTo = new int[0];
			items[i].mEventsID = new int[0];
		}
		items[kWallet - 1].mEventsID = new int[] { 9200 };
		items[kHook - 1].mEventsID = new int[] { 9100 };

		GameObject notificationObject = new GameObject("Notification");
		notificationObject.SetActive(false);
		notificationObject.AddComponent<MeshRenderer>();
		notificationObject.AddComponent<tk2dSprite>().Collection = sprites;
		ItemNotification notification = notificationObject.AddComponent<ItemNotification>();
		notification.mHudCamera = mHudCamera;
		notification.mStartRect = new Rect(0.45f, 0.45f, 0.1f, 0.1f);
		notification.mEndRect = new Rect(0.02f, 0.02f, 0.06f, 0.06f);
		notification.mHidingSpeed = 3000f;
		notificationObject.SetActive(true);

		HintsSystem hints = new GameObject("Hints").AddComponent<HintsSystem>();
		hints.mHUDCamera = mHudCamera;

		GameObject bookObject = new GameObject("Inventory");
		bookObject.transform.parent = hud.transform;
		bookObject.transform.position = new Vector3(-560, -450, 0);
		bookObject.AddComponent<MeshRenderer>();
		bookObject.AddComponent<tk2dSprite>().Collection = sprites;
		bookObject.AddComponent<AudioSource>();
		bookObject.AddComponent<AndroidInventoryAnimations>().mInventoryPages =
			new Transform[] { Child(hud, "PageLeft").transform, Child(hud, "PageRight").transform };
		mInventory = bookObject.AddComponent<Inventory>();
		mInventory.mFrameSizes = new Vector2[] { new Vector2(120, 90), new Vector2(1100, 650) };
		mInventory.mFramePositions = new Vector3[] { new Vector3(-560, -300, 0), Vector3.zero };
		mInventory.mFrameNames = new string[] { "bookClosed", "bookOpen" };
		mInventory.mBGFrames = mFrames;
		mInventory.mInventoryObjects = items;
		mInventory.mNotificationItem = notification;
		mInventory.mHintSystem = hints;
		mInventory.mLeftButton = Button("Left", new Vector3(-600, -330, 0));
		mInventory.mRightButton = Button("Right", new Vector3(600, -330, 0));
		mInventory.mHintsButton = Button("Hints", new Vector3(600, 330, 0));
		mInventory.mMenuButton = Button("Menu", new Vector3(-600, 330, 0));
		mInventory.mInventoryContents = new GameObject("Contents").transform;
		mInventory.mMinCornerReference = new GameObject("BookMin").transform;
		mInventory.mMinCornerReference.position = new Vector3(-500, -300, 0);
		mInventory.mMaxCornerReference = new GameObject("BookMax").transform;
		mInventory.mMaxCornerReference.position = new Vector3(500, 300, 0);
		mInventory.mHidedIconPosition = new Vector3(-560, -450, 0);
		mInventory.mInScreenIconPosition = new Vector3(-560, -300, 0);
		mInventory.mShowHideVelocity = 3000f;
		mInventory.mIconInScreenWaitTime = 1f;

		GameObject player = new GameObject("Randal");
		CharacterController2D controller = player.AddComponent<CharacterController2D>();
		controller.mAnimatedSprite = Child(player, "Walk").AddComponent<tk2dAnimatedSprite>();
		GameObject cinematic = Child(player, "Cinematic");
		cinematic.AddComponent<tk2dAnimatedSprite>();
		controller.mCinematicControl = cinematic.AddComponent<CharacterCinematicControl>();
		controller.mBodyExpression = Child(player, "Body").AddComponent<BodyExpression>();
		controller.mBodyExpressionBack = Child(player, "BodyBack").AddComponent<BodyExpression>();

		new GameObject("GameManager").AddComponent<GameManager>();
	}

	static tk2dSpriteDefinition SpriteDefinition(string name, float size)
	{
		tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
		definition.name = name;
		definition.untrimmedBoundsData = new Vector3[] { Vector3.zero, new Vector3(size, size, 0) };
		return definition;
	}

	static tk2dSprite HudSprite(string name, Vector3 position, tk2dSpriteCollectionData sprites, int spriteId)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.Collection = sprites;
		sprite.spriteId = spriteId;
		return sprite;
	}

	static Transform Button(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		return go.transform;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.AddComponent<MeshRenderer>();
		return child;
	}

	static int[] Frames(params int[] carried)
	{
		int[] frames = new int[kItems];
		for (int i = 0; i < frames.Length; i++)
			frames[i] = -1;
		for (int i = 0; i + 1 < carried.Length; i += 2)
			frames[carried[i] - 1] = carried[i + 1];
		return frames;
	}

	int FrameOf(int id)
	{
		return mInventory.GetObject(id).mBGFrameIndex;
	}

	Vector3 FrameOnScreen(int frame)
	{
		return mHudCamera.WorldToScreenPoint(mFrames[frame].transform.position);
	}

	// The button goes down at one point of the screen, the pointer moves to the other and the button goes up there.
	static void Drag(Vector3 from, Vector3 to, Action whileHeld = null)
	{
		EngineHost.SetMousePosition(from);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Frame();
		if (whileHeld != null)
			whileHeld();
		EngineHost.SetMousePosition(to);
		EngineHost.Frame();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Frame();
	}

	// The player opens the book with its key.
	void OpenBook()
	{
		EngineHost.KeyPress(KeyCode.I);
		Assert.True(EngineHost.RunUntil(delegate { return Inventory.IsOpen(); }, 200), "the book did not open");
		EngineHost.Frame();
	}

	// The hover strip is the bottom five percent of the screen's left half.
	[Fact]
	public void TheClosedBooksIconStaysOnScreenOnlyWithThePointerOnTheBottomStrip()
	{
		StartLevel(Frames(), null);
		float[] pointerHeights = { 360f, 20f };
		float[] iconHeights = { -450f, -300f };
		for (int i = 0; i < pointerHeights.Length; i++)
		{
			OpenBook();
			EngineHost.SetMousePosition(new Vector3(20f, pointerHeights[i], 0f));
			EngineHost.KeyPress(KeyCode.I);
			Assert.True(EngineHost.RunUntil(() => !Inventory.IsOpen(), 200));
			EngineHost.RunSeconds(2f);
			Assert.Equal(iconHeights[i], mInventory.transform.position.y, 1);
		}
	}

	// Loading a saved game starts the level's managers again (GameData.LoadGameTimedC); on a 4:3
	// screen the book keeps the places and the size that its first start gave it.
	[Fact]
	public void AGameLoadedOnA4To3ScreenKeepsTheBooksPlacesAndSize()
	{
		Screen.SetResolution(1024, 768, false);
		// The HUD camera draws the letterbox stripes of a 4:3 screen.
		StartLevel(Frames(), delegate
		{
			tk2dSpriteCollection stripes = new GameObject("Stripes").AddComponent<tk2dSpriteCollection>();
			stripes.spriteCollection = stripes.gameObject.AddComponent<tk2dSpriteCollectionData>();
			stripes.spriteCollection.spriteDefinitions = new[] { SpriteDefinition(SecondaryCamera.kTexture, 1) };
			mHudCamera.GetComponent<SecondaryCamera>().collection = stripes;
		});
		Vector3 inScreen = mInventory.mInScreenIconPosition, hidden = mInventory.mHidedIconPosition;
		Vector3 contents = mInventory.mInventoryContents.localScale;
		Assert.Equal(-420f, inScreen.x, 1);

		GameManager.sInstance.Startup();
		Assert.Equal(inScreen, mInventory.mInScreenIconPosition);
		Assert.Equal(hidden, mInventory.mHidedIconPosition);
		Assert.Equal(contents, mInventory.mInventoryContents.localScale);
	}

	[Fact]
	public void AnItemPickedUpByAnEventCombinesWithAnotherInTheBook()
	{
		StartLevel(Frames(kKey, 1, kHook, 2, kCard, 3), null);

		Persistence.GetEvent(kCarryRopeEvent).ExecuteActions();
		EngineHost.RunSeconds(4f);
		Assert.Equal(4, FrameOf(kRope));

		// The rope is dragged onto the hook: the hook's inventory event takes both and gives the
		// grapple in the hook's frame, ahead of the card.
		OpenBook();
		Drag(FrameOnScreen(4), FrameOnScreen(2));
		EngineHost.RunSeconds(1f);

		Assert.False(mInventory.GotObject(kRope));
		Assert.False(mInventory.GotObject(kHook));
		Assert.Equal(new int[] { 1, -1, 3, -1, -1, -1, 2 }, GameData.GetCarriedObjects());
		Assert.Equal(2, FrameOf(kGrapple));
		Assert.False(InputManager.IsLocked(6), "the book's input did not come back after the combination");
	}

	// An expansion event drops the item first and carries its pieces in the actions that follow:
	// IsExpansion finds the carries nested in the next actions, so the pieces take the item's place
	// ahead of the items after it instead of the first empty frames.
	[Fact]
	public void AnExpansionNestedInTheNextActionsFillsTheItemsPlace()
	{
		StartLevel(Frames(kWallet, 1, kKey, 2), null);
		OpenBook();

		EngineHost.Click(FrameOnScreen(1), 0);
		EngineHost.RunSeconds(2f);

		Assert.False(mInventory.GotObject(kWallet));
		Assert.Equal(1, FrameOf(kCard));
		Assert.Equal(2, FrameOf(kCoin));
		Assert.Equal(3, FrameOf(kKey));
	}

	// A click on an item released on its own slot opens its verb menu (LOOK alone); looking says the item's
	// look phrase. An event of the item that the book's events don't hold adds no verb.
	[Fact]
	public void LookingAtAnItemThroughItsVerbMenuSaysItsLookPhrase()
	{
		StartLevel(Frames(kKey, 1), delegate
		{
			mInventory.mInventoryObjects[kKey - 1].mLookTextID = 7500001;
			mInventory.mInventoryObjects[kKey - 1].mEventsID = new int[] { 9999 };
		});
		OpenBook();

		EngineHost.Click(FrameOnScreen(1), 0);
		EngineHost.Click(EventTests.VerbButton(FrameOnScreen(1), 0), 0);
		Assert.True(EngineHost.RunUntil(delegate { return Array.IndexOf(EngineHost.Labels, "An old key.") >= 0; }, 10));
	}

	// A pickable answers USE whatever its events answer, so in classic mode its verb menu offers it, and
	// using it picks the object up.
	[Fact]
	public void UsingAPickableThroughItsVerbMenuCarriesItsObject()
	{
		Pickable key = null;
		StartLevel(Frames(), delegate
		{
			key = Zone<Pickable>("llave", new Vector3(200, -200, 0));
			key.mObjectID = kKey;
			key.mGoToPick = false;
		});

		Vector3 click = Camera.main.WorldToScreenPoint(key.transform.position);
		EngineHost.Click(click, 0);
		EngineHost.Click(EventTests.VerbButton(click, 0), 0);
		Assert.True(EngineHost.RunUntil(delegate { return mInventory.GotObject(kKey); }, 100));
	}

	// The save's inventory string (GameData.GetCarriedObjectsString) holds each item's frame; the check
	// beside it asks the inventory about the item of each slot, so a consistent inventory logs no warning.
	[Fact]
	public void TheSavedInventoryHoldsEachItemsFrameWithoutWarnings()
	{
		StartLevel(Frames(kKey, 2, kWallet, 1), null);

		Assert.Equal("2 1 -1 -1 -1 -1 -1", GameData.GetInstance().GetCarriedObjectsString());
		Assert.DoesNotContain(EngineHost.Log, delegate(string line) { return line.StartsWith("Wrong inventory data"); });
	}

	InteractiveZone mHoseZone;
	InteractiveZone mClockHole;

	// The clock level's hose: a zone in the scene, hidden while it is dragged, that connects to the
	// clock's hole (the first accepted zone of the high hose).
	void AddHose()
	{
		mHoseZone = Zone<InteractiveZone>("manguera_2", new Vector3(-300, -200, 0));
		mClockHole = Zone<InteractiveZone>("orificioenreloj_2", new Vector3(200, 100, 0));

		GameObject cursor = new GameObject("HoseCursor");
		cursor.AddComponent<MeshRenderer>();
		Child(cursor, "Text").AddComponent<tk2dTextMesh>();

		GameObject drop = new GameObject("HoseDrop");
		drop.SetActive(false);
		DropModeController controller = drop.AddComponent<DropModeController>();
		HoseDropScript hose = drop.AddComponent<HoseDropScript>();
		controller.mID = "manguera";
		controller.mObjectCursor = cursor.transform;
		controller.mLevelZone = mHoseZone;
		controller.mLevelObjectDissapearOnStart = true;
		controller.mAcceptedObjectsMakeItDisappear = true;
		controller.mDropModeScript = hose;
		hose.mAcceptedObjects = new string[] { "orificioenreloj_2", "botellaLlenaHirviendo_2" };
		hose.mHighHose = true;
		hose.mRelojCinematicas = new GameObject("Reloj").AddComponent<RelojCinematicas>();
		hose.mHumoSaliendo = new GameObject("Humo").AddComponent<tk2dAnimatedSprite>();
		hose.mPressurizeClockPhraseID = 1;
		drop.SetActive(true);
	}

	static T Zone<T>(string id, Vector3 position) where T : InteractiveZone
	{
		GameObject go = new GameObject(id);
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer("IZone");
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		T zone = go.AddComponent<T>();
		zone.mID = id;
		zone.mEventsID = new int[0];
		go.SetActive(true);
		return zone;
	}

	static void Release(Vector3 world)
	{
		EngineHost.Click(Camera.main.WorldToScreenPoint(world), 0);
		EngineHost.Frame();
	}

	// A press on the hose runs its event, whose drop action starts the hose's drop mode; a
	// release off every zone cancels the mode, which puts the hose back, and the event goes on.
	[Fact]
	public void APressOnTheHoseRunsItsDropModeAndTheEventGoesOnWhenItEnds()
	{
		StartLevel(Frames(), AddHose);
		mHoseZone.mEventsID = new int[] { 200 };

		Drag(Camera.main.WorldToScreenPoint(mHoseZone.transform.position), Camera.main.WorldToScreenPoint(new Vector3(0, -300, 0)), delegate
		{
			Assert.False(mHoseZone.GetStatus());
			Assert.False(GameData.IsSetVariable("MangueraSoltada"));
		});
		Assert.True(mHoseZone.GetStatus());
		Assert.True(GameData.IsSetVariable("MangueraSoltada"));
	}

	// In the fourth week, the newspapers of the two weeks before, not yet collected, lie in the level as
	// zones of their weeks, copies of the newspaper prefab.
	[Fact]
	public void TheNewspapersOfPastWeeksNotYetCollectedLieInTheLevel()
	{
		StartLevel(Frames(), delegate
		{
			GameData.SetMondayNumber(3);
			GameObject newspapers = new GameObject("Newspapers");
			newspapers.SetActive(false);
			NewspaperSpawn spawn = newspapers.AddComponent<NewspaperSpawn>();
			spawn.mPositions = new Vector3[] { new Vector3(-200, -250, 0), new Vector3(200, -250, 0) };
			spawn.mObjectIndices = new int[] { 11, 12, 13 };
			newspapers.SetActive(true);
		});
		EngineHost.Frame();
		NewspaperPickable second = (NewspaperPickable)IZonesManager.GetIZonesManager().GetZone("periodico_d2");
		Assert.Equal(2, second.mMonday);
		Assert.Equal(-200f, second.transform.position.x);
		Assert.NotNull(IZonesManager.GetIZonesManager().GetZone("periodico_d1"));
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<NewspaperPickable>().Length);
	}

	// A release on an accepted zone selects it, and the drop script ends the mode; the same
	// release no longer also cancels it (which ended the mode twice and put the hose back).
	[Fact]
	public void AHoseReleasedOnTheClockIsSelectedOnce()
	{
		StartLevel(Frames(), AddHose);
		int ended = 0;
		DropModeController.Callback onEnd = delegate { ended++; };

		DropModeController.StartDrop("manguera", onEnd);
		EngineHost.RunFrames(2);
		Release(mClockHole.transform.position);
		Assert.Equal(1, ended);
		Assert.False(mHoseZone.GetStatus());

		EngineHost.RunSeconds(5f);
		Assert.True(GameData.IsSetVariable("mangueraInterconectada"));
		Assert.False(InputManager.IsLocked(100), "input did not come back to the player");
	}
}
