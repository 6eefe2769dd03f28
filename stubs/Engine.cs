// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform) and its frame loop: written for this project from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal float destroyAt = float.PositiveInfinity;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in Unity
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name; }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj) obj.destroyAt = Math.Min(obj.destroyAt, Time.time + t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // For an object below the root, this stub marks the root to be kept, whereas Unity
            // only warns and keeps nothing.
            go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone(original, parent, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Clone(original, null, position, rotation); }

        // Copies the whole hierarchy; references inside it point to the copies
        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.building++;
            GameObject copy = Serialization.CopyObjects(source, map);
            Engine.building--;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component) Serialization.CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            else
            {
                t.localPosition = position ?? source.transform.position;
                t.localRotation = position == null ? source.transform.rotation : rotation;
            }
            Engine.Wake(copy);
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, kept;
        bool active = true;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            Type transformType = components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform);
            transform = (Transform)Activator.CreateInstance(transformType);
            transform.go = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool inScene { get { return !destroyed && !transform.root.gameObject.prefab; } }

        public void SetActive(bool value)
        {
            active = value;
            // Only Awake follows here. This stub never sends OnEnable or OnDisable, unlike Unity,
            // which sends them when activation changes.
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            Serialization.Fill(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// Inactive children are searched too, unlike Unity's call without includeInactive, which
        /// skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awake, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Yielded values are ignored: each frame advances the routine once, so a WaitForSeconds or
        /// a nested routine lasts a single frame here. No Coroutine is returned, unlike Unity.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // Runs to its first yield now, then one step a frame
            if (routine.MoveNext()) Engine.coroutines.Add((this, routine, Engine.frame));
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentField;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentField; } set { SetParent(value); } }
        public Transform root { get { return parentField == null ? this : parentField.root; } }

        public Vector3 position
        {
            // Parent scale is left out of position, unlike Unity, where a parent's scale stretches
            // its children's local offsets.
            get { return parentField == null ? localPosition : parentField.position + parentField.rotation * localPosition; }
            set { localPosition = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * (value - parentField.position); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentField?.children.Remove(this);
            parentField = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are plain fields here: setting anchoredPosition does not move the transform,
        /// whereas in Unity it is tied to localPosition and the anchors.
        /// </summary>
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    /// <summary>
    /// The frame loop: messages found by name, coroutines, delayed destruction.
    /// </summary>
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        internal static int building, frame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static bool Active(Component c)
        {
            return !c.destroyed && c.go.inScene && c.go.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static bool Live(Component c) { return c.awake && c.go.destroyAt > Time.time && Active(c); }

        // Awake, Start, Update, LateUpdate at any access level; the most derived one is called
        internal static void Send(Component c, string message)
        {
            if (!(c is MonoBehaviour)) return;
            if (!messages.TryGetValue((c.GetType(), message), out MethodInfo method))
            {
                for (Type t = c.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(c.GetType(), message)] = method;
            }
            try { method?.Invoke(c, null); }
            catch (TargetInvocationException e) { Console.WriteLine("Exception in " + c.GetType().Name + "." + message + ": " + e.InnerException); }
        }

        // Awake for every component of an active scene object that has not had it
        internal static void Wake(GameObject go)
        {
            if (building > 0 || !go.inScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c.awake) continue;
                c.awake = true;
                Send(c, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.go.components.Remove(component);
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            frame++;
            components.RemoveAll(c => c.destroyed);
            foreach (Component c in components.ToArray())
            {
                if (c.started || !Live(c)) continue;
                c.started = true;
                Send(c, "Start");
            }
            foreach (Component c in components.ToArray())
                if (c.started && Live(c)) Send(c, "Update");
            foreach (var co in coroutines.ToArray())
                if (co.frame != frame && (co.owner.destroyed || !co.routine.MoveNext())) coroutines.Remove(co);
            foreach (Component c in components.ToArray())
                if (c.started && Live(c)) Send(c, "LateUpdate");
            foreach (Object o in objects.Concat<Object>(components).ToArray())
                if (o.destroyAt <= Time.time) DestroyNow(o);
            Input.EndFrame();
        }
    }

    /// <summary>
    /// Unity's serialization rules that the scripts rely on: never-null serialized collections,
    /// and field copies for Instantiate.
    /// </summary>
    static class Serialization
    {
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        yield return f;
        }

        static bool IsData(Type t)
        {
            return t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static void Fill(object o)
        {
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(o) != null) continue;
                if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || IsData(t))
                {
                    object value = Activator.CreateInstance(t, true);
                    f.SetValue(o, value);
                    if (IsData(t)) Fill(value);
                }
            }
        }

        internal static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
                if (!(c is Transform)) map[c] = go.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
                CopyObjects(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            Type t = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(Copy(array.GetValue(i), map), i);
                return result;
            }
            if (IsList(t) || IsData(t))
            {
                object result = Activator.CreateInstance(t, true);
                if (IsData(t)) CopyFields(value, result, map);
                else foreach (object item in (IList)value) ((IList)result).Add(Copy(item, map));
                return result;
            }
            return value;
        }
    }
}
