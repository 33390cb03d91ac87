using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Paths over the walkable area: the union of NavMeshStructure's enabled polygons (everywhere when
/// the level has none) minus the active areas of ForbiddenAreasManager. A clear straight line is
/// taken as is; otherwise A* runs over a grid laid on the area and the result is straightened.
/// </summary>
public class AStarNavigator
{
	public static int kGridCells = 80;

	private float mvCellSize;
	private Vector2 mvOrigin;
	private int mvWidth;
	private int mvHeight;

	private class Node
	{
		public int mX;
		public int mY;
		public float mCost;
		public float mEstimate;
		public Node mParent;
		public bool mClosed;
	}

	/// <summary>
	/// Waypoints from the start to the destination, the start first. With checkDistance, a
	/// destination that can't be walked on is replaced by the closest point that can; without it the
	/// path ends at the destination itself. When nothing connects the two, the path is
	/// { from, from }.
	/// </summary>
	public Vector3[] GetPath(Vector3 from, Vector3 to, bool checkDistance)
	{
		Vector3 goal = GetClosestFreePoint(to);
		goal.z = to.z;

		List<Vector3> points = new List<Vector3>();
		points.Add(from);

		if (!IsSegmentClear(from, goal))
		{
			List<Vector3> route = FindRoute(from, goal);
			if (route == null)
			{
				return new Vector3[] { from, from };
			}
			points.AddRange(route);
		}

		points.Add(goal);

		if (!checkDistance && goal != to)
		{
			points.Add(to);
		}

		return points.ToArray();
	}

	public static bool IsBlocked(Vector3 point)
	{
		if (!NavMeshStructure.IsWalkable(point))
		{
			return true;
		}

		return ForbiddenAreasManager.sInstance != null && ForbiddenAreasManager.sInstance.IsForbidden(point);
	}

	public static Vector3 GetClosestFreePoint(Vector3 point)
	{
		Vector3 result = point;
		if (ForbiddenAreasManager.sInstance != null)
		{
			result = ForbiddenAreasManager.sInstance.GetClosestAllowedPoint(result);
		}
		return NavMeshStructure.GetClosestWalkablePoint(result);
	}

	/// <summary>
	/// Intermediate waypoints (neither end included), or null when there is no route.
	/// </summary>
	private List<Vector3> FindRoute(Vector3 from, Vector3 goal)
	{
		SetupGrid(from, goal);

		int startX, startY, goalX, goalY;
		ToCell(from, out startX, out startY);
		ToCell(goal, out goalX, out goalY);

		Node[,] nodes = new Node[mvWidth, mvHeight];
		bool[,] blocked = new bool[mvWidth, mvHeight];
		for (int x = 0; x < mvWidth; x++)
		{
			for (int y = 0; y < mvHeight; y++)
			{
				blocked[x, y] = IsCellBlocked(x, y);
			}
		}
		blocked[startX, startY] = false;
		blocked[goalX, goalY] = false;

		List<Node> open = new List<Node>();
		Node start = new Node();
		start.mX = startX;
		start.mY = startY;
		start.mEstimate = Estimate(startX, startY, goalX, goalY);
		nodes[startX, startY] = start;
		open.Add(start);

		Node found = null;
		while (open.Count > 0)
		{
			int best = 0;
			for (int i = 1; i < open.Count; i++)
			{
				if (open[i].mCost + open[i].mEstimate < open[best].mCost + open[best].mEstimate)
				{
					best = i;
				}
			}

			Node current = open[best];
			open.RemoveAt(best);
			current.mClosed = true;

			if (current.mX == goalX && current.mY == goalY)
			{
				found = current;
				break;
			}

			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					int nx = current.mX + dx;
					int ny = current.mY + dy;
					if ((dx == 0 && dy == 0) || nx < 0 || ny < 0 || nx >= mvWidth || ny >= mvHeight || blocked[nx, ny])
					{
						continue;
					}

					// No corner cutting: a diagonal step needs both side cells free.
					if (dx != 0 && dy != 0 && (blocked[current.mX + dx, current.mY] || blocked[current.mX, current.mY + dy]))
					{
						continue;
					}

					float cost = current.mCost + ((dx != 0 && dy != 0) ? 1.41421356f : 1.0f);
					Node next = nodes[nx, ny];
					if (next == null)
					{
						next = new Node();
						next.mX = nx;
						next.mY = ny;
						next.mCost = cost;
						next.mEstimate = Estimate(nx, ny, goalX, goalY);
						next.mParent = current;
						nodes[nx, ny] = next;
						open.Add(next);
					}
					else if (!next.mClosed && cost < next.mCost)
					{
						next.mCost = cost;
						next.mParent = current;
					}
				}
			}
		}

		if (found == null)
		{
			return null;
		}

		List<Vector3> cells = new List<Vector3>();
		for (Node node = found; node != null; node = node.mParent)
		{
			cells.Insert(0, ToPoint(node.mX, node.mY));
		}
		cells[0] = from;
		cells[cells.Count - 1] = goal;

		// Straightens the route: from each kept point, jump to the farthest cell in clear sight.
		List<Vector3> route = new List<Vector3>();
		int anchor = 0;
		while (anchor < cells.Count - 1)
		{
			int next = anchor + 1;
			for (int i = cells.Count - 1; i > anchor + 1; i--)
			{
				if (IsSegmentClear(cells[anchor], cells[i]))
				{
					next = i;
					break;
				}
			}

			if (next < cells.Count - 1)
			{
				Vector3 point = cells[next];
				point.z = from.z;
				route.Add(point);
			}
			anchor = next;
		}

		return route;
	}

	/// <summary>
	/// A grid of about kGridCells cells along the longer side over the start, the goal, the
	/// enabled walkable polygons and the active forbidden areas, with two cells of margin.
	/// </summary>
	private void SetupGrid(Vector3 from, Vector3 goal)
	{
		Vector2 min = new Vector2(Mathf.Min(from.x, goal.x), Mathf.Min(from.y, goal.y));
		Vector2 max = new Vector2(Mathf.Max(from.x, goal.x), Mathf.Max(from.y, goal.y));

		if (NavMeshStructure.HasPolygons())
		{
			for (int i = 0; i < NavMeshStructure.sInstance.mPolygons.Length; i++)
			{
				NavMeshStructure.Polygon polygon = NavMeshStructure.sInstance.mPolygons[i];
				if (polygon.mEnabled)
				{
					Grow(polygon.mVertices, ref min, ref max);
				}
			}
		}

		if (ForbiddenAreasManager.sInstance != null && ForbiddenAreasManager.sInstance.mAreas != null)
		{
			for (int i = 0; i < ForbiddenAreasManager.sInstance.mAreas.Length; i++)
			{
				ForbiddenAreasManager.Area area = ForbiddenAreasManager.sInstance.mAreas[i];
				if (area.mActive)
				{
					Grow(area.mVertices, ref min, ref max);
				}
			}
		}

		mvCellSize = Mathf.Max(Mathf.Max(max.x - min.x, max.y - min.y) / kGridCells, 1.0f);
		mvOrigin = min - new Vector2(2.0f * mvCellSize, 2.0f * mvCellSize);
		mvWidth = (int)((max.x - min.x) / mvCellSize) + 5;
		mvHeight = (int)((max.y - min.y) / mvCellSize) + 5;
	}

	private static void Grow(Vector3[] vertices, ref Vector2 min, ref Vector2 max)
	{
		if (vertices == null)
		{
			return;
		}

		for (int i = 0; i < vertices.Length; i++)
		{
			min.x = Mathf.Min(min.x, vertices[i].x);
			min.y = Mathf.Min(min.y, vertices[i].y);
			max.x = Mathf.Max(max.x, vertices[i].x);
			max.y = Mathf.Max(max.y, vertices[i].y);
		}
	}

	private void ToCell(Vector3 point, out int x, out int y)
	{
		x = Mathf.Clamp((int)((point.x - mvOrigin.x) / mvCellSize), 0, mvWidth - 1);
		y = Mathf.Clamp((int)((point.y - mvOrigin.y) / mvCellSize), 0, mvHeight - 1);
	}

	private Vector3 ToPoint(int x, int y)
	{
		return new Vector3(mvOrigin.x + (x + 0.5f) * mvCellSize, mvOrigin.y + (y + 0.5f) * mvCellSize, 0.0f);
	}

	/// <summary>
	/// A cell is blocked when its centre is off the walkable area, or its centre or any of its
	/// corners is in a forbidden area (so routes keep clear of those).
	/// </summary>
	private bool IsCellBlocked(int x, int y)
	{
		Vector3 centre = ToPoint(x, y);
		if (IsBlocked(centre))
		{
			return true;
		}

		if (ForbiddenAreasManager.sInstance == null)
		{
			return false;
		}

		float half = mvCellSize * 0.5f;
		return ForbiddenAreasManager.sInstance.IsForbidden(centre + new Vector3(-half, -half, 0.0f)) ||
			ForbiddenAreasManager.sInstance.IsForbidden(centre + new Vector3(half, -half, 0.0f)) ||
			ForbiddenAreasManager.sInstance.IsForbidden(centre + new Vector3(-half, half, 0.0f)) ||
			ForbiddenAreasManager.sInstance.IsForbidden(centre + new Vector3(half, half, 0.0f));
	}

	private static float Estimate(int x, int y, int goalX, int goalY)
	{
		float dx = Mathf.Abs(goalX - x);
		float dy = Mathf.Abs(goalY - y);
		return Mathf.Max(dx, dy) + 0.41421356f * Mathf.Min(dx, dy);
	}

	/// <summary>
	/// True when the segment enters no active forbidden area and every point sampled along it, about
	/// every two units, is on the walkable area; the start itself is not tested.
	/// </summary>
	private static bool IsSegmentClear(Vector3 from, Vector3 to)
	{
		Vector3 entry;
		if (ForbiddenAreasManager.sInstance != null && ForbiddenAreasManager.sInstance.FindEntry(from, to, out entry))
		{
			return false;
		}

		if (!NavMeshStructure.HasPolygons())
		{
			return true;
		}

		int samples = Mathf.Clamp((int)(Helpers.Vector2Distance(from, to) / 2.0f), 1, 1000);
		for (int i = 1; i <= samples; i++)
		{
			if (!NavMeshStructure.IsWalkable(Vector3.Lerp(from, to, (float)i / samples)))
			{
				return false;
			}
		}

		return true;
	}
}
