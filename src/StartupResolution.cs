/*
 * Sets up the screen at startup and then makes sure the main expansion file is present before
 * moving to the next scene. The stored resolution and fullscreen flag are restored from
 * GameConfiguration or filled with the display's current values, and the configuration is written
 * once at the end only if something changed. If no main expansion path is found, a fetch is
 * started and a background is drawn. The Wait coroutine then polls until the path appears and
 * loads the next build index.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class StartupResolution : MonoBehaviour
{
    public Texture2D background;

    private bool mvEnabled = false;
    string expPath = string.Empty;
    // Use this for initialization
    void Start()
    {
        // -1 is Unity's SleepTimeout.NeverSleep, so the device does not dim or sleep while this
        // scene waits.
        Screen.sleepTimeout = -1;

        GameConfiguration cfg = GameConfiguration.GetInstance(); // force the game configuration object creation before actually searching for resolution
        // Collects whether any branch changed the configuration, so that WriteConfig runs at most
        // once, after the try block.
        bool forceWrite = false;
        try
        {
            // On the first run there is no stored resolution, so the current display size is used
            // in fullscreen and saved as "width height".
            if (!GameConfiguration.Contains(ResolutionChoser.GetString()))
            {
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                GameConfiguration.SetString(ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height);
                GameConfiguration.SetBool(FullscreenCBAction.GetString(), true);
                forceWrite = true;
            }
            else
            {
                // look for the value stored in the configuration, and read it and set it
                string resolution = GameConfiguration.GetString(ResolutionChoser.GetString());
                // A stored "1920 1080" splits into two parts and parses to width 1920 and height
                // 1080.
                string[] parts = resolution.Split(new char[1] { ' ' });

                int width = 0, height = 0;
                bool parsed = false;
                // Any other shape, e.g. "1920x1080", which gives one part, makes the else branch
                // overwrite the value with the current display size.
                if (parts.Length == 2 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height))
                {
                    parsed = true;
                }
                else
                {
                    GameConfiguration.SetString(ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height);
                    forceWrite = true;
                }

                // A missing fullscreen entry defaults to true and is saved.
                if (!GameConfiguration.Contains(FullscreenCBAction.GetString()))
                {
                    if (parsed)
                    {
                        Screen.SetResolution(width, height, true);
                    }
                    else
                    {
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
                    }
                    GameConfiguration.SetBool(FullscreenCBAction.GetString(), true);
                    forceWrite = true;
                }
                else
                {
                    bool fullScreen = GameConfiguration.GetBool(FullscreenCBAction.GetString());
                    if (parsed)
                    {
                        Screen.SetResolution(width, height, fullScreen);
                    }
                    else
                    {
                        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, fullScreen);
                    }
                }
            }
        }
        catch (IOException e)
        {
            // I/O errors are only logged, and forceWrite keeps whatever value it had before the
            // exception.
            Debug.Log("There was a problem with I/O: " + e.Message);
        }
        catch (Exception e)
        {
            // Any other failure falls back to the current display size in fullscreen and stores
            // those values.
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            GameConfiguration.SetString(ResolutionChoser.GetString(), Screen.currentResolution.width + " " + Screen.currentResolution.height);
            GameConfiguration.SetBool(FullscreenCBAction.GetString(), true);
            forceWrite = true;

            Debug.Log("There was a problem setting resolution: " + e.Message);
        }
        if (forceWrite)
        {
            GameConfiguration.WriteConfig();
        }

        InputManager im = InputManager.GetInstance();
        
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // Without external storage no coroutine is started, so this method never loads the next
        // scene.
        if (expPath == null)
        {
            Debug.Log("expPath = null -> External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
            Debug.Log("mainPath = '" + mainPath + "'");
            // A null main path starts the fetch and sets mvEnabled, so OnGUI draws the background
            // while the file arrives.
            if (mainPath == null)
            {
                Debug.Log("mainpath == null -> downloading");
                GooglePlayDownloader.FetchOBB();
                mvEnabled = true;
            }
            else
            {
                Debug.Log("mainpath == " + mainPath + ". Not downloading.");
            }

            // Runs in both cases, so a file that is already present still passes through the wait
            // and the scene load.
            StartCoroutine(Wait());
        }
    }


    IEnumerator Wait()
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 would keep this coroutine from
        // ever resuming.
        Time.timeScale = 1f;
        yield return new WaitForSeconds(0.5f);
        string mainPath;
        // Polls every half second, after a first half-second delay, until a main path is reported.
        do
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("waiting mainPath " + mainPath);
            if (mainPath == null)
                mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        }
        while (mainPath == null);

        if (!(GooglePlayDownloader.ExistsObb(expPath)))
        {
            Debug.Log("Obb file doesn't exist");
            string uri = "file://" + mainPath;
            Debug.Log("downloading " + uri);
            WWW www = new WWW(uri);
            Debug.Log("After WWW call...");
            // Started by name so that the StopCoroutine("Progress") call below can stop it.
            StartCoroutine("Progress", www);
            yield return www;
            StopCoroutine("Progress");

            if (www.error != null)
            {
                Debug.Log("wwww error " + www.error);
            }
            else
            {
                Debug.Log("File loaded, loading now next level");
                // The next scene is loaded only on success, so after an error the app stays on
                // this scene.
                Application.LoadLevel(Application.loadedLevel + 1);
            }
        }
        else
        {
            Debug.Log("Obb file exists! Loading -> " + (Application.loadedLevel + 1));
            Application.LoadLevel(Application.loadedLevel + 1);
        }

    }

    void OnGUI()
    {
        if (!mvEnabled)
            return;
        // Drawn at the texture's own pixel size from the top-left corner, without scaling to the
        // screen.
        GUI.DrawTexture(new Rect(0,0,background.width, background.height), background);
    }

    IEnumerator Progress(WWW www)
    {
        while (true)
        {
            // Logs once every 2 seconds, e.g. 2048000 bytes gives 2000 KBytes, until StopCoroutine
            // ends it.
            Debug.Log("[DOWNLOAD OBB] KBytes downloaded " + (www.bytesDownloaded/1024f));
            yield return new WaitForSeconds(2f);
        }
    }
}
