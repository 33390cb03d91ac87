/*
 * Loads dialogue phrases from XML resources named "text/<language>/<monday>_<level>" and caches up
 * to three readers: a main one, one for inventory descriptions and one for other descriptions. The
 * static GetPhrase decodes the episode and level from the id's digits, picks or rebuilds the
 * matching reader, and looks the id up in its dictionary. LanguageUpdate reloads every cached
 * reader in place for the current text language from LanguageManager.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Collections.Generic;

public class XMLTextReader
{
    /// <summary>
    /// Both constants are 9, so description and inventory ids share the same leading digit and file
    /// episode.
    /// </summary>
    public const int kDescriptionsMonday  = 9;
    public const int kInventoryMonday = 9;

    public const int kInventoryLevel = 1003;
    public const int kMetroMapLevel  = 1004;
    public const int kAlarmLevel     = 1001;

	public int mMonday;    
	public int mLevel;    
    
    /// <summary>
    /// Startup also assigns this for any episode other than 9, so starting such a reader replaces
    /// the cached main one.
    /// </summary>
    protected static XMLTextReader sInstance = null;
    protected static XMLTextReader sInventoryInstance = null;
    protected static XMLTextReader sDescriptionsInstance = null;

	public Dictionary< long, Phrase > mPhrases;
    
	public class Phrase
	{
		public long         mID;
        public string       mCode = string.Empty;
        public string       mCharacter = string.Empty;
        public string       mText = string.Empty;	
		public float		mTransition;
        public FacialExpression.Expressions mEmotion; //| (NEUTRO/CONTENTO/ENFADO/SORPRESA)
	}

    public static void LanguageUpdate()
    {
        // Each reader keeps its episode and level but builds a new mPhrases, so Phrase objects
        // already held by callers keep the old language's text.
        if (sInstance != null)
            sInstance.Startup(sInstance.mMonday, sInstance.mLevel);

        if (sInventoryInstance != null)
            sInventoryInstance.Startup(sInventoryInstance.mMonday, sInventoryInstance.mLevel);

        if (sDescriptionsInstance != null)
            sDescriptionsInstance.Startup(sDescriptionsInstance.mMonday, sDescriptionsInstance.mLevel);
    }

    public static void EraseReader()
    {
        sInstance = null;
    }
	
	public static XMLTextReader GetReader( int monday, int level )
	{
        // The arguments are used only when no main reader is cached; otherwise the existing reader
        // is returned, whatever episode and level it holds.
        if (sInstance == null)
        {
            sInstance = new XMLTextReader();
            sInstance.Startup(monday, level);
        }

		return sInstance;
	}
    
	public static XMLTextReader GetInventoryReader()
	{
        if (sInventoryInstance == null )
        {
            sInventoryInstance = new XMLTextReader();
            sInventoryInstance.Startup(kInventoryMonday, kInventoryLevel );
        }

        return sInventoryInstance;
	}
    
	public static XMLTextReader GetDescriptionsReader( int level )
	{
        // The level is used only on creation; GetPhrase, unlike this method, rebuilds the reader
        // when the level differs.
        if (sDescriptionsInstance == null)
        {
            sDescriptionsInstance = new XMLTextReader();
            sDescriptionsInstance.Startup(kInventoryMonday, level);
        }

        return sDescriptionsInstance;
	}

    public static void ClearInstances()
    {
        sInstance = null;
        sDescriptionsInstance = null;
        sInventoryInstance = null;
    }

    public static Phrase GetPhrase( long id )
    {
        int monday = 0,
            level = 0;

		CalculateEpisodeLevel(id, ref monday, ref level);

        // Example: 910035 decodes to episode 9 and level 1003 and is served by the inventory
        // reader. 910045 gets level 1004 and 910015 gets level 0, and both go through the
        // descriptions reader.
        if (monday == kDescriptionsMonday && level == kInventoryLevel)
        {
            if (sInventoryInstance == null)
            {
                sInventoryInstance = new XMLTextReader();
                sInventoryInstance.Startup(kInventoryMonday, kInventoryLevel);
            }

            return sInventoryInstance.GetPhraseById(id);
        }

		if( monday == kDescriptionsMonday )
		{
            // Only one descriptions level is cached, so alternating between two levels reparses a
            // file on every switch.
            if (sDescriptionsInstance == null || sDescriptionsInstance.mLevel != level)
            {
                sDescriptionsInstance = new XMLTextReader();
                sDescriptionsInstance.Startup(kInventoryMonday, level);
            }
			return sDescriptionsInstance.GetPhraseById( id );
		}
		else
		{
            // The main reader is rebuilt whenever the episode or level of the requested id differs
            // from the cached one.
            if (sInstance == null || sInstance.mLevel != level || sInstance.mMonday != monday)
            {
                sInstance = new XMLTextReader();
                sInstance.Startup(monday, level);
            }

            return sInstance.GetPhraseById(id);
		}
    }

	public static void CalculateEpisodeLevel( long id, ref int monday, ref int level )
	{
		string stringId = id.ToString();
		// Example: 20512 gives episode 2 from the first digit and level 5 from "05". Ids of three
		// or fewer digits keep episode and level at 0.
		monday = level = 0;

		if( id < 0 )
		{
			stringId = (-id).ToString();
		}
		
		if( stringId.Length > 3 )
		{		
			monday = int.Parse( stringId.Substring(0, 1 ) );
			level  = int.Parse( stringId.Substring(1, 2 ) );

            // For example, 910035 has digits 2 to 5 equal to "1003", so its level becomes
            // kInventoryLevel. Digits 2 to 5 are only checked when the id has at least five digits.
            if (level == 10 && stringId.Length > 4)
            {
                if (stringId.Substring(1, 4) == kInventoryLevel.ToString())
                {
                    //Descripciones inventario
                    level = kInventoryLevel;
                }
                else if (stringId.Substring(1, 4) == kMetroMapLevel.ToString())
                {
                    //Mapa del metro
                    level = kMetroMapLevel;
                }
                else if (stringId.Substring(1, 4) == kAlarmLevel.ToString())
                {
                    //Descripciones Alarmas
                    level = 0;
                }
            }
		}

		// A negative id keeps the level of its absolute value but gets episode 0, so -20512 is
		// looked up in file 0_5 under the key -20512.
		if( id < 0 )
		{
            //En caso de que se invoque una frase desde el PDA, esta no se puede almacenar.
			monday = 0;
		}
	}
    
    public static string[] GetChapterStrings()
    {
        // Returns "0" through "11".
        string[] chapterStrings = new string[12];
        for (int i = 0; i < chapterStrings.Length; ++i)
        {
            chapterStrings[i] = i.ToString();
        }
        return chapterStrings;
    }

	protected void Startup( int monday, int level )
	{
		mMonday     = monday;
		mLevel      = level;

        string language = LanguageManager.SGetTextLanguageString();
        // Readers for episode 9 leave sInstance alone, so loading inventory or description texts
        // never replaces the main reader.
        if (monday != kDescriptionsMonday && monday != kInventoryMonday)
        {
            sInstance   = this;
        }
		
		// A missing file gives an empty dictionary, so every lookup then returns a blank Phrase
		// rather than failing.
		TextAsset xmlFile = Resources.Load( "text/" + language.ToLower() + "/" + monday + "_" + level ) as TextAsset;
        if (xmlFile != null)
        {
            ParseText(xmlFile.text);
        }
        else
        {
            mPhrases = new Dictionary<long, Phrase>();
        }
    }

    //--------------------------------------------------------------------------

    public Phrase GetPhraseById(long id)
    {
        // Unknown ids get a new blank Phrase with empty strings and id 0, never null.
        if (!mPhrases.ContainsKey(id))
        {
            return new Phrase();
        }

        return mPhrases[id];
    }

    public List<Phrase> GetAllPhrases()
    {
        // Copies the values into a new list in the dictionary's enumeration order, so editing the
        // list leaves the cache intact.
        List<Phrase> phrases = new List<Phrase>();
        foreach (Phrase p in mPhrases.Values)
        {
            phrases.Add(p);
        }
        return phrases;
    }

    protected void ParseText(string text)
    {
        // Parsing is a flat walk. A <frase> element starts a new Phrase, and each recognised
        // child's text is read from the next node into it. The phrase enters the dictionary as
        // soon as its <id> is parsed, and because it is the same object, fields that come later
        // still land in the stored entry.
        mPhrases = new Dictionary<long, Phrase>();

        using (XmlReader reader = XmlReader.Create(new StringReader(text)))
        {
            Phrase phrase = new Phrase();

            try
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == "frase")
                        {
                            phrase = new Phrase();
                        }
                        else if (reader.LocalName == "id")
                        {
                            // An empty <id/> makes long.Parse throw, and a repeated id makes Add
                            // throw; either stops parsing in the catch below.
                            reader.Read();
                            phrase.mID = long.Parse(reader.Value);
                            mPhrases.Add(phrase.mID, phrase);
                        }
                        else if (reader.LocalName == "codigo")
                        {
                            reader.Read();
                            phrase.mCode = reader.Value;
                        }
                        else if (reader.LocalName == "personaje")
                        {
                            reader.Read();
                            phrase.mCharacter = reader.Value;
                        }
                        else if (reader.LocalName == "transicion")
                        {
                            reader.Read();
                            // float.Parse uses the invariant culture, so a decimal point parses
                            // the same under every locale.
                            phrase.mTransition = float.Parse(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (reader.LocalName == "emocion")
                        {
                            reader.Read();
                            phrase.mEmotion = ParseEmotion(reader.Value);
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.CDATA) // El texto dentro de la etiqueta llega como CDATA
                    {
                        // Any CDATA section, wherever it appears, becomes the text of the phrase
                        // currently being built.
                        phrase.mText = reader.Value;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any error ends parsing here with a log entry, leaving mPhrases with the phrases
                // added so far.
                Debug.Log("" + e.ToString());
                reader.Close();
                return;
            }

            reader.Close();
        }
    }

    public static FacialExpression.Expressions ParseEmotion(string emotion)
    {
        if (emotion == "ALEGRE")
        {
            return FacialExpression.Expressions.CONTENTO;
        }

        if (emotion == "NEUTRO")
        {
            return FacialExpression.Expressions.NEUTRO;
        }

        if (emotion == "SORPRENDIDO")
        {
            return FacialExpression.Expressions.SORPRESA;
        }

        if (emotion == "ENFADADO")
        {
            return FacialExpression.Expressions.ENFADO;
        }
        // Any string other than the four listed, including lowercase forms, falls back to NEUTRO.
        return FacialExpression.Expressions.NEUTRO;
    }

}
