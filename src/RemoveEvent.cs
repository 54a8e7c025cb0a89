/*
 * Holds flags naming which events to remove, and tags its GameObject "EventExit" in Awake, before
 * any Start runs.
 */
using UnityEngine;

public class RemoveEvent : MonoBehaviour 
{
	public bool m_RemoveCameraEvent;
	
	public bool m_RemoveBoostEvent;
	
	public bool m_RemoveFlipEvent;

	public bool m_RemoveFlipLock;
	
	public bool m_RemoveStuntBlock;
	
	public bool m_RemoveMultipleScore;
	
	public bool m_RemoveFollowTarget;

	public bool m_RemoveSteerLock;

	void Awake()
	{
		this.gameObject.tag = "EventExit";
	}
}
