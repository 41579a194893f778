// Stand-in for UnityEngine.MeshFilter (Unity 4 API): holds the mesh its object's MeshRenderer draws.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh
		{
			get { return shared; }
			set { shared = value; }
		}

		// The filter's own mesh: on first access a duplicate of the shared one (a new mesh when there is
		// none), as in Unity; a mesh assigned here is the filter's own.
		public Mesh mesh
		{
			get
			{
				if (shared == null) shared = new Mesh { owner = this };
				else if (shared.owner != this)
				{
					shared = shared.Duplicate();
					shared.owner = this;
				}
				return shared;
			}
			set
			{
				shared = value;
				if (value != null && value.owner == null) value.owner = this;
			}
		}
	}
}
