using UnityEngine;

public class AudioMapper : MonoBehaviour {
	
	//stores the path data for all of the audio files
	//the indices of these paths correspond to the integer values that are in the audio, music, and loopAudio enums
	//these must be filled in before running the game with the correct order and paths
	[HideInInspector]
	public Audio[] m_audioIds;
	[HideInInspector]
	public string[] m_audioPaths;
	[HideInInspector]
	public Music[] m_musicIds;
	[HideInInspector]
	public string[] m_musicPaths;
	[HideInInspector]
	public LoopAudio[] m_loopAudioIds;
	[HideInInspector]
	public string[] m_loopAudioPaths;
	
	private static AudioMapper m_instance;
	public static AudioMapper Instance { 
		get {
			if (m_instance == null) {
				// Only finds an existing object and never creates one, so this returns null when
				// no AudioMapper is in the scene.
				m_instance = FindObjectOfType<AudioMapper>();
				if (m_instance != null) {
					DontDestroyOnLoad(m_instance.gameObject);
				}
			}
			return m_instance;
		}
	}

	//AudioMapper is a singleton
	void Awake () {
		if (m_instance == null) {

			m_instance = this;
			DontDestroyOnLoad(gameObject);
			
		} else if (this != m_instance) {
			
			// A later copy destroys its whole GameObject, so the first instance's paths stay in
			// use.
			Destroy (this.gameObject);
		}
	}
	
	public string GetAudioClipPath(int index){
		// Index must lie within the array or this throws; the entry "sfx/a.wav" becomes the
		// streaming assets folder plus "/sfx/a.wav".
		return Application.streamingAssetsPath + "/" + m_audioPaths[index];
	}
	public string GetMusicClipPath(int index){
		return Application.streamingAssetsPath + "/" + m_musicPaths[index];
	}
	public string GetLoopAudioClipPath(int index){
		return Application.streamingAssetsPath + "/" + m_loopAudioPaths[index];
	}
}
