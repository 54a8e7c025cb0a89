/// <summary>
/// Stunt score ratio (m_Ratio) for a landing angle up to m_Angle
/// </summary>
[System.Serializable]
public class ActionPoint
{
	public float m_Angle;
	public float m_Ratio;
}
