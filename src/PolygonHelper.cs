/*
 * Even-odd point-in-polygon test on the XY plane; vertex z is ignored.
 */
using UnityEngine;

public class PolygonHelper
{	
	public PolygonHelper ()
	{	
	}
	
	public static bool PointInsidePolygon(Vector3 point, Vector3[] vertices)
	{
		return PointInsidePolygon(point.x, point.y, vertices);
	}
	
	public static bool PointInsidePolygon(Vector2 point, Vector3[] vertices)
	{
		return PointInsidePolygon(point.x, point.y, vertices);
	}
	
	public static bool PointInsidePolygon(float pointX, float pointY, Vector3[] vertices)
	{
		int i;
		int j = vertices.Length - 1;
  		bool output = false;
		for(i=0 ; i < vertices.Length; i++)
		{		
			// Counts edges j→i that straddle the horizontal through the point and whose crossing
			// lies left of the point; the half-open y test counts a shared vertex once. An odd
			// count means inside, and an empty array returns false.
			if (vertices[i].y < pointY && vertices[j].y >= pointY  ||  vertices[j].y < pointY && vertices[i].y >= pointY)
			{
				if (vertices[i].x <= pointX || vertices[j].x <= pointX)
				{
					output ^= (vertices[i].x + (pointY - vertices[i].y) / (vertices[j].y - vertices[i].y) * (vertices[j].x - vertices[i].x) < pointX);
				}
			}
			
			j = i; 
		}		
		return output;
	}
}
