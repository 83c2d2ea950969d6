// Engine stand-in: UnityEngine.AndroidJavaObject/AndroidJavaClass; there is no Java runtime here, so every use throws.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected AndroidJavaObject() { }
		public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException("No Java runtime"); }
		public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException("No Java runtime"); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { throw new NotSupportedException("No Java runtime: " + className); }
	}
}
