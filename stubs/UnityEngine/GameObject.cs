// Stand-in for the Unity engine's GameObject (plain, not the engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active)
		{
			this.name = name;
			activeFlag = active;
			transform = new Transform { go = this };
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public bool activeSelf => activeFlag;
		public bool activeInHierarchy => !destroyed && activeFlag && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);
		public void SetActive(bool value) => EngineHost.SetActive(this, value);
		public bool CompareTag(string t) => tag == t;

		public T AddComponent<T>() where T : Component => (T)EngineHost.AddComponent(this, typeof(T));
		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default;
		}

		public void SendMessage(string methodName, object value = null) => EngineHost.SendMessage(this, methodName, value);

		// Finds an active object by name.
		public static GameObject Find(string name)
		{
			// A name containing a slash is matched whole here, while Unity reads it as a path down
			// the hierarchy.
			foreach (GameObject go in EngineHost.objects)
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
