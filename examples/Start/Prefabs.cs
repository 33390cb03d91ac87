// The prefabs that the game's code loads by name, as the host stands in for their assets: each is built from the
// game's own classes in its plainest working form. Missing art is a blank placeholder (an object with a renderer).
// Cutscene sprite prefabs are level content and stay unwritten.
using UnityEngine;

public static class Prefabs
{
	public const string kMenu = "Menu";
	public const string kCredits = "CreditsCameraNoRiders";
	public const string kCursor = "CursorPrefab";
	public const string kNewspaper = "Periodico";
	public static readonly string[] kPages = new string[] { "base", "options", "Games" };
	public const int kSlots = 4;

	public static void Register()
	{
		EngineHost.RegisterPrefab(kMenu, BuildMenu);
		EngineHost.RegisterPrefab(kCredits, BuildCredits);
		EngineHost.RegisterPrefab(kCursor, BuildCursor);
		EngineHost.RegisterPrefab(InteractiveZone.kBaseAidGizmo, delegate { return Blank(InteractiveZone.kBaseAidGizmo, null); });
		EngineHost.RegisterPrefab(InteractiveZone.kDoorAidGizmo, delegate { return Blank(InteractiveZone.kDoorAidGizmo, null); });
		EngineHost.RegisterPrefab(kNewspaper, BuildNewspaper);
	}

	static GameObject Blank(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static tk2dTextMesh Text(string name, Transform parent)
	{
		GameObject go = Blank(name, parent);
		go.transform.localPosition = Vector3.zero;
		return go.AddComponent<tk2dTextMesh>();
	}

	// The menu: its camera (one unit a pixel), its pages side by side, the confirmation window that moves with the
	// camera, and on each page the widgets of what the menu offers, apart so that a click hits one.
	static GameObject BuildMenu()
	{
		GameObject root = new GameObject(kMenu);
		GameObject cameraObject = new GameObject("MenuCamera");
		cameraObject.tag = "MenuCamera";
		cameraObject.transform.parent = root.transform;
		MenuController controller = root.AddComponent<MenuController>();
		controller.mCamera = cameraObject.AddComponent<Camera>();
		controller.mCamera.orthographicSize = Screen.height * 0.5f;
		root.AddComponent<MenuRoot>();

		controller.mPositions = new Transform[kPages.Length];
		for (int i = 0; i < kPages.Length; i++)
		{
			controller.mPositions[i] = new GameObject(kPages[i]).transform;
			controller.mPositions[i].parent = root.transform;
			controller.mPositions[i].position = new Vector3(2000f * i, 0f, 0f);
		}
		Transform basePage = controller.mPositions[0], options = controller.mPositions[1], games = controller.mPositions[2];

		ConfirmationWindow window = Blank("ConfirmationWindow", cameraObject.transform).AddComponent<ConfirmationWindow>();
		window.transform.localPosition = new Vector3(0f, 0f, 5f);
		window.mPositionName = "confirmation";
		window.mText = Text("Text", window.transform);
		window.buttons = new Transform[] { WindowButton(window, "Confirm", -100f).transform, WindowButton(window, "Cancel", 100f).transform };

		Widget<NewGameButton>("NewGame", basePage, 0f, 150f).mWindow = window;
		Widget<MoveButton>("Continue", basePage, 0f, 75f).mPosition = "Games";
		Widget<MoveButton>("Options", basePage, 0f, 0f).mPosition = "options";
		Widget<CreditsButton>("Credits", basePage, 0f, -75f);
		Widget<ExitButton>("Exit", basePage, 0f, -150f).mWindow = window;
		Place<VersionLabel>("Version", basePage, 500f, -320f).gameObject.AddComponent<tk2dTextMesh>();

		Checkbox("Subtitles", options, 200f, CheckBoxActionFactory.ObjectTypes.Subtitles);
		Checkbox("Aid", options, 120f, CheckBoxActionFactory.ObjectTypes.IZonesAid);
		Checkbox("ScrollInventory", options, 40f, CheckBoxActionFactory.ObjectTypes.ScrollMenu);
		Checkbox("Fullscreen", options, -40f, CheckBoxActionFactory.ObjectTypes.FullScreen);
		Arrows(Place<LeftRightButtonAudioLanguage>("AudioLanguage", options, 200f, 120f), options);
		Slider("Music", options, 40f, SliderButton.ButtonMode.Music);
		Slider("Effects", options, -40f, SliderButton.ButtonMode.FX);
		Slider("Voices", options, -120f, SliderButton.ButtonMode.Voice);
		ControlModes(options);
		MoveButton back = Widget<MoveButton>("Back", options, 500f, -300f);
		back.mPosition = "base";
		back.mSaveGameConfiguration = true;

		for (int i = 0; i < kSlots; i++)
		{
			SavedGameButton slot = Widget<SavedGameButton>("Slot" + i, games, -300f, 200f - 100f * i);
			slot.GetComponent<BoxCollider>().size = new Vector3(300f, 80f, 1f);
			slot.mSlot = i;
			slot.mText = Text("Text", slot.transform);
			slot.mThumbnail = Blank("Thumbnail", slot.transform).GetComponent<Renderer>();
			slot.mSelectionMark = Blank("Mark", slot.transform).GetComponent<Renderer>();
		}
		Widget<SavedGamePageButton>("PreviousPage", games, -500f, -200f).mStep = -1;
		Widget<SavedGamePageButton>("NextPage", games, -100f, -200f).mStep = 1;
		OptionButton("Save", games, 100f, SaveGameOptionButton.Mode.Save, window);
		OptionButton("Load", games, 0f, SaveGameOptionButton.Mode.Load, window);
		OptionButton("Erase", games, -100f, SaveGameOptionButton.Mode.Erase, window);
		Widget<MoveButton>("Back", games, 500f, -300f).mPosition = "base";
		return root;
	}

	// A widget on its page, with a renderer, answering at that page; Widget gives it a collider on the "MenuButton"
	// layer, where a click finds it.
	static T Place<T>(string name, Transform page, float x, float y) where T : MenuButton
	{
		GameObject go = Blank(name, page);
		go.transform.position = page.position + new Vector3(x, y, 10f);
		T button = go.AddComponent<T>();
		button.mAffectedPosition = page.name;
		return button;
	}

	static T Widget<T>(string name, Transform page, float x, float y) where T : MenuButton
	{
		T button = Place<T>(name, page, x, y);
		button.gameObject.layer = LayerMask.NameToLayer("MenuButton");
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 1f);
		return button;
	}

	static RegularButton WindowButton(ConfirmationWindow window, string data, float x)
	{
		RegularButton button = Widget<RegularButton>(data, window.transform, 0f, 0f);
		button.transform.localPosition = new Vector3(x, -100f, 0f);
		button.mAffectedPosition = window.mPositionName;
		button.mTargetTransform = window.transform;
		button.mMessageString = "Select";
		button.mMessageData = data;
		return button;
	}

	static void Checkbox(string name, Transform page, float y, CheckBoxActionFactory.ObjectTypes mode)
	{
		Widget<CheckboxButton>(name, page, -300f, y).mMode = mode;
	}

	// The option's text on the controller, and its left and right arrows beside it.
	static LeftRightButton Arrows(LeftRightButton controller, Transform page)
	{
		controller.gameObject.AddComponent<tk2dTextMesh>();
		Vector3 local = controller.transform.position - page.position;
		LeftRightButton left = Widget<LeftRightButton>(controller.name + "Left", page, local.x - 100f, local.y);
		left.mButtonMode = LeftRightButton.ButtonMode.Left;
		left.mController = controller;
		LeftRightButton right = Widget<LeftRightButton>(controller.name + "Right", page, local.x + 100f, local.y);
		right.mButtonMode = LeftRightButton.ButtonMode.Right;
		right.mController = controller;
		return controller;
	}

	static void Slider(string name, Transform page, float y, SliderButton.ButtonMode mode)
	{
		SliderButton slider = Widget<SliderButton>(name, page, 200f, y);
		slider.GetComponent<BoxCollider>().size = new Vector3(slider.mMaxX - slider.mMinX, 20f, 1f);
		slider.mMode = mode;
		slider.mHandle = Blank("Handle", slider.transform).transform;
	}

	// The control mode's marker and its classic and modern radio buttons, on the menu's options and on the first-run
	// controls screen.
	public static void ControlModes(Transform page)
	{
		ControlsRadioButton marker = Place<ControlsRadioButton>("ControlMode", page, -300f, -220f);
		Radio("Classic", page, -350f, marker, ControlsRadioButton.ButtonMode.Classic);
		Radio("Modern", page, -250f, marker, ControlsRadioButton.ButtonMode.Modern);
	}

	static void Radio(string name, Transform page, float x, ControlsRadioButton marker, ControlsRadioButton.ButtonMode mode)
	{
		ControlsRadioButton radio = Widget<ControlsRadioButton>(name, page, x, -150f);
		radio.mButtonMode = mode;
		radio.mController = marker;
	}

	static void OptionButton(string name, Transform page, float y, SaveGameOptionButton.Mode mode, ConfirmationWindow window)
	{
		SaveGameOptionButton button = Widget<SaveGameOptionButton>(name, page, 200f, y);
		button.mMode = mode;
		button.mConfirmationDialog = window;
	}

	// The credits: a camera, off until the credits show, with the music's source and the text that scrolls up. The
	// two tracks are silent placeholders.
	static GameObject BuildCredits()
	{
		GameObject root = new GameObject(kCredits);
		CreditsCameraNoRiders credits = root.AddComponent<CreditsCameraNoRiders>();
		credits.mCreditsCamera = root.AddComponent<Camera>();
		credits.mCreditsCamera.enabled = false;
		root.AddComponent<AudioSource>();
		credits.mTextTransform = Text("Text", root.transform).transform;
		credits.mTextTransform.localPosition = new Vector3(0f, -400f, 10f);
		credits.mAudioTrack1 = AudioClip.Create("CreditsTrack1", 60f);
		credits.mAudioTrack2 = AudioClip.Create("CreditsTrack2", 60f);
		return root;
	}

	static GameObject BuildCursor()
	{
		GameObject cursor = Blank("Cursor", null);
		cursor.tag = "Cursor";
		cursor.AddComponent<Cursor>();
		return cursor;
	}

	// A newspaper of a past week, picked up from the floor; NewspaperSpawn gives it its week, place and events.
	static GameObject BuildNewspaper()
	{
		GameObject newspaper = Blank(kNewspaper, null);
		newspaper.layer = LayerMask.NameToLayer("IZone");
		newspaper.AddComponent<BoxCollider>().size = new Vector3(60f, 40f, 1f);
		newspaper.AddComponent<NewspaperPickable>().mID = "periodico";
		return newspaper;
	}
}
