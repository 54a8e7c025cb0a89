// Stand-in for the vehicle physics asset's VehicleWaypoint (not its code): a lap check point; a vehicle passing through it raises its m_Lap by one.
using UnityEngine;

public class VehicleWaypoint : MonoBehaviour
{
	public int m_Lap;

	void OnTriggerEnter(Collider col)
	{
		if (col.GetComponent<VehicleParent>() != null)
			m_Lap++;
	}
}
