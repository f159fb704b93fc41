// Stand-in for Unity's engine: renderers, meshes, colliders, camera, animation and audio components.
// They hold their state and render nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Renderer : Component
	{
		[SerializeField] Material[] mats = { new Material() };
		public bool enabled { get; set; } = true;
		public Bounds bounds { get; set; }
		/// <summary>
		/// Gives the shared first material itself, unlike Unity, which copies it for this renderer
		/// on first access.
		/// </summary>
		public Material material { get => mats.Length > 0 ? mats[0] : null; set => mats = new[] { value }; }
		public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
		public void BakeMesh(Mesh mesh) { if (sharedMesh) mesh.vertices = sharedMesh.vertices; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>
		/// Gives sharedMesh itself, unlike Unity, which copies a shared mesh on first access.
		/// </summary>
		public Mesh mesh { get => sharedMesh ??= new Mesh(); set => sharedMesh = value; }
	}

	public abstract class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		float? aspectSet;
		public float aspect { get => aspectSet ?? Screen.width * rect.width / (Screen.height * rect.height); set => aspectSet = value; }
		public RenderTexture targetTexture { get; set; }
		public void Render() { }
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = 2 * p.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return transform.TransformPoint(new Vector3((p.x - 0.5f) * h * aspect, (p.y - 0.5f) * h, p.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			var p = transform.InverseTransformPoint(w);
			float h = 2 * p.z * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return h == 0 ? new Vector3(0.5f, 0.5f, p.z) : new Vector3(p.x / (h * aspect) + 0.5f, p.y / h + 0.5f, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		public Ray ScreenPointToRay(Vector3 p)
		{
			var far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1));
			// The ray starts at the camera's position, whereas Unity's starts on the near plane.
			return new Ray(transform.position, far - transform.position);
		}
	}

	// Clips have no length here: Play/CrossFade finish at once, so isPlaying is false.
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; }
		public bool isPlaying => false;
		/// <summary>
		/// An unknown name adds a new state, whereas Unity gives null.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState { name = name, clip = new AnimationClip { name = name } };
		public AnimationClip GetClip(string name) => this[name].clip;
		public bool IsPlaying(string name) => false;
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		public bool Play(string animation, PlayMode mode) { this[animation].time = 0; return true; }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) => Play(animation, mode);
		public void Stop() { }
		public void Stop(string name) { }
		public IEnumerator GetEnumerator() => states.Values.ToArray().GetEnumerator();
	}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1;
		public AudioClip clip { get; set; }
	}
}
