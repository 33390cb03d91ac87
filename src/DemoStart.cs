/*
 * Starts the demo. It shows only the child matching the audio-language code, then sets up the 2D
 * camera, the save manager, a new "Game data" object holding a GameData, and gamepad input. A
 * coroutine starts any SoundSystem found and fades in the secondary camera once it exists. Each
 * frame, a left press on input index 1 loads the demo save from resources into GameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DemoStart : MonoBehaviour {

    public GameObject mDE;
    public GameObject mES;
    public GameObject mEN;

    private void Start() {
        mDE.SetActive(false);
        mES.SetActive(false);
        mEN.SetActive(false);

        string lang = LanguageManager.SGetAudioLanguageString();
        switch (lang) {
            case "de":
                mDE.SetActive(true);
                break;
            case "es":
                mES.SetActive(true);
                break;
            case "en":
                mEN.SetActive(true);
                break;
        }


        Camera2D cam2d = GetComponent<Camera2D>();
        cam2d.Startup(null, false);
        SaveGameManager saveGm = SaveGameManager.GetInstance();

        GameObject gameData = new GameObject("Game data");

        GameData gm = gameData.AddComponent<GameData>();


        gm.Startup();

        InputManager.GetInstance(InputManager.InputType.GAMEPAD);
        StartCoroutine("WaitFor2ndCamera");
    }


    private IEnumerator WaitFor2ndCamera() {
        // The SoundSystem is started and stored as the shared instance before the wait, so it is
        // ready on the first frame.
        SoundSystem ss = FindObjectOfType(typeof(SoundSystem)) as SoundSystem;
        if (ss != null) {
            ss.Startup();
            SoundSystem.sInstance = ss;
        }
        while (SecondaryCamera.sInstance == null) {
            yield return null;
        }
        // Waits one more frame after the instance appears before FadeIn.
        yield return null;
        SecondaryCamera.sInstance.FadeIn();
    }

    private void Update() {

        InputManager.UpdateInput();

        if (InputManager.IsLeftButtonPressed(1)) {
            // The "demosave" text asset must be found by Resources.Load, or the cast gives null
            // and reading its text throws.
            TextAsset wholeDemoGameText = Resources.Load("demosave") as TextAsset;
            GameData.sInstance.LoadGameFromString(wholeDemoGameText.text, true);
        }
    }


}
