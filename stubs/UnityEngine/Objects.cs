// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): only what this project's scripts, its player and its tests call. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>
        /// Copies a GameObject, its children and their components, field by field, with references
        /// into the copied tree pointed at the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)(Object)PlayerLoop.Copy((GameObject)(Object)original, parent);
        }

        /// <summary>Frees an asset's native memory; nothing here holds any, so there is nothing to do.</summary>
        public static void Destroy(Object obj)
        {
        }

        public static T FindObjectOfType<T>()
        {
            return PlayerLoop.Objects(true).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] public readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        public int layer;

        public GameObject(string name = "GameObject") : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            if (inScene)
            {
                PlayerLoop.roots.Add(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        /// <summary>
        /// Active itself and in all its ancestors, and in the loaded scene (not a registered prefab).
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                var parent = transform.parent;
                return active && (parent == null ? PlayerLoop.roots.Contains(this) : parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            active = value;
            PlayerLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Refresh(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// This object always, then its children depth-first in order, skipping inactive children.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return PlayerLoop.Walk(this, true, true).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    /// <summary>
    /// Position is kept in world space for each object: a child does not follow its parent.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] public readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                PlayerLoop.roots.Remove(gameObject);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            else
            {
                PlayerLoop.roots.Add(gameObject);
            }
            PlayerLoop.Refresh(gameObject);
        }
    }

    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                on = value;
                PlayerLoop.Refresh(gameObject);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool live;
        [NonSerialized] internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            PlayerLoop.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }
}
