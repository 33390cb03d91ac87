/*
 * Holds the current text and audio language codes and the language maps read from the "languages"
 * resource, behind a static singleton that each static accessor creates on demand. Changing the
 * text language notifies XMLTextReader and, depending on the entry point, HoverTextReader,
 * IZonesManager and Inventory so they reload. The phrase array behind GetPhrase is filled only by
 * ReadAll, which the static GetPhrase calls just when it creates the instance. mpLanguage records
 * the last SystemLanguage applied, and ChangeLanguage compares against it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageManager
{
    /// <summary>
    /// Each constructor overwrites this, so building a LanguageManager directly replaces the shared
    /// instance.
    /// </summary>
    public static LanguageManager sInstance = null;
	protected Dictionary< string, string > mpAvailableTextLanguages;
    protected Dictionary<string, string> mpAvailableAudioLanguages;
    protected Dictionary< string, string > mpDefaultLanguages;
	/// <summary>
	/// Zero-based lines from TextData, indexed directly by phrase id.
	/// </summary>
	protected string[] mpPhrases;
    /// <summary>
    /// Only the BySystem setters change this; SetTextLanguage and SetAudioLanguage leave it
    /// untouched.
    /// </summary>
    protected SystemLanguage mpLanguage = SystemLanguage.English;
    protected string mpTextLanguageString = "en";
    protected string mpAudioLanguageString = "en";
    protected int mpLastChapter = -1;

    //--------------------------------------------------------------------------

    public LanguageManager()
    {
        sInstance = this;
        mpPhrases = new string[0];
        mpLanguage = SystemLanguage.English;
        mpTextLanguageString  = "en";
        mpAudioLanguageString = "en";
        mpLastChapter = 0;

        // The audio code stays at the literal "en" here; only the SystemLanguage constructor
        // resolves it through the defaults map.
        LoadAvailableLanguages();
    }

    public LanguageManager(SystemLanguage lang)
    {
        sInstance = this;
        mpPhrases = new string[0];
        mpLastChapter = 0;

        // The maps must be loaded first, because SetAudioLanguageBySystem indexes
        // mpDefaultLanguages and throws KeyNotFoundException if the code is missing there.
        LoadAvailableLanguages();
        SetTextLanguageBySystem(lang);
        SetAudioLanguageBySystem(lang);
    }

    //--------------------------------------------------------------------------

    public static string GetPhrase(uint id)
    {
        if (sInstance == null)
        {
            // Only a newly created instance gets ReadAll. An instance made through any other entry
            // point keeps the empty array, so every id then throws IndexOutOfRangeException.
            sInstance = new LanguageManager(SystemLanguage.English);
            sInstance.ReadAll();
        }
        return sInstance.GetPhraseByID(id);
    }

    //--------------------------------------------------------------------------

    public static void ChangeLanguage(SystemLanguage lang)
    {
        // On a first call this only constructs with the language; no reader is notified and no
        // phrases are read.
        if (sInstance == null)
        {
            sInstance = new LanguageManager(lang);
            return;
        }

        // Compared against mpLanguage, not the text code, so a text language set through
        // SetTextLanguage is not seen here.
        if (lang == sInstance.mpLanguage)
        {
            return;
        }

        // Only the text code changes; the audio code and mpPhrases keep their values.
        sInstance.SetTextLanguageBySystem(lang);

        XMLTextReader.LanguageUpdate();
    }    

    public static void ChangeLanguage(string langString)
    {
        // Unknown codes map to English, so "pt" behaves like "en".
        SystemLanguage lang = LanguageStringToSystem(langString);

        if (sInstance == null)
        {
            sInstance = new LanguageManager(lang);
            return;
        }

        if (lang == sInstance.mpLanguage)
        {
            return;
        }

        sInstance.SetTextLanguageBySystem(lang);
        XMLTextReader.LanguageUpdate();

		// Unlike the SystemLanguage overload, this one also reloads HoverTextReader and calls
		// IZonesManager.CleanHoverPhrases.
		HoverTextReader.Reload();
        IZonesManager.CleanHoverPhrases();
    }
    //--------------------------------------------------------------------------

    public static string SGetTextLanguageString()
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        return sInstance.GetTextLanguageString();
    }

    //--------------------------------------------------------------------------

    public static string SGetAudioLanguageString()
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        return sInstance.GetAudioLanguageString();
    }

    //--------------------------------------------------------------------------

    public static void SSetTextLanguageString(string language)
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        sInstance.SetTextLanguage(language);
    }

    //--------------------------------------------------------------------------

    public static void SSetAudioLanguageString(string language)
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        sInstance.SetAudioLanguage(language);
    }

    //--------------------------------------------------------------------------

    public static Dictionary< string, string > SGetAvailableTextLanguages()
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        return sInstance.GetAvailableTextLanguages();
    }

    //--------------------------------------------------------------------------

    public static Dictionary<string, string> SGetAvailableAudioLanguages()
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        return sInstance.GetAvailableAudioLanguages();
    }

    //--------------------------------------------------------------------------

    public static Dictionary<string, string> SGetAvailableDefaultLanguages()
    {
        if (sInstance == null)
        {
            sInstance = new LanguageManager();
        }
        return sInstance.GetDefaultLanguages();
    }

    //--------------------------------------------------------------------------

    public static SystemLanguage LanguageStringToSystem(string lang)
    {
        SystemLanguage newLang = SystemLanguage.English;
        switch (lang)
        {
            case "en":
                newLang = SystemLanguage.English;
                break;
            case "es":
                newLang = SystemLanguage.Spanish;
                break;
            case "de":
                newLang = SystemLanguage.German;
                break;
            case "fr":
                newLang = SystemLanguage.French;
                break;
            case "ru":
                newLang = SystemLanguage.Russian;
                break;
            case "it":
                newLang = SystemLanguage.Italian;
                break;
            default:
                newLang = SystemLanguage.English;
                break;
        }
        return newLang;
    }

    //--------------------------------------------------------------------------

	public void LoadAvailableLanguages()
	{
		// The "languages" resource must exist. It is a ';'-separated list of comma-separated
		// records, where the second field is the language code and the first field is stored as
		// the value.
		TextAsset xmlFile = Resources.Load("languages") as TextAsset;
		mpAvailableTextLanguages = new Dictionary<string, string>();
        mpAvailableAudioLanguages = new Dictionary<string, string>();
        mpDefaultLanguages = new Dictionary<string, string>();

		string[] languagesStrings = xmlFile.text.Split( ';' );
		
		// Entries are read from last to first. A code repeated in the file makes Dictionary.Add
		// throw. An entry with fewer than two fields, such as an empty one after a trailing ';',
		// throws on indexing.
		for( int i = languagesStrings.Length - 1; i >= 0 ; --i )
		{
			string[] languageData = languagesStrings[ i ].Split( ',' );
			mpAvailableTextLanguages.Add( languageData[ 1 ], languageData[ 0 ] );

            // Example: "A,es,en" adds text["es"]="A" and default["es"]="en" but no audio entry.
            // "B,en,en" also adds audio["en"]="B". A two-field entry gets only a text entry.
            if (languageData.Length == 3)
            {
                if (languageData[1] == languageData[2])
                {
                    mpAvailableAudioLanguages.Add(languageData[2], languageData[0]);
                }
                mpDefaultLanguages.Add(languageData[1], languageData[2]);
            }
		}
	}

    //--------------------------------------------------------------------------

    public void SetTextLanguageBySystem(SystemLanguage lang)
    {
        // Unsupported languages are coerced to English in both mpLanguage and the text code, so
        // after this call the two agree.
        mpLanguage = lang;
        switch (lang)
        {
            case SystemLanguage.English:
                mpTextLanguageString = "en";
                break;
            case SystemLanguage.Spanish:
                mpTextLanguageString = "es";
                break;
            case SystemLanguage.German:
                mpTextLanguageString = "de";
                break;
            case SystemLanguage.Russian:
                mpTextLanguageString = "ru";
                break;
            case SystemLanguage.French:
                mpTextLanguageString = "fr";
                break;
            case SystemLanguage.Italian:
                mpTextLanguageString = "it";
                break;
            default:
                mpLanguage = SystemLanguage.English;
                mpTextLanguageString = "en";
                break;
        }
    }

    //--------------------------------------------------------------------------

    public void SetAudioLanguageBySystem(SystemLanguage lang)
    {
        // This also overwrites mpLanguage, but without the English coercion the text setter
        // applies. The audio code comes from the defaults map, so it can differ from the text
        // code.
        mpLanguage = lang;
        switch (lang)
        {
            case SystemLanguage.English:
                mpAudioLanguageString = mpDefaultLanguages["en"];
                break;
            case SystemLanguage.Spanish:
                mpAudioLanguageString = mpDefaultLanguages["es"];
                break;
            case SystemLanguage.German:
                mpAudioLanguageString = mpDefaultLanguages["de"];
                break;
            case SystemLanguage.Russian:
                mpAudioLanguageString = mpDefaultLanguages["ru"];
                break;
            case SystemLanguage.French:
                mpAudioLanguageString = mpDefaultLanguages["fr"];
                break;
            case SystemLanguage.Italian:
                mpAudioLanguageString = mpDefaultLanguages["it"];
                break;
            default:
                mpAudioLanguageString = mpDefaultLanguages["en"];
                break;
        }
    }

    //--------------------------------------------------------------------------

	public void SetTextLanguage( string language )
	{
		string result = string.Empty;
		// Applied only when the code is a key of the text map; an unknown code changes nothing and
		// notifies nobody.
		if( mpAvailableTextLanguages.TryGetValue( language, out result ) )
		{
			mpTextLanguageString = language;
		    XMLTextReader.LanguageUpdate();
            HoverTextReader.Reload();
            IZonesManager.CleanHoverPhrases();
            // Avisar de que el idioma ha cambiado
            Inventory.LanguageUpdate();
        }
	}

    //--------------------------------------------------------------------------

    public void SetAudioLanguage(string language)
    {
        string result = string.Empty;
        // Checked against the audio map, which holds only codes whose default audio equals
        // themselves; no listener is notified.
        if( mpAvailableAudioLanguages.TryGetValue(language, out result))
        {
            mpAudioLanguageString = language;
        }
    }

    //--------------------------------------------------------------------------

    public Dictionary<string, string> GetAvailableTextLanguages()
    {
        // These getters return the live dictionaries, so any edit by a caller changes later
        // lookups in this class.
        return mpAvailableTextLanguages;
    }

    //--------------------------------------------------------------------------

    public Dictionary<string, string> GetAvailableAudioLanguages()
    {
        return mpAvailableAudioLanguages;
    }

    //--------------------------------------------------------------------------

    public Dictionary<string, string> GetDefaultLanguages()
    {
        return mpDefaultLanguages;
    }

    //--------------------------------------------------------------------------

    public string GetTextLanguageString()
    {
        return mpTextLanguageString;
    }


    //--------------------------------------------------------------------------

    public string GetAudioLanguageString()
    {
        return mpAudioLanguageString;
    }

    //--------------------------------------------------------------------------

    public void ReadAll()
    {
        // Replaces mpPhrases with the lines of text/<code> for the current text code; a missing
        // resource gives an empty array.
        TextData data = new TextData(mpTextLanguageString);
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
