// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain registry of objects, their components and their hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be copied here, and the rotation is ignored, unlike Unity,
			// which also clones from a component and applies the rotation.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			Engine.Activate(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// The object goes at once and gets no OnDisable or OnDestroy, unlike Unity, which
			// sends both and destroys at the end of the frame.
			obj.destroyed = true;
			GameObject go = obj as GameObject;
			if(go != null)
			{
				Engine.objects.Remove(go);
				foreach(Transform child in go.transform) Destroy(child.gameObject);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		public string tag = "";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if(!was && activeInHierarchy) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components) if(c is T found) return found;
			return default(T);
		}

		public List<T> GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach(Component c in components) if(c is T t) found.Add(t);
			return found;
		}

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name)
		{
			foreach(GameObject go in Engine.objects) if(go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.parentTransform = parent;
			if(parent != null) parent.children.Add(copy.transform);
			for(int i = 1; i < components.Count; i++)
			{
				Component c = components[i].Clone();
				c.gameObject = copy;
				if(c is MonoBehaviour mb) mb.awoken = mb.started = false;
				copy.components.Add(c);
			}
			foreach(Transform child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal Component Clone()
		{
			// This is a shallow copy: fields that point into the original's hierarchy still point
			// there, unlike Unity, which redirects them to the matching copies.
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
	}

	/// <summary>Messages (Awake, Start, Update...) are found by name, private or not, as Unity does.</summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Step(new Engine.Routine { owner = this, body = routine });
		}

		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, until = Time.time + time });
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			// Only positions add up here; the parent's rotation and scale are ignored, unlike
			// Unity.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>Keeps the world position, as Unity's parent setter does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if(parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if(value != null) value.children.Add(this);
				position = world;
			}
		}

		/// <summary>A direct child by name, active or not.</summary>
		public Transform FindChild(string name)
		{
			return children.Find(c => c.gameObject.name == name);
		}

		public void Translate(Vector3 translation)
		{
			position = position + translation;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
