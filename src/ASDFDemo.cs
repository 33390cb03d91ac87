/*
 * Drives a demo screen. At start it shows only the child object matching the audio-language code,
 * then sets up the 2D camera, gamepad input and cursors. A coroutine waits for the secondary
 * camera to exist and then fades it in. Each frame it updates input and the cursor, and raycasts
 * from the mouse position against the MenuButton layer to set the hover texture. A left press runs
 * the DemoLinkButton under the pointer, and Escape quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ASDFDemo : MonoBehaviour {

    public GameObject mDE;
    public GameObject mES;
    public GameObject mEN;

    private void Start() {
        // The layer index becomes a bitmask for Physics.Raycast; for example, layer 8 gives 1 << 8
        // = 256.
        mLayer = 1 << LayerMask.NameToLayer("MenuButton");
        mDE.SetActive(false);
        mES.SetActive(false);
        mEN.SetActive(false);

        // Any code other than "de", "es" or "en" leaves all three objects hidden.
        string lang = LanguageManager.SGetAudioLanguageString();
        switch (lang) {
            case "de": mDE.SetActive(true);
                break;
            case "es": mES.SetActive(true);
                break;
            case "en": mEN.SetActive(true);
                break;
        }


        Camera2D cam2d = GetComponent<Camera2D>();
        cam2d.Startup(null, false);
        InputManager.GetInstance(InputManager.InputType.GAMEPAD);


        if (Cursor.IsCasualCursorActive()) {
            Cursor.SetCasualCursorActive(false);
        }
        
        Cursor.StartCursors();

        StartCoroutine("WaitFor2ndCamera");

        
        
    }

    private IEnumerator WaitFor2ndCamera() {
        while (SecondaryCamera.sInstance == null) {
            yield return null;
        }
        yield return null;
        SecondaryCamera.sInstance.FadeIn();
    }

    private void Update() {
        InputManager.UpdateInput();
        Cursor.GetCursor().CustomUpdate();

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(InputManager.GetMousePosition3());
        // Reset every frame so the hover texture shows only while the ray hits a button.
        Cursor.SetHoverTexture(false);
        if (Physics.Raycast(ray, out hit, 100000.0f, mLayer)) {
            Cursor.SetHoverTexture(true);
            if (InputManager.IsLeftButtonPressed(0)) {
                DemoLinkButton button = hit.transform.GetComponent<DemoLinkButton>();
                if (button != null) {
                    button.Execute();
                }


            }
        }

        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }


    }

    private int mLayer;
}
