using UnityEngine;

/// <summary>
/// Lets an agent path over a navmesh layer or not.
/// </summary>
public static class NavMeshUtils {
	public static void EnableLayer( NavMeshAgent agent, NavMeshLayer layer ) {
		agent.walkableMask |= 1 << (int)layer;
	}

	public static void DisableLayer( NavMeshAgent agent, NavMeshLayer layer ) {
		agent.walkableMask &= ~(1 << (int)layer);
	}
}
