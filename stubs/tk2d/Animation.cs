// Stand-in for 2D Toolkit's sprite animation (tk2d can't be had here): clips of frames in a library, and
// an animator that steps the current clip on the engine's frames, shows each frame on its sprite, and
// calls AnimationCompleted when a clip that plays once runs out of frames. The game's animations can't be
// had either, so a clip that the library doesn't hold plays as a placeholder: one frame, the sprite named
// after the clip, once.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name) { return Array.Find(clips, c => c.name == name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	[SerializeField] tk2dSpriteAnimation library;
	[SerializeField] int defaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip m_clip;
	float m_frames;
	bool m_playing;

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
	public int DefaultClipId { get { return defaultClipId; } set { defaultClipId = value; } }
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }

	// The current clip again from its start, or the library's default clip.
	public void Play()
	{
		tk2dSpriteAnimationClip clip = m_clip;
		if (clip == null && Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length) clip = Library.clips[DefaultClipId];
		Play(clip ?? Placeholder(null));
	}

	public void Play(string name) { Play((Library != null ? Library.GetClipByName(name) : null) ?? Placeholder(name)); }

	public void Play(tk2dSpriteAnimationClip clip)
	{
		m_clip = clip;
		m_frames = 0f;
		m_playing = true;
		Show(0);
	}

	tk2dSpriteAnimationClip Placeholder(string name)
	{
		var frame = new tk2dSpriteAnimationFrame();
		tk2dBaseSprite sprite = Sprite;
		if (sprite != null && name != null)
		{
			frame.spriteCollection = sprite.Collection != null ? sprite.Collection : tk2dSpriteCollectionData.Placeholder;
			frame.spriteId = frame.spriteCollection.IdOf(name);
		}
		return new tk2dSpriteAnimationClip { name = name, frames = new[] { frame }, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
	}

	void Update()
	{
		if (!m_playing || m_clip.frames.Length == 0) return;
		m_frames += Time.deltaTime * m_clip.fps;
		int frame = (int)m_frames;
		if (m_clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop) { Show(frame % m_clip.frames.Length); return; }
		if (frame < m_clip.frames.Length) { Show(frame); return; }
		Show(m_clip.frames.Length - 1);
		m_playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, m_clip);
	}

	void Show(int frame)
	{
		tk2dBaseSprite sprite = Sprite;
		if (frame >= m_clip.frames.Length || sprite == null) return;
		tk2dSpriteAnimationFrame f = m_clip.frames[frame];
		if (f.spriteCollection != null && (sprite.Collection != f.spriteCollection || sprite.spriteId != f.spriteId)) sprite.SetSprite(f.spriteCollection, f.spriteId);
	}
}
