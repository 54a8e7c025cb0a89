/*
 * A Unity component that holds a sort string and a list of spawn entries; adding it also adds a
 * SpawnManager, which RequireComponent enforces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawn pool.
/// </summary>
[RequireComponent(typeof(SpawnManager))]
public class SpawnPool : MonoBehaviour
{
	public string m_SpawnSort;
	public List<SpawnInfo> m_SpanwInfoList = new List<SpawnInfo>();
}


/// <summary>
/// Spawn info.
/// </summary>
[Serializable]
public class SpawnInfo
{
	/// <summary>
	/// Serializable lets Unity save and show each entry in the Inspector: a flag, a directory, a
	/// prefab name and a Transform prefab.
	/// </summary>
	public bool m_UsePrefab;
	public string m_Directory;
	public string m_PrefabName;
	public Transform m_Prefab;
}
