// Stand-in for the Unity engine (UnityEngine), not the engine itself: a plain scene of GameObjects
// and components, a frame loop that the host drives (Start, Invoke, trigger contacts), and colliders
// that are unit boxes around their object's position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnhollowerRuntimeLib;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

        /// <summary>
        /// Removes a component, or a GameObject with its components, at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            // Unity defers destruction to the end of the frame and also destroys the object's
            // child GameObjects. Here only this object's own components go, and its children stay
            // in the scene.
            if (obj is GameObject gameObject)
            {
                foreach (Component part in gameObject.components.ToArray())
                {
                    Destroy(part);
                }
                Engine.objects.Remove(gameObject);
            }
            if (obj is Component component)
            {
                if (component is Behaviour behaviour)
                {
                    behaviour.enabled = false;
                }
                (component as MonoBehaviour)?.CancelInvoke();
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Copies a GameObject with its children and their components as they stand now.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            // Unity names the copy after the original with a "(Clone)" suffix, but here the copy
            // keeps the original's name unchanged.
            GameObject copy = new GameObject(original.name) { layer = original.layer };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.Attach((Component)component.MemberwiseClone());
            }
            foreach (Transform child in original.transform.children)
            {
                Instantiate(child.gameObject).transform.parent = copy.transform;
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>
        /// The game's own components are created directly. A mod's component, which has only the
        /// IL2CPP pointer constructor, is created through it once its type has been injected.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            Type type = typeof(T);
            if (type.GetConstructor(Type.EmptyTypes) != null)
            {
                return (T)Attach((Component)Activator.CreateInstance(type));
            }
            if (!ClassInjector.registered.Contains(type))
            {
                throw new InvalidOperationException(type.FullName + " is not registered in the IL2CPP domain");
            }
            return (T)Attach((Component)Activator.CreateInstance(type, IntPtr.Zero));
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                behaviour.started = false;
                behaviour.Message("Awake");
                if (behaviour.enabled)
                {
                    behaviour.Message("OnEnable");
                }
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        /// <summary>
        /// Setting the parent keeps the local position, so a child moves with its parent.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position and changes the local one instead.
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Unity's world position also applies the parents' rotation and scale, but here it
            // only adds up local positions. A child of a transform scaled by 2 still sits at its
            // unscaled offset.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// Follows a path of child names such as "Physics/Root_M", or gives null.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == part);
            }
            return found;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Switched();
                }
            }
        }

        internal virtual void Switched() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public MonoBehaviour() { }

        public MonoBehaviour(IntPtr intPtr) { }

        internal override void Switched() => Message(enabled ? "OnEnable" : "OnDisable");

        /// <summary>
        /// Calls the behaviour's method of that name, private ones too, if it has one.
        /// </summary>
        internal void Message(string methodName, params object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.behaviour == this);
    }

    /// <summary>
    /// A collider switched off loses its contacts, so switched on again it reports a fresh enter.
    /// </summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;

        internal override void Switched() => Engine.contacts.RemoveWhere(c => c.trigger == this || c.other == this);
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public float mass = 1f;
    }

    public struct JointDrive
    {
        public float positionDamper;
    }

    public class ConfigurableJoint : Component
    {
        public JointDrive slerpDrive;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>
        /// Unity's == counts vectors within about 1e-5 of each other as equal, while this one
        /// compares exactly.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Unity's Random.value can return 1.0, but NextDouble here always stays below 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        public static void InitState(int seed) => generator = new System.Random(seed);
    }

    /// <summary>
    /// The layer table: the engine's first layers, then the game's own.
    /// </summary>
    public static class LayerMask
    {
        private static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "FeetOnly", "HandOnly", "EnemyColliders" };

        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Length ? layers[layer] : "";

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    /// <summary>
    /// The host's side of the engine: the scene, engine time and the frame the host moves on.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly HashSet<(Collider trigger, Collider other)> contacts = new HashSet<(Collider, Collider)>();

        internal static float time;

        internal static T[] Components<T>() => objects.ToArray().SelectMany(o => o.GetComponents<T>()).ToArray();

        /// <summary>
        /// Moves engine time on, runs Start for behaviours that have not had their first frame,
        /// then the Invokes now due, then trigger enters and exits.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().Where(b => !b.started && b.enabled))
            {
                behaviour.started = true;
                behaviour.Message("Start");
            }
            foreach (var due in invokes.Where(i => i.due <= time).ToList())
            {
                if (invokes.Remove(due))
                {
                    due.behaviour.Message(due.method);
                }
            }
            Collider[] colliders = Components<Collider>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => c.enabled && trigger.enabled && c.gameObject != trigger.gameObject))
                {
                    bool inside = Overlap(trigger, other);
                    if (inside == contacts.Contains((trigger, other)))
                    {
                        continue;
                    }
                    if (inside)
                    {
                        contacts.Add((trigger, other));
                    }
                    else
                    {
                        contacts.Remove((trigger, other));
                    }
                    // Unity sends trigger messages to the behaviours of both objects, and only
                    // when one of them has a Rigidbody. Here only the trigger's own behaviours
                    // hear it, and no Rigidbody is needed.
                    foreach (MonoBehaviour behaviour in trigger.GetComponents<MonoBehaviour>())
                    {
                        behaviour.Message(inside ? "OnTriggerEnter" : "OnTriggerExit", other);
                    }
                }
            }
        }

        private static bool Overlap(Collider a, Collider b)
        {
            Vector3 gap = a.transform.position - b.transform.position;
            return Math.Abs(gap.x) < 1f && Math.Abs(gap.y) < 1f && Math.Abs(gap.z) < 1f;
        }

        /// <summary>
        /// A fresh start of the game: the scene emptied, engine time at 0 and no type injected.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                Object.Destroy(gameObject);
            }
            invokes.Clear();
            contacts.Clear();
            time = 0f;
            ClassInjector.registered.Clear();
        }
    }
}
