using UnityEngine;

/// <summary>
/// Link trigger of a track block (under its m_LinkDummy): m_Target is the block, whose passing spawns the next block
/// </summary>
public class TargetSelect : MonoBehaviour
{
	public GameObject m_Target;
}
