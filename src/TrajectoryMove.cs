/*
 * Carries cars along an arc from a start point to an end point, using one pooled Trajectory entry
 * per car. TrajectoryStart claims an unused entry or builds a new root/move pair under this
 * object. It then shifts both endpoints by the car's offset from the start point and stamps the
 * start time. Update advances every running entry each frame, dragging the car along, and releases
 * the entry on arrival so a later start can reuse it.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrajectoryMove : MonoBehaviour 
{
	/// <summary>
	/// Per-car state: the root sits at the shifted start, the move child is what travels, and the
	/// car copies its pose.
	/// </summary>
	[System.Serializable]
	public class Trajectory
	{
		public Transform m_RootObject;
		
		public Transform m_MoveObject;
		
		public Transform m_Car;
		
		public List<Vector3> m_Path = new List<Vector3>();
		
		public float m_StartTime;
		
		public Vector3 m_StartPos;
		
		public Vector3 m_EndPos;
		
		public bool m_Use;
		
		public bool m_Run;
	}
	
	public Transform m_MoveStartPoint;
	
	public Transform m_MoveEndPoint;
	
	public List<Trajectory> m_MoveTrajectory = new List<Trajectory>();
	
	public float m_EventRemoveTime = -1.0f;
	
	// Use this for initialization
	void Start () 
	{
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		
		if(m_MoveTrajectory.Count > 0)
		{
			for(int i = 0; i < m_MoveTrajectory.Count; i++)
			{
				if(m_MoveTrajectory[i].m_MoveObject)
				{
					Gizmos.DrawSphere(m_MoveTrajectory[i].m_MoveObject.position, 10.0f);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_MoveTrajectory.Count > 0)
		{
			for(int i = 0; i < m_MoveTrajectory.Count; i++)
			{
				if(m_MoveTrajectory[i].m_Run)
				{
					if(m_MoveTrajectory[i].m_Use && m_MoveTrajectory[i].m_RootObject && m_MoveTrajectory[i].m_MoveObject && m_MoveTrajectory[i].m_Car)
					{
						float speed = 0.25f;
						
						float dist2D = Vector2.Distance(new Vector2(m_MoveTrajectory[i].m_EndPos.x, m_MoveTrajectory[i].m_EndPos.z), new Vector2(m_MoveTrajectory[i].m_MoveObject.position.x, m_MoveTrajectory[i].m_MoveObject.position.z));
						
						Vector3 v = UtilProjectile.GetVelocityWithAngleAndTarget(m_MoveTrajectory[i].m_RootObject, m_MoveTrajectory[i].m_EndPos, 45.0f);
						
						// Height follows elapsed time slowed by speed. Two seconds after start t
						// is 0.5, so with v.y 10 and gravity -9.81, posY = 5 - 1.23 = 3.77 above
						// the root.
						float time = (Time.time - m_MoveTrajectory[i].m_StartTime) * speed;
						float posY = v.y * time + 0.5f * Physics.gravity.y * time * time;
						
						Vector2 endPosition = new Vector2(m_MoveTrajectory[i].m_EndPos.x, m_MoveTrajectory[i].m_EndPos.z);
						Vector2 startPosition = new Vector2(m_MoveTrajectory[i].m_MoveObject.position.x, m_MoveTrajectory[i].m_MoveObject.position.z);
						Vector2 dir = endPosition - startPosition;
						dir.Normalize();
						
						Vector2 horizontalVelocity = new Vector2(v.x, v.z);
						float horizontalSpeed = horizontalVelocity.magnitude;
						
						Vector3 previousPosition = m_MoveTrajectory[i].m_MoveObject.position;
						// Horizontal motion steps each frame toward the end point at a quarter of
						// the launch's horizontal speed, while height is recomputed from time.
						// Within 0.25 units in XZ the entry is released, keeping its root and move
						// objects for reuse.
						if(dist2D > 0.25f)
						{
							float posX = m_MoveTrajectory[i].m_MoveObject.position.x + dir.x * Time.deltaTime * horizontalSpeed * speed;
							float posZ = m_MoveTrajectory[i].m_MoveObject.position.z + dir.y * Time.deltaTime * horizontalSpeed * speed;
							
							m_MoveTrajectory[i].m_MoveObject.position = new Vector3(posX, m_MoveTrajectory[i].m_RootObject.position.y + posY, posZ);
							m_MoveTrajectory[i].m_Car.position = m_MoveTrajectory[i].m_MoveObject.position;
							
							// Facing follows this frame's displacement, so the car pitches with
							// the arc.
							m_MoveTrajectory[i].m_MoveObject.rotation = Quaternion.LookRotation(m_MoveTrajectory[i].m_MoveObject.position - previousPosition);
							m_MoveTrajectory[i].m_Car.rotation = m_MoveTrajectory[i].m_MoveObject.rotation;
						}
						else
						{
							m_MoveTrajectory[i].m_Car = null;
							m_MoveTrajectory[i].m_Use = false;
							m_MoveTrajectory[i].m_Run = false;
						}
					}
				}
			}
		}			
	}
	
	public void TrajectoryStart(Transform car)
	{
		Trajectory trajectoryData = null;
		
		bool newCreate = true;
		
		if(m_MoveTrajectory.Count > 0)
		{
			for(int i = 0; i < m_MoveTrajectory.Count; i++)
			{
				if(!m_MoveTrajectory[i].m_Use)
				{
					trajectoryData = m_MoveTrajectory[i];
					trajectoryData.m_Use = true;
					newCreate = false;
					break;
				}
			}
		}
		
		if(newCreate)
		{
			trajectoryData = new Trajectory();
			
			trajectoryData.m_RootObject = new GameObject("root").transform;
			trajectoryData.m_RootObject.parent = this.transform;
			trajectoryData.m_RootObject.localRotation = Quaternion.identity;
			
			trajectoryData.m_MoveObject = new GameObject("move").transform;
			trajectoryData.m_MoveObject.parent = trajectoryData.m_RootObject;
			trajectoryData.m_MoveObject.localRotation = Quaternion.identity;
		}
		
		trajectoryData.m_Car = car;
		
		// Shifting both ends by the car's offset keeps the path parallel to start-to-end. With the
		// car 2 units right of the start point, the end used is 2 units right of m_MoveEndPoint.
		Vector3 carOffset = new Vector3(trajectoryData.m_Car.position.x - m_MoveStartPoint.position.x, trajectoryData.m_Car.position.y - m_MoveStartPoint.position.y, trajectoryData.m_Car.position.z - m_MoveStartPoint.position.z);
		
		trajectoryData.m_StartPos = m_MoveStartPoint.position + carOffset;
		trajectoryData.m_EndPos = m_MoveEndPoint.position + carOffset;
		
		trajectoryData.m_RootObject.position = trajectoryData.m_StartPos;
		trajectoryData.m_MoveObject.localPosition = Vector3.zero;

		trajectoryData.m_StartTime = Time.time;
		
		trajectoryData.m_Use = true;
		trajectoryData.m_Run = true;
		
		// A new entry is appended only after setup; a reused entry is already in the list.
		if(newCreate)
		{
			m_MoveTrajectory.Add(trajectoryData);
		}
	}
}
