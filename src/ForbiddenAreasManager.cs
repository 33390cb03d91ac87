using UnityEngine;

/// <summary>
/// Areas of a level the player may not walk into, switched on and off by index. Paths are planned
/// around the active ones, and a path that would enter one (an area switched on while walking) is
/// cut where it enters.
/// </summary>
public class ForbiddenAreasManager : MonoBehaviour
{
	[System.Serializable]
	public class Area
	{
		public Vector3[] mVertices;
		public bool mActive = true;
	}

	public static ForbiddenAreasManager sInstance = null;

	public Area[] mAreas;

	void Awake()
	{
		sInstance = this;
	}

	public void Startup()
	{
		sInstance = this;
	}

	public void ChangeAreaStatus(int index, bool status)
	{
		if (mAreas == null || index < 0 || index >= mAreas.Length)
		{
			return;
		}

		mAreas[index].mActive = status;
	}

	public bool IsForbidden(Vector3 point)
	{
		if (mAreas == null)
		{
			return false;
		}

		for (int i = 0; i < mAreas.Length; i++)
		{
			if (IsInside(mAreas[i], point))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The point itself when it is in no active area, otherwise the closest point of that area's
	/// outline moved one unit away from its centre.
	/// </summary>
	public Vector3 GetClosestAllowedPoint(Vector3 point)
	{
		if (mAreas == null)
		{
			return point;
		}

		for (int i = 0; i < mAreas.Length; i++)
		{
			if (IsInside(mAreas[i], point))
			{
				Vector3 closest;
				NavMeshStructure.GetClosestEdgePoint(mAreas[i].mVertices, point, out closest);
				Vector3 centre = NavMeshStructure.GetCentre(mAreas[i].mVertices);
				Vector3 away = closest + (closest - centre);
				closest = NavMeshStructure.MoveTowards(closest, away, 1.0f);
				closest.z = point.z;
				return closest;
			}
		}

		return point;
	}

	/// <summary>
	/// Walks the rest of the path, from the current position through path[index] onwards, and cuts
	/// it at the first point where it enters an active area: the path then ends just before that
	/// point. Areas the position already lies in are ignored, so the character can walk out.
	/// </summary>
	public void CheckPath(int index, ref Vector3[] path, Vector3 position)
	{
		if (mAreas == null || path == null)
		{
			return;
		}

		Vector3 start = position;
		for (int i = index; i < path.Length; i++)
		{
			Vector3 entry;
			if (FindEntry(start, path[i], out entry))
			{
				Vector3[] trimmed = new Vector3[i + 1];
				for (int k = 0; k < i; k++)
				{
					trimmed[k] = path[k];
				}
				entry.z = path[i].z;
				trimmed[i] = entry;
				path = trimmed;
				return;
			}
			start = path[i];
		}
	}

	/// <summary>
	/// Where the segment first enters an active area that its start is not in, moved one unit back
	/// towards the start.
	/// </summary>
	public bool FindEntry(Vector3 start, Vector3 end, out Vector3 entry)
	{
		entry = end;
		bool found = false;
		float bestDistance = float.MaxValue;

		for (int a = 0; a < mAreas.Length; a++)
		{
			Area area = mAreas[a];
			if (!area.mActive || area.mVertices == null || area.mVertices.Length < 3 || IsInside(area, start))
			{
				continue;
			}

			int j = area.mVertices.Length - 1;
			for (int i = 0; i < area.mVertices.Length; i++)
			{
				Vector3 hit;
				if (LineHelper.GetSegmentIntersection(start, end, area.mVertices[j], area.mVertices[i], out hit))
				{
					float distance = Helpers.Vector2SqrDistance(start, hit);
					if (distance < bestDistance)
					{
						bestDistance = distance;
						entry = NavMeshStructure.MoveTowards(hit, start, 1.0f);
						found = true;
					}
				}
				j = i;
			}
		}

		return found;
	}

	private static bool IsInside(Area area, Vector3 point)
	{
		return area.mActive && area.mVertices != null && area.mVertices.Length >= 3 && PolygonHelper.PointInsidePolygon(point, area.mVertices);
	}
}
