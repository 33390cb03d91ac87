using UnityEngine;

/// <summary>
/// Base of the menu widgets. The menu's ButtonManager finds them (on the "MenuButton" layer),
/// calls Startup once the menu is up and Execute when one is clicked while the menu is at the
/// page named by mAffectedPosition.
/// </summary>
public class MenuButton : MonoBehaviour
{
	/// <summary>
	/// Menu phrase shown on the button's text mesh; -1 means none.
	/// </summary>
	public int mTextID = -1;
	public string mAffectedPosition = string.Empty;

	public virtual void Startup()
	{
		if (mTextID > -1)
		{
			UpdateLabel();
		}
	}

	public virtual void Execute()
	{
	}

	public virtual void UpdateLabel()
	{
		if (mTextID < 0)
		{
			return;
		}

		tk2dTextMesh textMesh = GetComponentInChildren<tk2dTextMesh>();
		if (textMesh == null)
		{
			return;
		}
		textMesh.text = MenuInternationalization.GetPhrase(mTextID);
		textMesh.Commit();
	}
}
