using UnityEngine;

/// <summary>
/// The one T of the game: the scene's T, else made on first use and kept across scene loads.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Instance;

	public static T Instance
	{
		get
		{
			if(m_Instance == null)
			{
				// A destroyed instance reads as null here, so after its scene unloads the next
				// read finds or makes another.
				m_Instance = (T)FindObjectOfType(typeof(T));
				if(m_Instance == null)
				{
					GameObject holder = new GameObject(typeof(T).Name);
					// Only a holder made here survives scene loads; a scene's own T goes with its
					// scene.
					DontDestroyOnLoad(holder);
					m_Instance = holder.AddComponent<T>();
				}
			}
			return m_Instance;
		}
	}
}
