/*
 * Holds steer and flip lock flags plus an event removal time.
 */
using UnityEngine;

public class SteerLock : MonoBehaviour 
{
	public bool m_SteerLock = true;

	public bool m_FlipLock = true;

	public float m_EventRemoveTime = -1.0f;
}
