using UnityEngine;

/// <summary>
/// The hit areas of the manual book, in book-local space (the book's bounds are centred on the
/// origin). Places are tested in a fixed order, so the small corner places win over the pages.
/// </summary>
public class TapPlacesManager
{
	public enum E_TapPlaceType
	{
		None,
		PageLeft,
		PageRight,
		BookLeft,
		BookRightTouch,
		MovePlace,
		ClosePlace,
	}

	/// <summary>
	/// Corner places are squares of this part of the book's height.
	/// </summary>
	const float CORNER_SIZE = 0.15f;

	class TapPlace
	{
		public	E_TapPlaceType	m_Type;
		public	Rect			m_Rect;
		public	Vector2			m_Shift		= Vector2.zero;
		public	float			m_Scale		= 1.0f;
		public	bool			m_Active	= true;

		public	Rect			rect
		{
			get
			{
				float	width	= m_Rect.width * m_Scale;
				float	height	= m_Rect.height * m_Scale;
				Vector2	center	= m_Rect.center + m_Shift;
				return new Rect( center.x - width * 0.5f, center.y - height * 0.5f, width, height );
			}
		}
	}

	// in test order
	TapPlace[]		m_Places;
	E_TapPlaceType	m_LastResult	= E_TapPlaceType.None;

	public void InitPlaces( Bounds bookBounds )
	{
		Vector3	min		= bookBounds.min;
		Vector3	max		= bookBounds.max;
		float	width	= bookBounds.size.x;
		float	height	= bookBounds.size.y;
		float	corner	= height * CORNER_SIZE;

		m_Places = new TapPlace[]
		{
			NewPlace( E_TapPlaceType.ClosePlace,		new Rect( max.x - corner * 0.5f, max.y - corner * 0.5f, corner, corner ), false ),
			NewPlace( E_TapPlaceType.MovePlace,			new Rect( max.x - corner * 0.5f, max.y - corner * 0.5f, corner, corner ), true ),
			NewPlace( E_TapPlaceType.BookLeft,			new Rect( min.x, max.y - corner, corner, corner ), false ),
			NewPlace( E_TapPlaceType.PageLeft,			new Rect( min.x, min.y, width * 0.5f, height ), false ),
			NewPlace( E_TapPlaceType.PageRight,			new Rect( 0.0f, min.y, width * 0.5f, height ), true ),
			NewPlace( E_TapPlaceType.BookRightTouch,	new Rect( max.x, min.y, corner, height ), true ),
		};
		m_LastResult = E_TapPlaceType.None;
	}

	static TapPlace NewPlace( E_TapPlaceType type, Rect rect, bool active )
	{
		TapPlace place	= new TapPlace();
		place.m_Type	= type;
		place.m_Rect	= rect;
		place.m_Active	= active;
		return place;
	}

	TapPlace Find( E_TapPlaceType type )
	{
		for( int i = 0; i < m_Places.Length; ++i )
		{
			if( m_Places[ i ].m_Type == type )
			{
				return m_Places[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// The first active place that holds the point; the result is remembered for
	/// GetLastRequestResult.
	/// </summary>
	public E_TapPlaceType GetTapPlaceType( Vector3 local )
	{
		m_LastResult = E_TapPlaceType.None;
		for( int i = 0; i < m_Places.Length; ++i )
		{
			if( m_Places[ i ].m_Active && m_Places[ i ].rect.Contains( new Vector2( local.x, local.y ) ) )
			{
				m_LastResult = m_Places[ i ].m_Type;
				break;
			}
		}
		return m_LastResult;
	}

	/// <summary>
	/// The answer of the latest GetTapPlaceType; read it before asking again.
	/// </summary>
	public E_TapPlaceType GetLastRequestResult()
	{
		return m_LastResult;
	}

	public void SetTapPlaceShift( E_TapPlaceType type, Vector2 shift )
	{
		Find( type ).m_Shift = shift;
	}

	public void SetTapPlaceScale( E_TapPlaceType type, float scale )
	{
		Find( type ).m_Scale = scale;
	}

	public void ActiveTapPlace( E_TapPlaceType type, bool active )
	{
		Find( type ).m_Active = active;
	}

	/// <summary>
	/// Outlines the active places in the scene view.
	/// </summary>
	public void DebugRender( Matrix4x4 localToWorld )
	{
		for( int i = 0; i < m_Places.Length; ++i )
		{
			if( !m_Places[ i ].m_Active )
			{
				continue;
			}
			Rect	r	= m_Places[ i ].rect;
			Vector3	a	= localToWorld.MultiplyPoint( new Vector3( r.xMin, r.yMin ) );
			Vector3	b	= localToWorld.MultiplyPoint( new Vector3( r.xMax, r.yMin ) );
			Vector3	c	= localToWorld.MultiplyPoint( new Vector3( r.xMax, r.yMax ) );
			Vector3	d	= localToWorld.MultiplyPoint( new Vector3( r.xMin, r.yMax ) );
			Debug.DrawLine( a, b, Color.yellow );
			Debug.DrawLine( b, c, Color.yellow );
			Debug.DrawLine( c, d, Color.yellow );
			Debug.DrawLine( d, a, Color.yellow );
		}
	}
}
