// Stand-in for the game's AdMob plug-in manager (not its code): a plain ads service that does nothing when started; no ads are shown.
using UnityEngine;

public class ADMobManager : MonoBehaviour
{
	public void Init()
	{
	}
}
