/*
 * Unity component that stores an inspector-editable list of move targets, each with speed, radius,
 * velocity and rotation settings; its Start, Update and gizmo methods have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarJumpMover : MonoBehaviour {

	 /// <summary>
	 /// Marked serializable so Unity shows and saves each target's fields as list elements in the
	 /// inspector.
	 /// </summary>
	 [System.Serializable]
    public class MoveTarget
    {
        public Transform m_MoveTarget ;
        public bool m_UseVelocity;
        public float m_MoveSpeed = 5f;	
        public float m_Radius = 0.2f;
        public bool m_SetRotate = true;
        public float m_RotationSpeed = 1f;
        public Vector3 m_MoveVelocity=Vector3.zero;
    }

    public List<MoveTarget>m_MoveTargetList = new List<MoveTarget>();
    public float m_EventCancelTime = -1;

    void OnDrawGizmos()
    {        
    }
    void Start()
    {			
	}	
    void Update () {		
	}
}
