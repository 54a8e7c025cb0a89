// Stand-in for the vehicle physics asset's CameraControl (not its code): holds the camera's target and the game's camera event; nothing is drawn.
using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public Transform target;
	public Transform m_CameraTransform;

	/// <summary>
	/// The game's CameraEvent in force (null when none): run-time state, not serialized.
	/// </summary>
	[System.NonSerialized]
	public MonoBehaviour m_CameraEvnet;
	public bool m_StealAngle;
	public bool m_StealAngleEventEnter;

	public void Initialize()
	{
	}
}
