// Stand-in for the shadow-volume toolkit's AbstractShadowVolume, the base of the game's ShadowVolume. The
// toolkit renders the volumes; nothing is drawn here, and the game calls none of its members.
using UnityEngine;

public abstract class AbstractShadowVolume : MonoBehaviour
{
}
