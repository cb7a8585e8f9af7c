// Stands in for Unity's rendering and collision types, kept as data: Mesh, MeshFilter, MeshRenderer,
// Material, Shader, Texture2D, TextAsset, Camera, BoxCollider and MeshCollider.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] _v = new Vector3[0], _n = new Vector3[0];
		Vector2[] _uv = new Vector2[0], _uv2 = new Vector2[0];
		Vector4[] _t = new Vector4[0];
		Color[] _c = new Color[0];
		List<int[]> _sub = new List<int[]> { new int[0] };

		// Like Unity's, the arrays are copied in and out.
		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();
		public Vector3[] vertices { get { return Copy(_v); } set { _v = Copy(value); } }
		public Vector3[] normals { get { return Copy(_n); } set { _n = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Vector4[] tangents { get { return Copy(_t); } set { _t = Copy(value); } }
		public Color[] colors { get { return Copy(_c); } set { _c = Copy(value); } }
		public int[] triangles { get { return _sub.SelectMany(s => s).ToArray(); } set { _sub = new List<int[]> { Copy(value) }; } }
		public int[] GetTriangles(int submesh) => Copy(_sub[submesh]);

		// Each instance's whole vertex set is appended; a channel is kept when every mesh has it.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var v = new List<Vector3>();
			var n = new List<Vector3>();
			var subs = new List<int[]>();
			foreach (CombineInstance ci in combine)
			{
				int offset = v.Count;
				Matrix4x4 m = useMatrices ? ci.transform : Matrix4x4.identity;
				v.AddRange(ci.mesh._v.Select(m.MultiplyPoint));
				n.AddRange(ci.mesh._n.Select(m.MultiplyVector));
				subs.Add(ci.mesh._sub[ci.subMeshIndex].Select(i => i + offset).ToArray());
			}
			T[] Channel<T>(Func<Mesh, IEnumerable<T>> get)
			{
				T[] a = combine.SelectMany(ci => get(ci.mesh)).ToArray();
				return a.Length == v.Count ? a : new T[0];
			}
			_n = n.Count == v.Count ? n.ToArray() : new Vector3[0];
			_uv = Channel(x => x._uv);
			_uv2 = Channel(x => x._uv2);
			_t = Channel(x => x._t);
			_c = Channel(x => x._c);
			_v = v.ToArray();
			_sub = mergeSubMeshes ? new List<int[]> { subs.SelectMany(s => s).ToArray() } : subs;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Gives the shared mesh itself, unlike Unity, whose mesh getter makes and keeps a private
		/// copy on first use, so changes here reach every filter that shares the mesh.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		/// <summary>
		/// Returns the shared material itself, while Unity's material getter clones it for this
		/// renderer on first use, so a change here shows on every renderer that uses it.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public bool castShadows, receiveShadows;
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _all = new Dictionary<string, Shader>();
		// Every name is found; the same name gives the same shader.
		public static Shader Find(string name)
		{
			// Unity returns null for a name it does not know; here an unknown name creates a new
			// shader, and that shader is kept for later calls.
			if (!_all.TryGetValue(name, out Shader s)) _all[name] = s = new Shader { _name = name };
			return s;
		}
	}

	// Shader properties by name; colours and vectors share one store, as in Unity.
	public class Material : Object
	{
		readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public void SetVector(string propertyName, Vector4 vector) => _vectors[propertyName] = vector;
		public Vector4 GetVector(string propertyName) => _vectors.TryGetValue(propertyName, out Vector4 v) ? v : Vector4.zero;
		public void SetColor(string propertyName, Color color) => _vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a);
		public Color GetColor(string propertyName) { Vector4 v = GetVector(propertyName); return new Color(v.x, v.y, v.z, v.w); }
		public void SetFloat(string propertyName, float value) => _floats[propertyName] = value;
		public float GetFloat(string propertyName) => _floats.TryGetValue(propertyName, out float f) ? f : 0;
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;

		// Perspective along the camera's forward (+z), vertical fieldOfView, over rect × screen pixels.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float w = rect.width * Screen.width, h = rect.height * Screen.height;
			float f = 1 / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector3(rect.x * Screen.width + (1 + p.x / p.z * f * h / w) * w / 2,
				rect.y * Screen.height + (1 + p.y / p.z * f) * h / 2, p.z);
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}
}
