// Stand-in for NGUI's UIGrid (not NGUI's code): takes children; nothing is drawn, so a reposition only clears the request.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
			Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
	}

	public void AddChild(Transform trans)
	{
		trans.parent = transform;
		Reposition();
	}
}
