/*
 * Plays game audio from clips loaded by name under the Resources "Audio/" folder. It keeps one
 * looping background-music source, a one-shot source for short effects, and a growing pool of
 * child objects that each hold an AudioSource. FindAudioSource picks or creates a pooled source
 * and assigns its clip, and Play, Stop, Pause and Resum then act on those pooled sources. Both
 * on/off settings live in PlayerPrefs, where a missing key reads as on. The methods that load a
 * clip call CheckListener first, so an enabled AudioListener sits on this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Child objects named "Sound0", "Sound1" and so on. Play, Stop and SetVolume only reach
	/// sources found here.
	/// </summary>
	public List<GameObject> m_SoundList = new List<GameObject>();

	private static AudioListener m_Listener = null;

	private AudioSource m_BGM = null;
	/// <summary>
	/// Source most recently handed out by FindAudioSource. Start points it at the one-shot object's
	/// AudioSource, so after Start it is non-null and the pool-seeding branch in FindAudioSource is
	/// skipped.
	/// </summary>
	private AudioSource m_Sound = null;
	private AudioSource m_OneShot = null;
	public GameObject m_OneShotObject = null;

	private int m_ListNumber = 0;
	/// <summary>
	/// Set only through SetMuteBGM. It makes EnableSoundBGM read false without changing the saved
	/// setting.
	/// </summary>
	private bool m_Mute = false;
	private bool m_isPlayAlreay = false;

	private const string m_SaveSoundBgm = "config_sound_bgm";
	private const string m_SaveSoundEffect = "config_sound_effect";

	private List<AudioSource> m_PauseSoundList = new List<AudioSource>();

	void Start()
	{
		m_OneShotObject = new GameObject("OneShotSound");
		m_OneShotObject.transform.parent = this.transform;

		m_Sound = m_OneShotObject.AddComponent<AudioSource>();

		CheckListener();
		ClearSoundList();
	}

	void CheckListener()
	{
		m_Listener = gameObject.GetComponent<AudioListener>();
		if (m_Listener == null) {
			m_Listener = gameObject.AddComponent<AudioListener>();
		}
		if (!m_Listener.enabled) {
			m_Listener.enabled = true;
		}
	}

	/// <summary>
	/// Plays over whatever the one-shot source is already playing. It is gated by the saved effect
	/// setting because SetVolume never reaches this source, which is not in m_SoundList.
	/// </summary>
	public void PlayOneShot(string fileName = "effect_ui_button_01")
	{
		CheckListener();

		if (m_OneShotObject == null) {
			m_OneShotObject = new GameObject("OneShotSound");
			m_OneShotObject.transform.parent = this.transform;
		}
		if (m_OneShot == null) {
			m_OneShot = m_OneShotObject.GetComponent<AudioSource>();
		}
		if (m_OneShot == null) {
			m_OneShot = m_OneShotObject.AddComponent<AudioSource>();
		}

		AudioClip clip = Resources.Load("Audio/" + fileName) as AudioClip;

		if (m_Listener != null && m_Listener.enabled && EnableSoundEffect) {
			m_OneShot.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Returns a pooled source with its clip and loop set, without playing it. In list order, a
	/// child whose clip name equals fileName is reused, otherwise the first child with no clip is
	/// taken, and a child holding a different clip is skipped. Example: after ClearSoundList(3),
	/// requests for "a", "b", "a", "c", "d" give Sound0, Sound1, Sound0, Sound2 and a new Sound3.
	/// </summary>
	public AudioSource FindAudioSource(string fileName, bool loop = false)
	{
		CheckListener();

		m_isPlayAlreay = false;

		if (m_Sound == null) {
			if (m_SoundList == null || m_SoundList.Count <= 0) {
				GameObject childObject = new GameObject("Sound" + m_ListNumber);
				++m_ListNumber;
				childObject.transform.parent = this.transform;
				m_SoundList.Add(childObject);
	
				m_Sound = childObject.AddComponent<AudioSource>();
			} else {
				m_Sound = m_SoundList[0].GetComponent<AudioSource>();
			}
		}

		AudioClip clip = Resources.Load("Audio/" + fileName) as AudioClip;

		if (m_Listener != null && m_Listener.enabled) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i].GetComponent<AudioSource>() == null) {
					m_SoundList[i].AddComponent<AudioSource>();
				}

				if (m_SoundList[i].GetComponent<AudioSource>() != null && m_SoundList[i].GetComponent<AudioSource>().clip != null) {
					if (m_SoundList[i].GetComponent<AudioSource>().clip.name == fileName) {
						m_Sound = m_SoundList[i].GetComponent<AudioSource>(); 
						m_isPlayAlreay = true;
						break;
					}
				} else if (m_SoundList[i].GetComponent<AudioSource>() != null && m_SoundList[i].GetComponent<AudioSource>().clip == null) {
					m_Sound = m_SoundList[i].GetComponent<AudioSource>();
					if (m_Sound == null) {
						m_SoundList[i].AddComponent<AudioSource>();
					}
					m_isPlayAlreay = true;
					break;
				}
			}

			// No match and no free child, so the pool grows by one.
			if (!m_isPlayAlreay) {
				GameObject childObject = new GameObject("Sound" + m_ListNumber);
				++m_ListNumber;
				childObject.transform.parent = this.transform;
				m_SoundList.Add(childObject);

				m_Sound = childObject.AddComponent<AudioSource>();
			}

			m_Sound.clip = clip;

			if (loop) {
				m_Sound.loop = true;
			} else {
				m_Sound.loop = false;
			}
		} else {
			// Reached only when the listener is missing or disabled. The current m_Sound comes
			// back silenced, with its clip unchanged.
			m_Sound.volume = 0;
		}

		return m_Sound;
	}

	/// <summary>
	/// Plays source only when effects are enabled and source belongs to m_SoundList, so the BGM
	/// source is ignored here.
	/// </summary>
	public void Play(AudioSource source)
	{
		if (this.EnableSoundEffect && m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i].GetComponent<AudioSource>() != null &&  m_SoundList[i].GetComponent<AudioSource>() == source) {
					source.Play();
				}
			}
		}
	}

	public void Stop(AudioSource source)
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i].GetComponent<AudioSource>() != null &&  m_SoundList[i].GetComponent<AudioSource>() == source) {
					source.Stop();
				}
			}
		}
	}

	public void StopAllLoopSound()
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i] != null) {
					AudioSource source = m_SoundList[i].GetComponent<AudioSource>();
					if (source != null && source.loop) {
						source.Stop();
					}
				}
			}
		}
	}

	public void StopAllSound()
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i] != null) {
					AudioSource source = m_SoundList[i].GetComponent<AudioSource>();
					if (source != null) {
						source.Stop();
					}
				}
			}
		}
	}

	/// <summary>
	/// Pauses only sources playing right now and remembers them, so Resum restarts just those.
	/// </summary>
	public void Pause()
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i] != null) {
					AudioSource source = m_SoundList[i].GetComponent<AudioSource>();
					if (source != null && source.isPlaying) {
						source.Pause();
						m_PauseSoundList.Add(source);
					}
				}
			}
		}
	}

	public void Resum()
	{
		if (m_SoundList != null && m_SoundList.Count > 0 && m_PauseSoundList.Count > 0) {
			for (int i = 0; m_PauseSoundList.Count > i; ++i) {
				if (m_PauseSoundList[i] != null) {
					AudioSource source = m_PauseSoundList[i].GetComponent<AudioSource>();
					if (source != null) {
						if (source) {	
							source.Play();
						}
					}
				}
			}
		}
		m_PauseSoundList.Clear();
	}

	/// <summary>
	/// Destroys all pooled children at once, forgets paused sources, and rebuilds createObjectCount
	/// empty children numbered again from Sound0. A count of 0 leaves the pool empty for
	/// FindAudioSource to grow.
	/// </summary>
	public void ClearSoundList(int createObjectCount = 3)
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				DestroyImmediate(m_SoundList[i]);
			}
		}
		m_PauseSoundList.Clear();
		m_SoundList.Clear();
		m_ListNumber = 0;
		for (int i = 0; i < createObjectCount; ++i) {
			GameObject childObject = new GameObject("Sound" + m_ListNumber);
			++m_ListNumber;
			childObject.transform.parent = this.transform;
			childObject.AddComponent<AudioSource>();
			m_SoundList.Add(childObject);
		}
	}

	public void SetVolume(float volume)
	{
		if (m_SoundList != null && m_SoundList.Count > 0) {
			for (int i = 0; m_SoundList.Count > i; ++i) {
				if (m_SoundList[i].GetComponent<AudioSource>() != null) {
					m_SoundList[i].GetComponent<AudioSource>().volume = volume;
				}
			}
		}
	}

	/// <summary>
	/// Reuses one AudioSource on this object and loops the new clip. When BGM is off, the clip is
	/// stopped right after Play but stays assigned, so the EnableSoundBGM setter or SetMuteBGM can
	/// restart it.
	/// </summary>
	public AudioSource PlayBGM(string fileName)
	{
		AudioClip clip = Resources.Load("Audio/" + fileName) as AudioClip;

		CheckListener();
		
		if (m_Listener != null && m_Listener.enabled) {
			if (m_BGM == null) {
				m_BGM = gameObject.AddComponent<AudioSource>();
			}

			m_BGM.clip = clip;
			m_BGM.loop = true;
			m_BGM.Play();

			if (!EnableSoundBGM) {
				m_BGM.Stop();
			}

			return m_BGM;
		}

		return null;
	}

	public void SetBGMVolume(float volume)
	{
		if (m_Listener != null && m_Listener.enabled) {
			if(m_BGM != null) {
				m_BGM.volume = volume;
			}
		}
	}

	public void StopBGM()
	{
		if (m_BGM != null) {
			m_BGM.Stop();
		}
	}

	public bool EnableSoundBGM
	{
		get {
			int config = PlayerPrefs.GetInt(m_SaveSoundBgm, 1);
			if (config == 0 || m_Mute) {
				return false;
			}
			return true;
		}
		set {
			if (!value) {
				PlayerPrefs.SetInt(m_SaveSoundBgm, 0);
				PlayerPrefs.Save();
			} else {
				PlayerPrefs.SetInt(m_SaveSoundBgm, 1);
				PlayerPrefs.Save();
			}

			// Playback follows the value just saved, and m_Mute is not consulted.
			int config = PlayerPrefs.GetInt(m_SaveSoundBgm, 1);
			if (m_BGM != null) {
				if (config == 1) {
					if (!m_BGM.isPlaying) {
						m_BGM.Play();
					}
				} else {
					m_BGM.Stop();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when no BGM source exists or the saved BGM setting is off, and m_Mute then
	/// keeps its old value.
	/// </summary>
	public void SetMuteBGM(bool mute)
	{
		int config = PlayerPrefs.GetInt(m_SaveSoundBgm, 1);
		if (m_BGM != null && config == 1) {
			m_Mute = mute;

			m_BGM.mute = mute;
			if (mute) {
				m_BGM.Stop();
			} else {
				m_BGM.Play();
			}
		}
	}

	public bool EnableSoundEffect
	{
		get {
			int config = PlayerPrefs.GetInt(m_SaveSoundEffect, 1);
			if (config == 0) {
				return false;
			}
			return true;
		}
		// Besides saving 0 or 1, it sets every pooled source's volume to 0 or 1, replacing any
		// volume set earlier through SetVolume.
		set {
			if (!value) {
				SetVolume(0);
				PlayerPrefs.SetInt(m_SaveSoundEffect, 0);
				PlayerPrefs.Save();
			} else {
				SetVolume(1);
				PlayerPrefs.SetInt(m_SaveSoundEffect, 1);
				PlayerPrefs.Save();
			}
		}
	}
}
