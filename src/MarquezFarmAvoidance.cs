/*
 * Turns off obstacle avoidance for any NavMeshAgent that enters this trigger. On exit, it sets
 * high-quality avoidance, whatever setting the agent had before it entered.
 */
using UnityEngine;

public class MarquezFarmAvoidance : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        NavMeshAgent myAgent = other.GetComponent<NavMeshAgent>();

        if (myAgent != null)
        {
            myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        NavMeshAgent myAgent = other.GetComponent<NavMeshAgent>();

        if (myAgent != null)
        {
            myAgent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        }
    }
}
