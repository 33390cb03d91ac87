using UnityEngine;

/// <summary>
/// Pupils of a face: each frame they look towards the current target (the speaker, or a fixed
/// target that speakers don't replace), within mRadius of their centres; without a target they
/// rest at their centres, or wander inside a box in sway mode.
/// </summary>
public class PupilControl : MonoBehaviour
{
	public Transform mLeftPupil;
	public Transform mRightPupil;
	public int mRadius = 10;

	private Vector2 mvLeftCentre;
	private Vector2 mvRightCentre;
	private Transform mvTarget;
	private bool mvFixed = false;
	private Vector2 mvOffset = Vector2.zero;
	private bool mvManual = false;
	private bool mvStarted = false;

	private bool mvSway = false;
	private float mvSwaySpeed;
	private float mvSwayInterval;
	private Vector4 mvSwayBox;
	private Vector2 mvSwayGoal;
	private float mvNextSwayGoal;

	public void Startup()
	{
		if (mLeftPupil != null)
		{
			mvLeftCentre = mLeftPupil.localPosition;
		}

		if (mRightPupil != null)
		{
			mvRightCentre = mRightPupil.localPosition;
		}

		mvStarted = true;
	}

	public void NewSpeaker(Transform speaker)
	{
		if (mvFixed)
		{
			return;
		}

		mvTarget = speaker;
		mvManual = false;
	}

	/// <summary>
	/// The character stops speaking: pupils not fixed on a target return to rest.
	/// </summary>
	public void StopSpeak(CharacterInterface character)
	{
		if (mvFixed)
		{
			return;
		}

		mvTarget = null;
	}

	public void FixedTarget(bool fix, Transform target)
	{
		mvFixed = fix;
		mvTarget = fix ? target : null;
		mvManual = false;
	}

	/// <summary>
	/// Holds the pupils at this offset from their centres (clamped to mRadius) until a new target.
	/// </summary>
	public void MoveTo(Vector2 offset)
	{
		mvTarget = null;
		mvFixed = false;
		mvManual = true;
		mvOffset = Clamp(offset, mRadius);
	}

	public void SetPositionLeft(Vector2 position)
	{
		mvLeftCentre = position;
	}

	public void SetPositionRight(Vector2 position)
	{
		mvRightCentre = position;
	}

	/// <summary>
	/// Sway mode: with no target the pupils drift at speed units a second towards a new random
	/// point of the box (x max, y max, x min, y min) every interval seconds; random picks the first
	/// point at once instead of after the first interval.
	/// </summary>
	public void SwayMode(bool enable, float speed, float interval, Vector4 box, bool random)
	{
		mvSway = enable;
		mvSwaySpeed = speed;
		mvSwayInterval = interval;
		mvSwayBox = box;
		mvSwayGoal = mvOffset;
		mvNextSwayGoal = random ? Time.time : Time.time + interval;
		mvManual = false;
	}

	void Update()
	{
		if (!mvStarted)
		{
			return;
		}

		if (mvTarget != null)
		{
			UpdatePupil(mLeftPupil, mvLeftCentre, true);
			UpdatePupil(mRightPupil, mvRightCentre, true);
			return;
		}

		if (mvSway && !mvManual)
		{
			if (Time.time >= mvNextSwayGoal)
			{
				mvSwayGoal = new Vector2(Random.Range(mvSwayBox.z, mvSwayBox.x), Random.Range(mvSwayBox.w, mvSwayBox.y));
				mvNextSwayGoal = Time.time + mvSwayInterval;
			}
			mvOffset = Vector2.MoveTowards(mvOffset, mvSwayGoal, mvSwaySpeed * Time.deltaTime);
		}
		else if (!mvManual)
		{
			mvOffset = Vector2.zero;
		}

		UpdatePupil(mLeftPupil, mvLeftCentre, false);
		UpdatePupil(mRightPupil, mvRightCentre, false);
	}

	private void UpdatePupil(Transform pupil, Vector2 centre, bool follow)
	{
		if (pupil == null)
		{
			return;
		}

		Vector2 offset = mvOffset;
		if (follow)
		{
			Vector3 worldCentre = pupil.parent != null ? pupil.parent.TransformPoint(new Vector3(centre.x, centre.y, pupil.localPosition.z)) : new Vector3(centre.x, centre.y, 0.0f);
			Vector3 look = mvTarget.position - worldCentre;
			offset = Clamp(new Vector2(look.x, look.y), mRadius);
		}

		pupil.localPosition = new Vector3(centre.x + offset.x, centre.y + offset.y, pupil.localPosition.z);
	}

	private static Vector2 Clamp(Vector2 offset, float radius)
	{
		if (offset.magnitude <= radius)
		{
			return offset;
		}

		return offset.normalized * radius;
	}
}
