// Stand-in for the Unity engine: time, screen, cursor, input, and the frame loop that Unity would run over the scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This is always 0.02 here, whereas Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime;
    }

    public static class Screen
    {
        public static int height = 1080;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum KeyCode { None, E, F3, LeftShift, LeftControl, W, A, S, D }

    /// <summary>Holds the key and button states, the mouse movement and the object under the mouse that a driver sets.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static bool button, buttonBefore;
        public static Vector2 mouseDelta;
        public static GameObject objectUnderMouse;

        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }

        public static void SetMouseButton(bool down) => button = down;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
        public static bool GetMouseButtonDown(int which) => which == 0 && button && !buttonBefore;
        public static bool GetMouseButtonUp(int which) => which == 0 && !button && buttonBefore;
        /// <summary>
        /// Horizontal and Vertical give 0 from GetAxis here, whereas Unity's give smoothed key
        /// input.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse X" ? mouseDelta.x : axis == "Mouse Y" ? mouseDelta.y : 0;

        public static float GetAxisRaw(string axis) =>
            axis == "Horizontal" ? Pair(KeyCode.D, KeyCode.A) : axis == "Vertical" ? Pair(KeyCode.W, KeyCode.S) : 0;

        static float Pair(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);

        internal static void Clear()
        {
            held.Clear();
            button = false;
            objectUnderMouse = null;
            EndFrame();
        }

        internal static void EndFrame()
        {
            heldBefore = new HashSet<KeyCode>(held);
            buttonBefore = button;
            mouseDelta = new Vector2(0, 0);
        }
    }

    /// <summary>Runs frames over the scene as Unity would, one call a frame of a fixed length.</summary>
    public static class PlayerLoop
    {
        internal const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(IEnumerator body, double due)> routines = new List<(IEnumerator, double)>();
        static readonly List<(MonoBehaviour script, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static double now;
        static GameObject pressed;

        /// <summary>Starts a fresh scene: no objects, game time and input at zero.</summary>
        public static void NewScene()
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            now = 0;
            pressed = null;
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            for (var frames = (int)System.Math.Round(seconds / FrameTime); frames > 0; frames--) RunFrame();
        }

        public static void RunFrame()
        {
            var scripts = Components<MonoBehaviour>();
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            // FixedUpdate runs once per frame here, not on Unity's own fixed step.
            foreach (var script in scripts) Call(script, "FixedUpdate");
            // Bodies move only by their velocity, with no gravity, drag or collisions, unlike
            // Unity's default Rigidbody.
            foreach (var body in Components<Rigidbody>()) body.transform.position += body.velocity * FrameTime;
            var colliders = Components<Collider>();
            // Only the other object hears OnTriggerStay here, whereas Unity tells both objects and
            // needs a Rigidbody on one.
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders.Where(c => c.gameObject != trigger.gameObject && c.Overlaps(trigger)))
                    Send(other.gameObject, "OnTriggerStay", trigger);
            if (Input.GetMouseButtonDown(0) && (pressed = Input.objectUnderMouse) != null) Send(pressed, "OnMouseDown");
            if (Input.GetMouseButtonUp(0) && pressed != null && pressed == Input.objectUnderMouse) Send(pressed, "OnMouseUpAsButton");
            foreach (var script in scripts) Call(script, "Update");
            foreach (var agent in Components<NavMeshAgent>()) agent.Move();
            foreach (var routine in routines.Where(r => r.due <= now).ToList())
            {
                routines.Remove(routine);
                Step(routine.body);
            }
            foreach (var invoke in invokes.Where(i => i.due <= now).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.script, invoke.method);
            }
            now += FrameTime;
            Input.EndFrame();
        }

        internal static List<T> Components<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();

        // Runs a coroutine to its next yield; WaitForSeconds counts game time.
        internal static void StartCoroutine(IEnumerator body) => Step(body);

        static void Step(IEnumerator body)
        {
            // A coroutine started during Start or Update that yields null is due at once and
            // resumes later in the same frame, whereas Unity would wait for the next frame.
            if (body.MoveNext()) routines.Add((body, now + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Invoke(MonoBehaviour script, string method, float time) => invokes.Add((script, method, now + time));

        // Messages reach private methods too, as Unity's do.
        static void Call(MonoBehaviour script, string message, params object[] arguments) =>
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, arguments);

        static void Send(GameObject target, string message, params object[] arguments)
        {
            foreach (var script in target.components.OfType<MonoBehaviour>().ToList()) Call(script, message, arguments);
        }
    }
}
