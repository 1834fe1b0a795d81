// Stand-in for the game engine's rendering, sound and animation components, written for this
// project. Nothing is drawn or played: the components hold their values (sounds are counted),
// the camera converts between screen and world by real math, and OnBecameVisible /
// OnBecameInvisible follow a renderer's bounds entering or leaving the main camera's view.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	public class Texture2D : Texture
	{
		int m_width, m_height;
		Color[] m_pixels;
		public Texture2D(int width, int height)
		{
			m_width = width; m_height = height;
			m_pixels = new Color[width * height];
		}
		public override int width { get { return m_width; } }
		public override int height { get { return m_height; } }
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
			return m_pixels[y * m_width + x];
		}
		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = c;
		}
		/// <summary>
		/// Empty here; in Unity it uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot;
		public float pixelsPerUnit = 100;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.name = texture != null ? texture.name : "";
			s.texture = texture; s.rect = rect; s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height); s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
		// Local bounds, in world units around the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
				Vector3 center = new Vector3(size.x / 2 - pivot.x / pixelsPerUnit, size.y / 2 - pivot.y / pixelsPerUnit, 0);
				return new Bounds(center, size);
			}
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; m_floats = new Dictionary<string, float>(source.m_floats); }
		public void SetFloat(string property, float value) { m_floats[property] = value; }
		public float GetFloat(string property) { float v; return m_floats.TryGetValue(property, out v) ? v : 0; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material m_material;
		internal bool m_visible;
		public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
		public Material material
		{
			// Unity copies the shared material for this renderer on first use; this returns the
			// shared one itself.
			get { if (m_material == null) m_material = new Material(); return m_material; }
			set { m_material = value; }
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal override void cloned() { if (m_material != null) m_material = new Material(m_material); m_visible = false; }

		// After each frame's updates: a renderer whose bounds enter or leave the main camera's view.
		internal static void checkVisibility()
		{
			Camera cam = Camera.main;
			if (cam == null) return;
			float h = cam.orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = cam.transform.position;
			foreach (GameObject go in Engine.objects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component comp in go.m_components.ToArray())
				{
					Renderer r = comp as Renderer;
					if (r == null || r.m_destroyed) continue;
					Bounds b = r.bounds;
					// Only the main camera counts here; in Unity any camera, the scene view
					// included, can make a renderer visible.
					bool v = r.enabled && b.max.x >= c.x - w && b.min.x <= c.x + w && b.max.y >= c.y - h && b.min.y <= c.y + h;
					if (v == r.m_visible) continue;
					r.m_visible = v;
					foreach (Component s in go.m_components.ToArray())
						if (s is MonoBehaviour && !s.m_destroyed) Engine.call(s, v ? "OnBecameVisible" : "OnBecameInvisible", null, false);
				}
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 a = transform.TransformPoint(local.min), b = transform.TransformPoint(local.max);
				Bounds w = new Bounds();
				w.SetMinMax(Vector3.Min(a, b), Vector3.Max(a, b));
				return w;
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
		public float range = 10;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		Dictionary<string, object> m_params = new Dictionary<string, object>();
		internal override void cloned() { m_params = new Dictionary<string, object>(m_params); }
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) { object v; return m_params.TryGetValue(name, out v) ? (float)v : 0; }
		/// <summary>
		/// Nothing consumes a trigger here; in Unity the transition using it resets it.
		/// </summary>
		public void SetTrigger(string name) { m_params[name] = true; }
		public void ResetTrigger(string name) { m_params.Remove(name); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		// Sounds are counted, not played.
		public static int playCount;
		public int played;
		public AudioClip clip;
		public bool loop;
		public bool playOnAwake = true;
		public float volume = 1;
		bool m_playing;
		/// <summary>
		/// A non-looping Play never reads as playing here; in Unity it plays until the clip ends.
		/// </summary>
		public bool isPlaying { get { return m_playing && loop; } }
		public void Play() { played++; playCount++; m_playing = true; }
		public void Stop() { m_playing = false; }
		public void PlayOneShot(AudioClip c) { played++; playCount++; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;
		public Color backgroundColor;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c && c.enabled) return c;
					}
				return null;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The given z passes through here; Unity adds it to the camera's z as a distance in
			// front of it.
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
	}
}
