using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Follows the way points of the infinity track: the target way point advances as the car comes within its radius,
/// and Reset puts the car back on the last respawn point it passed
/// </summary>
public class CarWay : MonoBehaviour
{
	public bool m_Use = true;
	public bool m_UseAI = true;
	public float followDistance;

	// Set by TrackManager.RefreshWay
	public List<InfinityWayPoint> m_WayPointList = new List<InfinityWayPoint>();
	public List<InfinityWayPoint> m_ReSpawnPointList = new List<InfinityWayPoint>();

	public InfinityWayPoint targetWaypoint;
	public Transform m_NextTarget;

	// On while the car is put back (the game reads and clears it)
	public bool m_Reset;

	InfinityWayPoint m_LastRespawnPoint;

	public void Init(List<TrackBlock> trackList)
	{
		m_WayPointList = new List<InfinityWayPoint>();
		m_ReSpawnPointList = new List<InfinityWayPoint>();
		for(int i = 0; i < trackList.Count; i++)
		{
			List<InfinityWayPoint> points = trackList[i].m_WayPointCreater.m_WayPointList;
			for(int k = 0; k < points.Count; k++)
			{
				if(points[k].m_UseWayPoint)
				{
					m_WayPointList.Add(points[k]);
				}
				if(points[k].m_RespawnPoint)
				{
					m_ReSpawnPointList.Add(points[k]);
				}
			}
		}
		targetWaypoint = null;
		m_LastRespawnPoint = null;
		m_Reset = false;
		SetTarget();
	}

	void SetTarget()
	{
		if(targetWaypoint == null && m_WayPointList.Count > 0)
		{
			targetWaypoint = m_WayPointList[0];
		}
		if(targetWaypoint != null)
		{
			m_NextTarget = targetWaypoint.transform;
		}
	}

	void Update()
	{
		if(!m_Use)
		{
			return;
		}
		SetTarget();

		// Next way point
		if(targetWaypoint != null && Vector3.Distance(transform.position, targetWaypoint.transform.position) <= targetWaypoint.m_Radius)
		{
			int index = m_WayPointList.IndexOf(targetWaypoint);
			if(index > -1 && index < m_WayPointList.Count - 1)
			{
				targetWaypoint = m_WayPointList[index + 1];
				m_NextTarget = targetWaypoint.transform;
			}
		}

		// Passed respawn point
		int respawn = m_ReSpawnPointList.IndexOf(m_LastRespawnPoint) + 1;
		if(respawn < m_ReSpawnPointList.Count && Vector3.Distance(transform.position, m_ReSpawnPointList[respawn].transform.position) <= m_ReSpawnPointList[respawn].m_Radius)
		{
			m_LastRespawnPoint = m_ReSpawnPointList[respawn];
		}
	}

	// Puts the car on the last passed respawn point (the first one before any)
	IEnumerator Reset()
	{
		m_Reset = true;
		InfinityWayPoint point = m_LastRespawnPoint;
		if(point == null && m_ReSpawnPointList.Count > 0)
		{
			point = m_ReSpawnPointList[0];
		}
		if(point != null)
		{
			transform.position = point.transform.position + point.m_RespawnRange;
			transform.rotation = point.transform.rotation;
			Rigidbody rb = GetComponent<Rigidbody>();
			if(rb != null)
			{
				rb.velocity = Vector3.zero;
			}
		}
		yield return null;
		m_Reset = false;
	}
}
