/*
 * Draws a rectangular shadow frame around a book page as a 14-vertex ring and reshapes its left
 * part when a page is cut along a line. InitBackground must run first: it builds the mesh, keeps
 * an unchanged copy of the vertices and assigns the mesh to the MeshFilter. CutPage stores the cut
 * line in local space and flags a one-time rebuild. ResetShadow either restores the frame, shifts
 * its left column right by half the width, or starts an animated slide back. UpdateBackground
 * performs whichever change is pending each time it is called and uploads the shared vertex array.
 */
using UnityEngine;
using System.Collections.Generic;

public class BookBackground : MonoBehaviour
{
	/// <summary>
	/// Open shows the full frame and Close has the left column shifted right by half the width.
	/// NeedOpen animates from Close to Open. Undefined is set by every cut, so the next
	/// ResetShadow(true) restores the frame without animation.
	/// </summary>
	private enum E_ShadowState
	{
		E_SS_Open,
		E_SS_Close,
		E_SS_NeedOpen,
		E_SS_Undefined
	}
	
	/// <summary>
	/// Turned into a normal tilt in InitBackground: 0.8 gives a blend factor of 0.2 between -Z and
	/// -X for the inner vertices.
	/// </summary>
	public float m_ShadowIntensity = 0.8f;
	
	/// <summary>
	/// Percentage of the book width used as the border thickness; 1.0 with a bounds width of 2
	/// gives 0.02 units.
	/// </summary>
	public float m_ShadowWidth = 1.0f;
	private float m_ShadowWidthSize = 0.05f;
	
	private Mesh m_Mesh;	
	private Vector3[] m_Vertices;
	/// <summary>
	/// Holds the layout from InitBackground and is written nowhere else, so every cut, reset and
	/// animation step starts from it.
	/// </summary>
	private Vector3[] m_VerticesOrig;
	/// <summary>
	/// Diagonal of a square border cell, sqrt(2) times the border width, used to place outer corner
	/// vertices next to a cut.
	/// </summary>
	private float m_ShadowCornerLength = 0.0f;
	
	
	private float m_Width;
	private float m_Height;
	private float m_WidthOut;
	private float m_HeightOut;
	private float m_WidthHalf;
	private float m_HeightHalf;
	private float m_WidthOutHalf;
	private float m_HeightOutHalf;
	
	private Vector3 m_BisectorTop = Vector3.zero;
	private Vector3 m_BisectorBottom = Vector3.zero;
	
	/// <summary>
	/// Horizontal offset of the left column during the NeedOpen animation.
	/// </summary>
	private float m_LeftSideShift = 0.0f;
	
	/// <summary>
	/// Set by CutPage, or by ResetShadow(true) when leaving Close. Cleared after one cut rebuild
	/// and at the start of every ResetShadow.
	/// </summary>
	private bool m_DoUpdate;
	
	private E_ShadowState m_EShadowState = E_ShadowState.E_SS_Undefined;
	
	public void
	InitBackground (Bounds inBookBounds)
	{
		m_ShadowWidthSize = m_ShadowWidth * 0.01f * inBookBounds.size.x;
	
		// The inner rectangle is 0.1% smaller than the bounds, and the outer one adds the border
		// on every side.
		m_Width = inBookBounds.size.x * 0.999f;
		m_Height = inBookBounds.size.y * 0.999f;
		m_WidthOut = m_Width + m_ShadowWidthSize * 2.0f;
		m_HeightOut = m_Height + m_ShadowWidthSize * 2.0f;
		m_WidthHalf = m_Width * 0.5f;
		m_HeightHalf = m_Height * 0.5f;
		m_WidthOutHalf = m_WidthOut * 0.5f;
		m_HeightOutHalf = m_HeightOut * 0.5f;
		
		m_ShadowCornerLength = Mathf.Sqrt (m_ShadowWidthSize * m_ShadowWidthSize + m_ShadowWidthSize * m_ShadowWidthSize);
		
		// Even indices lie on the outer rectangle and odd ones on the inner one, in pairs running
		// from the top-left corner down the left side, along the bottom, up the right side and
		// back along the top; indices 0 to 5 form the left column that cuts and resets move.
		m_Vertices = new Vector3[14];
		m_Vertices[0] = new Vector3(-m_WidthOutHalf, m_HeightOutHalf);
		m_Vertices[1] = new Vector3(-m_WidthHalf, m_HeightHalf);
		m_Vertices[2] = new Vector3(-m_WidthOutHalf, 0.0f);
		m_Vertices[3] = new Vector3(-m_WidthHalf, 0.0f);
		m_Vertices[4] = new Vector3(-m_WidthOutHalf, -m_HeightOutHalf);
		m_Vertices[5] = new Vector3(-m_WidthHalf, -m_HeightHalf);
		m_Vertices[6] = new Vector3(0.0f, -m_HeightOutHalf);
		m_Vertices[7] = new Vector3(0.0f, -m_HeightHalf);
		m_Vertices[8] = new Vector3(m_WidthOutHalf, -m_HeightOutHalf);
		m_Vertices[9] = new Vector3(m_WidthHalf, -m_HeightHalf);
		m_Vertices[10] = new Vector3(m_WidthOutHalf, m_HeightOutHalf);
		m_Vertices[11] = new Vector3(m_WidthHalf, m_HeightHalf);
		m_Vertices[12] = new Vector3(0.0f, m_HeightOutHalf);
		m_Vertices[13] = new Vector3(0.0f, m_HeightHalf);
		
		m_VerticesOrig = new Vector3[m_Vertices.Length];
		m_Vertices.CopyTo(m_VerticesOrig, 0);
		
		// Each pair of triangles fills the quad between two consecutive outer/inner pairs, and the
		// last two close the ring between pair 12–13 and pair 0–1.
		int[] triangles = new int[] {
			0, 1, 2,
			2, 1, 3,
			2, 5, 4,
			5, 2, 3,
			4, 5, 6,
			6, 5, 7,
			6, 9, 8,
			6, 7, 9,
			8, 9, 11,
			11, 10, 8,
			11, 13, 12,
			12, 10, 11,
			12, 1, 0,
			1, 12, 13
		};
		BookHelper.RevertTriangles(triangles);
		
		float normalFactor = 1.0f - m_ShadowIntensity;
		Vector3 normalUp = new Vector3(-1.0f, 0.0f, 0.0f);
		Vector3 normalDown = Vector3.Slerp(new Vector3(0.0f, 0.0f, -1.0f), normalUp, normalFactor).normalized;
		
		// Outer (even) vertices get normalUp and inner (odd) ones normalDown, which relies on the
		// even/odd layout above.
		Vector3[] normals = new Vector3[m_Vertices.Length];
		for (int i = 0, l = normals.Length; i < l; i++)
		{
			if (0 == i % 2)
			{
				normals[i] = normalUp;
			}
			else
			{
				normals[i] = normalDown;
			}
		}
		
		Vector4[] tangents = new Vector4[m_Vertices.Length];
		for (int i = 0, l = tangents.Length; i < l; i++)
		{
			tangents[i] = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
		}
			
		// UVs are relative to the inner rectangle, so inner vertices map to 0..1 and outer ones
		// fall slightly outside; with size.x 2 the outer left u is about -0.01.
		Vector2[] uvs = new Vector2[m_Vertices.Length];
		for (int i = 0, l = uvs.Length; i < l; i++)
		{
			Vector3 pw = m_Vertices[i];
			Vector2 puv = uvs[i];
			puv.x = ( pw.x + m_WidthHalf ) / m_Width;
			puv.y = ( pw.y + m_HeightHalf ) / m_Height;
			uvs[i] = puv;
		}

		m_Mesh = new Mesh();
		m_Mesh.vertices = m_Vertices;
		m_Mesh.triangles = triangles;
		m_Mesh.tangents = tangents;
		m_Mesh.normals = normals;
		m_Mesh.uv = uvs;
		m_Mesh.name = "BookBackground";
		m_Mesh.RecalculateBounds();
		
		// Requires a MeshFilter on the same GameObject.
		MeshFilter filter = GetComponent<MeshFilter>();
		filter.mesh = m_Mesh;
	}
	
	public void
	UpdateBackground ()
	{
		if (m_DoUpdate)
		{
			// Eases the left column back by 60% of the remaining shift per call. Starting from a
			// half width of 1, it drops below 0.01 on the sixth call, and ResetShadow(true) then
			// sees NeedOpen and snaps to the original layout as Open.
			if (m_EShadowState == E_ShadowState.E_SS_NeedOpen)
			{
				m_LeftSideShift += (0.0f - m_LeftSideShift) * 0.6f;
								
				for (int i = 0; i < 6; ++i)
				{
					m_Vertices[i].x = m_VerticesOrig[i].x + m_LeftSideShift;
				}
				
				m_Mesh.vertices = m_Vertices;
				
				if (m_LeftSideShift < 0.01f)
				{
					ResetShadow(true);
				}
			}
			else
			{
				// Intersects the cut line with the inner left, top and bottom edges, and treats an
				// intersection outside its edge segment as a miss.
				bool hit = false;
				
				Vector3 ctm = Vector3.zero;
				
				ctm = BookHelper.LineIntersection(m_VerticesOrig[1], m_VerticesOrig[5], m_BisectorTop, m_BisectorBottom, ref hit);
				if (hit)
				{
					if ((ctm.y > m_VerticesOrig[1].y) || (ctm.y < m_VerticesOrig[5].y))
					{
						hit = false;
					}
				}
				
				bool hitb1 = false;
				
				Vector3 itm = Vector3.zero;
				
				itm = BookHelper.LineIntersection(m_VerticesOrig[1], m_VerticesOrig[11], m_BisectorTop, m_BisectorBottom, ref hitb1);
				if (hitb1)
				{
					if ((itm.x < m_VerticesOrig[1].x) || (itm.x > m_VerticesOrig[11].x))
					{
						hitb1 = false;
					}
				}
				
				bool hitb2 = false;
				
				Vector3 itb = Vector3.zero;
				
				itb = BookHelper.LineIntersection(m_VerticesOrig[5], m_VerticesOrig[9], m_BisectorTop, m_BisectorBottom, ref hitb2);
				if (hitb2)
				{
					if ((itb.x < m_VerticesOrig[5].x) || (itb.x > m_VerticesOrig[9].x))
					{
						hitb2 = false;
					}
				}

				Vector3 b0 = m_BisectorBottom;
				
				Vector3 dirTopBottom = m_BisectorTop - m_BisectorBottom;
				Vector3 lineDir = dirTopBottom.normalized;
				// When the cut crosses the left edge, pair 2–3 moves to that crossing. The corner
				// pair on the side where the line also crosses the top (otherwise the bottom)
				// moves to that second crossing, with its outer vertex kept on the outer edge.
				if (hit)
				{
					if (hitb1)
					{
						m_Vertices[1] = itm;
						// Setting y to the border width lands vertex 0 on the outer top edge,
						// because itm lies on the inner top edge; x follows the direction halfway
						// between the line and -X.
						m_Vertices[0] = (lineDir + Vector3.left).normalized * m_ShadowCornerLength;
						m_Vertices[0].y = m_ShadowWidthSize;
						m_Vertices[0] = m_Vertices[0] + itm;
						m_Vertices[3] = ctm;
						m_Vertices[2] = m_Vertices[3] + BookHelper.LineNormal3(b0, lineDir) * m_ShadowWidthSize;
						m_Vertices[5] = m_VerticesOrig[5];
						m_Vertices[4] = m_VerticesOrig[4];
					}
					else
					{
						m_Vertices[1] = m_VerticesOrig[1];
						m_Vertices[0] = m_VerticesOrig[0];
						m_Vertices[3] = ctm;
						m_Vertices[2] = m_Vertices[3] + BookHelper.LineNormal3(b0, lineDir) * m_ShadowWidthSize;
						m_Vertices[5] = itb;
						m_Vertices[4] = (lineDir + Vector3.right).normalized * -m_ShadowCornerLength;
						m_Vertices[4].y = -m_ShadowWidthSize;
						m_Vertices[4] = m_Vertices[4] + itb;
					}
					
					// Keeps vertex 2 on the outer left edge, so only its height comes from the
					// line normal.
					m_Vertices[2].x = m_VerticesOrig[2].x;
				}
				else
				{
					// When the line misses the left edge, pairs 0–1 and 4–5 move to the top and
					// bottom crossings. Pair 2–3 joins the top crossing when the line leans left
					// going up, and the bottom crossing otherwise.
					m_Vertices[1] = itm;
					m_Vertices[0] = (lineDir + Vector3.left).normalized * m_ShadowCornerLength;
					m_Vertices[0].y = m_ShadowWidthSize;
					m_Vertices[0] = m_Vertices[0] + itm;
					if (m_BisectorTop.x < m_BisectorBottom.x)
					{
						m_Vertices[3] = itm;
						m_Vertices[2] = m_Vertices[3] + BookHelper.LineNormal3(b0, lineDir) * m_ShadowWidthSize;
					}
					else
					{
						m_Vertices[3] = itb;
						m_Vertices[2] = m_Vertices[3] + BookHelper.LineNormal3(b0, lineDir) * m_ShadowWidthSize;
					}
					m_Vertices[5] = itb;
					m_Vertices[4] = (lineDir + Vector3.right).normalized * -m_ShadowCornerLength;
					m_Vertices[4].y = -m_ShadowWidthSize;
					m_Vertices[4] = m_Vertices[4] + itb;
				}
				
				m_Mesh.vertices = m_Vertices;
				// A cut is rebuilt only once per CutPage call.
				m_DoUpdate = false;
			}
		}
	}
	
	public void
	CutPage (Vector3 inT0Bisector, Vector3 inT1Bisector)
	{
		// Works in this object's local space, the same space as the vertices.
		Vector3 t0 = transform.InverseTransformPoint(inT0Bisector);
		Vector3 t1 = transform.InverseTransformPoint(inT1Bisector);
		
		Vector3 bisector = Vector3.up;
		Vector3 middle = (t0 + t1) * 0.5f;
		// Orients the direction so its y is never negative, which makes m_BisectorTop the upper
		// end.
		if (t0.y > t1.y)
		{
			Vector3 dir = t0 - t1;
			bisector = dir.normalized;
		}
		else
		{
			bisector = (t1 - t0).normalized;
		}
		
		// Extends the line two heights each way from the midpoint so that it spans the whole
		// frame.
		m_BisectorTop = middle + bisector * 2.0f * m_Height;
		m_BisectorBottom = middle - bisector * 2.0f * m_Height;
		
		m_EShadowState = E_ShadowState.E_SS_Undefined;
		m_DoUpdate = true;
	}
	
	public void
	ResetShadow (bool inMaxSize)
	{
		// Clearing this first cancels any pending cut rebuild.
		m_DoUpdate = false;
		if (inMaxSize)
		{
			if (m_EShadowState != E_ShadowState.E_SS_Open)
			{
				// From Close, the left column starts at the closed offset and slides back through
				// UpdateBackground. From Undefined or NeedOpen, the frame is restored at once.
				// Open is left as is.
				if (m_EShadowState == E_ShadowState.E_SS_Close)
				{
					m_EShadowState = E_ShadowState.E_SS_NeedOpen;
					m_LeftSideShift = m_WidthHalf;
					m_DoUpdate = true;
				}
				else
				{
					m_EShadowState = E_ShadowState.E_SS_Open;
					m_VerticesOrig.CopyTo(m_Vertices, 0);
					m_Mesh.vertices = m_Vertices;
				}
			}
		}
		else
		{
			// Restores the original layout and shifts vertices 0–5 right by half the width;
			// further calls while in Close do nothing.
			if (m_EShadowState != E_ShadowState.E_SS_Close)
			{
				m_EShadowState = E_ShadowState.E_SS_Close;
				m_VerticesOrig.CopyTo(m_Vertices, 0);
				for (int i = 0; i < 6; ++i)
				{
					m_Vertices[i].x += m_WidthHalf;
				}
				m_Mesh.vertices = m_Vertices;
			}
		}
	}
}
