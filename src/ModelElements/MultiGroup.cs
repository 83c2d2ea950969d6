using System.Collections.Generic;

namespace ModelElements
{
	/// <summary>
	/// The alternative placements of one inventory button: groups of equal parts that fit in
	/// different places.
	/// </summary>
	public class MultiGroup
	{
		private	List< Group >	m_Groups	= new List< Group >();

		public	List< Group >	groups			{ get { return m_Groups; } }
		public	Group			defaultGroup	{ get { return m_Groups.Count > 0 ? m_Groups[ 0 ] : null; } }
		public	bool			single			{ get { return m_Groups.Count <= 1; } }

		public	bool AddItem( Group group )
		{
			if( group == null || m_Groups.Contains( group ) ) {
				return false;
			}
			m_Groups.Add( group );
			group.multiGroup	= this;
			return true;
		}

		public	bool RemoveItem( Group group )
		{
			if( !m_Groups.Remove( group ) ) {
				return false;
			}
			if( group.multiGroup == this ) {
				group.multiGroup	= null;
			}
			return true;
		}

		/// <summary>
		/// Larger groups first, as the model sorts its loose groups.
		/// </summary>
		public	void Sort()
		{
			m_Groups.Sort( ( a, b ) => b.volume.CompareTo( a.volume ) );
		}

		public	void Clear()
		{
			for( int iGroup = 0; iGroup < m_Groups.Count; ++iGroup ) {
				if( m_Groups[ iGroup ].multiGroup == this ) {
					m_Groups[ iGroup ].multiGroup	= null;
				}
			}
			m_Groups.Clear();
		}
	}
}
