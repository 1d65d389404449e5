// Stand-in for the Unity engine: objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // A destroyed object reads as null, as the scripts expect of the engine
        internal virtual bool IsAlive() { return true; }

        static bool IsNull(Object obj) { return ReferenceEquals(obj, null) || !obj.IsAlive(); }

        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object obj) { return !IsNull(obj); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T FindFirstObjectByType<T>() where T : Component
        {
            foreach (GameObject gameObject in Engine.objects)
            {
                T found = gameObject.activeInHierarchy ? gameObject.GetComponent<T>() : null;
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Copies original, its children and their components with their public fields into the
        /// scene, at position.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Only public fields are carried over, through Serialize, and the rotation argument is
            // ignored; Unity also copies private fields marked SerializeField and applies the
            // rotation.
            GameObject clone = Copy(original, null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeSelf = original.activeSelf;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    Serialize(component, copy.AddComponent(component.GetType()));
                }
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// What the serializer carries in public fields: arrays as copies (empty rather than null),
        /// events new, since listeners added in code are not serialized, and the rest as they are.
        /// </summary>
        internal static void Serialize(Component from, Component to)
        {
            foreach (FieldInfo field in to.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(from);
                if (field.FieldType.IsArray)
                {
                    value = value == null ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : ((Array)value).Clone();
                }
                else if (typeof(UnityEventBase).IsAssignableFrom(field.FieldType))
                {
                    value = Activator.CreateInstance(field.FieldType);
                }
                field.SetValue(to, value);
            }
        }

        // Done at the end of the frame, or after t seconds
        public static void Destroy(GameObject obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool inScene = true;
        internal bool destroyed;

        // A new object joins the loaded scene
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        internal override bool IsAlive() { return !destroyed; }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag is set here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Serialize(component, component);
            components.Add(component);
            if (component is MonoBehaviour behaviour && inScene)
            {
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        // Also finds a component by its base type, as GetComponent<Collider2D> finds a BoxCollider2D
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(gameObject => gameObject.activeInHierarchy && gameObject.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(gameObject => gameObject.activeInHierarchy && gameObject.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        internal override bool IsAlive() { return gameObject.IsAlive(); }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field in the stub; setting Unity's enabled property also sends OnEnable
        /// or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the coroutine to its first yield; the frames resume it from there
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

        public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }

        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    /// <summary>
    /// Position and scale follow the parent; the angle about z turns nothing but what is drawn.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return parent is null ? localPosition : parent.TransformPoint(localPosition); }
            set
            {
                if (parent is null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parent.position;
                Vector3 scale = parent.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        public Vector3 lossyScale { get { return parent is null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

        public Vector3 TransformPoint(Vector3 point) { return position + Vector3.Scale(point, lossyScale); }

        public void Translate(Vector3 translation) { position = position + translation; }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            // Only the world position is kept here; Unity also adjusts the local rotation and
            // scale so the world ones stay.
            if (worldPositionStays) position = world;
        }
    }
}
