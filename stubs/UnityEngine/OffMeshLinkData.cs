// Stand-in for UnityEngine.OffMeshLinkData and OffMeshLinkType (Unity 4 API): the link an agent is on.
namespace UnityEngine
{
	public enum OffMeshLinkType { LinkTypeManual = 0, LinkTypeDropDown = 1, LinkTypeJumpAcross = 2 }

	public struct OffMeshLinkData
	{
		public OffMeshLinkType linkType { get; internal set; }
		// The end the agent came to, and the other one.
		public Vector3 startPos { get; internal set; }
		public Vector3 endPos { get; internal set; }
		public OffMeshLink offMeshLink { get; internal set; }
	}
}
