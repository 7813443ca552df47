using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the sound effects, loop sounds and background music through AudioMapper's clips. The
/// music and sound switches last between runs; a switched-off channel plays nothing. A loop
/// stays wanted until it is stopped: switching sound off or pausing only holds it.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	private const string BGM_ON_OFF = "AUDIO_BGM_ON_OFF";
	private const string SFX_ON_OFF = "AUDIO_SFX_ON_OFF";

	public bool m_bgmOnOff = true;
	public bool m_sfxOnOff = true;

	protected AudioSource m_bgmSource;
	protected AudioSource m_sfxSource;
	protected Dictionary<LoopAudio, AudioSource> m_loopSources = new Dictionary<LoopAudio, AudioSource>();
	protected Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();

	protected override void init()
	{
		DontDestroyOnLoad(gameObject);
		m_bgmOnOff = PlayerPrefs.GetInt(BGM_ON_OFF, 1) == 1;
		m_sfxOnOff = PlayerPrefs.GetInt(SFX_ON_OFF, 1) == 1;
		m_bgmSource = gameObject.AddComponent<AudioSource>();
		m_bgmSource.loop = true;
		m_sfxSource = gameObject.AddComponent<AudioSource>();
	}

	// The mapper names a file under the streaming assets; the clip ships in Resources under the
	// same relative path, without its extension.
	protected AudioClip LoadClip(string path)
	{
		AudioClip clip;
		if (!m_clips.TryGetValue(path, out clip))
		{
			string relative = path.Substring(Application.streamingAssetsPath.Length + 1);
			clip = Resources.Load<AudioClip>(relative.Substring(0, relative.LastIndexOf('.')));
			m_clips[path] = clip;
		}
		return clip;
	}

	public void PlaySoundEffect(Audio id)
	{
		if (!m_sfxOnOff)
			return;
		m_sfxSource.PlayOneShot(LoadClip(AudioMapper.Instance.GetAudioClipPath((int)id)));
	}

	public void PlayLoopSound(LoopAudio id)
	{
		AudioSource source;
		if (!m_loopSources.TryGetValue(id, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.loop = true;
			source.clip = LoadClip(AudioMapper.Instance.GetLoopAudioClipPath((int)id));
			m_loopSources[id] = source;
		}
		if (source.isPlaying || source.isPaused)
			return;
		source.Play();
		if (!m_sfxOnOff)
			source.Pause();
	}

	public void StopLoopSound(LoopAudio id)
	{
		AudioSource source;
		if (m_loopSources.TryGetValue(id, out source))
			source.Stop();
	}

	public void StopAllLoopSound()
	{
		foreach (AudioSource source in m_loopSources.Values)
			source.Stop();
	}

	/// <summary>
	/// Holds every playing loop (for a pause); ResumeAllLoopSound plays them on.
	/// </summary>
	public void TemporaryStopAllLoopSound()
	{
		foreach (AudioSource source in m_loopSources.Values)
			source.Pause();
	}

	public void ResumeAllLoopSound()
	{
		if (!m_sfxOnOff)
			return;
		foreach (AudioSource source in m_loopSources.Values)
			source.UnPause();
	}

	public void PlayBGM(Music id)
	{
		AudioClip clip = LoadClip(AudioMapper.Instance.GetMusicClipPath((int)id));
		StopCoroutine("FadeOutBGM");
		m_bgmSource.volume = 1f;
		if (m_bgmSource.clip == clip && (m_bgmSource.isPlaying || m_bgmSource.isPaused))
			return;
		m_bgmSource.clip = clip;
		m_bgmSource.Play();
		if (!m_bgmOnOff)
			m_bgmSource.Pause();
	}

	/// <summary>
	/// Ends the music, at once or fading out over _duration seconds of real time (it may be
	/// called while the game is paused).
	/// </summary>
	public void StopBGM(bool _fadeOut = false, float _duration = 0f)
	{
		StopCoroutine("FadeOutBGM");
		if (_fadeOut && m_bgmSource.isPlaying)
		{
			StartCoroutine("FadeOutBGM", _duration);
		}
		else
		{
			m_bgmSource.Stop();
			m_bgmSource.volume = 1f;
		}
	}

	IEnumerator FadeOutBGM(float _duration)
	{
		for (float t = 0f; t < _duration; t += Time.unscaledDeltaTime)
		{
			m_bgmSource.volume = 1f - t / _duration;
			yield return null;
		}
		m_bgmSource.Stop();
		m_bgmSource.volume = 1f;
	}

	public void ToggleBGM()
	{
		m_bgmOnOff = !m_bgmOnOff;
		PlayerPrefs.SetInt(BGM_ON_OFF, m_bgmOnOff ? 1 : 0);
		PlayerPrefs.Save();
		if (m_bgmOnOff)
			m_bgmSource.UnPause();
		else
			m_bgmSource.Pause();
	}

	public void ToggleSFX()
	{
		m_sfxOnOff = !m_sfxOnOff;
		PlayerPrefs.SetInt(SFX_ON_OFF, m_sfxOnOff ? 1 : 0);
		PlayerPrefs.Save();
		if (m_sfxOnOff)
			ResumeAllLoopSound();
		else
			TemporaryStopAllLoopSound();
	}
}
