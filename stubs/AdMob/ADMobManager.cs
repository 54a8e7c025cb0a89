// Stand-in for the game's AdMob plug-in manager (not its code): a plain ads service that only records that it was started; no ads are shown.
using UnityEngine;

public class ADMobManager : MonoBehaviour
{
	public bool m_Started;

	public void Init()
	{
		m_Started = true;
	}
}
