// Engine stand-in: UnityEngine.Resources, reading the assets registered with EngineHost.RegisterResource.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.LoadResource(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return EngineHost.LoadResource(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadResource(path, typeof(T)); }
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			// Returned already finished here; Unity unloads unused assets asynchronously.
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			op.m_Progress = 1f;
			return op;
		}
	}
}
