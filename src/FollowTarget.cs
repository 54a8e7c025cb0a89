/*
 * Each frame, while following is on and all three transforms are set, moves the sub object onto
 * the target and copies one axis onto the follow object. Only the first enabled flag applies,
 * checked in the order forward, right, up.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour 
{
	public bool m_Follow = false;
	public Transform m_FollowTarget;
	public Transform m_FollowObject;
	public Transform m_FollowObjectSub;

	public bool m_FollowFoward;
	public bool m_FollowRight;
	public bool m_FollowUp;
	public float m_FollowSpeed = 1.0f;

	public float m_EvevntOffTime = -1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if(m_Follow && m_FollowTarget && m_FollowObject && m_FollowObjectSub)
		{
			m_FollowObjectSub.position = m_FollowTarget.position;

			if(m_FollowFoward)
			{
				// Forward works in local space: the sub's localPosition.z, which depends on the
				// sub's parent, becomes the follow object's local z.
				Vector3 objectPosition = new Vector3(m_FollowObject.localPosition.x, m_FollowObject.localPosition.y, m_FollowObjectSub.localPosition.z);
				m_FollowObject.localPosition = objectPosition;
			}
			else if(m_FollowRight)
			{
				m_FollowObject.position = new Vector3(m_FollowTarget.position.x, m_FollowObject.position.y, m_FollowObject.position.z);
			}
			else if(m_FollowUp)
			{
				m_FollowObject.position = new Vector3(m_FollowObject.position.x, m_FollowTarget.position.y, m_FollowObject.position.z);
			}
		}
	}

	public void PositionReset()
	{
		if(m_FollowObject)
		{
			m_FollowObject.localPosition = Vector3.zero;
		}
	}
}
