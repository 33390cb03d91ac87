/*
 * Moves a text transform vertically in step with a scroll handle dragged between two points. The
 * points' y values are divided by Camera2D's ortho ratio. The scroll range is how far the text's
 * lower edge sits below mTextLowerLimit, and the handle renderers show only when that overflow is
 * positive. OnMouseDown selects the handle. CustomUpdate is not a Unity message, so other code
 * must call it to drag the handle and the text; it returns true while it is consuming the press.
 */
using UnityEngine;

public class HintScroll : MonoBehaviour
{
	private void Awake()
	{
		this.RecalculatePoints();
		base.GetComponent<Collider>().enabled = false;
		this.mvStartPoint.z = this.mTextTransform.position.z;
		this.mvEndPoint.z = this.mTextTransform.position.z;
		this.mvMovementLength = Mathf.Abs(this.mvEndPoint.y - this.mvStartPoint.y);
		this.mvTextStartPosition = this.mTextTransform.position.y;
	}

	public void RecalculatePoints()
	{
		this.mvStartPoint = this.mStartPoint;
		this.mvStartPoint.y = this.mStartPoint.y / Camera2D.GetOrthoConvertRatio();
		this.mvEndPoint = this.mEndPoint;
		this.mvEndPoint.y = this.mEndPoint.y / Camera2D.GetOrthoConvertRatio();
	}

	public void SetStatus(bool status)
	{
		this.RecalculatePoints();
		if (status != this.mvEnabled)
		{
			// Positions reset only when the state actually changes, so enabling an already enabled
			// scroll keeps its current offset.
			this.ResetPositions();
		}
		this.mvEnabled = status;
		base.GetComponent<Collider>().enabled = status;
		if (status)
		{
			Vector2 textCorner = new Vector2(this.mText.GetComponent<Renderer>().bounds.max.x, this.mText.GetComponent<Renderer>().bounds.min.y);
			// SetRenderers also sets the collider, so the collider enabled above stays on only if
			// the text overflows.
			this.SetRenderers(this.mTextLowerLimit - textCorner.y > 0f);
		}
		else
		{
			this.SetRenderers(false);
		}
	}

	public void SetRenderers(bool status)
	{
		this.mRing.enabled = status;
		this.mLine.enabled = status;
		base.GetComponent<Collider>().enabled = status;
	}

	public void ResetPositions()
	{
		base.transform.position = new Vector3(base.transform.position.x, this.mvStartPoint.y, base.transform.position.z);
		this.mTextTransform.position = new Vector3(this.mTextTransform.position.x, this.mvTextStartPosition, this.mTextTransform.position.z);
	}

	private void OnMouseDown()
	{
		if (!this.mvEnabled)
		{
			return;
		}
		Vector2 textCorner = new Vector2(this.mText.GetComponent<Renderer>().bounds.max.x, this.mText.GetComponent<Renderer>().bounds.min.y);
		this.mvMovementLength = this.mTextLowerLimit - textCorner.y;
		// A scrolled text's lower edge has already risen by its offset, so the offset is added
		// back. An overflow of 200 scrolled up by 50 measures 150, and adding 50 restores 200.
		if (this.mvTextStartPosition != this.mTextTransform.position.y)
		{
			this.mvMovementLength += Mathf.Abs(this.mvTextStartPosition - this.mTextTransform.position.y);
		}
		if (this.mvMovementLength <= 0f)
		{
			this.ResetPositions();
			return;
		}
		this.mvIsScrollSelected = true;
	}

	public bool CustomUpdate()
	{
		if (!this.mvEnabled)
		{
			return false;
		}
		if (InputManager.IsLeftButtonReleased(6))
		{
			this.mvIsScrollSelected = false;
		}
		else
		{
			if (InputManager.IsLeftButtonPressed(6) && this.mvIsScrollSelected)
			{
				return true;
			}
			if (InputManager.IsLeftButtonStayingDown(6) && this.mvIsScrollSelected)
			{
				float mouseY = InputManager.GetRealWorldMousePosition(this.mCamera, default(Vector3)).y;
				// A y of exactly 0 is not applied, but the input is still reported as consumed.
				if (mouseY == 0f)
				{
					return true;
				}
				if (mouseY > this.mvStartPoint.y)
				{
					mouseY = this.mvStartPoint.y;
				}
				else if (mouseY < this.mvEndPoint.y)
				{
					mouseY = this.mvEndPoint.y;
				}
				base.transform.position = new Vector3(base.transform.position.x, mouseY, base.transform.position.z);
				// Start is the upper point, so the ratio runs from 0 at start to 1 at end. With
				// start 300, end -100 and the mouse at 100, the ratio is 0.5, and a range of 200
				// raises the text by 100.
				float ratio = (this.mvStartPoint.y - mouseY) / (this.mvStartPoint.y - this.mvEndPoint.y);
				this.mTextTransform.position = new Vector3(this.mTextTransform.position.x, this.mvTextStartPosition + this.mvMovementLength * ratio, this.mTextTransform.position.z);
				return true;
			}
		}
		return false;
	}

	public void SetPosition(float percent)
	{
		// The text goes back to its start first so the bounds measure the full overflow. A percent
		// of 0 places handle and text at the start, and 1 places them at the end.
		this.mTextTransform.position = new Vector3(this.mTextTransform.position.x, this.mvTextStartPosition, this.mTextTransform.position.z);
		Vector2 textCorner = new Vector2(this.mText.GetComponent<Renderer>().bounds.max.x, this.mText.GetComponent<Renderer>().bounds.min.y);
		this.mvMovementLength = this.mTextLowerLimit - textCorner.y;
		if (this.mvMovementLength <= 0f)
		{
			this.SetRenderers(false);
			return;
		}
		this.SetRenderers(true);
		base.transform.position = new Vector3(base.transform.position.x, this.mvStartPoint.y - percent * (this.mvStartPoint.y - this.mvEndPoint.y), base.transform.position.z);
		this.mTextTransform.position = new Vector3(this.mTextTransform.position.x, this.mvTextStartPosition + this.mvMovementLength * percent, this.mTextTransform.position.z);
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(this.mvStartPoint, 50f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(this.mvEndPoint, 50f);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(new Vector3(this.mvStartPoint.x - 200f, this.mTextHigherLimit, this.mvStartPoint.z), 50f);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(new Vector3(this.mvEndPoint.x - 200f, this.mTextLowerLimit, this.mvEndPoint.z), 50f);
	}

	public Transform mTextTransform;

	public tk2dTextMesh mText;

	public Vector3 mStartPoint;

	public Vector3 mEndPoint;

	public float mTextHigherLimit;

	public float mTextLowerLimit;

	public Camera mCamera;

	public Renderer mRing;

	public Renderer mLine;

	private bool mvIsScrollSelected;

	private float mvTextStartPosition;

	private bool mvEnabled;

	private Vector3 mvStartPoint;

	private Vector3 mvEndPoint;

	/// <summary>
	/// Awake replaces this value with the distance between the two points, and clicks or
	/// SetPosition later replace it with the measured overflow.
	/// </summary>
	private float mvMovementLength = 1f;
}
