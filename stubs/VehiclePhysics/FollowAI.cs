// Stand-in for the vehicle physics asset's FollowAI (not its code): holds the follow settings; its "Reset" coroutine puts the car back at its target.
using System.Collections;
using UnityEngine;

public class FollowAI : MonoBehaviour
{
	public Transform target;
	public float followDistance;
	public bool m_UseAI = true;

	/// <summary>
	/// Set when the car was put back; the game clears it after its own reset.
	/// </summary>
	public bool m_Reset;

	IEnumerator Reset()
	{
		if (target != null)
		{
			transform.position = target.position;
			transform.rotation = target.rotation;
		}
		Rigidbody rb = GetComponent<Rigidbody>();
		if (rb != null)
			rb.velocity = Vector3.zero;
		m_Reset = true;
		yield break;
	}
}
