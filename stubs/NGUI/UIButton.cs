// Stand-in for NGUI's UIButton (not NGUI's code): a click (the "OnClick" message to its object) runs its onClick list when enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
