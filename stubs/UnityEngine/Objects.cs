// Stand-in for the Unity engine: objects, components and scripts, written from what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static Object Instantiate(Object original)
        {
            return Copy(original, null, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, position, rotation);
        }

        static Object Copy(Object original, Vector3? position, Quaternion rotation)
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : (GameObject)original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.components.Clear();
            foreach (var c in source.components)
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
            }
            for (int i = 0; i < source.components.Count; i++)
            {
                for (var type = source.components[i].GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = field.GetValue(source.components[i]);
                        var own = value as Component;
                        if (own != null && own.gameObject == source)
                        {
                            value = copy.components[source.components.IndexOf(own)];
                        }
                        field.SetValue(copy.components[i], value == source ? copy : value);
                    }
                }
            }
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            copy.Wake();
            return component != null ? copy.components[source.components.IndexOf(component)] : copy;
        }

        /// <summary>
        /// Removes the component or object at once, so later code in the same frame no longer finds
        /// it. Unity instead delays actual destruction until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.components.Remove(component);
            }
            else
            {
                Device.Scene.Remove((GameObject)obj);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Device.Scene.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute required in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                foreach (var needed in required.Types.Where(t => !components.Any(t.IsInstanceOfType)))
                {
                    AddComponent(needed);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (live)
            {
                Device.Send(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Device.Scene.FirstOrDefault(o => o.live && o.name == name);
        }

        internal void Wake()
        {
            live = true;
            foreach (var component in components.ToList())
            {
                Device.Send(component, "Awake");
            }
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Tick()
        {
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                bool changed = value != isEnabled;
                isEnabled = value;
                if (changed)
                {
                    Switched();
                }
            }
        }

        internal virtual void Switched()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponentAttribute : Attribute
    {
        public readonly Type[] Types;

        public RequireComponentAttribute(params Type[] types)
        {
            Types = types;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            rotation = rotation * Quaternion.AngleAxis(angle * 180 / (float)Math.PI, axis);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the camera on the first live object that has one, with no tag check. Unity's
        /// Camera.main returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Device.Scene.Where(o => o.live).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public static Camera mainCamera { get { return main; } }
    }
}
