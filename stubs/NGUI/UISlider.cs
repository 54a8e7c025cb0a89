// Stand-in for NGUI's UISlider (not NGUI's code): holds its value (0..1); nothing is drawn.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float value;
}
