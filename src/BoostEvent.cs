using UnityEngine;

/// <summary>
/// Track event (tag EventEnter): boosts the car, for m_BoostOffTime seconds when above 0 (CarEventReciever applies it)
/// </summary>
public class BoostEvent : MonoBehaviour
{
	public bool m_UseBoost = true;
	public float m_BoostOffTime;
}
