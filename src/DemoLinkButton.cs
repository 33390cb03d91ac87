/*
 * Opens the link for the audio-language code; any code other than "de" or "es" falls back to the
 * English link.
 */
using UnityEngine;


public class DemoLinkButton : MonoBehaviour {

    public string urlDe;
    public string urlEs;
    public string urlEn;

    public void Execute() {
        string lang = LanguageManager.SGetAudioLanguageString();
        switch (lang) {
            case "de":Application.OpenURL(urlDe);
                break;
            case "es":Application.OpenURL(urlEs);
                break;
            case "en":Application.OpenURL(urlEn);
                break;
            default:Application.OpenURL(urlEn);
                break;
        }
    }

}
