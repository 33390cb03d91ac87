/*
 * Serves menu strings in several languages from the tab-separated "textos menu" resource, which a
 * lazily created singleton parses once. Each line holds an integer code followed by
 * language/phrase column pairs. A lookup picks the pair that matches the "textLanguage" setting
 * from GameConfiguration.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuInternationalization
{
    public static MenuInternationalization sInstance;
    public static string kFileName = "textos menu";

    public class PhraseData
    {
        public int      mCode;
        public string[] mLanguage; 
        public string[] mPhrase;
    }

    private PhraseData[] mPhrases;

    public MenuInternationalization()
    {
        TextAsset textFile = Resources.Load(kFileName, typeof(TextAsset)) as TextAsset;

        // Lines are split on '\n' only and empty ones are skipped. int.Parse throws if the first
        // column is not an integer.
        string[] phrases = textFile.text.Split('\n');

        List<PhraseData> phraseList = new List<PhraseData>();
        PhraseData data = null;
        for (int i = 0; i < phrases.Length; ++i)
        {
            if (string.IsNullOrEmpty(phrases[i]))
            {
                continue;
            }

            data = new PhraseData();
            string[] cols = phrases[i].Split('\t');                        

            data.mCode = int.Parse(cols[0]);

            // Pairs are counted as (columns - 1) / 2, so a line needs an odd column count.
            // "12\tEN\tHello\tES\tHola" has 5 columns, giving 2 pairs with languages "en" and
            // "es". One extra column runs past the arrays and throws.
            data.mLanguage = new string[(cols.Length -1) / 2];
            data.mPhrase = new string[data.mLanguage.Length];

            int index = 1;
            int j = 0;
            while (index < cols.Length)
            {          
                data.mLanguage[j] = cols[index].ToLower();
                data.mPhrase[j] = cols[index+1];
                index += 2;
                ++j;
            }

            phraseList.Add(data);        
        }

        mPhrases = phraseList.ToArray();
    }

    public static string GetPhrase(int id)
    {
        if (sInstance == null)
        {
            sInstance = new MenuInternationalization();
        }

        return sInstance._GetPhrase(id);
    }
       
    public string _GetPhrase(int id)
    {
        string language = GameConfiguration.GetString("textLanguage").ToLower();
        // Scans from the end, so a code that appears on two lines resolves to the later line. If
        // no language matches, the first pair is returned: "fr" on the line above yields "Hello".
        // An unknown code yields an empty string.
        for (int i = mPhrases.Length-1; i >= 0; --i)
        {
            if (mPhrases[i].mCode == id)
            { 
                for (int j = mPhrases[i].mLanguage.Length-1; j >= 0; --j)
                {
                    if (language.CompareTo(mPhrases[i].mLanguage[j]) == 0)
                    {
                        return mPhrases[i].mPhrase[j];
                    }
                }
                return mPhrases[i].mPhrase[0];
            }
        }
        return string.Empty;
    }
}
