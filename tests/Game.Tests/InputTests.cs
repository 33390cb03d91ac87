/*
 * Exercises the input layer through EngineHost, which drives the engine's frames and devices. Each
 * test sets mouse, key, axis or touch state, advances frames, then asks InputManager what it saw.
 * PressMouse holds the button for exactly one frame. TouchFrame plays one touch phase per frame,
 * and CountFrames counts on how many of the next frames a query holds. BuildZoneScene puts a
 * clickable zone under the screen's centre. Most tests first choose the device manager through
 * InputManager.GetInstance, whose input type decides how taps and buttons become clicks.
 */
using System;
using System.Globalization;
using System.IO;
using LogData;
using UnityEngine;
using Xunit;

// The input layer (InputManager's stack and locks, the device managers, the temporary
// swaps, the debug log) and the cursor's hover label.
public class InputTests : EngineTest
{
	// The main camera looks at the world's origin from the middle of the screen.
	internal static Vector3 ZoneScreen() { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); }
	/// <summary>
	/// A point near the bottom-left corner, off the zone that BuildZoneScene places in the middle.
	/// </summary>
	static readonly Vector3 kEmptyScreen = new Vector3(100, 100, 0);

	// The mouse goes down for one frame at the position.
	static void PressMouse(Vector3 position)
	{
		EngineHost.SetMousePosition(position);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Frame();
		// The button is raised only after the frame has run, so the press is seen on that one
		// frame and nothing releases it until the next.
		EngineHost.SetMouseButton(0, false);
	}

	static void TouchFrame(TouchPhase phase, Vector3 position)
	{
		UnityEngine.Touch touch = new UnityEngine.Touch();
		touch.phase = phase;
		touch.position = position;
		EngineHost.SetTouches(touch);
		EngineHost.Frame();
	}

	static int CountFrames(int frames, Func<bool> query)
	{
		int count = 0;
		for (int i = 0; i < frames; i++)
		{
			EngineHost.Frame();
			if (query())
				count++;
		}
		return count;
	}

	// A level's main camera looking at a zone in the middle of the screen, on the "IZone" layer.
	internal static InteractiveZone BuildZoneScene()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// The camera sits back on the z axis looking at the origin, where the zone's box collider
		// lies, so a ray from the screen's centre hits it.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();

		GameObject zoneObject = new GameObject("door");
		zoneObject.layer = LayerMask.NameToLayer("IZone");
		zoneObject.AddComponent<BoxCollider>();
		InteractiveZone zone = zoneObject.AddComponent<InteractiveZone>();
		zone.mID = "door";
		zone.mNoSprite = true;
		zone.mHoverPhrase = 1100100001;
		return zone;
	}

	[Fact]
	public void LocksBelowALayerAndSuperLocksBlockItsClicksUntilFreed()
	{
		InputManager.GetInstance();
		PressMouse(kEmptyScreen);
		// Traced: with no context pushed, level 100 sees the click. After Push(1), 100 is blocked
		// and 1 passes. Lock(100) lets 100 through again until FreeLock and Pop. A super lock
		// blocks even level 0 until it is freed by its name.
		Assert.True(InputManager.IsLeftButtonPressed(100));

		InputManager.Push(1);
		Assert.False(InputManager.IsLeftButtonPressed(100));
		Assert.True(InputManager.IsLeftButtonPressed(1));
		InputManager.Lock(100);
		Assert.True(InputManager.IsLeftButtonPressed(100));
		InputManager.FreeLock();
		InputManager.Pop();
		Assert.True(InputManager.IsLeftButtonPressed(100));

		InputManager.SuperLock("cutscene");
		Assert.False(InputManager.IsLeftButtonPressed(0));
		InputManager.FreeSuperLock("cutscene");
		Assert.True(InputManager.IsLeftButtonPressed(0));
	}

	[Fact]
	public void LoadingALevelDropsTheContextsButKeepsTheSuperLocks()
	{
		InputManager.GetInstance();
		InputManager.Push(1);
		InputManager.SuperLock("video");
		// Loading the level drops the pushed context, since 100 gets clicks once the video lock is
		// freed, but the super lock still blocks until then.
		EngineHost.LoadLevel("street");

		PressMouse(kEmptyScreen);
		Assert.False(InputManager.IsLeftButtonPressed(100));
		InputManager.FreeSuperLock("video");
		Assert.True(InputManager.IsLeftButtonPressed(100));
	}

	[Fact]
	public void CursorLabelShowsTheHoverPhraseOfTheZoneUnderThePointer()
	{
		InteractiveZone zone = BuildZoneScene();
		new GameObject("GameManager").AddComponent<GameManager>();

		EngineHost.SetMousePosition(ZoneScreen());
		EngineHost.RunFrames(5);
		// The phrase must be non-empty, so the label check below cannot pass on two empty lists.
		Assert.NotEqual(string.Empty, zone.GetHoverPhrase());
		Assert.Equal(new[] { zone.GetHoverPhrase() }, EngineHost.Labels);

		EngineHost.SetMousePosition(kEmptyScreen);
		EngineHost.RunFrames(5);
		Assert.Empty(EngineHost.Labels);
	}

	// A zone's aid marker is a copy of the aid gizmo prefab; it shows while the aid key is held, and only
	// while the menu's aid option is on.
	[Fact]
	public void TheAidKeyShowsTheZonesMarkerWhileHeldWithTheAidOptionOn()
	{
		GameConfiguration.SetBool(IZonesManager.kAIDString, true);
		BuildZoneScene();
		new GameObject("GameManager").AddComponent<GameManager>();
		EngineHost.Frame();
		// The marker is found by the prefab name with "(Clone)" and the zone id appended twice.
		Renderer marker = GameObject.Find(InteractiveZone.kBaseAidGizmo + "(Clone)_door_door").GetComponent<Renderer>();
		Assert.False(marker.enabled);

		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Frame();
		Assert.True(marker.enabled);
		EngineHost.SetKey(KeyCode.Space, false);
		EngineHost.Frame();
		Assert.False(marker.enabled);

		// Executing the aid option's action with false turns the option off, so a held key no
		// longer shows the marker.
		new IZonesAidCBAction().Execute(false);
		EngineHost.SetKey(KeyCode.Space, true);
		EngineHost.Frame();
		Assert.False(marker.enabled);
	}

	[Fact]
	public void TouchscreenTapOnEmptySpaceClicksAtOnceAndOnAZoneOnlyOnceTheDoubleTapWindowIsOver()
	{
		BuildZoneScene();
		new IZonesManager();
		InputManager.GetInstance(InputManager.InputType.TOUCHSCREEN);

		TouchFrame(TouchPhase.Began, kEmptyScreen);
		Assert.True(InputManager.IsLeftButtonPressed(0));
		TouchFrame(TouchPhase.Ended, kEmptyScreen);
		EngineHost.SetTouches();
		// The second of idle time keeps the next tap from counting as a second tap.
		EngineHost.RunSeconds(1f);

		TouchFrame(TouchPhase.Began, ZoneScreen());
		Assert.False(InputManager.IsLeftButtonPressed(0));
		TouchFrame(TouchPhase.Ended, ZoneScreen());
		EngineHost.SetTouches();
		// The wait stops 0.15 s short of the double-tap window; the click on the zone must still
		// be held back, then arrive on exactly one of the following 30 frames.
		EngineHost.RunSeconds(TouchscreenInputManager.DOUBLE_CLICK_TIME_TOUCHSCREEN - 0.15f);
		Assert.False(InputManager.IsLeftButtonPressed(0));
		Assert.Equal(1, CountFrames(30, () => InputManager.IsLeftButtonPressed(0)));
	}

	[Fact]
	public void TouchscreenDoubleTapOnAZoneIsARightClick()
	{
		BuildZoneScene();
		new IZonesManager();
		InputManager.GetInstance(InputManager.InputType.TOUCHSCREEN);

		TouchFrame(TouchPhase.Began, ZoneScreen());
		TouchFrame(TouchPhase.Ended, ZoneScreen());
		EngineHost.SetTouches();
		// The second tap comes one frame after the first, well inside the window, so it is a right
		// click and no left click follows.
		EngineHost.Frame();
		TouchFrame(TouchPhase.Began, ZoneScreen());
		Assert.True(InputManager.IsRightButtonPressed(0));
		TouchFrame(TouchPhase.Ended, ZoneScreen());
		EngineHost.SetTouches();
		Assert.Equal(0, CountFrames(30, () => InputManager.IsLeftButtonPressed(0)));
	}

	[Fact]
	public void GamepadStickMovesTheCursorAndItsButtonsClickUntilTheMouseMoves()
	{
		InputManager.GetInstance(InputManager.InputType.GAMEPAD);
		EngineHost.SetAxis("L_XAxis_1", 1f);
		EngineHost.RunSeconds(1f);
		EngineHost.SetAxis("L_XAxis_1", 0f);
		// 520 px a second at full tilt, scaled by the screen width against 800 px.
		Assert.Equal(520f * Screen.width / 800f, InputManager.GetMousePosition().x, 0);

		EngineHost.SetButton("A_1", true);
		EngineHost.Frame();
		Assert.True(InputManager.IsLeftButtonPressed(0));
		EngineHost.SetButton("A_1", false);
		EngineHost.SetButton("B_1", true);
		EngineHost.Frame();
		Assert.True(InputManager.IsRightButtonPressed(0));
		EngineHost.SetButton("B_1", false);

		PressMouse(kEmptyScreen);
		// A real mouse press takes over at once: the position jumps to the mouse's and the click
		// registers.
		Assert.Equal(new Vector2(kEmptyScreen.x, kEmptyScreen.y), InputManager.GetMousePosition());
		Assert.True(InputManager.IsLeftButtonPressed(0));
	}

	[Fact]
	public void ThiefInputTakesOverTouchesAndRestoresTheManagerFromBeforeEvenWhenSetTwice()
	{
		InputManager mouse = InputManager.GetInstance();
		TemporaryInput.SetTemporaryInput(TemporaryInput.TmpInputTypes.ThiefInput);
		// Setting it twice must not replace the manager saved for restoring; the Same check below
		// proves the first one comes back.
		TemporaryInput.SetTemporaryInput(TemporaryInput.TmpInputTypes.ThiefInput);
		Assert.IsType<ThiefTemporaryInput>(InputManager.sInstance);

		// A held tap clicks once the finger has rested longer than TIME_TO_GET_OUT.
		TouchFrame(TouchPhase.Began, kEmptyScreen);
		Assert.False(InputManager.IsLeftButtonPressed(0));
		UnityEngine.Touch held = new UnityEngine.Touch();
		held.phase = TouchPhase.Stationary;
		held.position = kEmptyScreen;
		EngineHost.SetTouches(held);
		// Fifteen stationary frames give exactly one click, not one per frame.
		Assert.Equal(1, CountFrames(15, () => InputManager.IsLeftButtonPressed(0)));
		EngineHost.SetTouches();

		TemporaryInput.RestoreInput();
		Assert.Same(mouse, InputManager.sInstance);
		PressMouse(kEmptyScreen);
		Assert.True(InputManager.IsLeftButtonPressed(0));
	}

	[Fact]
	public void RecordedInputIsWrittenOnQuitAndReplayedFromTheAutoLog()
	{
		InputManager.GetInstance();
		new InputMgrLogger(true);
		EngineHost.Frame();
		EngineHost.SetMousePosition(ZoneScreen());
		EngineHost.SetMouseButton(0, true);
		EngineHost.RunFrames(2);
		EngineHost.SetMouseButton(0, false);
		EngineHost.Frame();
		// Quitting writes the recording: one idle frame, two held frames, one release frame.
		GameData.Quit();

		new InputMgrPlayer(null);
		EngineHost.Frame();
		// Replay follows the recording frame by frame: nothing on the first frame, the press at
		// the zone's position on the second.
		Assert.False(InputManager.IsLeftButtonPressed(0));
		EngineHost.Frame();
		Assert.True(InputManager.IsLeftButtonPressed(0));
		Assert.Equal(new Vector2(ZoneScreen().x, ZoneScreen().y), InputManager.GetMousePosition());
		// Held, released, then nothing once the log has run out.
		Assert.Equal(1, CountFrames(5, () => InputManager.IsLeftButtonPressed(0) || InputManager.IsLeftButtonReleased(0)));
	}

	[Fact]
	public void ALogIsNamedAfterTheUtcSecondsSinceTheEpochInAnyTimeZone()
	{
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		// Cached zone data is cleared so the TZ change takes effect; the finally block restores
		// both for the other tests.
		TimeZoneInfo.ClearCachedData();
		try
		{
			InputManager.GetInstance();
			new InputMgrLogger(false);
			EngineHost.Frame();
			GameData.Quit();
		}
		finally
		{
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}

		string[] logs = Directory.GetFiles(InputLogIO.GetFilePath(string.Empty), InputLogIO.kLogName + "*.log");
		string name = Path.GetFileNameWithoutExtension(Assert.Single(logs)).Substring(InputLogIO.kLogName.Length);
		double written = double.Parse(name, CultureInfo.CurrentCulture);
		// The name must match the current UTC epoch seconds within a few seconds; a name taken
		// from Tokyo local time would be off by 9 hours, 32400 s.
		Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - written, -2.0, 5.0);
	}
}
