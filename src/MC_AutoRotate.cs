using UnityEngine;

/// <summary>
/// Turns its object while rotate is on (TrackBlock.RotateEmblem)
/// </summary>
public class MC_AutoRotate : MonoBehaviour
{
	public bool rotate;
	// degrees per second
	public Vector3 m_RotationSpeed = new Vector3(0f, 90f, 0f);

	void Update()
	{
		if(rotate)
		{
			transform.Rotate(m_RotationSpeed * Time.deltaTime);
		}
	}
}
