// Stand-in for the Unity engine: cameras, renderers, materials, textures, GUITexture, Gizmos, particles (state only, no pixels). Not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Nothing is drawn. A renderer is visible only while the centre of its bounds is on screen in
	/// front of an enabled camera, and it gets OnBecameVisible or OnBecameInvisible on each change,
	/// unlike Unity, which tests the whole mesh against the frustum. Camera.main falls back to the
	/// first enabled camera when none is tagged MainCamera, where Unity returns null.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		// The enabled camera tagged "MainCamera", else the first enabled camera.
		public static Camera main
		{
			get
			{
				List<Camera> all = Engine.Scene<Camera>(true).FindAll(c => c.enabled);
				Camera tagged = all.Find(c => c.CompareTag("MainCamera"));
				return tagged != null ? tagged : all.Count > 0 ? all[0] : null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		float TanHalf { get { return (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// Pixels from the bottom-left; z is the distance along the camera's forward.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = TanHalf;
			float x = d.x / (d.z * t * aspect), y = d.y / (d.z * t);
			return new Vector3((x + 1) * 0.5f * Screen.width, (y + 1) * 0.5f * Screen.height, d.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = TanHalf;
			Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * t * aspect, (2 * position.y / Screen.height - 1) * t, 1);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}

		internal bool Sees(Vector3 p)
		{
			Vector3 s = WorldToScreenPoint(p);
			return s.z >= nearClipPlane && s.z <= farClipPlane && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height;
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public bool isVisible { get; private set; }
		public Material sharedMaterial { get; set; }
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

		// Its object's collider bounds, else the transform's position with its lossy scale.
		public Bounds bounds
		{
			get
			{
				Collider c = GetComponent<Collider>();
				return c != null ? c.bounds : new Bounds(transform.position, Collider.Abs(transform.lossyScale));
			}
		}

		internal override void Cloned() { isVisible = false; }

		// Visible while enabled and its centre is in front of some enabled camera and on screen.
		internal static void UpdateVisibility()
		{
			List<Camera> cameras = Engine.Scene<Camera>(true).FindAll(c => c.enabled);
			foreach (Renderer r in Engine.Scene<Renderer>(true))
			{
				if (r.destroyed)
					continue;
				Vector3 p = r.bounds.center;
				bool now = r.enabled && cameras.Exists(c => !c.destroyed && c.Sees(p));
				if (now == r.isVisible)
					continue;
				r.isVisible = now;
				r.gameObject.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1;
		public float endWidth = 1;
		public float time = 5;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	// Editor drawing: nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	// State only: no particles are simulated.
	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { }
		public void Clear() { }
		internal override void OnAwake() { if (playOnAwake) Play(); }
		internal override void Cloned() { isPlaying = false; }
	}
}
