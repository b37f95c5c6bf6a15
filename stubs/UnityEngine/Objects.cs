// Stand-in for the Unity engine, not Unity: objects, components and transforms.
// World positions follow parent position and rotation; scale only sizes colliders.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        private string objectname;
        internal bool destroyed;

        public virtual string name { get => objectname; set => objectname = value; }

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original, null, null, Quaternion.identity);
        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, null, Quaternion.identity);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, position, rotation);

        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool root;

        /// <summary>
        /// Any string is accepted here; Unity throws when a tag not defined in the project is
        /// assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool join)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (join)
            {
                Engine.AddRoot(this);
            }
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null ? root : transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also runs OnEnable or OnDisable on the scripts, and
        /// Awake on first activation.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : class => components.FindAll(c => c is T).ConvertAll(c => c as T).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.FillEmpty(component);
            if (activeInHierarchy)
            {
                Engine.Call(component, "Awake");
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Scene())
            {
                // A tag that is not defined just gives null here, unlike Unity, which throws.
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        // Keeps the world pose, as Unity does.
        public void SetParent(Transform newparent)
        {
            Vector3 worldposition = position;
            Quaternion worldrotation = rotation;
            Engine.Unlink(this);
            parentTransform = newparent;
            if (newparent != null)
            {
                newparent.children.Add(this);
            }
            else
            {
                Engine.AddRoot(gameObject);
            }
            position = worldposition;
            rotation = worldrotation;
        }

        public Vector3 position
        {
            // Parent scale is left out of world position here; in Unity it also stretches a
            // child's offset.
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
