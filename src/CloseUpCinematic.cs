/*
 * Holds eye, ear and eyebrow transforms and two tuning values for a close-up; Start and Update do
 * nothing.
 */
using UnityEngine;

public class CloseUpCinematic : MonoBehaviour
{
	public Transform mEyes;

	public Transform mRightEar;

	public Transform mLeftEar;

	public Transform mRightEyebrow;

	public Transform mLeftEyebrow;

	public float mLeftEarOffset = 1f;

	public float mRightEarTargetScaleX = 1f;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
