/*
 * Replaces the base sprite mesh with a quad sized to a fraction of the main orthographic camera's
 * view height, keeps the texture's aspect ratio and centres it vertically at the origin.
 */
using UnityEngine;

public class TriggeredAnimationSprite : Sprite {

	public float mMaxRelativeSize = 0.55f;

	// Use this for initialization
	public override void InitializeMesh() {
		// Returning early when a MeshFilter already exists keeps the first mesh on repeated calls.
		if ( gameObject.GetComponent<MeshFilter>() != null ) {
			return;
		}
		base.InitializeMesh();

		transform.position = new Vector3( 0f, 0f, mZDepth );
		float camSize = Camera.main.orthographicSize;
		float halfHeight = mMaxRelativeSize * camSize;
		// With camera size 5, a half-height of 2.75 and a 512×256 texture, halfWidth is 5.5.
		float halfWidth = (float) mTexture.width / mTexture.height * halfHeight;
		
		Vector3[] vertices = new Vector3[4] {
			new Vector3(halfWidth, 0, 0) , new Vector3(halfWidth, 2f * halfHeight, 0) , new Vector3(-halfWidth, 2f * halfHeight, 0), new Vector3(-halfWidth, 0, 0)
		};

		Vector2[] uv = new Vector2[4] { 
			new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0)
		};
		
		int[] triangles = new int[6]{ 2, 1, 0, 0, 3, 2 };
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();

		MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
		meshFilter.sharedMesh = mesh;
		mesh.RecalculateBounds();
		
		// The quad spans y from 0 to 2·halfHeight, so shifting down by halfHeight centres it.
		transform.position = new Vector3( 0, -halfHeight, mZDepth );
	}
}
