// Stand-in for the vehicle physics asset's VehicleParent (not its code): stores the driver's inputs; groundedWheels is set by the host (no wheel physics here).
using UnityEngine;

public class VehicleParent : MonoBehaviour
{
	public Wheel[] wheels = new Wheel[0];

	/// <summary>
	/// How many wheels touch the ground; the host writes it (0 = airborne). A car starts on its four wheels.
	/// </summary>
	public int groundedWheels = 4;
	public bool m_TerrainTag;
	public bool m_BoostEventing;
	public bool boostButton;

	public float steerInput;
	public float ebrakeInput;
	public float pitchInput;
	public float yawInput;
	public float rollInput;

	public void SetAccel(float f)
	{
	}

	public void SetSteer(float f)
	{
		steerInput = f;
	}

	public void SetEbrake(float f)
	{
		ebrakeInput = f;
	}

	public void SetPitch(float f)
	{
		pitchInput = f;
	}

	public void SetYaw(float f)
	{
		yawInput = f;
	}

	public void SetRoll(float f)
	{
		rollInput = f;
	}
}
