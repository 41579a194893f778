// Stand-in for UnityEngine.Transform (Unity 4 API): position, rotation and scale in a hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every pose is stored local to its parent, and each world value (position, rotation, lossy
	/// scale, matrices) is worked out afresh by walking up the parent chain on every read, so a
	/// change to a parent shows at once in all its descendants.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPos : parentTransform.localToWorldMatrix.MultiplyPoint3x4(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis with no regard to rotation, whereas Unity derives
			// the lossy scale from the world matrix; the two differ when a rotated child sits
			// under a parent with unequal axes, e.g. a parent scale of (2, 1, 1) and a child
			// turned 90° about z give (2, 1, 1) here but (1, 2, 1) in Unity.
			get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		// Setting it turns the rotation the shortest way that makes up point along the value, as in Unity.
		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		// Keeps the world pose, as setting Unity 4's parent does.
		internal void SetParent(Transform newParent, bool keepWorld)
		{
			if (newParent == parentTransform) return;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (keepWorld)
			{
				position = worldPos;
				rotation = worldRot;
				localScl = newParent == null ? worldScale : Vector3.Scale(worldScale, Inverse(newParent.lossyScale));
			}
			Engine.ActiveChanged(gameObject, wasActive);
		}

		static Vector3 Inverse(Vector3 v)
		{
			return new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// A path of child names below this transform, inactive children included; a path that starts
		// with "/" is looked up from the scene's roots, as GameObject.Find does.
		public Transform Find(string name)
		{
			if (name.StartsWith("/"))
			{
				GameObject found = GameObject.Find(name);
				return found == null ? null : found.transform;
			}
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
				{
					if (child.name == part && !child.destroyed)
					{
						next = child;
						break;
					}
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public void Rotate(Vector3 eulerAngles) { localRot = localRot * Quaternion.Euler(eulerAngles); }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}
}
