using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu rig. It keeps the name of the menu page the menu is at (only buttons whose
/// mAffectedPosition names that page answer clicks), points the menu camera at the page's
/// transform in mPositions, shows and hides the menu, keeps the last game screenshot for a new
/// save's thumbnail and the save thumbnails for the slots, and starts a new game. In a game level
/// the menu key closes it again.
/// </summary>
public class MenuController : MonoBehaviour
{
	public const string kBasePosition = "base";
	public const string kMenuLevel = "MenuTest";
	/// <summary>
	/// The level a new game starts in: the opening scene, where the game cannot be saved.
	/// </summary>
	public const string kFirstLevel = "barCinematica";
	/// <summary>
	/// Width to height of the screen the menu is laid out for.
	/// </summary>
	public const float kMenuAspect = 16.0f / 9.0f;

	public static MenuController sInstance = null;

	/// <summary>
	/// Set by whatever took a press of the menu key over a game, so MenuDaemon does not open the
	/// menu with the same press. The menu's own closing press needs none: the menu's input lock
	/// holds until MenuDaemon's exit frees it.
	/// </summary>
	protected static bool sEscapeProcess = false;

	public Camera mCamera;
	/// <summary>
	/// The menu pages, named after the positions; ShowMenuAt opens them by index.
	/// </summary>
	public Transform[] mPositions = new Transform[0];
	/// <summary>
	/// Optional plane in front of the menu camera whose alpha Fade animates.
	/// </summary>
	public Renderer mFadePlane;

	protected string mvPosition = kBasePosition;
	protected bool mvActive = true;
	protected ButtonManager mvButtonManager = null;
	protected Texture2D mvLastScreen = null;
	protected Dictionary<string, Texture2D> mvScreenshots = new Dictionary<string, Texture2D>();
	protected bool mvFadeIn = true;
	protected float mvFadeTime = 0.0f;

	public static MenuController GetInstance()
	{
		return sInstance;
	}

	public static bool IsActive()
	{
		return sInstance != null && sInstance.mvActive;
	}

	public static bool IsEscapeProcess()
	{
		return sEscapeProcess;
	}

	public static void SetEscapeProcess(bool status)
	{
		sEscapeProcess = status;
	}

	public static string GetPosition()
	{
		if (sInstance == null)
		{
			return string.Empty;
		}
		return sInstance.mvPosition;
	}

	/// <summary>
	/// Changes the page that answers clicks without moving the camera (dialogs use it).
	/// </summary>
	public static void SetInstancePosition(string position)
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.mvPosition = position;
	}

	/// <summary>
	/// Goes to the page: it answers clicks from now on and the camera looks at it.
	/// </summary>
	public static void MoveTo(string position)
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.mvPosition = position;

		Camera lCamera = sInstance.GetCamera();
		if (lCamera == null)
		{
			return;
		}
		for (int i = 0; i < sInstance.mPositions.Length; i++)
		{
			if (sInstance.mPositions[i] != null && sInstance.mPositions[i].name == position)
			{
				Vector3 lTarget = sInstance.mPositions[i].position;
				lTarget.z = lCamera.transform.position.z;
				lCamera.transform.position = lTarget;
				return;
			}
		}
	}

	/// <summary>
	/// Opens the menu over a game at the page of that index (the first page when there is none).
	/// </summary>
	public static void ShowMenuAt(int index)
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.mvActive = true;
		Camera lCamera = sInstance.GetCamera();
		if (lCamera != null)
		{
			lCamera.enabled = true;
		}
		InputManager.Push(InputModes.MENUS);

		SavedGameButton.ClearSelection();
		SavedGameButton.UpdateButtons(0);
		SavedGamePageButton.ResetPage();
		if (index >= 0 && index < sInstance.mPositions.Length && sInstance.mPositions[index] != null)
		{
			MoveTo(sInstance.mPositions[index].name);
		}
		else
		{
			MoveTo(sInstance.GetFirstPosition());
		}
	}

	/// <summary>
	/// Hides the menu: its camera stops and its buttons no longer answer.
	/// </summary>
	public static void DisableMenu()
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.mvActive = false;
		Camera lCamera = sInstance.GetCamera();
		if (lCamera != null)
		{
			lCamera.enabled = false;
		}
	}

	public static void DestroyInstance()
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.DestroyScreenshots();
		Destroy(sInstance.transform.root.gameObject);
		sInstance = null;
	}

	/// <summary>
	/// Starts a new game: new game data, carrying nothing whatever the level still loaded under the
	/// menu holds, then the first level through the game's level change.
	/// </summary>
	public static void StartGame()
	{
		GameData lGameData = GameData.GetInstance();
		if (lGameData == null)
		{
			GameObject lGameDataObject = new GameObject("Game data");
			lGameData = lGameDataObject.AddComponent<GameData>();
			lGameData.Startup();
		}
		lGameData.mCarriedObjects = new int[0];
		GameData.ChangeLevel(kFirstLevel);
	}

	public static void SetScreenshoot(Texture2D screenshot)
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.mvLastScreen = screenshot;
	}

	/// <summary>
	/// Reloads the save thumbnails (the .png beside each save) that the slots show.
	/// </summary>
	public static void UpdateSavedGames()
	{
		if (sInstance == null)
		{
			return;
		}
		sInstance.DestroyScreenshots();

		FileInfo[] lFiles = SaveGameManager.GetSaveGameScreenShotsFileInfos();
		Texture2D[] lTextures = SaveGameManager.GetSaveGameScreenShots();
		for (int i = 0; i < lFiles.Length && i < lTextures.Length; i++)
		{
			sInstance.mvScreenshots[Path.GetFileNameWithoutExtension(lFiles[i].Name)] = lTextures[i];
		}
	}

	public Texture2D GetLastScreen()
	{
		return mvLastScreen;
	}

	public Texture2D GetScreenshot(string saveName)
	{
		Texture2D lTexture;
		if (!mvScreenshots.TryGetValue(saveName, out lTexture))
		{
			return null;
		}
		return lTexture;
	}

	/// <summary>
	/// Frees the save thumbnails. The last screen belongs to MenuDaemon, which reuses it.
	/// </summary>
	public void DestroyScreenshots()
	{
		foreach (Texture2D lTexture in mvScreenshots.Values)
		{
			if (lTexture != null)
			{
				Destroy(lTexture);
			}
		}
		mvScreenshots.Clear();
	}

	/// <summary>
	/// The camera given in mCamera, else the one tagged "MenuCamera".
	/// </summary>
	public Camera GetCamera()
	{
		if (mCamera == null)
		{
			GameObject lCameraObject = GameObject.FindGameObjectWithTag("MenuCamera");
			if (lCameraObject != null)
			{
				mCamera = lCameraObject.GetComponent<Camera>();
			}
		}
		return mCamera;
	}

	/// <summary>
	/// How much of the menu's layout width the screen shows: 1 on screens as wide as kMenuAspect
	/// or wider, less on narrower ones (4:3 gives 0.75).
	/// </summary>
	public float GetAspectRelation()
	{
		float lRelation = ((float)Screen.width / (float)Screen.height) / kMenuAspect;
		if (lRelation > 1.0f)
		{
			lRelation = 1.0f;
		}
		return lRelation;
	}

	/// <summary>
	/// Fades the menu in (the plane clears) or out (the plane turns opaque) over time seconds.
	/// </summary>
	public void Fade(bool fadeIn, float time)
	{
		if (mFadePlane == null)
		{
			return;
		}
		mvFadeIn = fadeIn;
		mvFadeTime = time;
		StopCoroutine("FadeCoroutine");
		StartCoroutine("FadeCoroutine");
	}

	IEnumerator FadeCoroutine()
	{
		float lFrom = mvFadeIn ? 1.0f : 0.0f;
		float lTo = mvFadeIn ? 0.0f : 1.0f;
		float lStartTime = Time.time;
		Color lColor = mFadePlane.material.color;
		mFadePlane.enabled = true;

		while (Time.time - lStartTime < mvFadeTime)
		{
			lColor.a = Mathf.Lerp(lFrom, lTo, (Time.time - lStartTime) / mvFadeTime);
			mFadePlane.material.color = lColor;
			yield return null;
		}

		lColor.a = lTo;
		mFadePlane.material.color = lColor;
		mFadePlane.enabled = !mvFadeIn;
	}

	protected string GetFirstPosition()
	{
		if (mPositions.Length > 0 && mPositions[0] != null)
		{
			return mPositions[0].name;
		}
		return kBasePosition;
	}

	void Awake()
	{
		sInstance = this;
		mvActive = true;
		mvPosition = GetFirstPosition();
	}

	/// <summary>
	/// Every button of the scene is in by now: the button manager collects them and starts them,
	/// then the save slots are filled.
	/// </summary>
	void Start()
	{
		mvButtonManager = new ButtonManager();
		SavedGameButton.UpdateButtons(0);
		SavedGamePageButton.ResetPage();
	}

	void Update()
	{
		if (!mvActive || mvButtonManager == null)
		{
			return;
		}

		InputManager.UpdateInput();

		if (Application.loadedLevelName != kMenuLevel && InputManager.IsMenuButtonPressed())
		{
			DisableMenu();
			MenuDaemon.MenuExit();
			return;
		}

		if (!InputManager.IsLeftButtonPressed(0))
		{
			return;
		}

		MenuButton lButton = mvButtonManager.ButtonUnderMouse();
		if (lButton != null && lButton.mAffectedPosition == mvPosition)
		{
			lButton.Execute();
		}
	}

	void OnDestroy()
	{
		DestroyScreenshots();
		if (sInstance == this)
		{
			sInstance = null;
		}
	}
}
