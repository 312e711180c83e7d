// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// RectTransform, MonoBehaviour, ScriptableObject): written for this project from what the game
// calls, not Unity's code. The life cycle (Awake, OnEnable, Start, Update, OnDisable, coroutines)
// is driven by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = source.CloneTree(null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                var component = pair.Value as Component;
                if (component != null)
                {
                    component.RemapFields(map);
                }
            }
            copy.Activated();
            return (T)map[original];
        }

        /// <summary>
        /// Only a GameObject is acted on here, and at once: it is deactivated, unparented and taken
        /// out of the list Find searches. A component passed in stays where it is, whereas Unity
        /// removes that component. Unity also destroys objects at the end of the frame, not at
        /// once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                go.SetActive(false);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            activeSelf = true;
            bool isRect = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0;
            transform = isRect ? new RectTransform() : new Transform();
            Attach(transform);
            all.Add(this);
            foreach (Type type in componentTypes)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Any string is compared as it is here, whereas Unity reports an error for a tag that is
        /// not defined in its tag manager.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Activate(new List<Component> { component });
            }
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                T found = component as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            Changed(was);
        }

        /// <summary>
        /// Sends the life-cycle messages after this object's active-in-hierarchy state may have
        /// changed from was.
        /// </summary>
        internal void Changed(bool was)
        {
            if (!was && activeInHierarchy)
            {
                Activated();
            }
            else if (was && !activeInHierarchy)
            {
                var list = new List<Component>();
                CollectActive(list);
                Engine.Deactivate(list);
            }
        }

        internal void Activated()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            var list = new List<Component>();
            CollectActive(list);
            Engine.Activate(list);
        }

        private void CollectActive(List<Component> list)
        {
            list.AddRange(components);
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.CollectActive(list);
                }
            }
        }

        /// <summary>
        /// Only the whole name is matched here, whereas Unity also accepts a path with slashes and
        /// searches down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            return all.Find(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// Calls the named method, with no argument or with value converted to its parameter, on
        /// every behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in components.ToArray())
            {
                if (!(component is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo method = Engine.FindMethod(component.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = parameters.Length == 0 ? null : new[] {
                    value == null ? null : Convert.ChangeType(value, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
                received = true;
                Engine.Invoke(component, method, args);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        internal GameObject CloneTree(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag };
            copy.activeSelf = activeSelf;
            copy.components.Clear();
            map[this] = copy;
            foreach (Component component in components)
            {
                Component clone = component.Clone();
                map[component] = clone;
                if (component == transform)
                {
                    copy.transform = (Transform)clone;
                }
                copy.Attach(clone);
            }
            copy.transform.parent_ = parent;
            if (parent != null)
            {
                parent.children.Add(copy.transform);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        /// <summary>
        /// Read-only here, whereas Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        /// <summary>
        /// Told when the component starts or stops taking part in frames.
        /// </summary>
        internal virtual void Enabled(bool on)
        {
        }

        internal virtual Component Clone()
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = null;
            return clone;
        }

        /// <summary>
        /// Points every field that refers into the copied hierarchy at its copy.
        /// </summary>
        internal void RemapFields(Dictionary<object, object> map)
        {
            for (Type type = GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(this);
                    object copy;
                    if (value is Object && map.TryGetValue(value, out copy))
                    {
                        field.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if (parent_ != null)
            {
                parent_.children.Remove(this);
            }
            parent_ = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            gameObject.Changed(was);
        }

        internal override Component Clone()
        {
            var clone = (Transform)base.Clone();
            clone.parent_ = null;
            clone.children = new List<Transform>();
            return clone;
        }
    }

    /// <summary>
    /// A UI transform: anchoredPosition is its local position, and rect is sizeDelta around it.
    /// </summary>
    public class RectTransform : Transform
    {
        /// <summary>
        /// There are no anchors or pivot here, so anchoredPosition is plain localPosition and rect
        /// is always centred. In Unity both depend on the anchors and pivot, and sizeDelta equals
        /// the rect's size only when the anchors coincide.
        /// </summary>
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it sends no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal double resumeAt;
        internal int startFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        internal override Component Clone()
        {
            var clone = (MonoBehaviour)base.Clone();
            clone.awoken = false;
            clone.started = false;
            return clone;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
