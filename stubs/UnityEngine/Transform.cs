// Stand-in for the Unity engine's Transform: the object hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();
		Transform mParent;
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		internal void CopyLocal(Transform other)
		{
			mLocalPosition = other.mLocalPosition;
			mLocalRotation = other.mLocalRotation;
			mLocalScale = other.mLocalScale;
		}

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (mParent != null)
				mParent.Children.Remove(this);
			mParent = newParent;
			if (mParent != null)
				mParent.Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = mParent != null ? mParent.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (gameObject.activeInHierarchy != wasActive)
				gameObject.PropagateActivation(gameObject.activeInHierarchy);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public Transform root { get { return mParent == null ? this : mParent.root; } }

		public IEnumerator GetEnumerator() { return Children.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			if (string.IsNullOrEmpty(path))
				return this;
			string[] parts = path.Split(new char[] { '/' }, 2);
			foreach (Transform child in Children)
				if (child.name == parts[0])
				{
					Transform found = parts.Length == 1 ? child : child.Find(parts[1]);
					if (found != null)
						return found;
				}
			return null;
		}

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Inverse(mParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the parents' local scales component by component and ignores their
			// rotations, so under a rotated, unevenly scaled parent this differs from Unity, which
			// takes lossyScale from the world matrix.
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 local) { return position + rotation * Vector3.Scale(lossyScale, local); }

		public Vector3 InverseTransformPoint(Vector3 world)
		{
			Vector3 s = lossyScale;
			Vector3 v = Inverse(rotation) * (world - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
	}
}
