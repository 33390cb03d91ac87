/*
 * Shows the build version on a tk2dTextMesh. Startup loads the "version" text asset from Resources
 * and displays its text, or an empty string if the asset is missing. The other methods work on
 * mvText, which Startup does not fill.
 */
using UnityEngine;

public class VersionLabel : MenuButton
{
    protected tk2dTextMesh mvTextMesh = null;
    protected string mvText = string.Empty;

    public override void Startup()
    {
        mvTextMesh = GetComponent<tk2dTextMesh>();

        Object versionAsset = Resources.Load("version");
        string versionText = string.Empty;

        if (versionAsset != null)
        {
            TextAsset text = (TextAsset)versionAsset;
            versionText = text.text;
        }

        mvTextMesh.text = versionText;
        mvTextMesh.Commit();
    }

    public void ClearText()
    {
        // Requires Startup to have run; the mesh is fetched only there.
        mvTextMesh.text = string.Empty;
        mvTextMesh.Commit();
    }

    public void RestoreText()
    {
        // mvText stays empty until UpdateLabel stores a phrase, so before that this blanks the
        // version text.
        mvTextMesh.text = mvText;
        mvTextMesh.Commit();
    }

    public override void UpdateLabel()
    {
        // With a text ID, a localized phrase replaces the version text on the mesh.
        if (mTextID > -1)
        {
            mvText = MenuInternationalization.GetPhrase(mTextID);
        }
        mvTextMesh.text = mvText;
        mvTextMesh.Commit();
    }
}
