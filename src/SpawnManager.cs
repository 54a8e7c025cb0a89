/*
 * Keeps reusable instances of prefabs loaded from Resources, grouped by a sort string. Each group
 * is a SpawnPool component on this object whose SpawnInfo entries record the instance, its file
 * name, its directory with a trailing "/", and whether it is handed out. Create pre-instantiates
 * inactive copies, Spawn hands out a free matching copy or makes one and activates it, DeSpawn
 * marks it free again, and Destroy trims copies. Every lookup takes the first pool in m_SpawnPools
 * whose sort matches. VirtualAddPool and VirtualLoadPool keep a separate name-to-Transform list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : SingletonMonoBehaviour<SpawnManager>
{
	/// <summary>
	/// Start fills this with SpawnPool components already on this object. Create and Spawn append
	/// new ones.
	/// </summary>
	private List<SpawnPool> m_SpawnPools = new List<SpawnPool>();

	/// <summary>
	/// Pairs a name with a transform for VirtualAddPool and VirtualLoadPool, unrelated to any
	/// SpawnPool.
	/// </summary>
	public class VirtualPool
	{
		public string	  m_PoolName;
		public Transform m_Transform;
	}

	private List<VirtualPool> m_VirtualPools = new List<VirtualPool>();

	void Start()
	{
		SpawnPool[] spawnPools = this.GetComponents<SpawnPool>();
		if (spawnPools != null && spawnPools.Length > 0) {
			for (int i = 0; i < spawnPools.Length; ++i) {
				m_SpawnPools.Add(spawnPools[i]);
			}
		}
	}

	/// <summary>
	/// Destroys the instances of every SpawnPool component on this object, then the components
	/// themselves. When any exist, m_SpawnPools ends up as a new empty list. Unity's Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public void Init()
	{
		SpawnPool[] spawnPools = this.GetComponents<SpawnPool>();
		if (spawnPools != null && spawnPools.Length > 0) {
			for (int i = 0; i < spawnPools.Length; ++i) {
				if (spawnPools[i].m_SpanwInfoList != null && spawnPools[i].m_SpanwInfoList.Count > 0) {
					for (int j = 0; j < spawnPools[i].m_SpanwInfoList.Count; ++j) {
						if (spawnPools[i].m_SpanwInfoList[j].m_Prefab != null) {
							Destroy(spawnPools[i].m_SpanwInfoList[j].m_Prefab.gameObject);
						}
					}
				}
				m_SpawnPools.Remove(spawnPools[i]);
				Destroy(spawnPools[i]);
				m_SpawnPools = new List<SpawnPool>();
			}
		}
	}

	/// <summary>
	/// Appends without checking for an existing name, so one name can hold several transforms,
	/// which VirtualLoadPool returns oldest first.
	/// </summary>
	public void VirtualAddPool(string Sort, Transform Tr){
		VirtualPool  VP= new VirtualPool();
		VP.m_PoolName=Sort;
		VP.m_Transform=Tr;
		m_VirtualPools.Add(VP);
	}

	/// <summary>
	/// Takes out the first entry named Sort and returns its transform, or null when none matches.
	/// The entry is removed even when its transform is null, so each added transform is returned
	/// once.
	/// </summary>
	public Transform VirtualLoadPool(string Sort){
		if(m_VirtualPools.Count>0){
			Transform ReturnTr=null;

			for (int i = 0; i < m_VirtualPools.Count ; ++i) {
				if(m_VirtualPools[i].m_PoolName.Equals(Sort)){
					if(m_VirtualPools[i].m_Transform != null){
						ReturnTr=m_VirtualPools[i].m_Transform;
					}
					m_VirtualPools.Remove(m_VirtualPools[i]);
					break;
				}
			}
			return ReturnTr;
		}
		return null;
	}

	/// <summary>
	/// Only the shortfall is made, because matching entries count toward spawnCount whether free or
	/// handed out. Example: spawnCount 5 with 3 matching entries makes 2 new copies, and 5 or more
	/// make none. The returned list holds only copies made by this call, all inactive.
	/// </summary>
	public List<Transform> Create(int spawnCount, string sort, string fileName, string directory, Transform parent = null)
	{
		List<Transform> spawnList = new List<Transform>();

		SpawnPool spawnPool = null;

		if (m_SpawnPools.Count > 0) {
			for (int i = 0; i < m_SpawnPools.Count; ++i) {
				if (m_SpawnPools[i].m_SpawnSort.Equals(sort)) {
					spawnPool = m_SpawnPools[i];
					break;
				}
			}
		} 

		if (spawnPool == null) {
			spawnPool = gameObject.AddComponent<SpawnPool>(); 
			spawnPool.m_SpawnSort = sort;

			// Stored directories end in "/". Directory "Enemy" with fileName "Slime" loads
			// "Enemy/Slime" and stores "Enemy/", while an empty directory loads "Slime" and stores
			// an empty string.
			if (!directory.Equals(string.Empty)) {
				directory = directory + "/";
			}

			for (int i = 0; i < spawnCount; ++i) { 
				SpawnInfo info = new SpawnInfo();
				info.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
				if (parent != null) {
					info.m_Prefab.parent = parent;
				}
				info.m_UsePrefab = false;
				info.m_PrefabName = fileName;
				info.m_Directory = directory;
				spawnPool.m_SpanwInfoList.Add(info);
				info.m_Prefab.gameObject.SetActive(false);
				spawnList.Add(info.m_Prefab);
			}
			m_SpawnPools.Add(spawnPool);
		} else {
			int sameCount = 0;
			List<SpawnInfo> infoList = spawnPool.m_SpanwInfoList;
			if (infoList != null) {
				for (int i = 0; i < infoList.Count; ++i) {
					// The caller's directory gets the same "/" before comparing, so it matches the
					// stored form.
					if (infoList[i].m_PrefabName.Equals(fileName) && infoList[i].m_Directory.Equals(directory.Equals(string.Empty) ? directory : directory + "/")) {
						sameCount++;
					}
				}

				if (spawnCount > sameCount) {
					int spawn = spawnCount - sameCount;
					if (spawn > 0) {
						if (!directory.Equals(string.Empty)) {
							directory = directory + "/";
						}
						for (int i = 0; i < spawn; ++i) {
							SpawnInfo info = new SpawnInfo();
							info.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
							if (parent != null) {
								info.m_Prefab.parent = parent;
							}
							info.m_UsePrefab = false;
							info.m_PrefabName = fileName;
							info.m_Directory = directory;
							spawnPool.m_SpanwInfoList.Add(info);
							info.m_Prefab.gameObject.SetActive(false);
							spawnList.Add(info.m_Prefab);
						}
					}
				}
			}
		}

		return spawnList;
	}

	/// <summary>
	/// Returns the first free entry with the same file name and directory, or else instantiates a
	/// new one into the pool. Either way the entry is marked in use and activated. A reused copy
	/// keeps its current parent unless parent is given.
	/// </summary>
	public Transform Spawn(string sort, string fileName, string directory, Transform parent = null)
	{
		SpawnPool spawnPool = null;
		SpawnInfo spawnInfo = null;

		if (m_SpawnPools.Count > 0) {
			for (int i = 0; i < m_SpawnPools.Count; ++i) {
				if (m_SpawnPools[i].m_SpawnSort.Equals(sort)) {
					spawnPool = m_SpawnPools[i];
					break;
				}
			}
		} 

		if (spawnPool == null) {
			spawnPool = gameObject.AddComponent<SpawnPool>(); 
			spawnPool.m_SpawnSort = sort;

			SpawnInfo info = new SpawnInfo();
			if (!directory.Equals(string.Empty)) {
				directory = directory + "/";
			}
			info.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
			if (parent != null) {
				info.m_Prefab.parent = parent;
			}
			info.m_UsePrefab = false;
			info.m_PrefabName = fileName;
			info.m_Directory = directory;
			spawnPool.m_SpanwInfoList.Add(info);
			m_SpawnPools.Add(spawnPool);
			spawnInfo = info;
		} else {
			List<SpawnInfo> infoList = spawnPool.m_SpanwInfoList;
			if (infoList != null && infoList.Count > 0) {
				SpawnInfo info = null;
				for (int i = 0; i < infoList.Count; ++i) {
					if (infoList[i].m_PrefabName.Equals(fileName) && infoList[i].m_Directory.Equals(directory.Equals(string.Empty) ? directory : directory + "/") && !infoList[i].m_UsePrefab) {
						info = infoList[i];
						break;
					}
				}

				if (info == null) {
					info = new SpawnInfo();
					if (!directory.Equals(string.Empty)) {
						directory = directory + "/";
					}
					info.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
					if (parent != null) {
						info.m_Prefab.parent = parent;
					}
					info.m_UsePrefab = false;
					info.m_PrefabName = fileName;
					info.m_Directory = directory;
					spawnPool.m_SpanwInfoList.Add(info);
					spawnInfo = info;
				} else {
					// Setting parent
					if (parent != null) {
						info.m_Prefab.parent = parent;
					}
					spawnInfo = info;
				}
			} else {
				SpawnInfo info = new SpawnInfo();
				if (!directory.Equals(string.Empty)) {
					directory = directory + "/";
				}
				info.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
				if (parent != null) {
					info.m_Prefab.parent = parent;
				}
				info.m_UsePrefab = false;
				info.m_PrefabName = fileName;
				info.m_Directory = directory;
				spawnPool.m_SpanwInfoList.Add(info);
				spawnInfo = info;
			}
		}
				
		if (spawnInfo != null) {
			spawnInfo.m_UsePrefab = true;
			spawnInfo.m_Prefab.gameObject.SetActive(true);
			return spawnInfo.m_Prefab;
		}
			
		return spawnInfo.m_Prefab;
	}

	/// <summary>
	/// True only when prefab is in the pool for sort and is currently handed out. An unknown sort
	/// or a free copy gives false.
	/// </summary>
	public bool IsSapwn(string sort, Transform prefab)
	{
		SpawnPool spawnPool = null;
		if (m_SpawnPools.Count > 0) {
			for (int i = 0; i < m_SpawnPools.Count; ++i) {
				if (m_SpawnPools[i].m_SpawnSort.Equals(sort)) {
					spawnPool = m_SpawnPools[i];
					break;
				}
			}
		} 

		if (spawnPool == null) {
			return false;
		}

		List<SpawnInfo> infoList = spawnPool.m_SpanwInfoList;

		if (infoList != null && infoList.Count > 0) {
			for (int j = 0; j < infoList.Count; ++j) {
				if (infoList[j].m_Prefab == prefab && infoList[j].m_UsePrefab) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Marks a handed-out copy free so Spawn can return it again. A copy that is already free is
	/// not found, and the call returns false.
	/// </summary>
	public bool DeSpawn(string sort, Transform prefab, bool active = false)
	{
		SpawnPool spawnPool = null;
		SpawnInfo spawnInfo = null;

		if (m_SpawnPools.Count > 0) {
			for (int i = 0; i < m_SpawnPools.Count; ++i) {
				if (m_SpawnPools[i].m_SpawnSort.Equals(sort)) {
					spawnPool = m_SpawnPools[i];
					break;
				}
			}
		} 

		if (spawnPool != null) {
			List<SpawnInfo> infoList = spawnPool.m_SpanwInfoList;
	
			if (infoList != null && infoList.Count > 0) {
				for (int j = 0; j < infoList.Count; ++j) {
					if (infoList[j].m_Prefab == prefab && infoList[j].m_UsePrefab) {
						spawnInfo = infoList[j];
						break;
					}
				}
	
				// Walks backwards so removals don't shift entries not yet visited. Instances
				// destroyed elsewhere compare equal to null in Unity, so they are dropped here.
				for (int j = infoList.Count - 1; j >= 0; --j) {
					if (infoList[j].m_Prefab == null) {
						infoList.Remove(infoList[j]);
					}
				}
			}
		}

		if (spawnInfo != null) {
			spawnInfo.m_UsePrefab = false;
			// With active true, the copy stays visible while already counting as free.
			if (!active) {
				spawnInfo.m_Prefab.gameObject.SetActive(active);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// First removes entries whose instance has been destroyed. Unless thisOnly is set, it then
	/// destroys every copy sharing prefab's file name and directory beyond the first limitCount,
	/// whether free or handed out. With thisOnly, only prefab itself is destroyed.
	/// </summary>
	public void Destroy(string sort, Transform prefab, int limitCount = 0, bool thisOnly = false)
	{
		SpawnPool spawnPool = null;
		// A negative limit becomes 1. A limit of 0 is kept and removes all matching copies.
		if (limitCount < 0) {
			limitCount = 1;
		}

		if (m_SpawnPools.Count > 0) {
			for (int i = 0; i < m_SpawnPools.Count; ++i) {
				if (m_SpawnPools[i].m_SpawnSort.Equals(sort)) {
					spawnPool = m_SpawnPools[i];
					break;
				}
			}
		} 

		if (spawnPool != null) {
			List<SpawnInfo> infoList = spawnPool.m_SpanwInfoList;

			if (infoList != null && infoList.Count > 0) {
				string fileName = string.Empty;
				string directory = string.Empty;

				List<SpawnInfo> sameInfoList = new List<SpawnInfo>();
				List<SpawnInfo> destoryInfoList = new List<SpawnInfo>();

				for (int i = 0; i < infoList.Count; ++i) {
					// If prefab is not in the pool, fileName and directory stay empty, so only
					// entries stored with an empty name and directory are trimmed below.
					if (infoList[i].m_Prefab == prefab) {
						
						if (thisOnly) {
							GameObject gameObject = infoList[i].m_Prefab.gameObject;
							destoryInfoList.Add(infoList[i]);
							// This resolves to Unity's Object.Destroy because the argument is a
							// GameObject.
							Destroy(gameObject);
						}

						fileName = infoList[i].m_PrefabName;
						directory = infoList[i].m_Directory;
					} else if (infoList[i].m_Prefab == null) {
						destoryInfoList.Add(infoList[i]);
					}
				}

				if (destoryInfoList.Count > 0) {
					for (int i = 0; i < destoryInfoList.Count; ++i) {
						infoList.Remove(destoryInfoList[i]);
					}
				}

				// An emptied pool leaves m_SpawnPools, so a later Create or Spawn with this sort
				// adds a new SpawnPool component.
				if (spawnPool.m_SpanwInfoList.Count == 0) {
					m_SpawnPools.Remove(spawnPool);
				}

				if (thisOnly) {
					return;
				}

				for (int i = 0; i < infoList.Count; ++i) {
					if (infoList[i].m_PrefabName.Equals(fileName) && infoList[i].m_Directory.Equals(directory)) {
						sameInfoList.Add(infoList[i]);
					}
				}

				int sameCount = sameInfoList.Count;
				if (sameCount > 0) {
					// Counts down from the last match to index limitCount, keeping the first
					// limitCount in list order. Example: 5 matches with limitCount 2 destroy
					// indexes 4, 3 and 2, leaving 2.
					for (int i = sameCount - 1; i > limitCount - 1; --i) {
						GameObject gameObject = sameInfoList[i].m_Prefab.gameObject;

						spawnPool.m_SpanwInfoList.Remove(sameInfoList[i]);
						if (spawnPool.m_SpanwInfoList.Count == 0) {
							m_SpawnPools.Remove(spawnPool);
						}
						Destroy(gameObject);
					}
				}
			}
		}
	}
}
