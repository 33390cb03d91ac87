/*
 * Fills two tk2dTextMesh labels with XMLTextReader phrases by id. It chooses the fonts and the
 * second label's colour by whether the text language is "ru". ShowNote also shows the object's
 * renderers as a popup that stays up until a left click, then hides it and runs the callback
 * passed in the message parameters.
 */
using UnityEngine;
using System.Collections;

public class TextMeshUpdater : MonoBehaviour
{
	public tk2dTextMesh  mTextMeshA;
	public tk2dTextMesh  mTextMeshB;

	public int			mTextID_A;
	public int			mTextID_B;
	
    public tk2dFontData mNormalFont;
    public tk2dFontData mRussianFont;

    private MultiplexedAnimation.Callback mvCallback;
    
	void Awake()
	{
		StartCoroutine("WaitForInit");
	}


    private IEnumerator WaitForInit()
    {
        // Polls every frame until GameData exists, then waits 0.1 s more before the first
        // UpdateText.
        while (GameData.GetInstance() == null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        UpdateText();
    }

    public void UpdateText()
    {
        if (LanguageManager.SGetTextLanguageString() == "ru")
        {
            mTextMeshA.font = mRussianFont;
            mTextMeshB.font = mRussianFont;
            mTextMeshB.color = Color.white;
        }
        else
        {
            mTextMeshA.font = mNormalFont;
            mTextMeshB.font = mNormalFont;
            mTextMeshB.color = Color.black;
        }

        XMLTextReader.Phrase	phrase01 = XMLTextReader.GetPhrase( mTextID_A);
		XMLTextReader.Phrase	phrase02 = XMLTextReader.GetPhrase( mTextID_B);

		// A missing id comes back from XMLTextReader as a blank Phrase, so the label keeps its
		// current text instead of being cleared.
		if( phrase01 != null && !string.IsNullOrEmpty( phrase01.mText ) )
		{
			mTextMeshA.text = phrase01.mText;
			mTextMeshA.Commit();
		}

		if( phrase02 != null && !string.IsNullOrEmpty( phrase02.mText ) )
		{
			mTextMeshB.text = phrase02.mText;
			mTextMeshB.Commit();
		}
    }

    public void ShowNote(MessageInfo.MessageParameters parameters)
    {
        UpdateText();

        mvCallback = parameters.mCallback;

        SetVisibility(true);

        SoundReference.Play("NotaPalomas");
        StartCoroutine("WaitForClick");
    }

    private IEnumerator WaitForClick()
    {
        // The input mode stays pushed for the whole popup and is popped only after the click. The
        // one-second wait means no click is looked for during the first second.
        InputManager.Push(InputManager.Mode.eInputMode_Popup);
    
        yield return new WaitForSeconds(1);

        while (!InputManager.IsLeftButtonPressed(0))
        {
            yield return null;
        }

        SetVisibility(false);
        InputManager.Pop();

        // The callback stored by ShowNote runs last, after the renderers are hidden and the input
        // mode is restored.
        mvCallback();
    }

    protected void SetVisibility(bool enable)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = enable;
        }
    }
}
