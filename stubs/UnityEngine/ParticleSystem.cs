// Stand-in for UnityEngine.ParticleSystem (Unity 4 API): particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{

	}
}
