// Stand-in for the Unity engine: Unity can't be had here, so this holds only the engine members
// that src/ calls, plus the Player that a host drives in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        public HideFlags hideFlags { get; set; }
    }

    [Flags]
    public enum HideFlags
    {
        HideInInspector = 1,
        HideAndDontSave = 2
    }

    public class ScriptableObject : Object
    {
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the routine to its first yield at once; the Player steps it on after each frame's
        /// Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Player.StartCoroutine(routine);
        }
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            if (component is MonoBehaviour behaviour)
            {
                Player.Add(behaviour);
            }
            return component;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android
    }

    public static class Application
    {
        /// <summary>
        /// The player this runs on; the host sets it.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.asset in the player's folder into a new object of the type,
        /// one public string field per "name: value" line; null when there is no such asset.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
            if (!File.Exists(file))
                return null;
            Object asset = (Object)Activator.CreateInstance(systemTypeInstance);
            foreach (string line in File.ReadAllLines(file))
            {
                Match match = Regex.Match(line, @"^\s*(\w+):\s*(.*?)\s*$");
                FieldInfo field = match.Success ? systemTypeInstance.GetField(match.Groups[1].Value) : null;
                if (field != null && field.FieldType == typeof(string))
                {
                    field.SetValue(asset, match.Groups[2].Value);
                }
            }
            return asset;
        }
    }

    /// <summary>
    /// The host's part: it runs the frames and the pause that the engine would run. Messages are
    /// found by name, private ones too, as Unity does.
    /// </summary>
    public static class Player
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        internal static void Add(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add(routine);
            }
        }

        /// <summary>
        /// One frame: every live MonoBehaviour's Update, then each coroutine one step.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                SendMessage(behaviour, "Update");
            }
            foreach (IEnumerator routine in coroutines.ToArray())
            {
                if (!routine.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
        }

        public static void Pause(bool pauseStatus)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                SendMessage(behaviour, "OnApplicationPause", pauseStatus);
            }
        }

        private static void SendMessage(MonoBehaviour behaviour, string methodName, params object[] args)
        {
            FindMethod(behaviour.GetType(), methodName, args.Length)?.Invoke(behaviour, args);
        }

        /// <summary>
        /// The method of that name and argument count, public or not, static or not; null when
        /// there is none.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string methodName, int argumentCount)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name == methodName && method.GetParameters().Length == argumentCount)
                    return method;
            }
            return null;
        }
    }
}
