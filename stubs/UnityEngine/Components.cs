// Stand-in for UnityEngine's built-in components (the engine can't be had here). Nothing is drawn,
// collided or heard: each keeps what it is told, so that it can be read back.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;
		public Material sharedMaterial;

		// As in Unity, reading material gives this renderer its own copy of the shared one.
		public Material material
		{
			get
			{
				if (m_material == null) m_material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
				return m_material;
			}
			set { m_material = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		// The box around the vertices, in the mesh's own space.
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				var b = new Bounds(vertices[0], Vector3.zero);
				foreach (var v in vertices) b.Encapsulate(v);
				return b;
			}
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				if (m_mesh == null) m_mesh = sharedMesh != null ? new Mesh { vertices = (Vector3[])sharedMesh.vertices.Clone() } : new Mesh();
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	// An orthographic camera looking down +z at the screen that Screen describes.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 local = transform.InverseTransformPoint(p);
			return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel, (p.y - Screen.height / 2f) * UnitsPerPixel, p.z));
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public float startSize = 1f;
		public float time;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }

		public void Play() { Play(true); }
		/// <summary>
		/// Playing only sets the flag: no particles are spawned, so particleCount changes only
		/// through Emit and Clear, unlike Unity, where a playing system emits on its own.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			time = (restart ? 0f : time) + t;
			isPlaying = false;
			if (withChildren)
				foreach (var p in GetComponentsInChildren<ParticleSystem>())
					if (p != this) p.Simulate(t, false, restart);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		/// <summary>
		/// isPlaying stays true here until Stop or Pause, even for a clip that doesn't loop; in
		/// Unity it turns false when such a clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; isPaused = false; }
		public void Stop() { isPlaying = false; isPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; isPaused = true; } }
		public void UnPause() { if (isPaused) { isPlaying = true; isPaused = false; } }
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { lastOneShot = oneShot; }
	}
}
