using UnityEngine;

/// <summary>
/// Track event (tag EventTrigger): pushes the car staying in it along its own axes (m_ForceVelocity per second)
/// and can remove the car's velocity on the world axes (CarEventReciever applies it)
/// </summary>
public class AddForceCar : MonoBehaviour
{
	public Vector3 m_ForceVelocity;

	public bool m_RemoveForceX;
	public bool m_RemoveForceY;
	public bool m_RemoveForceZ;
}
