using UnityEngine;

/*
 * Basic cinematics system using an own camera that overrides the main camera while a cinematic plays.
 */
public class CinematicsTheater : MonoBehaviour {

	public delegate void Callback();

	/*
	 * This is the main function you need to override the main camera with a cinematic.
	 * It receives the theater name (has to be defined in the scene) and the callback you want to get called after ending.
	 */
	public static void		RunScript(string name, Callback callback) {
		
		// Without a registered theater, nothing runs and the callback is never called.
		if (sInstance == null) {
			return;
		}				
		sInstance.Run(name, callback);
		
	}
	

	protected static CinematicsTheater 	sInstance = null;

	public CinematicConfig[]			mConfigs;

	#region Public methods

	[System.Serializable]
	public class CinematicConfig {

		public Transform	mTransform;
		public string		mAnimationCode			= string.Empty;
		public string		mAnimationClass			= string.Empty;
		public Vector3		mPosition				= Vector3.zero;
		public bool			mDisableInventory		= true;
		public bool			mDisableCursor			= true;
	}
	
	public static CinematicsTheater GetInstance() {
		return sInstance;
	}

	public static bool IsEnabled() {
		return (sInstance != null) && sInstance.GetComponent<Camera>().enabled;
	}

	public Vector3 GetScreenPosition(Vector3 position)
	{
		return GetComponent<Camera>().WorldToScreenPoint(position);
	}

	public void		Startup(Camera mainCamera) {

		// Only the first theater to start up becomes the instance; later calls are ignored.
		if (sInstance != null) {
			return;
		}

		sInstance = this;
		// Copies the main camera's orthographic size so the switch keeps the same framing.
		GetComponent<Camera>().orthographicSize = mainCamera.orthographicSize;
	}

	protected void Run(string name, Callback callback) {
		
		// Searching the CinematicConfig object
		CinematicConfig lConfig = null;
		// Configs are matched on mAnimationCode; the first match wins.
		for (int items = 0; items < mConfigs.Length; items++) {
			if (mConfigs[items].mAnimationCode == name) {
				lConfig = mConfigs[items];
				break;
			}
		}
		// An unknown name, a missing transform or a missing component returns before the input
		// lock is taken, and the callback is never called.
		if (lConfig == null) {
			return;
		}

		// Looking for the animation object
		if (lConfig.mTransform == null) {
			return;
		}
		// Remembers an object that was activated only for this cinematic so EndCallback can
		// deactivate it again.
		mvWasDisabledGameObject = null;
		if (lConfig.mTransform.gameObject.activeSelf == false) {
			lConfig.mTransform.gameObject.SetActive(true);
			mvWasDisabledGameObject = lConfig.mTransform.gameObject;
		}
		Object lComponent = lConfig.mTransform.GetComponent(lConfig.mAnimationClass);
		
		if (lComponent == null) {
			return;
		}

		// The lock key must match the one freed in EndCallback.
		InputManager.SuperLock("Theater");
		
		GetComponent<Camera>().transform.localPosition = lConfig.mPosition;

		SetCameraConfigs(true);

		// The callback is stored before playback starts, so an animation that ends at once calls it.
		mvCallback = callback;
		((AnimationClass)(object)lComponent).PlayAnimationClass(EndCallback);
	}
	
	public void EndCallback() {
		
		// The camera is restored before the caller's callback, so the callback runs with the main
		// camera active.
		SetCameraConfigs(false);

		if (mvWasDisabledGameObject != null) {
			mvWasDisabledGameObject.SetActive(false);
			mvWasDisabledGameObject = null;
		}
		
		if (mvCallback != null) {
			mvCallback();
			mvCallback = null;
		}
		
		InputManager.FreeSuperLock("Theater");
	}

	#endregion

	#region Auxiliar methods

	public void		SetCameraConfigs(bool enableTheater) {

		// Only one audio listener is enabled at a time: the main camera's or the theater's.
		if (Camera2D.sInstance != null)
			Camera2D.sInstance.GetComponent<AudioListener>().enabled = !enableTheater;

		GetComponent<Camera>().enabled = enableTheater;
		GetComponent<AudioListener>().enabled = enableTheater;
	}

	private GameObject 	mvWasDisabledGameObject;
	private Callback 		mvCallback;


	#endregion
}
