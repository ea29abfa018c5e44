// Stand-in for the Unity engine's value types, logging, animation, 2D physics and text components:
// only the members that the game's scripts and the host use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName; }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Starts in "idle"; a played state returns to "idle" on the next frame, as there are no clips.
    /// </summary>
    public class Animator : Component
    {
        string state = "idle";
        int playedFrame;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
            state = stateName;
            playedFrame = Engine.frameCount;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state };
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        internal void Step()
        {
            if (playedFrame < Engine.frameCount)
            {
                state = "idle";
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    /// <summary>
    /// Its velocity moves its object each step; there is no gravity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>();
    }

    /// <summary>
    /// A box of the given size around its object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 a = transform.position;
            Vector3 b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class TextMesh : Component
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        // Set by the host: whether the pointer is over a UI element.
        public static bool pointerOverUI;

        void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject()
        {
            return pointerOverUI;
        }
    }
}
