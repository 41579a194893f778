// Stand-in for UnityEngine.Camera (Unity 4 API): a perspective camera that projects with its field of
// view and the screen's aspect; pixelWidth and pixelHeight are floats, as in Unity 4. Nothing is drawn:
// each frame the renderers' visibility is worked out (isVisible, and OnBecameVisible/OnBecameInvisible for
// the main camera's view), then the enabled cameras send OnPreRender and OnPostRender to their object's scripts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		internal static Camera[] Enabled()
		{
			return Engine.SceneObjects().Where(o => o.activeInHierarchy)
				.Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled)
				.OrderBy(c => c.depth).ToArray();
		}

		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Matrix4x4 worldToCameraMatrix
		{
			// The camera looks down its -z in camera space, as in OpenGL; its scale plays no part.
			get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public Matrix4x4 projectionMatrix
		{
			get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
		}

		// x and y in 0..1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = worldToCameraMatrix.MultiplyPoint3x4(position);
			float z = -local.z;
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = h * aspect;
			if (Mathf.Abs(z) < 1e-6f) return new Vector3(0.5f, 0.5f, z);
			return new Vector3(0.5f + local.x / (z * w) * 0.5f, 0.5f + local.y / (z * h) * 0.5f, z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = h * aspect;
			Vector3 direction = new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, 1f);
			return transform.position + transform.rotation * (direction * position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = transform.position;
			return new Ray(origin, ViewportToWorldPoint(new Vector3(position.x, position.y, 1f)) - origin);
		}


		internal static void Render()
		{
			Camera[] cameras = Enabled();
			UpdateVisibility(cameras);
			foreach (Camera camera in cameras)
			{
				if (camera.destroyed || !camera.enabled) continue;
				MonoBehaviour[] scripts = camera.GetComponents<MonoBehaviour>();
				foreach (MonoBehaviour mb in scripts)
				{
					if (mb.enabled) Messages.Invoke(mb, "OnPreRender", null);
				}
				foreach (MonoBehaviour mb in scripts)
				{
					if (mb.enabled && !mb.destroyed) Messages.Invoke(mb, "OnPostRender", null);
				}
			}
		}

		// A renderer is visible while it is enabled on an active object and its bounds are in an enabled
		// camera's frustum; its object's scripts, disabled ones too, hear when it enters or leaves the main
		// camera's.
		static void UpdateVisibility(Camera[] cameras)
		{
			Camera main = Camera.main;
			List<Plane[]> frustums = cameras.Select(c => GeometryUtility.CalculateFrustumPlanes(c)).ToList();
			Plane[] mainFrustum = main != null ? GeometryUtility.CalculateFrustumPlanes(main) : null;
			Renderer.seen.RemoveWhere(r => r.destroyed);
			Renderer.seenByMain.RemoveWhere(r => r.destroyed);
			foreach (GameObject go in Engine.SceneObjects())
			{
				foreach (Renderer r in go.GetComponents<Renderer>())
				{
					bool live = r.enabled && go.activeInHierarchy;
					Bounds b = live ? r.bounds : new Bounds();
					if (live && frustums.Any(planes => GeometryUtility.TestPlanesAABB(planes, b))) Renderer.seen.Add(r);
					else Renderer.seen.Remove(r);
					bool inMain = live && mainFrustum != null && GeometryUtility.TestPlanesAABB(mainFrustum, b);
					if (inMain == Renderer.seenByMain.Contains(r)) continue;
					if (inMain) Renderer.seenByMain.Add(r);
					else Renderer.seenByMain.Remove(r);
					foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					{
						if (!mb.destroyed) Messages.Invoke(mb, inMain ? "OnBecameVisible" : "OnBecameInvisible", null);
					}
				}
			}
		}
	}
}
