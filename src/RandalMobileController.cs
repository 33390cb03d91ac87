using UnityEngine;

/// <summary>
/// Randal's face while he talks on the phone: the voice of the chosen phrase goes to its mouth with
/// the phrase's expression.
/// </summary>
public class RandalMobileController : MonoBehaviour
{
	public FacialExpression mFacialExpression;

	public void Startup()
	{
		mFacialExpression.Startup();
	}

	public void Run(AudioClipInterface clip, FacialExpression.Expressions expression)
	{
		mFacialExpression.SetExpression(expression);
		mFacialExpression.SendMouthAudio(clip);
	}
}
