// Stand-in for the vehicle physics asset's FlipControl (not its code): with no wheel grounded it marks a stunt and turns the car by its pitch/yaw/roll inputs times flipPower.
using UnityEngine;

public class FlipControl : MonoBehaviour
{
	/// <summary>
	/// Turn speed per unit of input, in radians per second around x (pitch), y (yaw) and z (roll).
	/// </summary>
	public Vector3 flipPower = new Vector3(10, 10, 10);
	public Vector3 rotationCorrection;
	public bool stopFlip;
	public float groundSteepnessLimit;
	public float diveFactor;
	public float m_TerrainCheckDistance;
	public bool m_Stunt;

	VehicleParent m_Vehicle;

	void Start()
	{
		m_Vehicle = GetComponent<VehicleParent>();
	}

	void FixedUpdate()
	{
		if (m_Vehicle == null || m_Vehicle.groundedWheels > 0)
			return;

		m_Stunt = true;
		Vector3 turn = new Vector3(m_Vehicle.pitchInput * flipPower.x, m_Vehicle.yawInput * flipPower.y, m_Vehicle.rollInput * flipPower.z);
		transform.Rotate(turn * Mathf.Rad2Deg * Time.fixedDeltaTime);
	}
}
