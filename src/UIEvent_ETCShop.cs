using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The other shop: the goods of the shop table (TBShop), bought with their pay item
/// </summary>
public class UIEvent_ETCShop : UIEvent
{
	public UIGrid m_UIGridShop;
	public List<TBShop> m_ShopList = new List<TBShop>();
	List<Transform> m_ItemList = new List<Transform>();

	public override void Start()
	{
	}

	// Shop list in OrderNumber order, one item per goods named by its Idx
	public override void Init()
	{
		// Init again (a language change): the goods of the last Init go back to the pool first
		for(int i = 0; i < m_ItemList.Count; i++)
		{
			SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("ShopList_Icon", m_ItemList[i]);
		}
		m_ItemList.Clear();
		m_ShopList = SingletonMonoBehaviour<TableManager>.Instance.GetShopList();
		m_ShopList.Sort(delegate(TBShop a, TBShop b) { return a.OrderNumber.CompareTo(b.OrderNumber); });
		for(int i = 0; i < m_ShopList.Count; i++)
		{
			Transform item = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("ShopList_Icon", "UI_CarPartsItem", "UI", m_UIGridShop.transform);
			item.name = m_ShopList[i].Idx.ToString();
			item.localPosition = new Vector3(0, i, 0);
			item.localScale = Vector3.one;
			UI_PartsItem partsItem = item.GetComponent<UI_PartsItem>();
			// goods / price
			TBItem payItem = SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(m_ShopList[i].PayType);
			partsItem.m_TextLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(m_ShopList[i].NameDescIdx, Language.none) + " / " + m_ShopList[i].PayValue.ToString() + " " + SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(payItem.NameDescIdx, Language.none);
			partsItem.m_UsePrefab = true;
			partsItem.m_Eventer = this;
			m_ItemList.Add(item);
		}
		m_UIGridShop.Reposition();
	}

	public override void OnEvent()
	{
		gameObject.SetActive(true);
		if(!m_isOn)
		{
			m_isOn = true;
			m_UIGridShop.Reposition();
		}
	}

	public override void OffEvent()
	{
		if(m_isOn)
		{
			m_isOn = false;
			m_LobbyControll.EventOff();
		}
		gameObject.SetActive(false);
	}

	// Buys the goods of the item: pays PayValue of the PayType item, adds GoodsValue of the GoodsType item
	public override void SelectItem(Transform select)
	{
		if(!m_isOn)
		{
			return;
		}
		TBShop shop = null;
		for(int i = 0; i < m_ShopList.Count; i++)
		{
			if(m_ShopList[i].Idx.ToString() == select.name)
			{
				shop = m_ShopList[i];
				break;
			}
		}
		if(shop == null)
		{
			return;
		}

		TBItem payItem = SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(shop.PayType);
		int itemValue = SingletonMonoBehaviour<GameManager>.Instance.GetItemValue(payItem);
		if(shop.PayValue <= itemValue)
		{
			SingletonMonoBehaviour<GameManager>.Instance.AddItem(payItem, -shop.PayValue);
			SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(shop.GoodsType), shop.GoodsValue, m_LobbyControll);
			SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
			m_LobbyControll.SetGoldLabel();
			m_LobbyControll.SetPlayPointLabel();
		}
		else
		{
			string message = string.Empty;
			if(payItem.Type == "gold")
			{
				message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Gold_Shortage", Language.none), (shop.PayValue - itemValue).ToString());
			}
			else if(payItem.Type == "ruby")
			{
				message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Ruby_Shortage", Language.none), (shop.PayValue - itemValue).ToString());
			}
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, message);
		}
	}
}
