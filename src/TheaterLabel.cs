/*
 * Sets this object's tk2dTextMesh to the MenuInternationalization phrase for mTextID when
 * UpdateText is called. A negative id or a missing text mesh leaves the label unchanged.
 */
using UnityEngine;

public class TheaterLabel : MonoBehaviour
{
    public int mTextID;

    public void UpdateText()
    {
        if (mTextID < 0)
        {
            return;
        }
        string phrase = MenuInternationalization.GetPhrase(mTextID);
        tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
        if (textMesh == null)
        {
            return;
        }
        textMesh.text = phrase;
        textMesh.Commit();
    }
}
