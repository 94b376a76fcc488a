// Stand-in for Unity's UnityEngine: the scene's objects and their components, as far as the game's scripts use them.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every live GameObject in one static list, each with its components and a Transform
	/// that links parents and children; finding, activity and copying all walk that list or tree.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// A new GameObject with copies of the original's components and children, at the position.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = GameObject.Copy ((GameObject)original);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj)
		{
			// Only a GameObject can be destroyed here, and at once, whereas Unity also takes a
			// component and waits for the frame's end.
			GameObject g = (GameObject)obj;
			if (g.destroyed)
				return;

			g.destroyed = true;
			foreach (Component c in g.components)
				c.destroyed = true;
			GameObject.scene.Remove (g);
			foreach (Transform child in g.transform.children)
				Destroy (child.gameObject);
		}

		// The components of type T on the active objects of the scene.
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> found = new List<T> ();
			foreach (GameObject g in GameObject.scene)
				if (g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is T)
							found.Add ((T)(object)c);
			return found.ToArray ();
		}

		// A destroyed object equals null.
		public static bool operator == (Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return (object)a == (object)b;
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			activeSelf = true;
			scene.Add (this);
			AddComponent<Transform> ();
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		// The first active object of that name.
		public static GameObject Find (string name)
		{
			foreach (GameObject g in scene)
				if (g.name == name && g.activeInHierarchy)
					return g;
			return null;
		}

		public T GetComponent<T> ()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default (T);
		}

		// The components of type T on this object and, depth first, on its children.
		public T[] GetComponentsInChildren<T> ()
		{
			List<T> found = new List<T> ();
			foreach (Component c in components)
				if (c is T)
					found.Add ((T)(object)c);
			foreach (Transform child in transform.children)
				found.AddRange (child.gameObject.GetComponentsInChildren<T> ());
			return found.ToArray ();
		}

		public T AddComponent<T> () where T : Component, new ()
		{
			T c = new T ();
			Add (c);
			return c;
		}

		public void SetActive (bool value)
		{
			activeSelf = value;
		}

		void Add (Component c)
		{
			c.gameObject = this;
			if (c is Transform) {
				components.Remove (transform);
				transform = (Transform)c;
			}
			components.Add (c);
			Engine.Call (c, "Awake");
		}

		internal static GameObject Copy (GameObject original)
		{
			GameObject copy = new GameObject (original.name);
			copy.activeSelf = original.activeSelf;
			foreach (Component c in original.components)
				if (!(c is Transform))
					copy.Add (c.Copy ());
			foreach (Transform child in original.transform.children)
				Copy (child.gameObject).transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			T[] found = gameObject.GetComponentsInChildren<T> ();
			return found.Length > 0 ? found [0] : default (T);
		}

		// A field by field copy, not yet started.
		internal Component Copy ()
		{
			// A shallow copy: references to other objects stay on the originals, whereas Unity's
			// Instantiate points them at the clones within the copied hierarchy.
			Component copy = (Component)MemberwiseClone ();
			copy.started = false;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.invocations.Add (new Engine.Invocation { target = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke ()
		{
			Engine.invocations.RemoveAll (i => i.target == this);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Quaternion rotation = Quaternion.identity;

		public virtual Vector3 position { get; set; }

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		/// <summary>
		/// Only a direct child's exact name matches, as in GameObject.Find, whereas Unity also
		/// takes a path with slashes.
		/// </summary>
		public Transform Find (string childName)
		{
			foreach (Transform child in children)
				if (child.name == childName)
					return child;
			return null;
		}
	}

	// Anchored at the middle of its parent, as a panel on a canvas; rect is about its pivot.
	public class RectTransform : Transform
	{
		public Rect rect;
		public Vector2 anchoredPosition;

		public override Vector3 position {
			get { return (parent == null ? Vector3.zero : parent.position) + anchoredPosition; }
			set { anchoredPosition = value - (parent == null ? Vector3.zero : parent.position); }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Camera : Component
	{
		// The first camera of the scene's active objects.
		public static Camera main {
			get {
				Camera[] cameras = FindObjectsOfType<Camera> ();
				return cameras.Length > 0 ? cameras [0] : null;
			}
		}
	}
}
