// Stands in for the Unity engine, which these machines lack: objects, components and the scene
// they live in, with only the members that src/ and the example call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool(Object o) => o is not null && !o.destroyed;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = Clone((GameObject) original, null);
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return clone;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			var clone = new GameObject(original.name) { tag = original.tag };
			clone.SetActive(original.activeSelf);
			clone.transform.parent = parent;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localScale = original.transform.localScale;
			clone.transform.rotation = original.transform.rotation;
			foreach (Component component in original.components.Skip(1))
			{
				Component copy = clone.AddComponent(component.GetType());
				for (System.Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						field.SetValue(copy, field.GetValue(component));
			}
			foreach (Transform child in original.transform)
				Clone(child.gameObject, clone.transform);
			return clone;
		}

		/// <summary>Carried out at the end of the frame.</summary>
		public static void Destroy(Object obj) => PlayerLoop.toDestroy.Add((GameObject) obj);

		/// <summary>Components of type T on active objects, in the order the objects were made.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform) AddComponent(typeof(Transform));
			scene.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

		internal Component AddComponent(System.Type type)
		{
			var component = (Component) System.Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>Calls the method, public or private, with or without the value, on each MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
				PlayerLoop.Call(behaviour, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

		/// <summary>The object itself first, then its active children depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			if (GetComponent<T>() is T found)
				return found;
			foreach (Transform child in transform)
				if (child.gameObject.activeInHierarchy && child.GetComponentInChildren<T>() is T inChild)
					return inChild;
			return default;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<T>() is T found)
					return found;
			return default;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>Runs the named IEnumerator method at once to its first yield, then one step a frame.</summary>
		public void StartCoroutine(string methodName, object value)
		{
			if (PlayerLoop.Call(this, methodName, value) is IEnumerator routine && routine.MoveNext())
				PlayerLoop.coroutines.Add((this, routine));
		}
	}

	/// <summary>Position and scale; the rotation is kept, not applied.</summary>
	public sealed class Transform : Component, IEnumerable
	{
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 offset = value - parent.position, scale = parent.lossyScale;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public int childCount => children.Count;

		/// <summary>By index, so that children added during the loop do not throw.</summary>
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < children.Count; i++)
				yield return children[i];
		}
	}
}
