// Stand-in for the Unity engine's colliders, rays, layers and Physics.Raycast (plain, no drawing/physics/sound output).

namespace UnityEngine
{
	public partial struct Ray
	{
		private Vector3 mOrigin;
		private Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			mOrigin = origin;
			mDirection = direction.normalized;
		}

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return mOrigin + mDirection * distance;
		}
	}

	public partial struct RaycastHit
	{
		private Collider mCollider;
		private Vector3 mPoint;
		private float mDistance;

		public RaycastHit(Collider collider, Vector3 point, float distance)
		{
			mCollider = collider;
			mPoint = point;
			mDistance = distance;
		}

		public Vector3 point { get { return mPoint; } set { mPoint = value; } }
		public float distance { get { return mDistance; } set { mDistance = value; } }

		public Transform transform
		{
			get
			{
				if (mCollider == null)
					return null;
				return mCollider.transform;
			}
		}
	}

	public partial struct LayerMask
	{
		private int mMask;

		// The engine's built-in layers and, from 8 on, the layers the game's scripts name.
		private static readonly string[] sLayerNames = new string[]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"HUD", "IZone", "MenuButton", "RaycastPlane"
		};

		public static implicit operator int(LayerMask mask)
		{
			return mask.mMask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.mMask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return System.Array.IndexOf(sLayerNames, layerName);
		}
	}

	public partial class Collider : Component
	{
		private bool mEnabled = true;
		private bool mIsTrigger;

		public Collider()
		{
		}

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public bool isTrigger { get { return mIsTrigger; } set { mIsTrigger = value; } }

		// World-space box around the collider, centred on its object unless a shape says otherwise.
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		protected static Vector3 AbsScale(Vector3 scale)
		{
			return new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
		}
	}

	public partial class BoxCollider : Collider
	{
		private Vector3 mCenter = Vector3.zero;
		private Vector3 mSize = Vector3.one;

		public BoxCollider()
		{
		}

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mSize; } set { mSize = value; } }

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(mCenter, scale), Vector3.Scale(mSize, AbsScale(scale)));
			}
		}
	}

	public partial class SphereCollider : Collider
	{
		// Unity's default sphere: radius 0.5 about the object's centre.
		private const float kRadius = 0.5f;

		public SphereCollider()
		{
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 absScale = AbsScale(transform.lossyScale);
				float diameter = 2f * kRadius * Mathf.Max(absScale.x, Mathf.Max(absScale.y, absScale.z));
				return new Bounds(transform.position, new Vector3(diameter, diameter, diameter));
			}
		}
	}

	public static partial class Physics
	{
		// Every layer but "Ignore Raycast".
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// Nearest enabled collider on an active object of the mask's layers whose bounds the ray enters
		// within maxDistance; a ray that starts inside a collider does not hit it.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			Collider[] colliders = Object.FindObjectsOfType<Collider>();
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider collider = colliders[i];
				if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy)
					continue;
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				float distance;
				// Only the axis-aligned bounds are tested here, while Unity tests the collider's
				// own shape. A ray can therefore hit the empty corners of a sphere's box, or the
				// wider bounds that a scaled box gives.
				if (!collider.bounds.IntersectRay(ray, out distance))
					continue;
				if (distance < 0f || distance > maxDistance)
					continue;
				if (!found || distance < hitInfo.distance)
				{
					hitInfo = new RaycastHit(collider, ray.GetPoint(distance), distance);
					found = true;
				}
			}
			return found;
		}
	}
}
