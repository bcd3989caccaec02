// Stand-in for Unity's Java bridge: the "Java" classes it reaches are the C# classes of this
// assembly whose namespace and name are spelled as the Java ones. Methods are found by name and
// argument count.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        /// <summary>
        /// The Java-side object, or null for a class.
        /// </summary>
        internal readonly object instance;
        private readonly Type type;

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(type.GetField(fieldName).GetValue(null));
        }

        private object Invoke(string methodName, object[] args)
        {
            object[] unwrapped = Array.ConvertAll(args, arg => arg is AndroidJavaObject javaObject ? javaObject.instance : arg);
            return Player.FindMethod(type, methodName, args.Length).Invoke(instance, unwrapped);
        }

        /// <summary>
        /// Hands a Java-side value to C#: strings and primitives as they are, other objects
        /// wrapped.
        /// </summary>
        internal static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null)
                return (T)(object)new AndroidJavaObject(value, value.GetType());
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, typeof(AndroidJavaClass).Assembly.GetType(className, true))
        {
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        /// <summary>
        /// Called by the Java side: runs the C# method of that name and argument count, private
        /// too.
        /// </summary>
        public virtual void Invoke(string methodName, object[] args)
        {
            object[] handed = Array.ConvertAll(args, arg => arg == null || arg is string || arg.GetType().IsPrimitive ? arg : AndroidJavaObject.Wrap<AndroidJavaObject>(arg));
            Player.FindMethod(GetType(), methodName, args.Length).Invoke(this, handed);
        }
    }
}
