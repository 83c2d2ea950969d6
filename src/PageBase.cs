/*
 * Builds a flat, subdivided quad for a book page and reshapes its normals and UVs around a cut
 * line. InitPage must run first: it sets the page size from the book bounds, tessellates four
 * triangles fanned around the centre, keeps an untouched copy of the positions in m_VerticesOrig
 * and assigns the mesh to the MeshFilter. CutPage stores the cut line as two distant local points,
 * m_BisectorTop and m_BisectorBottom, which GetLeftEdgePoints, UpdateNormals and
 * FindAndSnapNearestVerticeOnUpEdge read. Reset restores the rest shape and is guarded by m_Reset,
 * which InitPage and CutPage clear.
 */
using UnityEngine;
using System.Collections;

public class PageBase : MonoBehaviour
{
	/// <summary>
	/// Declared as a class so the tessellation can edit a triangle taken from the ArrayList and
	/// have the change kept in the list; the three ints index into the vertex list.
	/// </summary>
	protected class TriangleIndices : Object
	{
		public TriangleIndices(int inIndice0, int inIndice1, int inIndice2)
		{
			m_Indice0 = inIndice0;
			m_Indice1 = inIndice1;
			m_Indice2 = inIndice2;
		}
		
		public int m_Indice0;
		public int m_Indice1;
		public int m_Indice2;
	}

	/// <summary>
	/// Selects the side of the page the cut applies to. Left makes GetLeftEdgePoints intersect the
	/// cut line and makes UpdateNormals measure distances with a -1 sign.
	/// </summary>
	public enum E_PageCut
	{
		E_PC_Left = 0,
		E_PC_Right = 1,
	}

	[HideInInspector]
	public Vector2 m_CutLineBase = Vector2.zero;
	[HideInInspector]
	public Vector2 m_CutLineDir = Vector2.zero;

	[HideInInspector]
	public Vector2 m_CutLineBaseCenter = Vector2.zero;
	[HideInInspector]
	public Vector2 m_CutLineDirCenter = Vector2.zero;
	
	[HideInInspector]
	public Vector4 m_ShadowParams = Vector4.zero;

	/// <summary>
	/// CutPage sets these cut-line endpoints in local space, 2 * page height on either side of the
	/// midpoint, so the segment reaches past every page edge.
	/// </summary>
	protected Vector3 m_BisectorTop = Vector3.zero;
	protected Vector3 m_BisectorBottom = Vector3.zero;

	/// <summary>
	/// Fraction of the page width used as the length of both shadow gradients; 0.3 on a page 1 wide
	/// gives a 0.3 band.
	/// </summary>
	protected float m_ShadowGradientLenghtFactor = 0.3f;
	/// <summary>
	/// The largest allowed triangle edge is the page height divided by this value, so 16 on a page
	/// 2 high gives edges of at most 0.125.
	/// </summary>
	protected float m_PageTessellationFactor = 16.0f;
	/// <summary>
	/// True while the mesh is in its rest shape; Reset does nothing while it is set.
	/// </summary>
	protected bool m_Reset = true;

	public void InitPage(Bounds inBookBounds, float inPageTessellationFactor, float inShadowIntensity, float inShadowIntensityCenter, float shadowGradientLenghtFactor)
	{
		// Cleared first so the next Reset call rebuilds the rest state.
		ClearReset();
		m_ShadowGradientLenghtFactor = shadowGradientLenghtFactor;
		m_ShadowIntensity = inShadowIntensity;
		m_ShadowIntensityCenter = inShadowIntensityCenter;
		// The width comes from the bounds' max x alone and the height is twice its max y; the half
		// sizes place the quad centred on the local origin.
		m_PageWidth = inBookBounds.max.x;
		m_PageHeight = inBookBounds.max.y * 2.0f;
		m_PageWidthHalf = m_PageWidth * 0.5f;
		m_PageHeightHalf = m_PageHeight * 0.5f;
		m_PageTessellationFactor = inPageTessellationFactor;
		
		ArrayList vertices = new ArrayList();
		// Indices 0-3 are the corners (bottom-left, bottom-right, top-right, top-left) and 4 is
		// the centre. Tessellation only appends, so these five keep their indices, which
		// GetLeftEdgePoints and FindAndSnapNearestVerticeOnUpEdge depend on.
		vertices.Add(new Vector3(-m_PageWidthHalf, -m_PageHeightHalf));
		vertices.Add(new Vector3(m_PageWidthHalf, -m_PageHeightHalf));
		vertices.Add(new Vector3(m_PageWidthHalf, m_PageHeightHalf));
		vertices.Add(new Vector3(-m_PageWidthHalf, m_PageHeightHalf));

		vertices.Add(new Vector3(0.0f, 0.0f));
		
		// Four triangles fan out from centre vertex 4, one for each page side.
		ArrayList triangleIndices = new ArrayList();
		triangleIndices.Add(new TriangleIndices(0, 3, 4));
		triangleIndices.Add(new TriangleIndices(0, 4, 1));
		triangleIndices.Add(new TriangleIndices(3, 2, 4));
		triangleIndices.Add(new TriangleIndices(4, 2, 1));
		
		// Subdivides in place, appending midpoint vertices and new triangles to both lists.
		TrianglesTesselation(vertices, triangleIndices);
		
		m_Vertices = new Vector3[vertices.Count];
		for (int i = 0, cnt = vertices.Count; i < cnt; i++)
		{
			m_Vertices[i] = (Vector3)vertices[i];
		}
		// Rest-shape copy used by Reset and by the geometry queries, while m_Vertices may later be
		// moved.
		m_VerticesOrig = new Vector3[m_Vertices.Length];
		m_Vertices.CopyTo(m_VerticesOrig, 0);
		
		m_Normals = new Vector3[m_Vertices.Length];
		for (int i = 0, cnt = m_Normals.Length; i < cnt; i++)
		{
			m_Normals[i] = new Vector3(0.0f, 0.0f, -1.0f);
		}
			
		int[] indices = new int[triangleIndices.Count * 3];
		for (int i = 0, cnt = triangleIndices.Count, j = 0; i < cnt; i++)
		{
			TriangleIndices triangle = (TriangleIndices)triangleIndices[i];
			indices[j++] = triangle.m_Indice0;
			indices[j++] = triangle.m_Indice1;
			indices[j++] = triangle.m_Indice2;
		}
		
		// The flattened index array goes through BookHelper.RevertTriangles before it is given to
		// the mesh, and PageCorner treats its indices the same way.
		BookHelper.RevertTriangles(indices);
		
		Vector4[] tangents = new Vector4[m_Vertices.Length];
		for (int i = 0, cnt = tangents.Length; i < cnt; i++)
		{
			tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		}
		
		// The mesh must have its vertices, triangles and tangents before ClearNormals writes
		// normals to it, and m_UVs and m_UVs2 must be allocated before UpdatePageUVCoodrinates
		// fills them. That is the reason for this order.
		m_Mesh = new Mesh();
		m_Mesh.vertices = m_Vertices;
		m_Mesh.triangles = indices;
		m_Mesh.tangents = tangents;
		m_Mesh.name = "PageMesh";

		ClearNormals();
		
		m_Mesh.RecalculateBounds();
		m_Mesh.MarkDynamic();
		
		MeshFilter f = GetComponent<MeshFilter>();
		f.mesh = m_Mesh;
		
		m_UVs = new Vector2[m_Vertices.Length];
		m_UVs2 = new Vector2[m_Vertices.Length];
		UpdatePageUVCoodrinates(m_Vertices);
	}

	/// <summary>
	/// Rebuilds the mesh at a new tessellation factor with the same steps as InitPage, reusing the
	/// page size InitPage stored, so InitPage must run first. The new mesh replaces the one on the
	/// MeshFilter.
	/// </summary>
	public void RecreateMesh(float inPageTessellationFactor)
	{
		m_PageTessellationFactor = inPageTessellationFactor;
		ArrayList vertices = new ArrayList();
		vertices.Add(new Vector3(-m_PageWidthHalf, -m_PageHeightHalf));
		vertices.Add(new Vector3(m_PageWidthHalf, -m_PageHeightHalf));
		vertices.Add(new Vector3(m_PageWidthHalf, m_PageHeightHalf));
		vertices.Add(new Vector3(-m_PageWidthHalf, m_PageHeightHalf));
		
		vertices.Add(new Vector3(0.0f, 0.0f));
		
		ArrayList triangleIndices = new ArrayList();
		triangleIndices.Add(new TriangleIndices(0, 3, 4));
		triangleIndices.Add(new TriangleIndices(0, 4, 1));
		triangleIndices.Add(new TriangleIndices(3, 2, 4));
		triangleIndices.Add(new TriangleIndices(4, 2, 1));
		
		TrianglesTesselation(vertices, triangleIndices);
		
		m_Vertices = new Vector3[vertices.Count];
		for (int i = 0, cnt = vertices.Count; i < cnt; i++)
		{
			m_Vertices[i] = (Vector3)vertices[i];
		}
		m_VerticesOrig = new Vector3[m_Vertices.Length];
		m_Vertices.CopyTo(m_VerticesOrig, 0);
		
		m_Normals = new Vector3[m_Vertices.Length];
		for (int i = 0, cnt = m_Normals.Length; i < cnt; i++)
		{
			m_Normals[i] = new Vector3(0.0f, 0.0f, -1.0f);
		}
			
		int[] indices = new int[triangleIndices.Count * 3];
		for (int i = 0, cnt = triangleIndices.Count, j = 0; i < cnt; i++)
		{
			TriangleIndices triangle = (TriangleIndices)triangleIndices[i];
			indices[j++] = triangle.m_Indice0;
			indices[j++] = triangle.m_Indice1;
			indices[j++] = triangle.m_Indice2;
		}
		
		BookHelper.RevertTriangles(indices);
		
		Vector4[] tangents = new Vector4[m_Vertices.Length];
		for (int i = 0, cnt = tangents.Length; i < cnt; i++)
		{
			tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		}
		m_Mesh = new Mesh();
		m_Mesh.vertices = m_Vertices;
		m_Mesh.triangles = indices;
		m_Mesh.tangents = tangents;
		
		MeshFilter f = GetComponent<MeshFilter>();
		f.mesh = m_Mesh;
		
		ClearNormals();
		
		m_Mesh.RecalculateBounds();
		m_Mesh.MarkDynamic();
		
		m_UVs = new Vector2[m_Vertices.Length];
		m_UVs2 = new Vector2[m_Vertices.Length];
		UpdatePageUVCoodrinates(m_Vertices);
	}

	/// <summary>
	/// Only stores the values; normals change when ClearNormals or UpdateNormals next runs.
	/// </summary>
	public void SetShadowIntensityValue(float inShadowIntensity, float inShadowIntensityCenter)
	{
		m_ShadowIntensity = inShadowIntensity;
		m_ShadowIntensityCenter = inShadowIntensityCenter;
	}

	public void ClearReset()
	{
		m_Reset = false;
	}

	/// <summary>
	/// Returns world-space points where the page's left outline meets its top and bottom edges. For
	/// a left cut these are the cut line's intersections with the top edge (corners 3 to 2) and the
	/// bottom edge (corners 0 to 1), with x clamped to the page width. Otherwise they are the
	/// top-left and bottom-left rest corners.
	/// </summary>
	public void GetLeftEdgePoints(ref Vector3 outTopLeftEdgePoint, ref Vector3 outBottomLeftEdgePoint)
	{
		if (m_EPageCut == E_PageCut.E_PC_Left)
		{
			bool parallel = false;
			outTopLeftEdgePoint = BookHelper.LineIntersection(m_VerticesOrig[3], m_VerticesOrig[2], m_BisectorTop, m_BisectorBottom, ref parallel);
			outBottomLeftEdgePoint = BookHelper.LineIntersection(m_VerticesOrig[0], m_VerticesOrig[1], m_BisectorTop, m_BisectorBottom, ref parallel);
			outTopLeftEdgePoint.x = Mathf.Clamp(outTopLeftEdgePoint.x, -m_PageWidthHalf, m_PageWidthHalf);
			outBottomLeftEdgePoint.x = Mathf.Clamp(outBottomLeftEdgePoint.x, -m_PageWidthHalf, m_PageWidthHalf);
		}
		else
		{
			outTopLeftEdgePoint = m_VerticesOrig[3];
			outBottomLeftEdgePoint = m_VerticesOrig[0];
		}
		outTopLeftEdgePoint = transform.TransformPoint(outTopLeftEdgePoint);
		outBottomLeftEdgePoint = transform.TransformPoint(outBottomLeftEdgePoint);
	}

	/// <summary>
	/// Converts both world points to local space, takes their midpoint as the origin and the
	/// normalized direction from the lower point to the higher one (T0 to T1 when level). For
	/// example, (0,-1) and (0.2,1) give origin (0.1,0) and direction about (0.0995,0.995).
	/// Identical points give a zero direction, so both endpoints collapse onto the origin.
	/// </summary>
	public void CutPage(E_PageCut inPageCut, Vector3 inT0Bisector, Vector3 inT1Bisector, float inNormalFactor, float inShadowIntensity, float inShadowIntensityCenter)
	{
		m_EPageCut = inPageCut;
		
		Vector3 localT0Bisector = transform.InverseTransformPoint(inT0Bisector);
		Vector3 localT1Bisector = transform.InverseTransformPoint(inT1Bisector);
		
		Vector3 bisectorDir = Vector3.up;
		Vector3 bisectorOrigin = (localT0Bisector + localT1Bisector) * 0.5f;
		if (localT0Bisector.y > localT1Bisector.y)
		{
			Vector3 normalDir = localT0Bisector - localT1Bisector;
			bisectorDir = normalDir.normalized;
		}
		else
		{
			Vector3 normalDir = localT1Bisector - localT0Bisector;
			bisectorDir = normalDir.normalized;
		}
		
		m_BisectorTop = bisectorOrigin + bisectorDir * 2.0f * m_PageHeight;
		m_BisectorBottom = bisectorOrigin - bisectorDir * 2.0f * m_PageHeight;
		
		m_NormalFactor = inNormalFactor;
		m_ShadowIntensity = inShadowIntensity;
		m_ShadowIntensityCenter = inShadowIntensityCenter;
		
		ClearReset();
	}

	/// <summary>
	/// Moves at most one vertex onto the given top-edge point, and only when the line direction has
	/// a positive y component. Candidates start at index 5, so corners and centre never move. A
	/// candidate's rest x must approximately equal the point's x, and the nearest one by squared
	/// rest distance wins if it lies within the page height. If no candidate qualifies, nothing
	/// moves.
	/// </summary>
	protected void FindAndSnapNearestVerticeOnUpEdge(Vector3 inLineDir, Vector3 inEdgeUpIntersection)
	{
		int nearestIndex = -1;
		float nearestSqrDistance =  m_PageHeight * m_PageHeight;
		if (0.0f < Vector3.Dot(Vector3.up, inLineDir))
		{
			for (int i = 5, cnt = m_Vertices.Length; i < cnt; i++)
			{
				if (Mathf.Approximately(m_VerticesOrig[i].x, inEdgeUpIntersection.x))
				{
					float sqrDistance = (m_VerticesOrig[i] - inEdgeUpIntersection).sqrMagnitude;
					if (sqrDistance < nearestSqrDistance)
					{
						nearestIndex = i;
						nearestSqrDistance = sqrDistance;
					}
				}
			}
		}
		
		if (-1 < nearestIndex)
		{
			m_Vertices[nearestIndex] = inEdgeUpIntersection;
		}
	}

	/// <summary>
	/// Restores positions from the rest copy, then UVs, bounds and normals, and sets m_Reset so
	/// repeated calls do nothing until InitPage or CutPage clears it. The centre cut-line base is
	/// (1,0) for a page at negative local x and (0,0) otherwise, with direction (-1,0).
	/// </summary>
	public virtual void Reset()
	{
		if (!m_Reset)
		{
			m_VerticesOrig.CopyTo(m_Vertices, 0);
			UpdatePageUVCoodrinates(m_Vertices);
			m_Mesh.vertices = m_Vertices;
			m_Mesh.RecalculateBounds();

			ClearNormals();

			m_Reset = true;

			if (0.0f > transform.localPosition.x)
			{
				m_CutLineBaseCenter = new Vector2(1.0f, 0.0f);
			}
			else
			{
				m_CutLineBaseCenter = new Vector2(0.0f, 0.0f);
			}
			m_CutLineDirCenter = new Vector2(-1.0f, 0.0f);
			m_ShadowParams = new Vector4(1.0f, m_ShadowIntensityCenter, m_ShadowGradientLenghtFactor, m_ShadowGradientLenghtFactor);
		}
	}

	public void SetVisible(bool inOn)
	{
		Renderer r = GetComponent<MeshRenderer>();
		r.enabled = inOn;
	}
	
	/// <summary>
	/// Does nothing when the tessellation factor is 3 or less. Every normal here lies in the XZ
	/// plane between flat (0,0,-1) and (-1,0,0); an intensity of 0 gives (-1,0,0) and 1 gives flat.
	/// shadow2Normal is shadow1Normal pulled further toward flat by m_NormalFactor.
	/// </summary>
	protected void UpdateNormals(Vector3 inLineDir)
	{
		if (3.0f < m_PageTessellationFactor)
		{
			Vector3 flatNormal = new Vector3(0.0f, 0.0f, -1.0f);

			Vector3 shadow1Normal = Vector3.Slerp(new Vector3(-1.0f, 0.0f, 0.0f), flatNormal, m_ShadowIntensity).normalized;
			Vector3 shadow2Normal = Vector3.Slerp(shadow1Normal, flatNormal, m_NormalFactor).normalized;
			Vector3 shadowCenterNormal = Vector3.Slerp(new Vector3(-1.0f, 0.0f, 0.0f), flatNormal, m_ShadowIntensityCenter).normalized;
			float shadowLength = m_PageWidth * m_ShadowGradientLenghtFactor;
			float pageCutSign = m_EPageCut == E_PageCut.E_PC_Left ? -1.0f : 1.0f;
			float changeSign = 0.0f < transform.localPosition.x ? 1.0f : -1.0f;

			for (int i = 0, cnt = m_Vertices.Length; i < cnt; i++)
			{
				Vector3 v = m_Vertices[i];
				Vector3 n = m_Normals[i];
				// Signed distance from the cut line, flipped for a left cut so the shaded side is
				// non-negative; vertices on the negative side keep their previous normal.
				float distance = BookHelper.PointDistanceToLine(v, m_BisectorBottom, inLineDir) * pageCutSign;

				// Shadow line
				if (0.0f <= distance)
				{
					if (shadowLength > distance)
					{
						// Blends from the shadow normal at the line to flat at shadowLength; with
						// shadowLength 0.3, a vertex 0.15 away gets the halfway slerp.
						n = Vector3.Slerp(shadow2Normal, flatNormal, Mathf.Clamp(distance / shadowLength, 0.0f, 1.0f));
					}
					else
					{
						n = flatNormal;
					}
				}
		
				// Center shadow
				float shadowDistanceX = v.x * changeSign + m_PageWidthHalf;
				if (shadowDistanceX < shadowLength)
				{
					Vector3 shadowNormal = Vector3.Slerp(shadowCenterNormal, flatNormal, shadowDistanceX / shadowLength);
					// Keeps whichever normal has the smaller z, which for these XZ-plane normals
					// is the one closer to flat.
					n = n.z > shadowNormal.z ? shadowNormal : n;
				}

				m_Normals[i] = n;
			}
			m_Mesh.normals = m_Normals;
		}
	}

	/// <summary>
	/// Sets rest-state normals, with the centre gradient within shadowLength of the inner edge and
	/// flat normals elsewhere. It writes m_Mesh.normals, so the mesh must already exist.
	/// </summary>
	protected void ClearNormals()
	{
		Vector3 flatNormal = new Vector3(0.0f, 0.0f, -1.0f);
		Vector3 shadowCenterNormal = Vector3.Slerp(new Vector3(-1.0f, 0.0f, 0.0f), flatNormal, m_ShadowIntensityCenter).normalized;
		float shadowLength = m_PageWidth * m_ShadowGradientLenghtFactor;
		float changeSign = 0.0f < transform.localPosition.x ? 1.0f : -1.0f;
		for (int i = 0, cnt = m_Vertices.Length; i < cnt; i++)
		{
			Vector3 v = m_Vertices[i];

			float shadowDistanceX = v.x * changeSign + m_PageWidthHalf;
			if (shadowDistanceX < shadowLength)
			{
				m_Normals[i] = Vector3.Slerp(shadowCenterNormal, flatNormal, shadowDistanceX / shadowLength);
			}
			else
			{
				m_Normals[i] = flatNormal;
			}
		}
		m_Mesh.normals = m_Normals;
	}

	/// <summary>
	/// Repeats passes until nothing changes. Each pass walks the triangles that existed at its
	/// start, from last to first, and halves a triangle's longest side if that side exceeds
	/// maxSize. The midpoint is appended as a new vertex, the triangle shrinks to one half and the
	/// other half is appended. Triangles added during a pass are checked in the next one. The
	/// factor is assumed positive; zero makes maxSize infinite, so nothing is split. Midpoints are
	/// not shared between neighbouring triangles.
	/// </summary>
	protected void TrianglesTesselation(ArrayList inVerticesList, ArrayList inTrianglesList)
	{
		bool modified = true;
		float maxSize = m_PageHeight / m_PageTessellationFactor;
		while (modified)
		{
			modified = false;
			int index = inTrianglesList.Count;
			while (0 < index--)
			{
				TriangleIndices triangle = (TriangleIndices)inTrianglesList[index];
				Vector3 v0 = (Vector3)inVerticesList[triangle.m_Indice0];
				Vector3 v1 = (Vector3)inVerticesList[triangle.m_Indice1];
				Vector3 v2 = (Vector3)inVerticesList[triangle.m_Indice2];
				float side01 = (v0 - v1).magnitude;
				float side12 = (v1 - v2).magnitude;
				float side20 = (v2 - v0).magnitude;
				if (side01 > side12)
				{
					if (side01 > side20)
					{
						// 01
						if (side01 > maxSize)
						{
							TriangleIndices newTriangle = new TriangleIndices(triangle.m_Indice0, inVerticesList.Count, triangle.m_Indice2);
							triangle.m_Indice0 = inVerticesList.Count;
							inTrianglesList.Add(newTriangle);
							inVerticesList.Add((v0 + v1) * 0.5f);
							modified = true;
						}
					}
					else if (side20 > maxSize)
					{
						// 20
						TriangleIndices newTriangle = new TriangleIndices(triangle.m_Indice0, triangle.m_Indice1, inVerticesList.Count);
						triangle.m_Indice0 = inVerticesList.Count;
						inTrianglesList.Add(newTriangle);
						inVerticesList.Add((v2 + v0) * 0.5f);
						modified = true;
					}
				}
				else if (side12 > side20)
				{
					if (side12 > maxSize)
					{
						// 12
						TriangleIndices newTriangle = new TriangleIndices(triangle.m_Indice0, triangle.m_Indice1, inVerticesList.Count);
						triangle.m_Indice1 = inVerticesList.Count;
						inTrianglesList.Add(newTriangle);
						inVerticesList.Add((v1 + v2) * 0.5f);
						modified = true;
					}
				}
				else if (side20 > maxSize)
				{
					// 20
					TriangleIndices newTriangle = new TriangleIndices(triangle.m_Indice0, triangle.m_Indice1, inVerticesList.Count);
					triangle.m_Indice0 = inVerticesList.Count;
					inTrianglesList.Add(newTriangle);
					inVerticesList.Add((v2 + v0) * 0.5f);
					modified = true;
				}
			}
		}
	}

	protected void UpdatePageUVCoodrinates(Vector3[] inVertices)
	{
		// Extra v range on each side so uv2 keeps the page's aspect. For width 1 and height 1.4,
		// uvBottom is 0.2 and v runs from -0.2 to 1.2, which is 1.4 UV units over 1.4 page units,
		// matching u.
		float uvBottom = (m_PageHeight / m_PageWidth - 1.0f) * 0.5f;
		
		// The primary UVs cover only u 0.36 to 1 across the page width and the full v range.
		UVMapping(m_UVs, inVertices, 0.36f, 1.0f, 0.0f, 1.0f);
		UVMapping(m_UVs2, inVertices, 0.0f, 1.0f, -uvBottom, 1.0f + uvBottom);
		
		m_Mesh.uv = m_UVs;
		m_Mesh.uv2 = m_UVs2;
	}

	/// <summary>
	/// Normalizes each vertex to 0..1 within the page rectangle and remaps it into the given UV
	/// rectangle, so the bottom-left corner lands on (inUVLeft, inUVBottom). The loop runs over the
	/// UV array, so inVertices must be at least as long.
	/// </summary>
	protected void UVMapping(Vector2[] inUVs, Vector3[] inVertices, float inUVLeft, float inUVRight, float inUVBottom, float inUVTop)
	{
		float uvWidth = inUVRight - inUVLeft;
		float uvHeight = inUVTop - inUVBottom;
		for (int i = 0, cnt = inUVs.Length; i < cnt; i++)
		{
			Vector3 v = inVertices[i];
			Vector2 uv = inUVs[i];
			uv.x = (v.x + m_PageWidthHalf) / m_PageWidth;
			uv.x = uv.x * uvWidth + inUVLeft;
			uv.y = (v.y + m_PageHeightHalf) / m_PageHeight;
			uv.y = uv.y * uvHeight + inUVBottom;
			inUVs[i] = uv;
		}
	}

	protected Mesh m_Mesh;

	/// <summary>
	/// Rest positions; m_Vertices is the working copy that FindAndSnapNearestVerticeOnUpEdge and
	/// Reset write.
	/// </summary>
	protected Vector3[] m_VerticesOrig;
	protected Vector3[] m_Vertices;
	protected Vector2[] m_UVs;
	protected Vector2[] m_UVs2;
	protected Vector3[] m_Normals;
	protected float m_PageWidth;
	protected float m_PageHeight;
	protected float m_PageWidthHalf;
	protected float m_PageHeightHalf;
	protected E_PageCut m_EPageCut;
	
	protected float m_NormalFactor;
	
	protected float m_ShadowIntensity;
	protected float m_ShadowIntensityCenter;
}
