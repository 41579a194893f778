// Stand-in for UnityEngine.OffMeshLinkData and OffMeshLinkType (Unity 4 API): the link an agent is on.
namespace UnityEngine
{
	public enum OffMeshLinkType { LinkTypeManual = 0, LinkTypeDropDown = 1, LinkTypeJumpAcross = 2 }

	public struct OffMeshLinkData
	{
		internal bool m_Valid;
		internal OffMeshLinkType m_LinkType;
		internal Vector3 m_StartPos;
		internal Vector3 m_EndPos;
		internal OffMeshLink m_OffMeshLink;

		public bool valid { get { return m_Valid; } }
		public OffMeshLinkType linkType { get { return m_LinkType; } }
		// The end the agent came to, and the other one.
		public Vector3 startPos { get { return m_StartPos; } }
		public Vector3 endPos { get { return m_EndPos; } }
		public OffMeshLink offMeshLink { get { return m_OffMeshLink; } }
	}
}
