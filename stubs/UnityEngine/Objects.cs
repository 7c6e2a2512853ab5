// A plain stand-in for the Unity engine (not Unity): objects, components, transforms and the
// MonoBehaviour calls that the game's scripts use, written from those scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No == operator is defined here, so a destroyed object still compares unequal to null;
    /// Unity's Object overloads == so that destroyed objects equal null.
    /// </summary>
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Copies the object with its children and components, at the root of the scene and named
        /// NAME(Clone). A script's public fields are copied; those that point into the original's
        /// hierarchy are pointed at the copy's own objects. Events and private state are not copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<Object, Object>();
            var clone = Copy(original, null, copies);
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = original.transform.position;
            foreach (var script in copies.Values.OfType<MonoBehaviour>())
            {
                foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (field.GetValue(script) is Object target && copies.TryGetValue(target, out var copy))
                    {
                        field.SetValue(script, copy);
                    }
                }
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            var clone = new GameObject(original.name);
            clone.transform.parent = parent;
            clone.transform.localPosition = original.transform.localPosition;
            clone.activeSelf = original.activeSelf;
            copies[original] = clone;
            copies[original.transform] = clone.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
                copies[component] = copy;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, clone.transform, copies);
            }
            return clone;
        }

        /// <summary>Takes a GameObject (with its children) or a component out of the scene.</summary>
        public static void Destroy(Object obj)
        {
            // Removal happens at once in this stub; Unity only marks the object and destroys it
            // after the current Update loop.
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            else if (obj is GameObject gameObject)
            {
                gameObject.transform.parent = null;
                foreach (var child in gameObject.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
                gameObject.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(gameObject);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity runs Awake and OnEnable on an added script at once; this stub runs nothing
            // until a frame calls Start.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Searches the object, then its children depth first; inactive objects only on request.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>(includeInactive)).FirstOrDefault(c => c != null);
        }

        /// <summary>The first active object with this name, or null.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    /// <summary>Positions follow the parent; rotation is kept but turns nothing.</summary>
    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 eulerAngles { get; set; }

        /// <summary>Setting the parent keeps the local position.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Unity's parent setter keeps the world position instead and changes the local one
                // to match.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles = eulerAngles + eulers;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    /// <summary>
    /// Start runs once and Update each frame while the object is active and the script enabled.
    /// Invoke, InvokeRepeating and coroutines run in scaled time; coroutines stop when the object
    /// goes inactive, invokes when it is destroyed.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Engine.now + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            Engine.timers.RemoveAll(t => t.owner == this && t.method != null);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Engine.Timer { owner = this, routine = routine });
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)Activator.CreateInstance(GetType());
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(copy, field.GetValue(this));
            }
            copy.enabled = enabled;
            return copy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
