/*
 * Keeps one object alive across scene loads that watches for the menu button and opens the menu.
 * Awake registers the instance and starts ReEnableCheck, which polls every frame and calls
 * ShowMenuAt(0) when the press is allowed. LoadMenuCoroutine captures the screen, creates the menu
 * from Resources if none exists, waits for it to register, then passes it the screenshot and the
 * page index. MenuExit runs the reverse path: fade, destroy the menu, unload assets, pop input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// I manage all menu stuff that should last from scene to scene
public class MenuDaemon : MonoBehaviour {
    protected static MenuDaemon sInstance = null;
    /// <summary>
    /// Set through SetLock; while true, ReEnableCheck ignores the menu button.
    /// </summary>
    protected bool mpLock = false;
    protected Texture2D mpLastScreenshot;

    public static MenuDaemon GetInstance()
    {
        return sInstance;
    }

    public static void SetLock(bool status)
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.mpLock = status;
    }

    public static void ShowMenuAt(int index)
    {
        if (sInstance == null)
        {
            return;
        }
        // Started by name, so the coroutine can also be stopped by name; if no daemon exists,
        // nothing happens.
        sInstance.StartCoroutine("LoadMenuCoroutine", index);
    }

    IEnumerator LoadMenuCoroutine(int index)
    {
        // Waiting for end of frame lets ReadPixels copy the fully rendered frame instead of a
        // partial one.
        yield return new WaitForEndOfFrame();
        // The texture is reused and is only reallocated when the screen size has changed since the
        // last capture.
        if (mpLastScreenshot == null || mpLastScreenshot.width != Screen.width || mpLastScreenshot.height != Screen.height)
        {
            mpLastScreenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }
        mpLastScreenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);        
        mpLastScreenshot.Apply();        
        // The capture is handed to TextureScale.Bilinear with a 512 by 256 target before the menu
        // receives it.
        TextureScale.Bilinear(mpLastScreenshot, 512, 256);

        yield return null;
        // Only one menu prefab is instantiated; the loop below then waits frame by frame until its
        // MenuController registers itself.
        if (MenuController.GetInstance() == null)
        {
            UnityEngine.Object.Instantiate(Resources.Load("Menu"));
        }
        while (MenuController.GetInstance() == null) yield return null;

        MenuController.SetScreenshoot(mpLastScreenshot);
        MenuController.GetInstance().Fade(true, 0.5f);
        MenuController.ShowMenuAt(index);
    }

    public static bool IsValidLevel()
    {
        // Names are compared exactly, except "cartelMetro", which excludes any scene whose name
        // contains it.
        return	(Application.loadedLevelName!="nota"
			     &&!Application.loadedLevelName.Contains("cartelMetro")
			     &&Application.loadedLevelName!="cajaDeTrastos"
			     &&Application.loadedLevelName!="entregaDinero"
			     &&Application.loadedLevelName!="casaEmpenyosAngelDemonio");
    }

    public static void MenuExit()
    {
        if (sInstance == null)
        {
            return;
        }
        sInstance.StartCoroutine("MenuExitCoroutine");
    }

    IEnumerator MenuExitCoroutine()
    {
        // The fade and teardown start together; the 0.5 second wait matches the fade length, after
        // which the destroyed menu's assets can be unloaded and input handling returned.
        SecondaryCamera.sInstance.FadeIn(0.5f, null);
        MenuController.GetInstance().DestroyScreenshots();
        GameObject.Destroy(MenuController.GetInstance().transform.root.gameObject);
        yield return new WaitForSeconds(0.5f);
        Resources.UnloadUnusedAssets();
        InputManager.Pop();
    }

    void Awake()
    {
        // A second daemon under a different root keeps the first instance; one under the same root
        // replaces the registration.
        if (GetInstance()!=null&&GetInstance().transform.root!=transform.root) return;
        sInstance = this;
        GameConfiguration.GetInstance();
        DontDestroyOnLoad(transform.gameObject);
        StartCoroutine("ReEnableCheck");
    }

    IEnumerator ReEnableCheck()
    {
        bool inputLocked = false;
        while (true)
        {
            if (MenuController.IsActive())
            {
                yield return null; continue;
            }
            // int.MaxValue is passed as the lock level to test.
            inputLocked = InputManager.IsLocked(int.MaxValue);
            if (InputManager.IsMenuButtonPressed()&&
                !mpLock&&
                !inputLocked&&
                !GameManager.sInstance.IsPaused()&&
                IsValidLevel())
            {
                // If a menu escape has just been processed, this press only clears that flag and
                // waits half a second instead of reopening the menu.
                if (MenuController.IsEscapeProcess())
                {
                    MenuController.SetEscapeProcess(false);
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }
                else
                {
                    ShowMenuAt(0);
                }
            }
            yield return null;
        }
    }
}
