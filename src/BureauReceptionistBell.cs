/*
 * Declares a private bellActor field and no behavior.
 */
using UnityEngine;



public class BureauReceptionistBell : MonoBehaviour {

	Actor bellActor;
}
