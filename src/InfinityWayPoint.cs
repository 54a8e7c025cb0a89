/*
 * Per-waypoint settings: whether it is used, respawn and spawn options, a radius, and AI and user
 * speed factors that Range attributes keep between 0 and 1 in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfinityWayPoint : MonoBehaviour 
{
	public enum SpawnPointEnum
	{
		Target,
		Front,
		Back
	}
	
	public bool m_UseWayPoint = true;

	public bool m_RespawnPoint;

	public SpawnPointEnum m_SpawnSelect;

	public float m_Radius = 10.0f;

	[Range(0,1)]
	public float m_AISpeed = 0.5f;

	[Range(0,1)]
	public float m_AISteerSpeed = 0.5f;

	[Range(0,1)]
	public float m_UserSpeed = 1.0f;

	public Vector3 m_RespawnRange = new Vector3(0.0f, 2.0f, 0.0f);

	public bool m_UseRandomRange = true;

	public bool m_AISpawnPoint;

	public int m_Spawncount = 0;

	public List<Transform> m_SpawnPoints = new List<Transform>();
}
