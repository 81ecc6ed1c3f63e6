// Stand-in for the Unity engine: GameObject, Component, MonoBehaviour and Transform as the game's
// scripts use them. A child moves with its parent (translation only); inactive objects are skipped.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		internal bool bActiveSelf = true;
		internal bool bInScene = true;
		internal readonly List<Component> components = new List<Component>();

		public Transform transform { get; private set; }

		public bool activeSelf { get { return bActiveSelf; } }

		public GameObject(string sName)
		{
			name = sName;
			transform = AddComponent<Transform>();
			Host.sceneObjects.Add(this);
		}

		public void SetActive(bool bActive) { bActiveSelf = bActive; }

		internal bool IsActiveInHierarchy()
		{
			return bActiveSelf && (transform.parent is null || transform.parent.gameObject.IsActiveInHierarchy());
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(System.Type type)
		{
			Component c = (Component)System.Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; !(t is null); t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public static GameObject Find(string sName)
		{
			foreach (GameObject go in Host.sceneObjects) {
				if (go.name == sName && !go.bDestroyed && go.IsActiveInHierarchy()) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal override bool IsGone() { return bDestroyed || gameObject.bDestroyed; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found)
		{
			if (!t.gameObject.bActiveSelf) {
				return;
			}
			foreach (Component c in t.gameObject.components) {
				if (c is T match) {
					found.Add(match);
				}
			}
			foreach (Transform child in t.children) {
				Collect(child, found);
			}
		}

		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool bStarted;
	}

	public class Transform : Component
	{
		Vector3 vLocalPosition;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Vector3 localPosition { get { return vLocalPosition; } set { vLocalPosition = value; } }

		public Vector3 position {
			get { return parentTransform is null ? vLocalPosition : parentTransform.position + vLocalPosition; }
			set { vLocalPosition = parentTransform is null ? value : value - parentTransform.position; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Setting it turns the object about z so that its right axis points that way; up follows.
		/// </summary>
		public Vector3 right {
			get { return rotation * new Vector3(1f, 0f, 0f); }
			set { rotation = Quaternion.AngleAxis(System.MathF.Atan2(value.y, value.x) * 180f / System.MathF.PI, new Vector3(0f, 0f, 1f)); }
		}

		/// <summary>
		/// Setting it keeps the world position.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 vWorld = position;
				if (!(parentTransform is null)) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (!(value is null)) {
					value.children.Add(this);
				}
				position = vWorld;
			}
		}
	}
}
