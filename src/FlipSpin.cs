/*
 * Serializable data holder for a flip: the axis choice, a direction number, per-axis flags that
 * default to true, and a removal time.
 */
using System;
using UnityEngine;

[Serializable]

public class FlipSpin 
{
	#region PUBLIC_VARIABLE
	
	public enum FlipSelect
	{
		FlipX,
		FlipY,
		FlipZ,
		Random
	}

	public int m_DirectionNum;
	
	public FlipSelect m_FlipSelect = FlipSelect.FlipZ;
	
	public bool m_fliX = true;
	public bool m_fliY = true;
	public bool m_fliZ = true;
	
	public float m_EventRemoveTime = 3.0f;

	#endregion
}
