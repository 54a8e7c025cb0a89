// Stand-in for NGUI's UISprite (not NGUI's code): holds its sprite name, fill amount and colour; nothing is drawn.
public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}
