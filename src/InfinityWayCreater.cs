/*
 * Holds an ordered waypoint list and, in the editor, draws green gizmo lines between consecutive
 * waypoints when both have m_UseWayPoint set.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfinityWayCreater : MonoBehaviour 
{
	public List<InfinityWayPoint> m_WayPointList = new List<InfinityWayPoint>();

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		
		if (m_WayPointList != null && m_WayPointList.Count > 1)
		{
			for(int i = 0; i < m_WayPointList.Count-1; i++)
			{
				if(m_WayPointList[i] != null)
				{
					if(m_WayPointList[i+1] != null)
					{
						if(m_WayPointList[i].transform == null)
						{
							// The list shrinks inside the loop, so the entry that moves into index
							// i is not checked until the next gizmo draw.
							m_WayPointList.Remove(m_WayPointList[i]);
						}
						else
						{
							if(m_WayPointList[i].m_UseWayPoint && m_WayPointList[i+1].m_UseWayPoint)
							{
								Gizmos.DrawLine(m_WayPointList[i].transform.position, m_WayPointList[i+1].transform.position);
							}
						}
					}
				}
			}
		}
	}
}
