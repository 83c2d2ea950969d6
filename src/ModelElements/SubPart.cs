using System.Collections.Generic;
using UnityEngine;

namespace ModelElements
{
	/// <summary>
	/// A paintable mesh of a part (a separate piece, or a tap-point mesh placed on it). It is matched
	/// by its GameObject's name when a save is loaded.
	/// </summary>
	public class SubPart : MonoBehaviour
	{
		public	Renderer	renderer	{ get { return GetComponent< Renderer >(); } }

		public	Material[]		materials	{ get { return renderer != null ? renderer.sharedMaterials : new Material[ 0 ]; } }

		/// <summary>
		/// Every material slot of the subpart's renderer.
		/// </summary>
		public	void GetPaintableMaterials( List< int > indices )
		{
			indices.Clear();
			for( int iMaterial = 0; iMaterial < materials.Length; ++iMaterial ) {
				indices.Add( iMaterial );
			}
		}
	}
}
