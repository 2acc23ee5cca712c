/*
 * Stand-in for Unity's Android bridge and the game's Android activity, a device not rebuilt here: a call
 * prints the method and its arguments, and returns the default.
 */
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className) => this.className = className;

		public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName);

		public void Call(string methodName, params object[] args) => Debug.Log($"{className}.{methodName}({string.Join(", ", args)})");

		public T Call<T>(string methodName, params object[] args)
		{
			Call(methodName, args);
			return default;
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
