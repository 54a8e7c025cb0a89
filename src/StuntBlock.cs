using UnityEngine;

public class StuntBlock : MonoBehaviour 
{	
	public bool m_StuntBlock;

	public float m_StuntBlockRemoveTime = -1.0f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
