// Stand-in for Unity's engine: textures, materials, meshes, clips, asset bundles and Resources.
// They hold their data and render nothing; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		// a 1x1 transparent PNG
		static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
		Color[] pixels;
		byte[] image;

		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		/// <summary>
		/// Ignores miplevel, and after LoadImage it gives blank pixels, where Unity gives the
		/// decoded image.
		/// </summary>
		public Color[] GetPixels(int miplevel = 0) => (Color[])(pixels ?? new Color[width * height]).Clone();
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); image = null; }
		/// <summary>
		/// ReadPixels, Apply and Compress do nothing here, where Unity reads, uploads and
		/// compresses pixel data.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public void Compress(bool highQuality) { }
		/// <summary>
		/// Gives the loaded bytes or the blank PNG, where Unity encodes the pixels.
		/// </summary>
		public byte[] EncodeToPNG() => (byte[])(image ?? blankPng).Clone();
		public bool LoadImage(byte[] data)
		{
			bool png = data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			bool jpg = data != null && data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpg) return false;
			image = (byte[])data.Clone();
			pixels = null;
			// Only a PNG sets the size; a JPEG keeps the old size, where Unity resizes to the
			// image.
			if (png)
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() => true;
	}

	public class Material : Object
	{
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public Vector2 mainTextureOffset { get; set; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Never null here, unlike Unity for an unknown shader.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Mesh : Object
	{
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int subMeshCount { get; set; } = 1;
		public int vertexCount => vertices.Length;
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			vertices = combine.Where(c => c.mesh).SelectMany(c => c.mesh.vertices).ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
		public void Optimize() { }
		public void RecalculateBounds() { }
		public void RecalculateNormals() { }
	}

	public class AudioClip : Object { }

	public class ScriptableObject : Object { }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float length => clip?.length ?? 0;
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1;
		public float time { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AssetBundle : Object
	{
		public Object Load(string name, Type type) => Resources.Blank(name, type, true);
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class GUISkin : Object { }
	public class GUIStyle { }

	public static class Resources
	{
		/// <summary>
		/// Unity gives null for a missing path; here Blank makes a placeholder where it can.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance) => Blank(path, systemTypeInstance, false);
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

		// a registered asset, or a blank one of the asked type (asset bundles also give an empty prefab)
		internal static Object Blank(string path, Type type, bool prefab)
		{
			if (Engine.resources.TryGetValue(path, out var found) && type.IsInstanceOfType(found)) return found;
			var name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject) && prefab)
			{
				var go = new GameObject(name);
				Engine.MakePrefab(go);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract) return null;
			try
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (MissingMethodException) { return null; }
		}
	}
}
