// Stand-in for the Unity engine, not Unity: the host's side, which holds the scene, copies
// prefabs and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        private static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // A prefab is kept out of the scene: it never runs and is never found or hit.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        // Empties the scene and everything the engine keeps between frames.
        public static void Clear()
        {
            roots.Clear();
            invokes.Clear();
            destroys.Clear();
            touching.Clear();
            Time.time = 0;
            Input.Release();
            PlayerPrefs.DeleteAll();
        }

        // Every object of the scene, active or not, in hierarchy order.
        public static List<GameObject> Scene()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject go in roots.ToArray())
            {
                Walk(go, all);
            }
            return all;
        }

        private static void Walk(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Walk(child.gameObject, all);
            }
        }

        internal static List<T> Components<T>() where T : Component =>
            Scene().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToList();

        public static void Frame()
        {
            Input.NextFrame();
            Triggers();
            foreach (UnityEngine.AI.NavMeshAgent agent in Components<UnityEngine.AI.NavMeshAgent>())
            {
                if (agent.enabled)
                {
                    agent.Step();
                }
            }
            List<MonoBehaviour> behaviours = Components<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (!due.target.destroyed)
                {
                    Call(due.target, due.method);
                }
            }
            foreach (Animator animator in Components<Animator>())
            {
                animator.time += Time.deltaTime;
            }
            foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(due);
                Remove(due.target);
            }
            Time.time += Time.deltaTime;
        }

        private static bool Runs(Behaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        // Calls a method found by name, private ones included; an exception is printed and the frame goes on.
        internal static void Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, Members);
            try
            {
                info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay) => invokes.Add((target, method, Time.time + delay));

        internal static void Destroy(Object target, float delay)
        {
            if (target != null)
            {
                destroys.Add((target, Time.time + delay));
            }
        }

        private static void Remove(Object target)
        {
            if (target is GameObject go)
            {
                Unlink(go.transform);
                // This stub calls no OnDisable or OnDestroy here, unlike Unity, which calls them
                // on the destroyed object's active behaviours.
                foreach (GameObject part in Tree(go))
                {
                    part.destroyed = true;
                    part.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (target is Component component && !(target is Transform))
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Walk(go, all);
            return all;
        }

        internal static void AddRoot(GameObject go)
        {
            roots.Add(go);
            go.root = true;
        }

        internal static void Unlink(Transform transform)
        {
            if (transform.parentTransform != null)
            {
                transform.parentTransform.children.Remove(transform);
            }
            else
            {
                roots.Remove(transform.gameObject);
                transform.gameObject.root = false;
            }
        }

        // Calls OnTriggerEnter and OnTriggerExit on both objects when a trigger starts or stops overlapping another collider.
        private static void Triggers()
        {
            List<BoxCollider> boxes = Components<BoxCollider>();
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    // Only box colliders are tested, and any pair with a trigger counts even
                    // without a Rigidbody. Unity sends trigger messages only when one of the two
                    // objects has a Rigidbody.
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach (var pair in now.Except(touching))
            {
                Touch(pair, "OnTriggerEnter");
            }
            foreach (var pair in touching.Except(now))
            {
                Touch(pair, "OnTriggerExit");
            }
            touching = now;
        }

        private static void Touch((BoxCollider a, BoxCollider b) pair, string method)
        {
            Notify(pair.a, pair.b, method);
            Notify(pair.b, pair.a, method);
        }

        private static void Notify(BoxCollider target, BoxCollider other, string method)
        {
            foreach (MonoBehaviour behaviour in target.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, method, other);
            }
        }

        // The fields Unity's serializer keeps: public or [SerializeField].
        public static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Members | BindingFlags.DeclaredOnly))
                {
                    // This stub includes public fields marked [NonSerialized] and readonly fields,
                    // unlike Unity's serializer, which skips both.
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        yield return field;
                    }
                }
            }
        }

        // Null serialized arrays, lists and strings become empty ones.
        internal static void FillEmpty(Component component)
        {
            foreach (FieldInfo field in Serialized(component.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) != null)
                {
                    continue;
                }
                if (type.IsArray)
                {
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(string))
                {
                    field.SetValue(component, "");
                }
                else if (typeof(IList).IsAssignableFrom(type))
                {
                    field.SetValue(component, Activator.CreateInstance(type));
                }
            }
        }

        // Copies a whole object tree; references into the original tree point to the copy's own objects.
        internal static GameObject Clone(GameObject original, Transform parent, Vector3? position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, copies);
            foreach (var pair in copies)
            {
                if (pair.Key is Component from)
                {
                    foreach (FieldInfo field in Serialized(from.GetType()))
                    {
                        field.SetValue(pair.Value, Map(field.GetValue(from), copies));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            else
            {
                AddRoot(copy);
            }
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            foreach (GameObject go in Tree(copy).Where(g => g.activeInHierarchy))
            {
                go.components.ToList().ForEach(c => Call(c, "Awake"));
            }
            return copy;
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name, false) { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform made = Copy(child.gameObject, copies).transform;
                made.parentTransform = copy.transform;
                copy.transform.children.Add(made);
            }
            return copy;
        }

        private static object Map(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array made = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    made.SetValue(Map(array.GetValue(i), copies), i);
                }
                return made;
            }
            if (value is IList list)
            {
                IList made = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    made.Add(Map(item, copies));
                }
                return made;
            }
            // Any other reference, such as an AnimationCurve or a plain class instance, is shared
            // between original and copy here, unlike Unity's Instantiate, which copies serialized
            // class values.
            return value;
        }
    }
}
