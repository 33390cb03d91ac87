using UnityEngine;

/// <summary>
/// Costumes of the player character, switched by name. The one chosen is kept in the save as
/// "ActiveSkin" and put back on at the next level start. "original" is the costume the character
/// starts with unless a skin of that name is listed.
/// </summary>
public class SkinSwitch : MonoBehaviour
{
	public const string kOriginalSkin = "original";

	public CharacterController2D.Skin[] mSkins;

	private CharacterController2D mvController;
	private CharacterController2D.Skin mvOriginal;

	/// <summary>
	/// Skins without a sprite of their own share the character's sprite and its animations; the
	/// others get their own. Their talking bodies are started up and hidden.
	/// </summary>
	public void Startup(CharacterController2D controller)
	{
		mvController = controller;
		CharacterController2D.Skin current = controller.GetSkin();

		if (mvOriginal == null)
		{
			mvOriginal = current;
			mvOriginal.mName = kOriginalSkin;
		}

		if (mSkins == null)
		{
			return;
		}

		for (int i = 0; i < mSkins.Length; i++)
		{
			CharacterController2D.Skin skin = mSkins[i];

			if (skin.mAnimationSprite == null || skin.mAnimationSprite == current.mAnimationMgr.mAnimatedSprite)
			{
				skin.mAnimationMgr = current.mAnimationMgr;
			}
			else if (skin.mAnimationMgr == null)
			{
				skin.mAnimationMgr = new CharacterAnimationManager(skin.mAnimationSprite, controller);
				skin.mAnimationMgr.mEnabled = false;
			}

			StartBody(skin.mBodyExpression, current);
			StartBody(skin.mBodyExpressionBack, current);
		}
	}

	private void StartBody(BodyExpression body, CharacterController2D.Skin current)
	{
		if (body == null || body == current.mBodyExpression || body == current.mBodyExpressionBack)
		{
			return;
		}

		body.Startup();
		body.gameObject.SetActive(false);
	}

	/// <summary>
	/// At level start the costume changes at once, otherwise through its transition clip.
	/// </summary>
	public void SetSkin(string skinName, bool levelStart)
	{
		CharacterController2D.Skin skin = GetSkin(skinName);
		if (skin == null)
		{
			return;
		}

		SaveGameManager.SetString("ActiveSkin", skinName);
		mvController.SetRandalSkin(skin, string.Empty, levelStart);
	}

	private CharacterController2D.Skin GetSkin(string skinName)
	{
		if (mSkins != null)
		{
			for (int i = 0; i < mSkins.Length; i++)
			{
				if (mSkins[i].mName == skinName)
				{
					return mSkins[i];
				}
			}
		}

		if (skinName == kOriginalSkin)
		{
			return mvOriginal;
		}

		return null;
	}
}
