// A stand-in for the Unity engine, written for this project: game objects, components, their life
// cycle as Unity runs it, and the host's calls that run a frame and unload a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Copies the hierarchy with each component's fields, points references into the original
        // hierarchy at their copies, parents the copy and wakes it.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
            foreach (var pair in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Scripts copy their serialized (public) fields, engine components all.
                        if (field.IsPublic || type.Assembly == typeof(Object).Assembly)
                        {
                            object value = field.GetValue(pair.Key);
                            // Private fields marked [SerializeField] are not copied in this stub.
                            // Unity serializes and copies them.
                            field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object mapped) ? mapped : value);
                        }
                    }
                }
            }
            copy.transform.SetParent(parent, false);
            Engine.Awaken(copy);
            return (T)copies[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> copies)
        {
            // The copy keeps the source's name in this stub. Unity appends "(Clone)" to the name
            // of the instantiated root.
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.activeSelf = source.activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.live.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = Attach(new Transform());
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            Component component = Attach((Component)Activator.CreateInstance(type));
            if (activeInHierarchy)
            {
                Engine.Awaken(component);
            }
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Engine.live.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // This stub sends no OnEnable or OnDisable message when the object's active state
            // changes. Unity does send them.
            Engine.Awaken(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, destroyed;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // The object itself first, then its children depth-first, skipping inactive objects.
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform node, List<T> found)
        {
            if (node.gameObject.activeInHierarchy)
            {
                found.AddRange(node.gameObject.components.OfType<T>());
                foreach (Transform child in node.children)
                {
                    Collect(child, found);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform node = transform; node != null; node = node.parent)
            {
                T component = node.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    // The host's side: Awake when a component becomes active in the hierarchy, Start before its
    // first Update, Update every frame while active, OnDestroy when the scene is unloaded.
    public static class Engine
    {
        internal static readonly List<Component> live = new List<Component>();
        static readonly List<Component> pendingStarts = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Awaken(GameObject gameObject)
        {
            if (gameObject.activeInHierarchy)
            {
                foreach (Component component in gameObject.components.ToList())
                {
                    Awaken(component);
                }
                foreach (Transform child in gameObject.transform.children.ToList())
                {
                    Awaken(child.gameObject);
                }
            }
        }

        internal static void Awaken(Component component)
        {
            if (!component.awoken && !component.destroyed)
            {
                component.awoken = true;
                pendingStarts.Add(component);
                Call(component, "Awake");
            }
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Component> ready;
            while ((ready = pendingStarts.Where(c => c.gameObject.activeInHierarchy).ToList()).Count > 0)
            {
                foreach (Component component in ready)
                {
                    pendingStarts.Remove(component);
                    Call(component, "Start");
                }
            }
            foreach (Component component in live.Where(c => c.awoken && !pendingStarts.Contains(c) && c.gameObject.activeInHierarchy).ToList())
            {
                if (!component.destroyed)
                {
                    Call(component, "Update");
                }
            }
        }

        // Destroys every object of the scene, as a change of scene does.
        public static void UnloadScene()
        {
            foreach (Component component in live.ToList())
            {
                if (component.awoken)
                {
                    Call(component, "OnDestroy");
                }
                component.destroyed = true;
            }
            live.Clear();
            pendingStarts.Clear();
        }

        // The message methods may be private and declared on a base class.
        static void Call(Component component, string message)
        {
            if (!methods.TryGetValue((component.GetType(), message), out MethodInfo method))
            {
                for (Type type = component.GetType(); method == null && type != typeof(Component); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(component.GetType(), message)] = method;
            }
            // An exception thrown by a message reaches the host's caller here, so it stops the
            // frame or unload. Unity logs exceptions from messages such as Update and goes on with
            // the other components.
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
