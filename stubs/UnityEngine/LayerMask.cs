// Stand-in for the engine's UnityEngine.LayerMask (layer names on the fixed numbers of this project's layers).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		/// <summary>The engine's built-in layers and the project's own (8 on).</summary>
		static readonly string[] s_Names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Environment", "WorkGroup", "Shadow", "ShadowProjection",
		};

		/// <summary>The layer's number, or -1 for an unknown name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(s_Names, layerName);
		}
	}
}
