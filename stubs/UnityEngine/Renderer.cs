// Stand-in for UnityEngine.Renderer (Unity 4 API): a Component with its own enabled flag, its materials and
// its world-space bounds. Nothing is drawn; each frame Camera.Render works out which renderers the cameras see.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Kept outside the instances, so that a copy made by Instantiate starts unseen.
		internal static readonly HashSet<Renderer> seen = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
		internal static readonly HashSet<Renderer> seenByMain = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

		bool isEnabled = true;
		Material shared;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set { shared = value; }
		}

		// The renderer's own copy of its shared material, made on first access; with no material at all a
		// blank one (a scene's renderer always has one).
		public Material material
		{
			get
			{
				if (shared == null || shared.owner != this)
				{
					shared = shared == null ? new Material() : new Material(shared) { name = shared.name + " (Instance)" };
					shared.owner = this;
				}
				return shared;
			}
		}

		// True while the bounds are in the view of an enabled camera (as of the last rendered frame).
		public bool isVisible { get { return seen.Contains(this); } }

		// The mesh whose bounds the renderer has; none for a plain renderer.
		internal virtual Mesh BoundsMesh { get { return null; } }

		// The mesh's box through the transform, as an axis-aligned world box; a point at the position
		// without a mesh.
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh;
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = mesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = local.center, e = local.extents;
				Bounds world = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
					world.Encapsulate(m.MultiplyPoint3x4(c + corner));
				}
				return world;
			}
		}

		internal static void Reset()
		{
			seen.Clear();
			seenByMain.Clear();
		}
	}
}
