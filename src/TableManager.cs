using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// The game tables of Resources/Table (tab-separated text, first row = the TB class's property names).
/// Lookups by key or type ignore letter case.
/// </summary>
public class TableManager : SingletonMonoBehaviour<TableManager>
{
	List<TBCar> m_CarList;
	List<TBCarBasicSet> m_CarBasicSetList;
	List<TBCarBodyColor> m_CarBodyColorList;
	List<TBCarCommonParts> m_CarCommonPartsList;
	List<TBCarPattern> m_CarPatternList;
	List<TBCarTunning> m_CarTunningList;
	List<TBColorSet> m_ColorSetList;
	List<TBGameSet> m_GameSetList;
	List<TBItem> m_ItemList;
	List<TBLevel> m_LevelList;
	List<TBMission> m_MissionList;
	List<TBShop> m_ShopList;
	List<TBString> m_StringList;

	/// <summary>
	/// Every lookup needs this to have run, since until then the lists are null.
	/// </summary>
	void Awake()
	{
		m_CarList = LoadTable<TBCar>("TBCar");
		m_CarBasicSetList = LoadTable<TBCarBasicSet>("TBCarBasicSet");
		m_CarBodyColorList = LoadTable<TBCarBodyColor>("TBCarBodyColor");
		m_CarCommonPartsList = LoadTable<TBCarCommonParts>("TBCarCommonParts");
		m_CarPatternList = LoadTable<TBCarPattern>("TBCarPattern");
		m_CarTunningList = LoadTable<TBCarTunning>("TBCarTunning");
		m_ColorSetList = LoadTable<TBColorSet>("TBColorSet");
		m_GameSetList = LoadTable<TBGameSet>("TBGameSet");
		m_ItemList = LoadTable<TBItem>("TBItem");
		m_LevelList = LoadTable<TBLevel>("TBLevel");
		m_MissionList = LoadTable<TBMission>("TBMission");
		m_ShopList = LoadTable<TBShop>("TBShop");
		m_StringList = LoadTable<TBString>("TBString");
	}

	// One row per line, cells by tab; the first row names the properties
	List<T> LoadTable<T>(string name) where T : new()
	{
		List<T> rows = new List<T>();
		// A missing table gives an empty list, so all of its lookups return null.
		TextAsset asset = Resources.Load("Table/" + name) as TextAsset;
		if(asset == null)
		{
			Debug.Log("TableManager: no table " + name);
			return rows;
		}

		string[] lines = asset.text.Split('\n');
		PropertyInfo[] columns = null;
		for(int i = 0; i < lines.Length; i++)
		{
			// Lines may end in \r\n, and blank lines are skipped anywhere, even before the header.
			string line = lines[i].TrimEnd('\r');
			if(line.Length == 0)
				continue;
			string[] cells = line.Split('\t');
			if(columns == null)
			{
				columns = new PropertyInfo[cells.Length];
				for(int c = 0; c < cells.Length; c++)
				{
					// A header cell that names no property leaves its column null, and the cells
					// under it are skipped.
					columns[c] = typeof(T).GetProperty(cells[c].Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				}
				continue;
			}

			T row = new T();
			// Cells past the header are ignored, and a short row leaves its remaining properties
			// at their defaults.
			for(int c = 0; c < cells.Length && c < columns.Length; c++)
			{
				if(columns[c] == null)
					continue;
				// An empty cell sets a string property to an empty string but leaves any other
				// type at its default.
				if(columns[c].PropertyType == typeof(string))
					columns[c].SetValue(row, cells[c], null);
				else if(cells[c].Length > 0)
					columns[c].SetValue(row, Convert.ChangeType(cells[c], columns[c].PropertyType, CultureInfo.InvariantCulture), null);
			}
			rows.Add(row);
		}
		return rows;
	}

	static bool IsSame(string a, string b)
	{
		// The comparison is ordinal, so a match does not depend on the device's culture.
		return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	#region GAMESET
	/// <summary>
	/// Each single-row lookup returns the first matching row, or null when none matches.
	/// </summary>
	public string GetGameDefaultSet(string key)
	{
		for(int i = 0; i < m_GameSetList.Count; i++)
		{
			if(IsSame(m_GameSetList[i].Idx, key))
				return m_GameSetList[i].value;
		}
		return null;
	}
	#endregion

	#region STRING
	// The text of the language's column (Language.none: DefaultInfo.m_Language); an empty cell falls back to US
	public string GetStringTBValue(string key, Language language = Language.none)
	{
		// With jp and an empty JP cell, the US text is returned; a language with no case below
		// also gets US.
		if(language == Language.none)
			language = DefaultInfo.m_Language;

		for(int i = 0; i < m_StringList.Count; i++)
		{
			TBString tb = m_StringList[i];
			if(!IsSame(tb.Idx, key))
				continue;

			string text = null;
			switch(language)
			{
			case Language.kr:	text = tb.KR;	break;
			case Language.us:	text = tb.US;	break;
			case Language.jp:	text = tb.JP;	break;
			case Language.cn:	text = tb.CN;	break;
			case Language.tw:	text = tb.TW;	break;
			case Language.ru:	text = tb.RU;	break;
			case Language.pt:	text = tb.PT;	break;
			case Language.es:	text = tb.ES;	break;
			case Language.vn:	text = tb.VN;	break;
			case Language.th:	text = tb.TH;	break;
			}
			if(string.IsNullOrEmpty(text))
				text = tb.US;
			return text;
		}
		return key;		// no row: the key itself
	}
	#endregion

	#region ITEM
	public TBItem GetItem(int idx)
	{
		for(int i = 0; i < m_ItemList.Count; i++)
		{
			if(m_ItemList[i].Idx == idx)
				return m_ItemList[i];
		}
		return null;
	}

	public TBItem GetItemForType(string type)
	{
		for(int i = 0; i < m_ItemList.Count; i++)
		{
			if(IsSame(m_ItemList[i].Type, type))
				return m_ItemList[i];
		}
		return null;
	}
	#endregion

	#region CAR
	public TBCar GetCar(int idx)
	{
		for(int i = 0; i < m_CarList.Count; i++)
		{
			if(m_CarList[i].Idx == idx)
				return m_CarList[i];
		}
		return null;
	}

	public TBCar GetCarByType(string type)
	{
		for(int i = 0; i < m_CarList.Count; i++)
		{
			if(IsSame(m_CarList[i].Type, type))
				return m_CarList[i];
		}
		return null;
	}

	public List<TBCar> GetCarList()
	{
		// This is a copy, so adding to or removing from it leaves the table as it is.
		return new List<TBCar>(m_CarList);
	}

	// Basic set of a car type
	public TBCarBasicSet GetCarBasic(string carType)
	{
		for(int i = 0; i < m_CarBasicSetList.Count; i++)
		{
			if(IsSame(m_CarBasicSetList[i].Idx, carType))
				return m_CarBasicSetList[i];
		}
		return null;
	}

	public TBCarBodyColor GetCarBodyColor(string idx)
	{
		for(int i = 0; i < m_CarBodyColorList.Count; i++)
		{
			if(IsSame(m_CarBodyColorList[i].Idx, idx))
				return m_CarBodyColorList[i];
		}
		return null;
	}

	public TBColorSet GetColor(string idx)
	{
		for(int i = 0; i < m_ColorSetList.Count; i++)
		{
			if(IsSame(m_ColorSetList[i].Idx, idx))
				return m_ColorSetList[i];
		}
		return null;
	}

	public TBCarCommonParts GetCarCommonParts(string idx)
	{
		for(int i = 0; i < m_CarCommonPartsList.Count; i++)
		{
			if(IsSame(m_CarCommonPartsList[i].Idx, idx))
				return m_CarCommonPartsList[i];
		}
		return null;
	}

	public TBCarPattern GetCarPattern(string idx)
	{
		for(int i = 0; i < m_CarPatternList.Count; i++)
		{
			if(IsSame(m_CarPatternList[i].Idx, idx))
				return m_CarPatternList[i];
		}
		return null;
	}

	public TBCarTunning GetCarTunning(string idx)
	{
		for(int i = 0; i < m_CarTunningList.Count; i++)
		{
			if(IsSame(m_CarTunningList[i].Idx, idx))
				return m_CarTunningList[i];
		}
		return null;
	}

	// Tuning options of a car type for one part type (Front, Side, Back, Top, Wheel, Body_Color, Pattern, NameBoard, NameColor)
	public List<TBCarTunning> GetCarTunningList(string carType, string type)
	{
		// Table order is kept, and no match gives an empty list, never null.
		List<TBCarTunning> options = new List<TBCarTunning>();
		for(int i = 0; i < m_CarTunningList.Count; i++)
		{
			if(IsSame(m_CarTunningList[i].Car, carType) && IsSame(m_CarTunningList[i].Type, type))
				options.Add(m_CarTunningList[i]);
		}
		return options;
	}
	#endregion

	#region LEVEL
	public TBLevel GetUserLevel(int level)
	{
		for(int i = 0; i < m_LevelList.Count; i++)
		{
			if(m_LevelList[i].UserLevel == level)
				return m_LevelList[i];
		}
		return null;
	}

	public int GetUserMaxLevel()
	{
		// The result is 0 when the level table is empty or missing.
		int max = 0;
		for(int i = 0; i < m_LevelList.Count; i++)
		{
			if(m_LevelList[i].UserLevel > max)
				max = m_LevelList[i].UserLevel;
		}
		return max;
	}

	public TBLevel GetCarTuneLevel(int level)
	{
		for(int i = 0; i < m_LevelList.Count; i++)
		{
			if(m_LevelList[i].CarTuneLevel == level)
				return m_LevelList[i];
		}
		return null;
	}

	public TBLevel GetCarPortLevel(int level)
	{
		for(int i = 0; i < m_LevelList.Count; i++)
		{
			if(m_LevelList[i].CarPortLevel == level)
				return m_LevelList[i];
		}
		return null;
	}

	public int GetMaxCarPortLevel()
	{
		int max = 0;
		for(int i = 0; i < m_LevelList.Count; i++)
		{
			if(m_LevelList[i].CarPortLevel > max)
				max = m_LevelList[i].CarPortLevel;
		}
		return max;
	}
	#endregion

	#region MISSION
	public TBMission GetMission(int idx)
	{
		for(int i = 0; i < m_MissionList.Count; i++)
		{
			if(m_MissionList[i].Idx == idx)
				return m_MissionList[i];
		}
		return null;
	}

	// Missions of one sort ("Time")
	public List<TBMission> GetMissionList(string sort)
	{
		List<TBMission> missions = new List<TBMission>();
		for(int i = 0; i < m_MissionList.Count; i++)
		{
			if(IsSame(m_MissionList[i].Sort, sort))
				missions.Add(m_MissionList[i]);
		}
		return missions;
	}
	#endregion

	#region SHOP
	// Goods of the other shop (UIEvent_ETCShop)
	public List<TBShop> GetShopList()
	{
		return new List<TBShop>(m_ShopList);
	}
	#endregion
}
