// Stands in for the Unity engine's bridge to Java, which these machines lack: it finds the .NET
// class of the Java class's full name among the loaded assemblies and reaches its members by
// reflection. The classes that play the Android side are the host's.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly Type type;
		readonly object instance;

		public AndroidJavaObject(string className) : this(FindClass(className), null)
		{
			instance = Activator.CreateInstance(type);
		}

		protected AndroidJavaObject(Type type, object instance)
		{
			this.type = type;
			this.instance = instance;
		}

		/// <summary>Throws when the class is missing, as a missing Java class does.</summary>
		protected static Type FindClass(string className) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null)
			?? throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);

		public T CallStatic<T>(string methodName, params object[] args) => (T) Invoke(null, methodName, args);

		public void Call(string methodName, params object[] args) => Invoke(instance, methodName, args);

		public T GetStatic<T>(string fieldName)
		{
			object value = type.GetField(fieldName).GetValue(null);
			return (T) (typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(value.GetType(), value) : value);
		}

		/// <summary>An AndroidJavaObject argument is handed on as the object it wraps.</summary>
		object Invoke(object target, string methodName, object[] args) =>
			type.GetMethod(methodName).Invoke(target, args.Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray());

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null)
		{
		}
	}
}
