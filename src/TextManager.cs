/*
 * Keeps one language's phrase lines in a lazily created singleton, indexed by zero-based line
 * number, and recognises only English and Spanish. It has no language lists and notifies no other
 * class. Every static entry point that creates the instance, and every accepted language change,
 * reloads the phrases through TextData.
 */
using UnityEngine;

public class TextManager
{
    public static TextManager sInstance = null;

    protected string[] mpPhrases;
    protected SystemLanguage mpLanguage = SystemLanguage.English;
    protected string mpLanguageString = "en";
    protected int mpLastChapter = -1;

    //--------------------------------------------------------------------------

    public TextManager()
    {
        sInstance = this;
        mpPhrases = new string[0];
        mpLanguage = SystemLanguage.English;
        mpLanguageString = "en";
        mpLastChapter = 0;
    }

    public TextManager(SystemLanguage lang)
    {
        sInstance = this;
        mpPhrases = new string[0];
        mpLastChapter = 0;

        // SetLanguage maps anything other than Spanish to English, so new
        // TextManager(SystemLanguage.French) stores English and "en".
        SetLanguage(lang);
    }

    //--------------------------------------------------------------------------

    public static string GetPhrase(uint id)
    {
        if (sInstance == null)
        {
            // Load the phrases on first use. ChangeLanguage also reloads them through ReadAll.
            sInstance = new TextManager(SystemLanguage.English);
            sInstance.ReadAll();
        }
        return sInstance.GetPhraseByID(id);
    }

    //--------------------------------------------------------------------------

    public static void ChangeLanguage(SystemLanguage lang)
    {
        if (sInstance == null)
        {
            sInstance = new TextManager(lang);
            sInstance.ReadAll();
            return;
        }

        // The check runs before coercion. Requesting French while English is active still calls
        // SetLanguage and reloads the same "en" lines.
        if (lang == sInstance.mpLanguage)
        {
            return;
        }

        sInstance.SetLanguage(lang);
        sInstance.ReadAll();
    }

    //--------------------------------------------------------------------------

    public static string SGetLanguageString()
    {
        if (sInstance == null)
        {
            sInstance = new TextManager();
            sInstance.ReadAll();
        }
        return sInstance.GetLanguageString();
    }

    //--------------------------------------------------------------------------

    public void SetLanguage(SystemLanguage lang)
    {
        mpLanguage = lang;
        switch (lang)
        {
            case SystemLanguage.English:
                mpLanguageString = "en";
                break;
            case SystemLanguage.Spanish:
                mpLanguageString = "es";
                break;
            default:
                mpLanguage = SystemLanguage.English;
                mpLanguageString = "en";
                break;
        }
    }

    //--------------------------------------------------------------------------

    public string GetLanguageString()
    {
        return mpLanguageString;
    }

    //--------------------------------------------------------------------------

    public void ReadAll()
    {
        TextData data = new TextData(mpLanguageString);
        mpPhrases = data.ReadAll();
    }

    //--------------------------------------------------------------------------

    public string GetPhraseByID(uint id)
    {
        // Ids at or past the line count throw IndexOutOfRangeException.
        return mpPhrases[id];
    }

    //--------------------------------------------------------------------------
}
