using UnityEngine;

public class LapCountCheck : MonoBehaviour 
{
	public bool m_CheckLap;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
