// Stand-in for NGUI's UIScrollView (not NGUI's code): nothing is drawn, so there is no scroll position to reset.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
