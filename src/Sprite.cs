using UnityEngine;

/// <summary>
/// Textured quad at a fixed depth: the texture drawn at its pixel size, centred on the object,
/// at z = mZDepth. Subclasses may lay the quad out their own way.
/// </summary>
public class Sprite : MonoBehaviour
{
	public Texture2D mTexture;
	public float mZDepth = 0.0f;

	void Start()
	{
		InitializeMesh();
	}

	public virtual void InitializeMesh()
	{
		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
		if (meshRenderer == null)
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
		}

		meshRenderer.material = new Material(Shader.Find("Unlit/Transparent"));
		meshRenderer.material.mainTexture = mTexture;

		float halfWidth = mTexture.width * 0.5f;
		float halfHeight = mTexture.height * 0.5f;

		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[4] {
			new Vector3(halfWidth, -halfHeight, 0), new Vector3(halfWidth, halfHeight, 0), new Vector3(-halfWidth, halfHeight, 0), new Vector3(-halfWidth, -halfHeight, 0)
		};
		mesh.uv = new Vector2[4] {
			new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0)
		};
		mesh.triangles = new int[6] { 2, 1, 0, 0, 3, 2 };
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		meshFilter.sharedMesh = mesh;

		Vector3 position = transform.position;
		position.z = mZDepth;
		transform.position = position;
	}
}
