/*
 * Static helpers for parsing space-separated numbers into vectors, comparing and measuring vectors
 * by x and y only, building a colored quad at runtime, and making a per-install ID persisted in
 * PlayerPrefs. The methods are independent of each other and share no state.
 */
using UnityEngine;

public class Helpers
{
	public Helpers ()
	{
	
	}	
	
	public static Vector3 ParseVector3(string parameter)
	{
		string[] args = parameter.Split(' ');
		return new Vector3(float.Parse(args[0]), float.Parse(args[1]), float.Parse(args[2]));
	}
	
	public static Vector2 ParseVector2(string parameter)
	{
		string[] args = parameter.Split(' ');
		return new Vector2(float.Parse(args[0]), float.Parse(args[1]));   
	}
	
	/// <summary>
	/// Each call builds a fresh candidate from hex-formatted epoch seconds, Time.time in
	/// microseconds and a random number. The candidate is stored only when PlayerPrefs has no ID
	/// yet; otherwise the stored one is returned, so the ID stays the same across runs.
	/// </summary>
	public static string GetUniqueID()
	{
		string prefKey = "ID";
		// GENERATE UNIQUE ID AND SAVE IT IN PLAYERPREFS, IF IT DOES NOT EXIST ALREADY
		System.Random random = new System.Random();
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
		string deviceID = string.Format("{0:X}", System.Convert.ToInt32(timestamp)) + "-"
				+ string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1000000)) + "-"
				+ string.Format("{0:X}", random.Next(1000000000));
		Debug.Log("Generated Unique ID: " + deviceID);
		
		if (PlayerPrefs.HasKey(prefKey))
		{
			deviceID = PlayerPrefs.GetString(prefKey);
		}		
		else
		{
			PlayerPrefs.SetString(prefKey, deviceID);
			PlayerPrefs.Save();
		}
		return deviceID;
	}
	
	/// <summary>
	/// Compares x and y only. A precision p of 0 or more first floors both vectors to p decimals:
	/// with p = 2, 1.237 and 1.231 both become 1.23 and compare equal. The default of -1 compares
	/// exactly.
	/// </summary>
	public static bool Vector2Equal(Vector3 a, Vector3 b, float precission = -1)
	{
		if (precission > -1)
		{
			float count = Mathf.Pow(10, precission);
			
			a *= count;
			b *= count;
				
			a.x = Mathf.Floor(a.x);
			a.y = Mathf.Floor(a.y);
			b.x = Mathf.Floor(b.x);
			b.y = Mathf.Floor(b.y);
			
			a /= count;
			b /= count;
		}
		
		return (a.x == b.x) && (a.y == b.y);
	}
	
	public static float Vector2Distance(Vector3 a, Vector3 b)
	{
		return Vector2.Distance(new Vector2(a.x, a.y), new Vector2(b.x, b.y));
	}
	
	public static float Vector2SqrDistance(Vector3 a, Vector3 b)
	{
		return Vector2.SqrMagnitude(new Vector2(a.x, a.y) - new Vector2(b.x, b.y));
	}
	
	/// <summary>
	/// Builds a size.x by size.y quad centered on its own origin in the local XY plane, facing -Z,
	/// with UVs spanning 0..1. The position is set after parenting, so it is in world space.
	/// </summary>
	public static Transform CreatePlane(Vector2 size,  Vector3 position, Color c, string name, string layerName = "default", Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.layer = LayerMask.NameToLayer(layerName);
		
		MeshFilter mf = go.AddComponent<MeshFilter>();
 		Mesh m = new Mesh();
		mf.mesh = m;
 		
		Vector3[] vertices = new Vector3[4];
		size = size / 2.0f;
		
		vertices[0] = new Vector3(-size.x , -size.y , 0.0f);
		vertices[1] = new Vector3(size.x , -size.y , 0.0f);
		vertices[2] = new Vector3(-size.x , size.y , 0.0f);
		vertices[3] = new Vector3(size.x , size.y , 0.0f);
		m.vertices = vertices;
		
 		// The winding (0,2,1) and (2,3,1) makes the -Z side the front face, which matches the
 		// normals.
 		int[] tri = new int[6];
		tri[0] = 0;
		tri[1] = 2;
		tri[2] = 1;
		tri[3] = 2;
		tri[4] = 3;
		tri[5] = 1;		
		m.triangles = tri;
		
		Vector3[] normals = new Vector3[4];
		
		normals[0] = -Vector3.forward;
		normals[1] = -Vector3.forward;
		normals[2] = -Vector3.forward;
		normals[3] = -Vector3.forward;
		m.normals = normals;
 		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0.0f , 0.0f);
		uv[1] = new Vector2(1.0f , 0.0f);
		uv[2] = new Vector2(0.0f , 1.0f);
		uv[3] = new Vector2(1.0f , 1.0f);
		m.uv = uv;
		
		MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
		// Falls back to Diffuse when the custom shader is not found.
		Shader shader = Shader.Find("Custom/UnlitColorShader");
		if (shader == null)
			shader = Shader.Find("Diffuse");
		
		meshRenderer.material = new Material(shader);
		meshRenderer.material.color = c;
		
		go.transform.position = position;

		return go.transform;
	}
	
}
