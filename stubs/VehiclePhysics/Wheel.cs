// Stand-in for the vehicle physics asset's wheel (not its code): holds the friction values the game raises by the car's stats.
using UnityEngine;

public class Wheel : MonoBehaviour
{
	public float forwardFriction;
	public float sidewaysFriction;
}
