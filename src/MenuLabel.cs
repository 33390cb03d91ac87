/*
 * Shows text on a tk2dTextMesh, either the text authored in the mesh (mTextID of -1) or a
 * localized phrase. mvText holds the last shown text, so ClearText can blank the mesh and
 * RestoreText can put it back. Every method that writes the mesh commits it afterwards.
 */
using UnityEngine;

public class MenuLabel : MenuButton
{
    protected tk2dTextMesh mvTextMesh = null;
    protected string mvText = string.Empty;

    public override void Startup()
    {
        mvTextMesh = GetComponent<tk2dTextMesh>();
        // With no text ID, the mesh's current text becomes the text to restore later.
        if (mTextID == -1)
        {
            mvText = mvTextMesh.text;
        }
        else
        {
            UpdateLabel();
        }
    }

    public void ClearText()
    {
        if (mvTextMesh == null)
        {
            Debug.Log ("MENU_LABEL ClearText FAILED: " + transform.root + " " + transform.name);
            return;
        }
        mvTextMesh.text = string.Empty;
        mvTextMesh.Commit();
    }

    public void RestoreText()
    {
        if (mvTextMesh == null)
        {
            Debug.Log ("MENU_LABEL RestoreText FAILED: " + transform.root + " " + transform.name);
            return;
        }
        mvTextMesh.text = mvText;
        mvTextMesh.Commit();
    }

    public override void UpdateLabel()
    {
        if (mTextID > -1)
        {
            mvText = MenuInternationalization.GetPhrase(mTextID);
        }
        // The mesh is only fetched in Startup, so calls made before Startup log and return.
        if (mvTextMesh == null)
        {
            Debug.Log ("MENU_LABEL UpdateLabel FAILED: " + transform.root + " " + transform.name);
            return;
        }
        mvTextMesh.text = mvText;
        mvTextMesh.Commit();
    }
}
