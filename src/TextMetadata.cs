/*
 * Reads chapter and actor pairs from a plain file through System.IO rather than Unity resources.
 * The constructor ignores its language argument, so the path is always "/text/metadata.txt".
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class TextMetadata
{
	public string mPath			   = "/text/";

    // Contiene los datos extra de los textos, que habitualmente no son visualizados.
	
	public TextMetadata( string language)
	{
        mPath += "metadata.txt";
	}

    public class PhraseMetadata
    {
        public string mActor;
        public int    mChapter;

        public PhraseMetadata(int chapter, string actor)
        {
            mActor = actor;
            mChapter = chapter;
        }
    }
			
	public PhraseMetadata[] ReadAll()
	{
        if (!File.Exists(mPath))
        {
			return new PhraseMetadata[ 0 ];
        }

        string[] lines = System.IO.File.ReadAllLines(mPath);

        List<PhraseMetadata> metadata = new List<PhraseMetadata>();
        for (int i = 0; i < lines.Length; ++i)
        {
            // Each line must be "<chapter> <actor>" separated by single spaces. Only the second
            // token is kept as the actor, and a short or non-numeric line throws.
            string[] line = lines[i].Split(' ');
            metadata.Add(new PhraseMetadata(int.Parse(line[0]), line[1]));
        }
		
		return metadata.ToArray();
	}
}
