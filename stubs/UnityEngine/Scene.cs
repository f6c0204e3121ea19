// Stand-in for the Unity engine: game objects, their components and the box physics that the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public int layer;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public static GameObject Find(string name) => PlayerLoop.objects.Find(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake or OnEnable is ever called here, whereas Unity calls them when a component
            // is added.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                var found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// This is true for any non-null reference, whereas Unity's also turns false once the
        /// object is destroyed.
        /// </summary>
        public static implicit operator bool(Component component) => component is not null;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(routine);
        public void Invoke(string methodName, float time) => PlayerLoop.Invoke(this, methodName, time);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        /// <summary>
        /// Setting parent keeps localPosition, so the world position moves, whereas Unity's parent
        /// setter keeps the world position.
        /// </summary>
        public Transform parent;

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : parent.rotation.inverse * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool freezeRotation;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        // The stand-in's physics treats every collider as a box of this size around its object's position.
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Boxes here ignore the object's rotation, whereas Unity's box colliders turn with it.
        /// </summary>
        internal bool Overlaps(Collider other)
        {
            var gap = transform.position - other.transform.position;
            var reach = (size + other.size) * 0.5f;
            return MathF.Abs(gap.x) < reach.x && MathF.Abs(gap.y) < reach.y && MathF.Abs(gap.z) < reach.z;
        }

        internal bool Crosses(Vector3 start, Vector3 end)
        {
            float enter = 0, exit = 1;
            bool Slab(float from, float to, float centre, float half)
            {
                if (from == to) return MathF.Abs(from - centre) <= half;
                float a = (centre - half - from) / (to - from), b = (centre + half - from) / (to - from);
                enter = MathF.Max(enter, MathF.Min(a, b));
                exit = MathF.Min(exit, MathF.Max(a, b));
                return enter <= exit;
            }
            var centre = transform.position;
            return Slab(start.x, end.x, centre.x, size.x / 2) && Slab(start.y, end.y, centre.y, size.y / 2) && Slab(start.z, end.z, centre.z, size.z / 2);
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Move ignores colliders, whereas Unity's controller slides along them.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Material { }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public static class Physics
    {
        /// <summary>
        /// A line that starts inside a box hits it here, whereas Unity's linecasts miss colliders
        /// that contain their start.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            PlayerLoop.Components<Collider>().Any(c => ((layerMask >> c.gameObject.layer) & 1) != 0 && c.Crosses(start, end));
    }
}
