using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModelElements
{
	/// <summary>
	/// Materials that are painted together: painting one of a group paints them all.
	/// </summary>
	[Serializable]
	public class MaterialGroup
	{
		[Serializable]
		public class Entry
		{
			public	Material	Material;
		}

		public	List< Entry >	Materials	= new List< Entry >();
	}

	/// <summary>
	/// The model's groups of materials that share one paint.
	/// </summary>
	public class MultiMaterials : MonoBehaviour
	{
		public	List< MaterialGroup >	MaterialGroups	= new List< MaterialGroup >();
	}
}
