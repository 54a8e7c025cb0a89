using UnityEngine;

/// <summary>
/// An item of a list (tuning parts, shop goods): its click hands it to m_Eventer.SelectItem
/// </summary>
public class UI_PartsItem : MonoBehaviour
{
	public UITexture m_Texture;
	public UILabel m_TextLabel;
	public UISprite[] m_FourColor = new UISprite[4];
	public UISprite m_OneColor;
	public bool m_UsePrefab;
	public UIEvent m_Eventer;

	void OnClick()
	{
		if(m_Eventer != null)
		{
			m_Eventer.SelectItem(transform);
		}
	}
}
