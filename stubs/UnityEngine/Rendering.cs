// Stand-in for the Unity engine's cameras, renderers, materials, shaders, textures and meshes (plain, no drawing/physics/sound output).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	// An orthographic camera looking along +z; the screen maps to its rect of the Screen's pixels.
	public partial class Camera : Behaviour
	{
		private float mOrthographicSize = 5f;
		private Rect mRect = new Rect(0f, 0f, 1f, 1f);
		private float mDepth;
		private float mNearClipPlane = 0.3f;

		public Camera()
		{
		}

		public static Camera main
		{
			get
			{
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				if (tagged != null)
				{
					for (int i = 0; i < tagged.Length; i++)
					{
						if (tagged[i] == null || !tagged[i].activeInHierarchy)
							continue;
						Camera camera = tagged[i].GetComponent<Camera>();
						if (camera != null && camera.enabled)
							return camera;
					}
				}
				// If no active, enabled camera is tagged MainCamera, this stub falls back to any
				// camera it finds. Unity returns null in that case.
				return (Camera)Object.FindObjectOfType(typeof(Camera));
			}
		}

		public float orthographicSize { get { return mOrthographicSize; } set { mOrthographicSize = value; } }
		public Rect rect { get { return mRect; } set { mRect = value; } }
		public float depth { get { return mDepth; } set { mDepth = value; } }
		public float near { get { return mNearClipPlane; } set { mNearClipPlane = value; } }

		public Rect pixelRect
		{
			get { return new Rect(mRect.x * Screen.width, mRect.y * Screen.height, mRect.width * Screen.width, mRect.height * Screen.height); }
		}

		public float aspect
		{
			get
			{
				Rect pixels = pixelRect;
				return pixels.width / pixels.height;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			// The camera's rotation is ignored, so the view always looks along +z from its
			// position. Unity uses the camera's full transform.
			Vector3 eye = transform.position;
			float halfHeight = mOrthographicSize;
			float halfWidth = mOrthographicSize * aspect;
			return new Vector3((position.x - eye.x) / (2f * halfWidth) + 0.5f, (position.y - eye.y) / (2f * halfHeight) + 0.5f, position.z - eye.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			float halfHeight = mOrthographicSize;
			float halfWidth = mOrthographicSize * aspect;
			return new Vector3(eye.x + (position.x - 0.5f) * 2f * halfWidth, eye.y + (position.y - 0.5f) * 2f * halfHeight, eye.z + position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, mNearClipPlane));
			return new Ray(origin, Vector3.forward);
		}
	}

	public partial class Renderer : Component
	{
		private bool mEnabled = true;
		private Material mMaterial;
		private bool mMaterialIsInstance;
		private bool mHasSize;
		private Vector3 mSize;

		public Renderer()
		{
		}

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		public Material sharedMaterial
		{
			get
			{
				// A renderer with no material gets a new one here. Unity returns null for a
				// renderer that has no material.
				if (mMaterial == null)
					mMaterial = new Material(Shader.Find("Diffuse"));
				return mMaterial;
			}
			set
			{
				mMaterial = value;
				mMaterialIsInstance = false;
			}
		}

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!mMaterialIsInstance)
				{
					mMaterial = new Material(sharedMaterial);
					mMaterialIsInstance = true;
				}
				return mMaterial;
			}
			set
			{
				mMaterial = value;
				mMaterialIsInstance = true;
			}
		}

		// Centred on the object; the size is the object's scale unless one was set.
		public Bounds bounds
		{
			get
			{
				Vector3 size = mSize;
				if (!mHasSize)
				{
					Vector3 scale = transform.lossyScale;
					size = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
				}
				return new Bounds(transform.position, size);
			}
			set
			{
				mSize = value.size;
				mHasSize = true;
			}
		}
	}

	public partial class MeshRenderer : Renderer
	{
		public MeshRenderer()
		{
		}
	}

	public partial class Shader : Object
	{
		private Shader()
		{
		}

		public static Shader Find(string name)
		{
			// Any name gives a new shader in this stub, unlike Unity, where a shader that is not
			// found gives null.
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public partial class Material : Object
	{
		private const string kMainColor = "_Color";

		private Texture mMainTexture;
		private Dictionary<string, Color> mColors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			// The shader argument is dropped here and not kept on the material. Its only property
			// is _Color, set to white.
			mColors[kMainColor] = Color.white;
		}

		public Material(Material source)
		{
			mMainTexture = source.mMainTexture;
			mColors = new Dictionary<string, Color>(source.mColors);
			name = source.name;
		}

		public Texture mainTexture { get { return mMainTexture; } set { mMainTexture = value; } }
		public Color color { get { return GetColor(kMainColor); } set { SetColor(kMainColor, value); } }

		public Color GetColor(string propertyName)
		{
			Color value;
			if (mColors.TryGetValue(propertyName, out value))
				return value;
			return new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color)
		{
			mColors[propertyName] = color;
		}
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ETC_RGB4 = 34
	}

	public partial class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;

		public Texture()
		{
		}

		public virtual int width { get { return mWidth; } set { mWidth = value; } }
		public virtual int height { get { return mHeight; } set { mHeight = value; } }
	}

	// Pixels are kept as colours, bottom row first, as Unity's GetPixels returns them.
	public partial class Texture2D : Texture
	{
		private static readonly byte[] kPngSignature = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] sCrcTable;

		private Color[] mPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			// The format and mipmap arguments are ignored. Every texture holds full float colours,
			// unlike Unity, which stores the texture in the format asked for.
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
		}

		public Color[] GetPixels()
		{
			return (Color[])mPixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			System.Array.Copy(colors, mPixels, mPixels.Length);
		}

		public void Apply()
		{
		}

		// Nothing is drawn here, so there is no screen to read: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public bool Resize(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color[width * height];
			return true;
		}

		// An 8-bit RGBA PNG of the pixels.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[mHeight * (mWidth * 4 + 1)];
			int index = 0;
			for (int row = mHeight - 1; row >= 0; row--)
			{
				raw[index++] = 0;
				for (int column = 0; column < mWidth; column++)
				{
					Color c = mPixels[row * mWidth + column];
					raw[index++] = ToByte(c.r);
					raw[index++] = ToByte(c.g);
					raw[index++] = ToByte(c.b);
					raw[index++] = ToByte(c.a);
				}
			}

			MemoryStream compressed = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
			{
				zlib.Write(raw, 0, raw.Length);
			}

			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)mWidth);
			WriteBigEndian(header, 4, (uint)mHeight);
			header[8] = 8;
			header[9] = 6;

			MemoryStream png = new MemoryStream();
			png.Write(kPngSignature, 0, kPngSignature.Length);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", compressed.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Reads an 8-bit RGBA PNG as EncodeToPNG writes it; anything else is refused.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < kPngSignature.Length)
				return false;
			for (int i = 0; i < kPngSignature.Length; i++)
			{
				if (data[i] != kPngSignature[i])
					return false;
			}

			int width = 0;
			int height = 0;
			bool hasHeader = false;
			MemoryStream idat = new MemoryStream();
			int position = kPngSignature.Length;
			while (position + 8 <= data.Length)
			{
				int length = (int)ReadBigEndian(data, position);
				string type = System.Text.Encoding.ASCII.GetString(data, position + 4, 4);
				int start = position + 8;
				if (length < 0 || start + length > data.Length)
					return false;
				if (type == "IHDR")
				{
					width = (int)ReadBigEndian(data, start);
					height = (int)ReadBigEndian(data, start + 4);
					if (data[start + 8] != 8 || data[start + 9] != 6 || data[start + 12] != 0)
						return false;
					hasHeader = true;
				}
				else if (type == "IDAT")
				{
					idat.Write(data, start, length);
				}
				else if (type == "IEND")
				{
					break;
				}
				position = start + length + 4;
			}
			if (!hasHeader || width <= 0 || height <= 0)
				return false;

			int stride = width * 4 + 1;
			byte[] raw = new byte[stride * height];
			try
			{
				idat.Position = 0;
				using (ZLibStream zlib = new ZLibStream(idat, CompressionMode.Decompress))
				{
					int read = 0;
					while (read < raw.Length)
					{
						int count = zlib.Read(raw, read, raw.Length - read);
						if (count <= 0)
							return false;
						read += count;
					}
				}
			}
			catch (InvalidDataException)
			{
				return false;
			}

			Color[] pixels = new Color[width * height];
			for (int line = 0; line < height; line++)
			{
				int offset = line * stride;
				if (raw[offset] != 0)
					return false;
				int row = height - 1 - line;
				for (int column = 0; column < width; column++)
				{
					int p = offset + 1 + column * 4;
					pixels[row * width + column] = new Color(raw[p] / 255f, raw[p + 1] / 255f, raw[p + 2] / 255f, raw[p + 3] / 255f);
				}
			}

			mWidth = width;
			mHeight = height;
			mPixels = pixels;
			return true;
		}

		private static byte ToByte(float value)
		{
			return (byte)System.Math.Round(Mathf.Clamp01(value) * 255f);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static uint ReadBigEndian(byte[] buffer, int offset)
		{
			return ((uint)buffer[offset] << 24) | ((uint)buffer[offset + 1] << 16) | ((uint)buffer[offset + 2] << 8) | buffer[offset + 3];
		}

		private static void WriteChunk(Stream stream, string type, byte[] chunkData)
		{
			byte[] bytes = new byte[12 + chunkData.Length];
			WriteBigEndian(bytes, 0, (uint)chunkData.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, bytes, 4);
			System.Array.Copy(chunkData, 0, bytes, 8, chunkData.Length);
			WriteBigEndian(bytes, 8 + chunkData.Length, Crc32(bytes, 4, 4 + chunkData.Length));
			stream.Write(bytes, 0, bytes.Length);
		}

		private static uint Crc32(byte[] buffer, int offset, int count)
		{
			if (sCrcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				sCrcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
				crc = sCrcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public partial class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];
		private int[] mTriangles = new int[0];
		private Vector2[] mUv = new Vector2[0];
		private Vector3[] mNormals = new Vector3[0];

		public Mesh()
		{
		}

		public Vector3[] vertices { get { return mVertices; } set { mVertices = value; } }
		public int[] triangles { get { return mTriangles; } set { mTriangles = value; } }
		public Vector2[] uv { get { return mUv; } set { mUv = value; } }
		public Vector3[] normals { get { return mNormals; } set { mNormals = value; } }

		/// <summary>
		/// Both recalculations are empty, so normals stay as they were set. Unity computes normals
		/// from the triangles and bounds from the vertices.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		public void RecalculateBounds()
		{
		}
	}

	public partial class MeshFilter : Component
	{
		private Mesh mMesh;

		public MeshFilter()
		{
		}

		public Mesh mesh
		{
			get
			{
				// Unlike Unity, reading mesh does not copy a shared mesh. It returns the same
				// object as sharedMesh and creates one only when none is set.
				if (mMesh == null)
					mMesh = new Mesh();
				return mMesh;
			}
			set { mMesh = value; }
		}

		public Mesh sharedMesh { get { return mMesh; } set { mMesh = value; } }
	}
}
