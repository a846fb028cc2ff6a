// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts
// call, doing the engine's work in plain form, plus the Engine class through which a host builds
// scenes and runs frames. The console stands for the screen and the speakers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> Objects = new List<GameObject>();
        public static Action<int> Build;
        public static bool Running = true;
        public static string Pressed;
        internal static int scene, pending = -1;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // Empties the scene before the host builds scene i, as a scene load does.
        public static void Clear(int i)
        {
            Objects.Clear();
            touching.Clear();
            scene = i;
        }

        internal static List<T> All<T>() => Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToList();

        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            var behaviours = All<MonoBehaviour>();
            // Awake is sent at the first frame after the object is added, not as the component is
            // added, as Unity does it.
            foreach (var b in behaviours.Where(b => !b.awake)) { b.awake = true; b.Send("Awake"); }
            foreach (var b in behaviours.Where(b => !b.started)) { b.started = true; b.Send("Start"); }
            var colliders = All<BoxCollider2D>();
            touching.RemoveWhere(p => !Overlap(p.Item1, p.Item2));
            // Only the trigger's own object gets OnTriggerEnter2D, and no Rigidbody2D is needed;
            // Unity also sends it to the other object.
            foreach (var t in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders)
                    if (other != t && Overlap(t, other) && touching.Add((t, other)))
                        foreach (var b in t.gameObject.components.OfType<MonoBehaviour>()) b.Send("OnTriggerEnter2D", other);
            foreach (var b in behaviours) b.Send("Update");
            foreach (var b in behaviours)
            {
                foreach (var invoke in b.invokes.ToList())
                    if (Time.time >= invoke.Value[0])
                    {
                        invoke.Value[0] += invoke.Value[1];
                        b.Send(invoke.Key);
                    }
                // Each yield waits exactly one frame whatever it yields, whereas Unity honours
                // WaitForSeconds and the other yield instructions.
                b.coroutines.RemoveAll(c => !c.MoveNext());
            }
            Pressed = null;
            if (pending >= 0)
            {
                int i = pending;
                pending = -1;
                Build(i);
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            var (s, t) = ((BoxCollider2D)a, (BoxCollider2D)b);
            return Math.Abs(d.x) < (s.size.x + t.size.x) / 2 && Math.Abs(d.y) < (s.size.y + t.size.y) / 2;
        }
    }

    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Engine.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Unlike Unity, each change is logged to the console.
            Console.WriteLine(name + (value ? " shown" : " hidden"));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
        internal Dictionary<string, float[]> invokes = new Dictionary<string, float[]>();
        internal List<IEnumerator> coroutines = new List<IEnumerator>();

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) coroutines.Add(routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            invokes[methodName] = new[] { Time.time + time, repeatRate };

        public void CancelInvoke(string methodName) => invokes.Remove(methodName);
    }

    public class Transform
    {
        public Vector3 position;
        float z;
        public Vector3 forward => new Vector3(0, 0, 1);

        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, (z % 360 + 360) % 360);
            // Only z is kept, where Unity keeps all three angles.
            set => z = value.z;
        }

        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }

        /// <summary>
        /// Ignores xAngle and yAngle, which Unity applies.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => z += zAngle;

        // Turns about the z axis only, the one axis of this 2D game.
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float a = angle * axis.z * MathF.PI / 180, dx = position.x - point.x, dy = position.y - point.y;
            position = new Vector3(point.x + dx * MathF.Cos(a) - dy * MathF.Sin(a), point.y + dx * MathF.Sin(a) + dy * MathF.Cos(a), position.z);
            z += angle * axis.z;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public Vector2 normalized => ((Vector3)this).normalized;
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? new Vector3(x / magnitude, y / magnitude, z / magnitude) : this;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b;
        public static Color white => new Color { r = 1, g = 1, b = 1 };
        public static Color red => new Color { r = 1 };
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
        public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        // Lines are drawn in the editor's scene view only: nothing to show here.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        public static void Quit()
        {
            foreach (var b in Engine.Objects.SelectMany(o => o.components).OfType<MonoBehaviour>()) b.Send("OnApplicationQuit");
            Engine.Running = false;
        }
    }

    public class Gyroscope
    {
        public Vector3 rotationRateUnbiased;
    }

    public static class Input
    {
        public static Gyroscope gyro = new Gyroscope();
        public static bool GetKeyDown(string name) => name == Engine.Pressed;
        /// <summary>
        /// True in the frame the line was typed, where Unity reports the frame a button is
        /// released; any name matches, with no input-manager check.
        /// </summary>
        public static bool GetButtonUp(string buttonName) => buttonName == Engine.Pressed;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float start;
        public bool isPlaying => playing && (loop || Time.time < start + clip.length);

        public void Play()
        {
            playing = true;
            start = Time.time;
            Console.WriteLine("play " + clip.name);
        }

        public void Stop() => playing = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // The nearest box hit within the distance; triggers and boxes that hold the origin are not hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            foreach (var box in Engine.All<BoxCollider2D>().Where(c => !c.isTrigger))
            {
                float[] o = { origin.x - box.transform.position.x, origin.y - box.transform.position.y };
                float[] d = { direction.x, direction.y }, e = { box.size.x / 2, box.size.y / 2 };
                if (Math.Abs(o[0]) < e[0] && Math.Abs(o[1]) < e[1]) continue;
                float near = 0, far = distance;
                for (int i = 0; i < 2; i++)
                {
                    if (d[i] == 0)
                    {
                        if (Math.Abs(o[i]) >= e[i]) far = -1;
                        continue;
                    }
                    float a = (-e[i] - o[i]) / d[i], b = (e[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near <= far)
                {
                    distance = near;
                    hit = new RaycastHit2D { collider = box, point = new Vector2(origin.x + direction.x * near, origin.y + direction.y * near) };
                }
            }
            return hit;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;
        public string text
        {
            get => value;
            // Setting the text also prints it, which Unity's Text doesn't.
            set => Console.WriteLine(this.value = value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.scene };
        // The host builds the new scene at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
    }
}
