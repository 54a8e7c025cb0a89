/*
 * Copies inspector settings into a FlipSpin at startup, so one serializable object carries the
 * flip axis, the direction number, the removal time and the per-axis flags.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class FlipEvent : MonoBehaviour 
{
	[System.Serializable]
	public enum flipName
	{
		Windmill,
		Tornado,
		Screw,
		Random,
	}
	
	public int m_DirectionNum;

	public bool m_LockOnFlip;

	public float m_LockTime;

	public flipName m_Flip = flipName.Screw;
	
	[HideInInspector]
	public bool m_FlipX;

	[HideInInspector]
	public bool m_FlipY;

	[HideInInspector]
	public bool m_FlipZ;

	public bool m_RotationCorrentionChange;
	
	public Vector3 m_RotationCorrention = Vector3.zero;

	public float m_EventRemoveTime = 3.0f;
	
	[HideInInspector]
	public FlipSpin m_FlipSpin = new FlipSpin();

	void Start()
	{
		m_FlipSpin.m_DirectionNum = m_DirectionNum;

		m_FlipSpin.m_EventRemoveTime = m_EventRemoveTime;

		// Maps Windmill to FlipX, Tornado to FlipY, Screw to FlipZ and Random to Random; if
		// nothing matches, the FlipSpin keeps its default FlipZ.
		if(m_Flip == flipName.Windmill)
		{
			m_FlipSpin.m_FlipSelect = FlipSpin.FlipSelect.FlipX;
		}
		else if(m_Flip == flipName.Tornado)
		{
			m_FlipSpin.m_FlipSelect = FlipSpin.FlipSelect.FlipY;
		}
		else if(m_Flip == flipName.Screw)
		{
			m_FlipSpin.m_FlipSelect = FlipSpin.FlipSelect.FlipZ;
		}
		else if(m_Flip == flipName.Random)
		{
			m_FlipSpin.m_FlipSelect = FlipSpin.FlipSelect.Random;
		}

		// These hidden axis flags overwrite the FlipSpin defaults, which are all true.
		m_FlipSpin.m_fliX = m_FlipX;
		m_FlipSpin.m_fliY = m_FlipY;
		m_FlipSpin.m_fliZ = m_FlipZ;
	}

}
