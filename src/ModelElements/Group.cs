using System.Collections.Generic;
using UnityEngine;

namespace ModelElements
{
	/// <summary>
	/// A set of parts that moves and is placed together. Its GameObject is the group's pivot: the
	/// model's own parts stay where the model holds them, while copies made for dragging are
	/// parented to it and follow it.
	/// </summary>
	public class Group
	{
		private	List< Part >	m_Parts		= new List< Part >();
		private	Bounds			m_Bounds;

		public Group( string name, bool isWorkGroup )
		{
			this.name			= name;
			this.isWorkGroup	= isWorkGroup;
			gameObject			= new GameObject( name );
			showStyle			= E_ShowStyle.Normal;
			m_Bounds			= new Bounds( gameObject.transform.position, Vector3.zero );
		}

		public Group( Part basePart, string name, bool isWorkGroup ) : this( name, isWorkGroup )
		{
			position			= basePart.transform.position;
			showStyle			= E_ShowStyle.Hide;
			AddPart( basePart );
		}

		public	string			name		{ get; private set; }
		public	GameObject		gameObject	{ get; private set; }
		public	bool			isWorkGroup	{ get; private set; }
		public	E_ShowStyle		showStyle	{ get; private set; }
		public	MultiGroup		multiGroup	{ get; set; }

		public	List< Part >	parts		{ get { return m_Parts; } }
		public	Part			basePart	{ get { return m_Parts.Count > 0 ? m_Parts[ 0 ] : null; } }
		public	bool			empty		{ get { return m_Parts.Count == 0; } }
		public	bool			single		{ get { return m_Parts.Count == 1; } }
		/// <summary>
		/// The main work group and the bags' stores hold parts that are already assembled.
		/// </summary>
		public	bool			assembled	{ get { return isWorkGroup; } }
		/// <summary>
		/// True when every part of the group is a place of a MultiPart.
		/// </summary>
		public	bool			isMulti		{ get { return !empty && m_Parts.TrueForAll( p => p.isMultiPart ); } }

		public	Vector3			position
		{
			get { return gameObject.transform.position; }
			set { gameObject.transform.position = value; }
		}

		public	Bounds			bounds		{ get { return m_Bounds; } }
		public	float			volume		{ get { return m_Bounds.size.x * m_Bounds.size.y * m_Bounds.size.z; } }

		#region Parts

		public	void AddPart( Part part )
		{
			part.Group			= this;
			m_Parts.Add( part );
			RecalculateBounds();
		}

		/// <summary>
		/// Takes over all parts of the source; the source's own list is left to the caller, which
		/// empties or destroys it.
		/// </summary>
		public	void AddGroup( Group source )
		{
			for( int iPart = 0; iPart < source.parts.Count; ++iPart ) {
				source.parts[ iPart ].Group	= this;
				m_Parts.Add( source.parts[ iPart ] );
			}
			RecalculateBounds();
		}

		public	void RemoveAllParts()
		{
			m_Parts.Clear();
			RecalculateBounds();
		}

		/// <summary>
		/// Destroys the pivot; with destroyParts also the parts, which only copies may ask for.
		/// </summary>
		public	void Destroy( bool destroyParts )
		{
			if( destroyParts ) {
				for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
					if( m_Parts[ iPart ] != null ) {
						Object.Destroy( m_Parts[ iPart ].gameObject );
					}
				}
				m_Parts.Clear();
			}
			Object.Destroy( gameObject );
		}

		#endregion

		#region Bounds

		public	void RecalculateBounds()
		{
			bool	first	= true;
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				Part		part		= m_Parts[ iPart ];
				if( part == null ) {
					continue;
				}
				Renderer	ownRenderer	= part.renderer;
				if( ownRenderer != null ) {
					Encapsulate( ownRenderer.bounds, ref first );
				}
				for( int iSubPart = 0; iSubPart < part.SubParts.Count; ++iSubPart ) {
					if( part.SubParts[ iSubPart ] != null && part.SubParts[ iSubPart ].renderer != null ) {
						Encapsulate( part.SubParts[ iSubPart ].renderer.bounds, ref first );
					}
				}
			}

			if( first ) {
				m_Bounds	= new Bounds( position, Vector3.zero );
			}
		}

		private	void Encapsulate( Bounds partBounds, ref bool first )
		{
			if( first ) {
				m_Bounds	= partBounds;
				first		= false;
			}
			else {
				m_Bounds.Encapsulate( partBounds );
			}
		}

		/// <summary>
		/// Follows the parts while the model's animation moves them.
		/// </summary>
		public	void AnimateBounds()
		{
			RecalculateBounds();
		}

		#endregion

		#region Look

		public	void Show( E_ShowStyle style, bool setMaterials )
		{
			showStyle	= style;
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				m_Parts[ iPart ].Show( style, setMaterials );
			}
		}

		public	void SetTransparency( float alpha, bool red )
		{
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				m_Parts[ iPart ].SetTransparency( alpha, red );
			}
		}

		public	void SetLayer( int layer )
		{
			gameObject.layer	= layer;
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				m_Parts[ iPart ].SetLayer( layer );
			}
		}

		public	void SetLayer( string layerName )
		{
			SetLayer( LayerMask.NameToLayer( layerName ) );
		}

		public	void SetOriginalLayer()
		{
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				m_Parts[ iPart ].SetOriginalLayer();
			}
		}

		#endregion

		#region Manual

		/// <summary>
		/// True when the assembly manual asks for the group's parts now: one of them is required by
		/// the current page, directly or as a place of a required MultiPart. In expert mode the book
		/// requires the whole chapter. Without a manual every group can be placed.
		/// checkRequiredParts asks nothing more, as with DragGroup.CanBePlaced.
		/// </summary>
		public	bool CanBePlaced( bool checkRequiredParts )
		{
			Manual	manual	= Game.Instance.AssemblyManual;
			if( manual == null || manual.ManualContent == null || manual.manualChaptersCount == 0 ) {
				return true;
			}

			List< Part >		requiredParts		= manual.pageRequiredParts;
			List< MultiPart >	requiredMultiParts	= manual.pageRequiredMultiParts;
			for( int iPart = 0; iPart < m_Parts.Count; ++iPart ) {
				Part	part	= m_Parts[ iPart ];
				if( requiredParts != null && requiredParts.Contains( part ) ) {
					return true;
				}
				if( requiredMultiParts != null && requiredMultiParts.Exists( mp => mp != null && mp.parts.Contains( part ) ) ) {
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
