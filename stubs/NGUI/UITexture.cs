// Stand-in for NGUI's UITexture (not NGUI's code): holds its texture; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
