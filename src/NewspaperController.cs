using UnityEngine;

/// <summary>
/// The newspaper close-up: its subtitle line is the phrase mSubtitles[index], written into mText.
/// </summary>
public class NewspaperController : MonoBehaviour
{
	public tk2dTextMesh mText;
	public long[] mSubtitles;

	public void SetSubtitle(int index)
	{
		XMLTextReader.Phrase lPhrase = XMLTextReader.GetPhrase(mSubtitles[index]);
		mText.text = lPhrase.mText;
		mText.Commit();
	}
}
