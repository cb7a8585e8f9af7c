// Stands in for Unity's scene: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, the
// script attributes, and the lifecycle that calls the components' messages (Awake, OnEnable, Start...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Takes a single type here, while Unity's RequireComponent also has constructors for two
		/// and three types. Only m_Type0 is ever added.
		/// </summary>
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool _destroyed;
		internal string _name;

		public string name
		{
			get { return Owner._name; }
			set { Owner._name = value; }
		}
		Object Owner => this is Component c ? c.gameObject : this;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => (o == null || o is Object) && this == (Object)o;
		public override int GetHashCode() => base.GetHashCode();

		public static Object Instantiate(Object original) => Scene.Clone(original);
		public static void Destroy(Object obj) { if (obj != null && !Scene.DestroyQueue.Contains(obj)) Scene.DestroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) => Scene.DestroyNow(obj);
		/// <summary>
		/// Does nothing in this stub. Unity marks the target to survive a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		// Active scene objects only.
		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (GameObject g in Scene.Objects.Where(g => g.activeInHierarchy))
				r.AddRange(type.IsInstanceOfType(g) ? new Object[] { g } : g._components.Where(type.IsInstanceOfType));
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _inScene, _active = true;
		public int layer;
		public bool isStatic;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			_name = name;
			transform = new Transform { _go = this };
			_components.Add(transform);
			_inScene = inScene;
			if (inScene) Scene.Objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeSelf => _active;
		// Objects loaded from a prefab file are outside the scene and never active.
		public bool activeInHierarchy => _inScene && _active && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			Scene.Sync(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = Scene.Attach(this, componentType);
			Scene.SyncComponent(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> r)
		{
			if (!inactive && !g.activeInHierarchy) return;
			r.AddRange(g._components.OfType<T>());
			foreach (Transform c in g.transform._children) Collect(c.gameObject, inactive, r);
		}

		// Reaches every component of an active object, enabled or not.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			if (activeInHierarchy)
				foreach (Component c in _components.ToArray())
					if (Scene.Method(c.GetType(), methodName) != null) { any = true; Scene.Call(c, methodName, value); }
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Active objects only; "a/b" matches b under a, "/a/b" from a root.
		public static GameObject Find(string name)
		{
			string[] p = name.Split('/');
			return Scene.Objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, p));
		}
		static bool Matches(Transform t, string[] p)
		{
			for (int i = p.Length - 1; i >= 0; i--)
			{
				if (i == 0 && p[0] == "") return (object)t == null;
				if ((object)t == null || t.name != p[i]) return false;
				t = t.parent;
			}
			return true;
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awoken, _signaled, _started, _queued;
		internal virtual bool On => true;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;
		public T GetComponent<T>() where T : Component => _go.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool _enabled = true;
		internal override bool On => _enabled;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Scene.SyncComponent(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour { }

	public class Transform : Component
	{
		internal Vector3 _pos, _scale = Vector3.one;
		internal Quaternion _rot = Quaternion.identity;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get { return _pos; } set { _pos = value; } }
		public Quaternion localRotation { get { return _rot; } set { _rot = value; } }
		public Vector3 localScale { get { return _scale; } set { _scale = value; } }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];

		public Vector3 position
		{
			get { return (object)_parent == null ? _pos : _parent.TransformPoint(_pos); }
			set { _pos = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)_parent == null ? _rot : _parent.rotation * _rot; }
			set { _rot = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale => (object)_parent == null ? _scale : Vector3.Scale(_parent.lossyScale, _scale);

		/// <summary>
		/// Internal in this stub, while Unity's TransformPoint and InverseTransformPoint are
		/// public, so game code cannot call them here.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = _pos + _rot * Vector3.Scale(_scale, p);
			return (object)_parent == null ? q : _parent.TransformPoint(q);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(_rot) * (((object)_parent == null ? p : _parent.InverseTransformPoint(p)) - _pos);
			return Divide(q, _scale);
		}
		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				if ((object)value == null)
				{
					_pos = wp; _rot = wr; _scale = ws;
				}
				else
				{
					value._children.Add(this);
					_pos = value.InverseTransformPoint(wp);
					_rot = Quaternion.Inverse(value.rotation) * wr;
					_scale = Divide(ws, value.lossyScale);
				}
				Scene.Sync(gameObject);
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) => _rot = _rot * Quaternion.Euler(xAngle, yAngle, zAngle);

		// "a/b/c" walks down the children by name, inactive ones too.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string n in name.Split('/'))
				if ((t = t._children.FirstOrDefault(c => c.name == n)) == null) return null;
			return t;
		}
	}

	// The one scene and the lifecycle calls.
	internal static class Scene
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> StartQueue = new List<Component>();
		internal static readonly List<Object> DestroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		// Message methods are found by name at any access, the most derived first.
		internal static MethodInfo Method(Type type, string name)
		{
			if (!_methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length < 2);
				_methods[(type, name)] = m;
			}
			return m;
		}

		// An exception in a message is logged and the frame goes on, as in Unity.
		internal static void Call(Component c, string name, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
		}

		internal static Component Attach(GameObject g, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c._go = g;
			g._components.Add(c);
			return c;
		}

		// Brings a hierarchy's components in line with its active state: Awake, OnEnable, OnDisable.
		internal static void Sync(GameObject g)
		{
			foreach (Component c in g._components.ToArray()) SyncComponent(c);
			foreach (Transform t in g.transform._children.ToArray()) Sync(t.gameObject);
		}

		internal static void SyncComponent(Component c)
		{
			if (c._destroyed) return;
			if (!c._awoken && c._go.activeInHierarchy)
			{
				c._awoken = true;
				Call(c, "Awake");
			}
			bool on = c._awoken && !c._destroyed && c._go.activeInHierarchy && c.On;
			if (on && !c._signaled)
			{
				c._signaled = true;
				Call(c, "OnEnable");
				if (!c._started && !c._queued)
				{
					c._queued = true;
					StartQueue.Add(c);
				}
			}
			else if (!on && c._signaled)
			{
				c._signaled = false;
				Call(c, "OnDisable");
			}
		}

		// OnDisable then OnDestroy (for those awoken), children included.
		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			// Destroying a Transform component does nothing in this stub and gives no message.
			// Unity logs an error and keeps the Transform.
			if (o is GameObject g)
			{
				var all = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
				foreach (Component c in all.SelectMany(x => x._components).ToArray())
					if (c._signaled) { c._signaled = false; Call(c, "OnDisable"); }
				foreach (Component c in all.SelectMany(x => x._components).ToArray())
					if (!c._destroyed) { if (c._awoken) Call(c, "OnDestroy"); c._destroyed = true; }
				g.transform._parent?._children.RemoveAll(t => ReferenceEquals(t, g.transform));
				g.transform._parent = null;
				foreach (GameObject x in all) { Objects.Remove(x); x._destroyed = true; }
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c._signaled) { c._signaled = false; Call(c, "OnDisable"); }
				if (c._awoken) Call(c, "OnDestroy");
				c._destroyed = true;
				c._go._components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else if (!(o is Component)) o._destroyed = true;
		}

		internal static void Flush()
		{
			while (DestroyQueue.Count > 0)
			{
				Object[] q = DestroyQueue.ToArray();
				DestroyQueue.Clear();
				foreach (Object o in q) DestroyNow(o);
			}
		}

		// Instantiate: a root clone with the original's world pose; the active part wakes at once.
		internal static Object Clone(Object original)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			// Only a GameObject or a Component can be copied here: any other Object, such as a
			// Material, fails this cast. Unity's Instantiate copies such objects.
			GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
			GameObject root = CopyObject(src, null, map);
			root._name += "(Clone)";
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			Sync(root);
			return map[original];
		}

		static GameObject CopyObject(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s._name, true) { layer = s.layer, isStatic = s.isStatic, _active = s._active };
			Transform st = s.transform, t = g.transform;
			map[s] = g;
			map[st] = t;
			if ((object)parent == null)
			{
				t._pos = st.position; t._rot = st.rotation; t._scale = st.lossyScale;
			}
			else
			{
				t._pos = st._pos; t._rot = st._rot; t._scale = st._scale;
				t._parent = parent;
				parent._children.Add(t);
			}
			foreach (Component c in s._components.Where(c => !(c is Transform))) map[c] = Attach(g, c.GetType());
			foreach (Transform c in st._children) CopyObject(c.gameObject, t, map);
			return g;
		}

		// Serialized fields: public or [SerializeField]; not static, [NonSerialized], readonly or delegates.
		internal static void CopyFields(object s, object d, Dictionary<Object, Object> map)
		{
			for (Type t = s.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && Serialized(f.FieldType))
						f.SetValue(d, CloneValue(f.GetValue(s), map));
		}

		static bool Serialized(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		// Lists and arrays become new ones; references into the cloned hierarchy point at the clones.
		static object CloneValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case string _: return v;
				case Array a:
					Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
					return r;
				case IList l:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CloneValue(e, map));
					return nl;
			}
			if (v.GetType().IsValueType) return v;
			object d = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, d, map);
			return d;
		}
	}
}
