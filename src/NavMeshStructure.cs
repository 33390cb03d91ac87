using UnityEngine;

/// <summary>
/// Walkable area of a level: polygons in world x/y that the level lays out and switches on and off
/// by index. The walkable area is the union of the enabled polygons; a level with no polygons at
/// all is walkable everywhere.
/// </summary>
public class NavMeshStructure : MonoBehaviour
{
	[System.Serializable]
	public class Polygon
	{
		public Vector3[] mVertices;
		public bool mEnabled = true;
	}

	public static NavMeshStructure sInstance = null;

	public Polygon[] mPolygons;

	void Awake()
	{
		sInstance = this;
	}

	public static void SetPolygonStatus(int index, bool status)
	{
		if (sInstance == null || sInstance.mPolygons == null || index < 0 || index >= sInstance.mPolygons.Length)
		{
			return;
		}

		sInstance.mPolygons[index].mEnabled = status;
	}

	public static bool HasPolygons()
	{
		return sInstance != null && sInstance.mPolygons != null && sInstance.mPolygons.Length > 0;
	}

	public static bool IsWalkable(Vector3 point)
	{
		if (!HasPolygons())
		{
			return true;
		}

		for (int i = 0; i < sInstance.mPolygons.Length; i++)
		{
			Polygon polygon = sInstance.mPolygons[i];
			if (polygon.mEnabled && polygon.mVertices != null && PolygonHelper.PointInsidePolygon(point, polygon.mVertices))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The point itself when walkable, otherwise the closest point on the edge of an enabled
	/// polygon, moved one unit towards that polygon's centre so that it lies inside.
	/// </summary>
	public static Vector3 GetClosestWalkablePoint(Vector3 point)
	{
		if (IsWalkable(point))
		{
			return point;
		}

		Vector3 best = point;
		float bestDistance = float.MaxValue;

		for (int i = 0; i < sInstance.mPolygons.Length; i++)
		{
			Polygon polygon = sInstance.mPolygons[i];
			if (!polygon.mEnabled || polygon.mVertices == null || polygon.mVertices.Length < 3)
			{
				continue;
			}

			Vector3 closest;
			float distance = GetClosestEdgePoint(polygon.mVertices, point, out closest);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				best = MoveTowards(closest, GetCentre(polygon.mVertices), 1.0f);
			}
		}

		best.z = point.z;
		return best;
	}

	/// <summary>
	/// Closest point of the polygon's outline to the point; returns its squared distance.
	/// </summary>
	public static float GetClosestEdgePoint(Vector3[] vertices, Vector3 point, out Vector3 closest)
	{
		closest = point;
		float bestDistance = float.MaxValue;
		int j = vertices.Length - 1;

		for (int i = 0; i < vertices.Length; i++)
		{
			Vector3 candidate = LineHelper.GetClosestPointInSegment(vertices[j], vertices[i], point);
			float distance = Helpers.Vector2SqrDistance(candidate, point);
			if (distance < bestDistance)
			{
				bestDistance = distance;
				closest = candidate;
			}
			j = i;
		}

		return bestDistance;
	}

	public static Vector3 GetCentre(Vector3[] vertices)
	{
		Vector3 centre = Vector3.zero;
		for (int i = 0; i < vertices.Length; i++)
		{
			centre += vertices[i];
		}
		return centre / vertices.Length;
	}

	public static Vector3 MoveTowards(Vector3 from, Vector3 to, float distance)
	{
		Vector3 direction = to - from;
		direction.z = 0.0f;
		if (direction.magnitude <= distance)
		{
			return new Vector3(to.x, to.y, from.z);
		}
		return from + direction.normalized * distance;
	}
}
