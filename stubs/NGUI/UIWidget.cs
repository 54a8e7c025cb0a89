// Stand-in for NGUI's UIWidget (not NGUI's code): the common base of the widgets below; holds a colour and alpha, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
