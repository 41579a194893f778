// Stand-in for UnityEngine.Camera (Unity 4 API): a perspective camera that projects with its field of
// view and the screen's aspect; pixelWidth and pixelHeight are floats, as in Unity 4. Nothing is drawn:
// each frame the enabled cameras send OnPreRender and OnPostRender to their object's scripts.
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
			// The camera looks down its -z in camera space, as in OpenGL.
			get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; }
		}

		public Matrix4x4 projectionMatrix
		{
			get { return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
		}

		// x and y in 0..1 across the view, z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			Vector3 scale = transform.lossyScale;
			local = new Vector3(local.x * scale.x, local.y * scale.y, local.z * scale.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = h * aspect;
			if (Mathf.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (local.z * w) * 0.5f, 0.5f + local.y / (local.z * h) * 0.5f, local.z);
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

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

		internal static void Render()
		{
			foreach (Camera camera in Enabled())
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
	}
}
