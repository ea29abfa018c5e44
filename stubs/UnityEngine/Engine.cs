// Stand-in for the Unity engine's player loop, scene loading and Resources folder. The host runs
// frames (Engine.Run), registers a layout for each scene name (scenes are not written) and finds
// the prefabs as JSON files in Resources/ beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        public static int frameCount;
        internal static List<GameObject> toDestroy = new List<GameObject>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
        }

        static List<Routine> routines = new List<Routine>();

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// One fixed step: FixedUpdate, physics, coroutines, animators, then the destroys and a
        /// pending scene load.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            List<Component> components = GameObject.scene.Where(obj => obj.activeInHierarchy).SelectMany(obj => obj.components).ToList();
            foreach (GameObject obj in components.Select(component => component.gameObject).Distinct())
            {
                // Only FixedUpdate is sent each frame: unlike Unity, this stub never calls Update
                // or LateUpdate, and it has no per-component enabled flag to skip.
                obj.SendMessage("FixedUpdate");
            }
            foreach (Rigidbody2D body in components.OfType<Rigidbody2D>())
            {
                Move(body, components.OfType<Collider2D>());
            }
            foreach (Routine routine in routines.ToList())
            {
                // A coroutine ends here only when its owner's object is destroyed; Unity also
                // stops it when that object is deactivated.
                if (routine.owner.gameObject.destroyed || routine.resumeFrame <= frameCount && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            foreach (Animator animator in components.OfType<Animator>())
            {
                animator.Step();
            }
            foreach (GameObject obj in toDestroy.ToList())
            {
                DestroyNow(obj);
            }
            toDestroy.Clear();
            SceneManager.LoadPending();
        }

        // Moves the body by its velocity; a box that it starts to overlap is a contact for both.
        static void Move(Rigidbody2D body, IEnumerable<Collider2D> colliders)
        {
            Vector3 position = body.transform.position;
            body.transform.position = new Vector3(position.x + body.velocity.x * frameTime, position.y + body.velocity.y * frameTime, position.z);
            Collider2D own = body.GetComponent<Collider2D>();
            foreach (Collider2D other in colliders.Where(collider => own != null && collider != own))
            {
                if (!own.Overlaps(other))
                {
                    body.touching.Remove(other);
                }
                else if (body.touching.Add(other))
                {
                    // Unlike Unity's 2D physics, nothing stops a body at a solid collider, and no
                    // exit message is ever sent when the boxes part.
                    Contact(own, other);
                    Contact(other, own);
                }
            }
        }

        static void Contact(Collider2D self, Collider2D other)
        {
            if (self.isTrigger || other.isTrigger)
            {
                self.gameObject.SendMessage("OnTriggerEnter2D", other);
            }
            else
            {
                self.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        // Runs the routine up to its next yield; false once it has ended.
        static bool Step(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // Waits are rounded up to whole frames: WaitForSeconds(0.5) resumes 25 frames later,
            // and the 0.001 keeps float error from making that 26.
            routine.resumeFrame = frameCount + (wait == null ? 1 : (int)Math.Ceiling(wait.seconds / frameTime - 0.001));
            return true;
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.SelectMany(child => Tree(child.gameObject)));
        }

        internal static void Wake(GameObject root)
        {
            List<GameObject> objects = Tree(root).Where(obj => obj.activeInHierarchy).ToList();
            // Unity would also call Start before an object's first update; this stub never sends
            // Start.
            objects.ForEach(obj => obj.SendMessage("Awake"));
            objects.ForEach(obj => obj.SendMessage("OnEnable"));
        }

        internal static void DestroyNow(GameObject root)
        {
            foreach (GameObject obj in Tree(root).Where(obj => !obj.destroyed).ToList())
            {
                obj.SendMessage("OnDisable");
                obj.SendMessage("OnDestroy");
                obj.destroyed = true;
                GameObject.scene.Remove(obj);
            }
        }
    }

    public static class Resources
    {
        internal static readonly string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// The prefab in Resources/path.json: a GameObject outside the scene; null without the file.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(folder, path + ".json");
            return File.Exists(file) ? Build(Path.GetFileName(path), JsonDocument.Parse(File.ReadAllText(file)).RootElement, null) : null;
        }

        static GameObject Build(string name, JsonElement data, Transform parent)
        {
            GameObject obj = new GameObject(name, false);
            obj.transform.parent = parent;
            if (data.TryGetProperty("components", out JsonElement components))
            {
                foreach (JsonProperty entry in components.EnumerateObject())
                {
                    Component component = obj.AddComponent(typeof(Resources).Assembly.GetTypes().First(type => type.Name == entry.Name));
                    foreach (JsonProperty field in entry.Value.EnumerateObject())
                    {
                        FieldInfo info = component.GetType().GetField(field.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        info.SetValue(component, field.Value.Deserialize(info.FieldType, options));
                    }
                }
            }
            if (data.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child.GetProperty("name").GetString(), child, obj.transform);
                }
            }
            return obj;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        static Scene activeScene;
        static string pending;

        /// <summary>
        /// For the host: build creates the scene's objects and sets their references.
        /// </summary>
        public static void Register(string name, Action build)
        {
            layouts[name] = build;
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (layouts.ContainsKey(name))
            {
                pending = name;
            }
            else
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
            }
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            activeScene.name = pending;
            pending = null;
            foreach (GameObject obj in GameObject.scene.Where(obj => !obj.keep && obj.transform.parent == null).ToList())
            {
                Engine.DestroyNow(obj);
            }
            int first = GameObject.scene.Count;
            layouts[activeScene.name]();
            foreach (GameObject obj in GameObject.scene.Skip(first).Where(obj => obj.transform.parent == null).ToList())
            {
                Engine.Wake(obj);
            }
        }
    }
}
