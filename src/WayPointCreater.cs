using UnityEngine;
using System.Collections.Generic;

public class WayPointCreater : MonoBehaviour 
{
	public List<Transform> m_AIWayPointList;
	public List<Transform> m_ReSpawnPointList;
	public List<VehicleWaypoint> m_LapCheckPointList;
	
	// Use this for initialization
	void Awake () 
	{
		SingletonMonoBehaviour<GameManager>.Instance.WayCreater = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
