/*
 * Moves with a NavMeshAgent and keeps an odometer, loaded from the odometer game variable and
 * saved back as a whole number on overworld-load-scene. Each frame it adds speed times 0.023 to
 * the odometer and spins the truck about its vertical axis.
 */
using UnityEngine;

public class OverworldTruck : MonoBehaviour
{
    public static float odometerScale = 0.023f;

    [HideInInspector]
    public NavMeshAgent agent;
    [HideInInspector]
    public float odometer;

    public static OverworldTruck main;

    protected float rotation;
    protected float rotationSpeed;

    public void Awake()
    {
        main = this;
    }

    public void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.updateRotation = false;
        odometer = GameStateManager.main.GetGameVar("odometer").ToInteger();

        EventManager.AddEventListener("overworld-load-scene", delegate()
        {
            GameStateManager.main.SetGameVar("odometer", ((int)odometer).ToString(), true);
        });
    }

    public void Update()
    {
        Vector3 localDir = Camera.main.transform.InverseTransformDirection(agent.velocity);
        float magnitude = agent.velocity.magnitude;
        float sideways = (localDir.x < 0 ? -1 : 1);

        odometer += magnitude * odometerScale;

        // The turn is added per frame: speed 2 to the right adds 20 degrees every frame, with the
        // x rotation fixed at 90.
        rotationSpeed = sideways * magnitude * 10.0f;

        rotation += rotationSpeed;
        transform.localEulerAngles = new Vector3(90, rotation, 0);
    }
}
