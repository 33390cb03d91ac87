using UnityEngine;

/// <summary>
/// Pawn shop animations: the thief walking up to the counter.
/// </summary>
public class AnimacionesTiendaEmpenyos : MonoBehaviour
{
	public tk2dAnimatedSprite mLadronSprite;
	public string mLadronAcercarseAnim = "LadronAcercarse";
	/// <summary>
	/// Where the thief stands once the approach clip has ended.
	/// </summary>
	public Vector3 mLadronAcercarsePosition = Vector3.zero;

	private MultiplexedAnimation.Callback mvCallback;

	public void LadronAcercarse(MessageInfo.MessageParameters parameters)
	{
		mvCallback = parameters.mCallback;
		mLadronSprite.animationCompleteDelegate = LadronAcercarseEnd;
		mLadronSprite.Play(mLadronAcercarseAnim);
	}

	private void LadronAcercarseEnd(tk2dAnimatedSprite sprite, int id)
	{
		mLadronSprite.animationCompleteDelegate = null;
		mLadronSprite.transform.position = mLadronAcercarsePosition;
		mvCallback();
	}
}
