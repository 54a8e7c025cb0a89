using UnityEngine;

/// <summary>
/// Track event (tag EventEnter): hands itself to the CameraControl of the car that enters
/// </summary>
public class CameraEvent : MonoBehaviour
{
	public bool m_UseCameraEvent = true;
	// Entering it clears the camera's m_StealAngleEventEnter
	public bool m_CompulSionStealAngle;
}
