// Stand-in for the Unity engine (UnityEngine): core objects, components, messages, coroutines, time and the frame loop. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	/// <summary>Base of everything the engine owns; a destroyed object equals null and tests false.</summary>
	public class Object
	{
		string objectName = "";
		internal bool IsDestroyed;

		public string name
		{
			get { return Named.objectName; }
			set { Named.objectName = value; }
		}

		Object Named { get { return this is Component c && c.go is object ? c.go : this; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		static bool IsNull(Object o) { return o is null || o.IsDestroyed; }

		/// <summary>Called once when the object is destroyed, for stand-in subclasses that hold resources.</summary>
		protected internal virtual void OnDestroyed() { }

		internal virtual void Kill()
		{
			IsDestroyed = true;
			OnDestroyed();
		}

		internal Object CloneRaw()
		{
			Object copy = (Object)MemberwiseClone();
			copy.IsDestroyed = false;
			return copy;
		}

		/// <summary>Destroys the object at the end of the frame, or t seconds (scaled time) from now.</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj))
			{
				Host.pending.Add((obj, Time.Current + t));
			}
		}

		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) { }

		public static T Instantiate<T>(T original) where T : Object { return Clone(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Clone(original, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});
		}

		/// <summary>
		/// Copies the whole hierarchy of a GameObject or Component with every component's fields, points the copies'
		/// references into the copy where they led into the original, then wakes the copy as the engine does. The copy
		/// is a root object with the original's world position, rotation and scale.
		/// </summary>
		static T Clone<T>(T original, Action<Transform> place) where T : Object
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject ?? (original as Component).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = source.CloneTree(map);
			foreach (Component copy in map.Values.OfType<Component>().Where(c => !(c is Transform)))
			{
				copy.Repoint(map);
			}
			root.name = source.name + "(Clone)";
			root.tr.localPosition = source.tr.position;
			root.tr.localRotation = source.tr.rotation;
			root.tr.localScale = source.tr.lossyScale;
			place?.Invoke(root.tr);
			root.RefreshActive();
			return (T)map[original];
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Host.LiveObjects(type).FirstOrDefault(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform tr;
		/// <summary>The activeInHierarchy that the components were last told about.</summary>
		internal bool activeCached;
		bool active = true;
		bool dying;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Host.objects.Add(this);
			tr = new Transform();
			Attach(tr);
			RefreshActive();
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform { get { return tr; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !dying && !IsDestroyed && (tr.parentT is null || tr.parentT.go.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				RefreshActive();
			}
		}

		/// <summary>Sends Awake/OnEnable or OnDisable through this subtree, parents first, where activeInHierarchy changed.</summary>
		internal void RefreshActive()
		{
			bool now = activeInHierarchy;
			if (now == activeCached)
			{
				return;
			}
			activeCached = now;
			foreach (Component c in components.ToArray())
			{
				if (activeCached != now)
				{
					return;
				}
				c.OnActiveChanged();
			}
			foreach (Transform child in tr.children.ToArray())
			{
				if (activeCached != now)
				{
					return;
				}
				child.go.RefreshActive();
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component (after the [RequireComponent] types it lacks); a RectTransform replaces the Transform.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType is null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				return componentType.IsInstanceOfType(tr) ? null : ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type type in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (type is object && GetComponent(type) is null)
					{
						AddComponent(type);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is Behaviour b)
			{
				Host.behaviours.Add(b);
				if (activeCached)
				{
					b.Refresh();
				}
			}
			return c;
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		Transform ReplaceTransform(Transform t)
		{
			Transform old = tr;
			t.go = this;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.parentT = old.parentT;
			t.children = old.children;
			if (old.parentT is object)
			{
				old.parentT.children[old.parentT.children.IndexOf(old)] = t;
			}
			foreach (Transform child in t.children)
			{
				child.parentT = t;
			}
			components[components.IndexOf(old)] = t;
			old.IsDestroyed = true;
			return tr = t;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)Collect(typeof(T), includeInactive, true).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect(typeof(T), includeInactive, false).Cast<T>().ToArray(); }

		/// <summary>Depth first from this object; without includeInactive, objects not active in the hierarchy are skipped.</summary>
		List<Component> Collect(Type type, bool includeInactive, bool firstOnly, List<Component> found = null)
		{
			found = found ?? new List<Component>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(firstOnly ? components.Where(type.IsInstanceOfType).Take(1) : components.Where(type.IsInstanceOfType));
				for (int i = 0; i < tr.children.Count && !(firstOnly && found.Count > 0); i++)
				{
					tr.children[i].go.Collect(type, includeInactive, firstOnly, found);
				}
			}
			return found;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t is object; t = t.parentT)
			{
				Component c = t.go.activeInHierarchy ? t.go.GetComponent(typeof(T)) : null;
				if (c is object)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		/// <summary>Calls the named method (any access; given the value if it takes a parameter) on every MonoBehaviour here.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					received |= c is MonoBehaviour && !c.IsDestroyed && Host.Call(c, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(g => !g.IsDestroyed && g.name == name && g.activeInHierarchy);
		}

		/// <summary>Disables the subtree (OnDisable), then destroys its components (OnDestroy) and children.</summary>
		internal override void Kill()
		{
			dying = true;
			RefreshActive();
			tr.parentT?.children.Remove(tr);
			KillTree();
		}

		void KillTree()
		{
			dying = true;
			foreach (Component c in components.ToArray())
			{
				c.Kill();
			}
			foreach (Transform child in tr.children.ToArray())
			{
				child.go.KillTree();
			}
			base.Kill();
		}

		internal GameObject CloneTree(Dictionary<Object, Object> map)
		{
			GameObject copy = (GameObject)CloneRaw();
			map[this] = copy;
			copy.components = new List<Component>();
			copy.activeCached = false;
			Host.objects.Add(copy);
			foreach (Component c in components)
			{
				Component cc = (Component)c.CloneRaw();
				cc.ResetClone();
				copy.Attach(cc);
				map[c] = cc;
				if (cc is Transform t)
				{
					copy.tr = t;
				}
				else if (cc is Behaviour b)
				{
					Host.behaviours.Add(b);
				}
			}
			foreach (Transform child in tr.children)
			{
				Transform ct = child.go.CloneTree(map).tr;
				ct.parentT = copy.tr;
				copy.tr.children.Add(ct);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tr; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		internal virtual void OnActiveChanged() { }
		internal virtual void ResetClone() { }

		internal override void Kill()
		{
			go.components.Remove(this);
			base.Kill();
		}

		/// <summary>After Instantiate: fields holding objects of the copied hierarchy (also in arrays and Lists) point into the copy.</summary>
		internal void Repoint(Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in Host.ReferenceFields(GetType()))
			{
				field.SetValue(this, Remap(field.GetValue(this), map));
			}
		}

		/// <summary>The copy's value: a mapped object, or a fresh array or List with mapped items; other values are kept.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; array.Rank == 1 && !array.GetType().GetElementType().IsValueType && i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(item is Object ? Remap(item, map) : item);
				}
				return copy;
			}
			return value;
		}
	}

	/// <summary>A component that can be enabled; gets Awake, OnEnable, Start, the updates, OnDisable and OnDestroy.</summary>
	public class Behaviour : Component
	{
		bool enabledSelf = true;
		internal bool awoken, started, live;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf != value)
				{
					enabledSelf = value;
					if (go is object && !IsDestroyed)
					{
						Refresh();
					}
				}
			}
		}

		/// <summary>Awake once when first active in the hierarchy, then OnEnable/OnDisable as active-and-enabled changes.</summary>
		internal void Refresh()
		{
			if (go.activeCached && !awoken)
			{
				awoken = true;
				Host.Call(this, "Awake");
			}
			SetLive(go.activeCached && enabledSelf && !IsDestroyed);
		}

		void SetLive(bool value)
		{
			if (live != value)
			{
				live = value;
				Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal override void OnActiveChanged() { Refresh(); }
		internal override void ResetClone() { awoken = started = live = false; }

		internal override void Kill()
		{
			SetLive(false);
			if (awoken)
			{
				Host.Call(this, "OnDestroy");
			}
			base.Kill();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now, then on later frames after Update (see Coroutine).</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine is null)
			{
				throw new ArgumentNullException(nameof(routine));
			}
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Host.coroutines.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Host.coroutines)
			{
				c.done |= ReferenceEquals(c.owner, this);
			}
		}

		/// <summary>Calls the named method after time seconds of scaled time, even while the object is inactive.</summary>
		public void Invoke(string methodName, float time) { Host.invokes.Add((this, methodName, Time.Current + time)); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
		public static void print(object message) { Debug.Log(message); }

		internal override void OnActiveChanged()
		{
			base.OnActiveChanged();
			if (!go.activeCached)
			{
				StopAllCoroutines();
			}
		}

		internal override void Kill()
		{
			StopAllCoroutines();
			CancelInvoke();
			base.Kill();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Host.Call(so, "Awake");
			Host.Call(so, "OnEnable");
			return so;
		}
	}

	/// <summary>
	/// A running coroutine. Yielding null (or any other value) resumes it next frame; a WWW is done already, as its
	/// fetch ends inside its constructor.
	/// </summary>
	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		int steppedFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready { get { return Time.frameCount > steppedFrame; } }

		internal void Advance()
		{
			steppedFrame = Time.frameCount;
			bool more = false;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			done |= !more;
		}
	}

	/// <summary>Simulated time: only Host.Step advances it. Inside FixedUpdate, time and deltaTime are the fixed step's.</summary>
	public static class Time
	{
		internal static double now, fixedNow, unscaledNow;
		internal static float frameDelta, unscaledDelta;
		internal static bool inFixedStep;

		internal static double Current { get { return inFixedStep ? fixedNow : now; } }

		public static float time { get { return (float)Current; } }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float realtimeSinceStartup { get { return (float)unscaledNow; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
	}

	/// <summary>
	/// Stand-in only: the engine's side, for the example and the tests. Step runs one frame: time, Start, the fixed steps
	/// (FixedUpdate), Update, coroutines, Invoke timers, LateUpdate, then the destroys due at the end of the frame.
	/// </summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static readonly List<(Object obj, double due)> pending = new List<(Object, double)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> referenceFields = new Dictionary<Type, FieldInfo[]>();
		static readonly string defaultDataPath = Path.Combine(Path.GetTempPath(), "TunnelRushData");

		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage Language = SystemLanguage.English;
		public static bool AdsFail;
		public static string PersistentDataPath = defaultDataPath;

		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.unscaledDelta = dt;
			Time.unscaledNow += dt;
			Time.frameDelta = dt * Time.timeScale;
			Time.now += Time.frameDelta;
			for (int i = 0; i < behaviours.Count; i++)
			{
				if (behaviours[i].live && !behaviours[i].started)
				{
					behaviours[i].started = true;
					Call(behaviours[i], "Start");
				}
			}
			while (Time.fixedDeltaTime > 0f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Time.inFixedStep = false;
			}
			Broadcast("Update");
			for (int i = 0; i < coroutines.Count; i++)
			{
				if (!coroutines[i].done && coroutines[i].Ready)
				{
					coroutines[i].Advance();
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (var invoke in invokes.Where(i => i.due <= Time.now).ToArray())
			{
				if (invokes.Remove(invoke) && !invoke.target.IsDestroyed && !Call(invoke.target, invoke.method))
				{
					Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.method + " couldn't be called.");
				}
			}
			Broadcast("LateUpdate");
			for (int i = 0; i < pending.Count; i++)
			{
				if (pending[i].due <= Time.now)
				{
					Object obj = pending[i].obj;
					pending.RemoveAt(i--);
					DestroyNow(obj);
				}
			}
			objects.RemoveAll(g => g.IsDestroyed);
			behaviours.RemoveAll(b => b.IsDestroyed);
		}

		/// <summary>Steps frames of dt until that many seconds of unscaled time have passed.</summary>
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			for (double elapsed = 0; elapsed < seconds - 1e-6; elapsed += dt)
			{
				Step(dt);
			}
		}

		/// <summary>Destroys every object now; puts time, settings, input, prefs, shader globals and the SDK stand-ins back.</summary>
		public static void Reset()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].tr.parentT is null)
				{
					DestroyNow(objects[i]);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pending.Clear();
			PlayerPrefs.DeleteAll();
			Shader.ClearGlobals();
			Input.ResetState();
			GoogleMobileAds.Api.MobileAds.Reset();
			Advertisements.Advertisement.Reset();
			TalkingDataGA.Reset();
			Platform = RuntimePlatform.LinuxPlayer;
			Language = SystemLanguage.English;
			AdsFail = false;
			PersistentDataPath = defaultDataPath;
			Time.now = Time.fixedNow = Time.unscaledNow = 0;
			Time.frameDelta = Time.unscaledDelta = 0f;
			Time.inFixedStep = false;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
		}

		/// <summary>Sends OnApplicationPause(paused) to every active and enabled MonoBehaviour.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Behaviour b in behaviours.Where(b => b is MonoBehaviour && b.live).ToArray())
			{
				Call(b, "OnApplicationPause", paused);
			}
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void SetAcceleration(Vector3 tilt) { Input.accelerationValue = tilt; }

		/// <summary>Replaces the current touches with touches at these screen positions.</summary>
		public static void SetTouches(params Vector2[] positions)
		{
			Input.touches.Clear();
			Input.touches.AddRange(positions.Select(p => new Touch { position = p }));
		}

		public static void Seed(int seed) { Random.InitState(seed); }

		static void Broadcast(string message)
		{
			for (int i = 0; i < behaviours.Count; i++)
			{
				if (behaviours[i].started && behaviours[i].live)
				{
					Call(behaviours[i], message);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			}
			else if (obj is object && !obj.IsDestroyed)
			{
				obj.Kill();
			}
		}

		/// <summary>Active GameObjects (in creation order) of the type, or their components of the type.</summary>
		internal static IEnumerable<Object> LiveObjects(Type type)
		{
			foreach (GameObject g in objects.Where(g => !g.IsDestroyed && g.activeInHierarchy).ToArray())
			{
				if (type.IsInstanceOfType(g))
				{
					yield return g;
				}
				foreach (Component c in g.components.Where(type.IsInstanceOfType).ToArray())
				{
					yield return c;
				}
			}
		}

		/// <summary>
		/// Calls a message (any access, found through the class chain; given the value if it takes a parameter). An
		/// exception is printed and the caller goes on. False when there is no method.
		/// </summary>
		internal static bool Call(object target, string name, object value = null)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; method is null && t is object; t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
				}
				methods[(type, name)] = method;
			}
			if (method is null)
			{
				return false;
			}
			try
			{
				object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		/// <summary>Instance fields (through the class chain, below Behaviour or Component) that may hold objects, arrays or lists.</summary>
		internal static FieldInfo[] ReferenceFields(Type type)
		{
			if (!referenceFields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.FieldType.IsValueType && f.FieldType != typeof(string) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				}
				referenceFields[type] = fields = list.ToArray();
			}
			return fields;
		}
	}
}
