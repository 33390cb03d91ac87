/*
 * Plane geometry on XY for lines and segments: projecting a point, squared distances, intersecting
 * with a horizontal line, and segment–segment intersection. Vector3 inputs lose their z; returned
 * points take z from a or leave it at 0. Several methods use t = dot(p - a, b - a) / |b - a|²,
 * where t = 0 is at a and t = 1 is at b.
 */
using UnityEngine;

public class LineHelper
{	
	public LineHelper ()
	{
	
	}
	
	/// <summary>
	/// Projects onto the infinite line, so the result may lie past either end: a=(0,0), b=(2,0),
	/// point=(3,1) gives t = 1.5 and returns (3,0). A zero-length ab returns a.
	/// </summary>
	public static Vector3 GetClosestPoint(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector2 va = new Vector2(a.x, a.y);
		Vector2 vb = new Vector2(b.x, b.y);
		Vector2 vp = new Vector2(point.x, point.y);
		float length = Vector2.SqrMagnitude(vb - va);
		if (length == 0.0)
		{
			return a;
		}				
		float t = Vector2.Dot(vp - va, vb - va) / length;
		Vector2 inter = va + t * (vb - va);
		
		return new Vector3(inter.x, inter.y, a.z);
	}
	
	public static Vector3 GetClosestPointInSegment(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector2 va = new Vector2(a.x, a.y);
		Vector2 vb = new Vector2(b.x, b.y);
		Vector2 vp = new Vector2(point.x, point.y);
		float length = Vector2.SqrMagnitude(vb - va);
		if (length == 0.0)
		{
			return a;
		}		
		vp -= va;
		vb -= va;		
		float t = Vector2.Dot(vp , vb) / length;
 		// Clamping keeps the result on the segment; the example above now returns b = (2,0).
 		t = Mathf.Clamp01(t);
 		Vector2 inter = va + t * (vb);
		
		return new Vector3(inter.x, inter.y, a.z);
	}

	/// <summary>
	/// Returns the squared distance from p to the segment ab.
	/// </summary>
	public static float GetPointSegmentSquaredDistance(Vector2 a, Vector2 b, Vector3 p)
	{
		Vector2 vp = new Vector2(p.x, p.y);
		float length = Vector2.SqrMagnitude(b - a);
		if (length == 0)
			return Vector2.SqrMagnitude(vp - a);

        float t = Vector2.Dot(vp - a, b-a) / length;
        // Before a or past b, the distance is measured to the nearer endpoint instead of the line.
        if (t < 0)
			return Vector2.SqrMagnitude(vp - a);
        if (t > 1)
			return Vector2.SqrMagnitude(vp - b);

        Vector2 inter = a + t * (b - a);
		return Vector2.SqrMagnitude(vp - inter);
	}
	
	/// <summary>
	/// Divides the squared cross product of (b - a) and (a - p) by |b - a|², giving the squared
	/// perpendicular distance to the infinite line. a and b must differ.
	/// </summary>
	public static float GetPointLineSquaredDistance(Vector2 a, Vector2 b, Vector3 point)
	{
		float part1 = Mathf.Abs((b.x - a.x) * (a.y - point.y) - (a.x - point.x) * (b.y - a.y));
		float part2 =  b.x - a.x;
		float part3 =  b.y - a.y;
		part2 = part2 * part2;
		part3 = part3 * part3;
        return (part1 * part1)/(part2+part3);
	}
	
	/// <summary>
	/// Writes line ab and the horizontal line through point as Ax + By = C and solves them by
	/// Cramer's rule; the second horizontal point is point shifted 1000 in x. For a=(0,0), b=(2,2),
	/// point=(5,1), det = -2000 and the result is (1,1). A horizontal ab gives det 0, and point
	/// itself is returned.
	/// </summary>
	public static Vector2 GetHorizontalIntersection(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector3 p2 = point;
		p2.x += 1000;
		
		float A1 =  b.y - a.y;
		float B1 = a.x - b.x;
		float C1 = A1*a.x + B1*a.y;
		
		float A2 = p2.y - point.y;
		float B2 = point.x - p2.x;
		float C2 = A2*point.x + B2*point.y;
		
		float det = A1*B2 - A2*B1;
		if (det == 0)
		{
			return new Vector2(point.x, point.y);
		}
		else
		{
			float x = (B2*C1 - B1*C2) / det;
			float y = (A1*C2 - A2*C1) / det;
			return new Vector2(x , y);
		}
	}
	
	/// <summary>
	/// Returns an unclamped t with no zero-length guard, so a and b must differ.
	/// </summary>
	public static float GetT(Vector3 a, Vector3 b, Vector3 point)
	{
		Vector2 va = new Vector2(a.x, a.y);
		Vector2 vb = new Vector2(b.x, b.y);
		Vector2 vp = new Vector2(point.x, point.y);
		return Vector2.Dot(vp - va, vb - va)  / Vector2.SqrMagnitude(vb - va);
	}

	public static bool GetSegmentIntersection(Vector3 start1, Vector3 end1, Vector3 start2, Vector3 end2, out Vector3 intersectionPoint)
	{		
		intersectionPoint = Vector3.zero;
	
		// Rejects early when segment 1 lies wholly left or wholly right of both endpoints of
		// segment 2.
		if (start1.x < start2.x && end1.x < start2.x && start1.x < end2.x && end1.x < end2.x)
			return false;
		else if (start1.x > start2.x && end1.x > start2.x && start1.x > end2.x && end1.x > end2.x)
			return false;
		
		float x = end1.x - start1.x;
		float y = end1.y - start1.y;
		
		float x2 = end2.x - start2.x;
		float y2 = end2.y - start2.y;
		
		float det = (x * y2 - y * x2);
		// Parallel and collinear segments report no hit, even when they overlap.
		if (det == 0)
			return false;
		
 		float x3 = start2.x - start1.x;
		float y3 = start2.y - start1.y;
		
		// s locates the hit along segment 1 and t locates it along segment 2; both must lie in
		// [0,1], endpoints included.
		float s = (x3*y2 - y3*x2)/det;
		if  (s < 0 || s > 1)
			return false;
		
		float t = (x3*y - y3*x)/det;
		if  (t < 0 || t > 1)
			return false;
		
		intersectionPoint.x = start1.x + s*x;
		intersectionPoint.y = start1.y + s*y;
		
		return true;
	}
	
	public static bool GetSegmentIntersection(Vector2 start1, Vector2 end1, Vector2 start2, Vector2 end2, out Vector2 intersectionPoint)
	{		
		intersectionPoint = Vector3.zero;
	
		if (start1.x < start2.x && end1.x < start2.x && start1.x < end2.x && end1.x < end2.x)
			return false;
		else if (start1.x > start2.x && end1.x > start2.x && start1.x > end2.x && end1.x > end2.x)
			return false;
		
		float x = end1.x - start1.x;
		float y = end1.y - start1.y;
		
		float x2 = end2.x - start2.x;
		float y2 = end2.y - start2.y;
		
		float det = (x * y2 - y * x2);
		if (det == 0)
			return false;
		
 		float x3 = start2.x - start1.x;
		float y3 = start2.y - start1.y;
		
		float s = (x3*y2 - y3*x2)/det;
		if  (s < 0 || s > 1)
			return false;
		
		float t = (x3*y - y3*x)/det;
		if  (t < 0 || t > 1)
			return false;
		
		intersectionPoint.x = start1.x + s*x;
		intersectionPoint.y = start1.y + s*y;
		
		return true;
	}
}
