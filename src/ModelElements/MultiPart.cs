using System.Collections.Generic;
using UnityEngine;

namespace ModelElements
{
	/// <summary>
	/// One logical part that fits in any of several equal places: each place is one of its parts.
	/// </summary>
	public class MultiPart : MonoBehaviour
	{
		public	List< Part >	parts	= new List< Part >();
	}
}
