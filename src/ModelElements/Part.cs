using System;
using System.Collections.Generic;
using UnityEngine;

namespace ModelElements
{
	/// <summary>
	/// One pickable piece of the model. It stays where the model holds it; a Group only lists it, so
	/// the model's hierarchy (and with it the animator's paths) is never changed by grouping.
	/// </summary>
	public class Part : MonoBehaviour
	{
		/// <summary>
		/// One painted material: which subpart (null for the part itself), which material slot, the
		/// paint, and the material that was in the slot before painting.
		/// </summary>
		public class PaintRecord
		{
			public	SubPart		subPart;
			public	int			index;
			public	Paint		paint;
			public	Material	originalMaterial;
		}

		/// <summary>
		/// Sounds of this part; a missing clip falls back to the model's DefaultSoundSetup.
		/// </summary>
		[Serializable]
		public class SoundInfo
		{
			public	AudioClip	Snap	= null;
			public	AudioClip	UnSnap	= null;
			public	AudioClip	Rotate	= null;
		}

		public	LocalizedText		Hint;
		public	Texture2D			ThumbnailOverride;
		public	SoundInfo			Sounds					= new SoundInfo();

		public	List< SubPart >		SubParts				= new List< SubPart >();
		public	List< PaintRecord >	paintMemory				= new List< PaintRecord >();

		public	Group				Group					{ get; set; }
		public	Bag					Bag						{ get; set; }
		/// <summary>
		/// The world rotation the part has in the assembled model; drag copies are made with it.
		/// </summary>
		public	Quaternion			InitRotation			{ get; private set; }

		private	Transform			m_InitParent;
		private	Vector3				m_InitLocalPosition;
		private	Quaternion			m_InitLocalRotation;
		private	Vector3				m_InitLocalScale;
		private	int					m_InitLayer;
		private	Material[]			m_NormalMaterials;
		private	Material			m_GhostMaterial;

		public	Renderer		renderer				{ get { return GetComponent< Renderer >(); } }

		public	Material[]			materials
		{
			get { return m_NormalMaterials != null ? m_NormalMaterials : ( renderer != null ? renderer.sharedMaterials : new Material[ 0 ] ); }
		}

		/// <summary>
		/// True when the part belongs to one of the model's MultiParts.
		/// </summary>
		public	bool				isMultiPart
		{
			get
			{
				Model	model	= Game.Instance.Model;
				return model != null && model.MultiParts != null && model.MultiParts.Exists( mp => mp.parts.Contains( this ) );
			}
		}

		public	AudioClip			SnapSound				{ get { return Sounds.Snap != null ? Sounds.Snap : Game.Instance.Model.SnapSound; } }
		public	AudioClip			UnSnapSound				{ get { return Sounds.UnSnap != null ? Sounds.UnSnap : Game.Instance.Model.UnSnapSound; } }
		public	AudioClip			RotateSound				{ get { return Sounds.Rotate != null ? Sounds.Rotate : Game.Instance.Model.RotateSound; } }

		private void Awake()
		{
			m_InitParent		= transform.parent;
			m_InitLocalPosition	= transform.localPosition;
			m_InitLocalRotation	= transform.localRotation;
			m_InitLocalScale	= transform.localScale;
			m_InitLayer			= gameObject.layer;
			InitRotation		= transform.rotation;

			// Subparts of nested parts belong to those parts.
			SubParts			= new List< SubPart >();
			SubPart[]	subParts	= GetComponentsInChildren< SubPart >( true );
			for( int iSubPart = 0; iSubPart < subParts.Length; ++iSubPart ) {
				if( subParts[ iSubPart ].gameObject.GetFirstComponentUpward< Part >() == this ) {
					SubParts.Add( subParts[ iSubPart ] );
				}
			}
		}

		#region Show

		/// <summary>
		/// Hide disables the renderers. With setMaterials, Ghost swaps in the model's ghost material
		/// and Normal puts the part's own materials back. includeSubParts also shows the subparts.
		/// </summary>
		public	void Show( E_ShowStyle style, bool setMaterials, bool includeSubParts = true )
		{
			Renderer	ownRenderer	= renderer;
			if( ownRenderer != null ) {
				ownRenderer.enabled	= ( style != E_ShowStyle.Hide );
				if( setMaterials ) {
					SetGhostMaterials( ownRenderer, style == E_ShowStyle.Ghost );
				}
			}

			if( includeSubParts ) {
				for( int iSubPart = 0; iSubPart < SubParts.Count; ++iSubPart ) {
					if( SubParts[ iSubPart ] != null && SubParts[ iSubPart ].renderer != null ) {
						SubParts[ iSubPart ].renderer.enabled	= ( style != E_ShowStyle.Hide );
					}
				}
			}
		}

		private	void SetGhostMaterials( Renderer ownRenderer, bool ghost )
		{
			if( ghost ) {
				Model	model	= Game.Instance.Model;
				if( m_NormalMaterials != null || model == null || model.GhostMaterial == null ) {
					return;
				}

				m_NormalMaterials		= ownRenderer.sharedMaterials;
				if( m_GhostMaterial == null ) {
					m_GhostMaterial		= TelrotroUtils.InstantiateMaterial( model.GhostMaterial );
				}
				Material[]	ghostMaterials	= new Material[ m_NormalMaterials.Length ];
				for( int iMaterial = 0; iMaterial < ghostMaterials.Length; ++iMaterial ) {
					ghostMaterials[ iMaterial ]	= m_GhostMaterial;
				}
				ownRenderer.sharedMaterials	= ghostMaterials;
			}
			else if( m_NormalMaterials != null ) {
				ownRenderer.sharedMaterials	= m_NormalMaterials;
				m_NormalMaterials		= null;
			}
		}

		/// <summary>
		/// Tints the ghost: white when the part fits, red when it does not.
		/// </summary>
		internal	void SetTransparency( float alpha, bool red )
		{
			if( m_GhostMaterial != null ) {
				m_GhostMaterial.color	= red ? new Color( 1.0f, 0.0f, 0.0f, alpha ) : new Color( 1.0f, 1.0f, 1.0f, alpha );
			}
		}

		internal	void SetLayer( int layer )
		{
			gameObject.layer	= layer;
			for( int iSubPart = 0; iSubPart < SubParts.Count; ++iSubPart ) {
				if( SubParts[ iSubPart ] != null ) {
					SubParts[ iSubPart ].gameObject.layer	= layer;
				}
			}
		}

		internal	void SetOriginalLayer()
		{
			SetLayer( m_InitLayer );
		}

		#endregion

		/// <summary>
		/// Back to the pose, layer and parent the part had in the model, hidden and in no group.
		/// </summary>
		public	void ResetPart()
		{
			transform.parent		= m_InitParent;
			transform.localPosition	= m_InitLocalPosition;
			transform.localRotation	= m_InitLocalRotation;
			transform.localScale	= m_InitLocalScale;
			SetOriginalLayer();
			Show( E_ShowStyle.Hide, true );
			Group	= null;
		}

		/// <summary>
		/// On a copy, removes the nested parts and all colliders, so that only this part's look stays.
		/// </summary>
		public	void DestroyOtherPartsInHierarchy()
		{
			Part[]	parts	= GetComponentsInChildren< Part >( true );
			for( int iPart = 0; iPart < parts.Length; ++iPart ) {
				if( parts[ iPart ] != this ) {
					Destroy( parts[ iPart ].gameObject );
				}
			}

			Collider[]	colliders	= GetComponentsInChildren< Collider >( true );
			for( int iCollider = 0; iCollider < colliders.Length; ++iCollider ) {
				Destroy( colliders[ iCollider ] );
			}
		}

		/// <summary>
		/// Adopts a mesh placed on the part (a tap point) as one of its subparts.
		/// </summary>
		public	void AddSubPart( GameObject go )
		{
			SubPart	subPart	= go.GetComponent< SubPart >();
			if( subPart == null ) {
				subPart		= go.AddComponent< SubPart >();
			}
			go.transform.parent	= transform;
			SubParts.Add( subPart );
		}

		#region Paint

		public	Material GetMaterial( SubPart subPart, int index )
		{
			Material[]	slots	= ( subPart != null ) ? subPart.materials : materials;
			return ( index >= 0 && index < slots.Length ) ? slots[ index ] : null;
		}

		/// <summary>
		/// Every material slot of the part's own renderer.
		/// </summary>
		public	void GetPaintableMaterials( List< int > indices )
		{
			indices.Clear();
			for( int iMaterial = 0; iMaterial < materials.Length; ++iMaterial ) {
				indices.Add( iMaterial );
			}
		}

		public	PaintRecord GetPaintRecord( SubPart subPart, int index )
		{
			return paintMemory.Find( pr => pr.subPart == subPart && pr.index == index );
		}

		/// <summary>
		/// The slot gets this part's own instance of its material (shared within a multi-material
		/// group), takes over the paint's parameters, and the paint is remembered for saving.
		/// </summary>
		public	void PaintMaterial( SubPart subPart, int index, Paint paint )
		{
			Model		model	= Game.Instance.Model;
			Renderer	target	= ( subPart != null ) ? subPart.renderer : renderer;
			PaintRecord	record	= GetPaintRecord( subPart, index );
			Material[]	slots	= target.sharedMaterials;

			if( record == null ) {
				record					= new PaintRecord();
				record.subPart			= subPart;
				record.index			= index;
				record.originalMaterial	= slots[ index ];
				slots[ index ]			= model.InstantiateMaterialOrMultiMaterial( record.originalMaterial, this, subPart, index );
				target.sharedMaterials	= slots;
				paintMemory.Add( record );
			}
			record.paint				= paint;

			Material	painted	= slots[ index ];
			TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt( paint.material, painted );

			if( model.PaintPart != null ) {
				model.PaintPart( this, subPart, index, painted, FindMaterialGroup( model, record.originalMaterial ), ref paint );
			}
		}

		public	void ResetPaint()
		{
			for( int iRecord = paintMemory.Count - 1; iRecord >= 0; --iRecord ) {
				ResetPaint( paintMemory[ iRecord ].subPart, paintMemory[ iRecord ].index );
			}
		}

		/// <summary>
		/// Puts the unpainted material back into the slot and forgets the paint.
		/// </summary>
		public	void ResetPaint( SubPart subPart, int index )
		{
			PaintRecord	record	= GetPaintRecord( subPart, index );
			if( record == null ) {
				return;
			}

			Renderer	target	= ( subPart != null ) ? subPart.renderer : renderer;
			Material[]	slots	= target.sharedMaterials;
			slots[ index ]		= record.originalMaterial;
			target.sharedMaterials	= slots;
			paintMemory.Remove( record );
		}

		private	static MaterialGroup FindMaterialGroup( Model model, Material original )
		{
			MultiMaterials	multiMaterials	= model.GetComponentInChildren< MultiMaterials >();
			if( multiMaterials == null ) {
				return null;
			}
			return multiMaterials.MaterialGroups.Find( mg => mg.Materials.Exists( entry => entry.Material == original ) );
		}

		#endregion
	}
}
