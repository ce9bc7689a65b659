// Stand-in for Unity's objects (Unity can't run here): GameObject, components, Transform and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>
        /// Copies the object with its children and components into the loaded scene and wakes it.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = original.Copy(parent);
            copy.name = original.name + "(Clone)";
            Engine.Wake(copy);
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static T[] FindObjectsOfType<T>() => Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any tag is accepted, unlike in Unity, which throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        // False for a prefab, which stays out of the scene until it is instantiated.
        internal readonly bool inScene;
        bool active = true;

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (inScene) Engine.objects.Add(this);
        }

        /// <summary>
        /// Not Unity's: what a prefab asset is, made in code by the host.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public bool activeSelf => active;
        public bool activeInHierarchy => active && inScene && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, unlike in Unity; activating only wakes behaviours
            // not yet awoken.
            active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!active) return;
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.Collect(found);
        }

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name, true) { tag = tag, layer = layer, active = active };
            copy.components.Clear();
            foreach (Component component in components)
            {
                // MemberwiseClone is shallow, so a field pointing at an object inside the original
                // still points there, whereas Unity repoints it to the matching object in the
                // copy.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.parent = parent;
            foreach (Transform child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the method up to its first yield now, then once a frame after Update.
        public void StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.Send(this, methodName, value));

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });

        internal override Component Clone()
        {
            var clone = (MonoBehaviour)base.Clone();
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    public enum Space { World, Self }

    /// <summary>
    /// Keeps its world position; children are listed for Find and the hierarchy but don't follow it.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 lossyScale
        {
            get
            {
                if (parent == null) return localScale;
                Vector3 outer = parent.lossyScale;
                return new Vector3(outer.x * localScale.x, outer.y * localScale.y, outer.z * localScale.z);
            }
        }

        /// <summary>
        /// This matches a direct child's name only, whereas Unity also follows paths such as "a/b".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) { position += rotation * translation; }

        // Turns about z alone, which is the same in either space.
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        internal override Component Clone()
        {
            var clone = (Transform)base.Clone();
            clone.children = new List<Transform>();
            clone.parentTransform = null;
            return clone;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class HideInInspector : Attribute { }
}
