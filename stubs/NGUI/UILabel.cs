// Stand-in for NGUI's UILabel (not NGUI's code): holds its text and colour; nothing is drawn.
public class UILabel : UIWidget
{
	public string text = string.Empty;
}
