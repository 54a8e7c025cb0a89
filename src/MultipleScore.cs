using UnityEngine;

public class MultipleScore : MonoBehaviour 
{
	public bool m_UseMultiple = true;
	
	public float m_Multiple = 2.0f;

	public float m_MultipleRemoveTime = -1.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
