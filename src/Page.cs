/*
 * Reshapes a page mesh along the cut line while the page is not being reset. Vertices on one side
 * of the line are pulled sideways onto it, and then UVs, bounds and normals are refreshed. The cut
 * line and shadow settings are stored in page-relative form, and the sign of the page's local x
 * picks which edges are used.
 */
using UnityEngine;

public class Page : PageBase
{
	public void
	UpdatePage()
	{
		if (!m_Reset)
		{
			bool hitb = false;
			
			Vector3 bm = Vector3.zero;
			// Negative local x tests the edge through vertices 0 and 3, and otherwise the edge
			// through 1 and 2; a crossing outside that edge's y range counts as a miss.
			if (0.0f > transform.localPosition.x)
			{
				bm = BookHelper.LineIntersection(m_VerticesOrig[0], m_VerticesOrig[3], m_BisectorTop, m_BisectorBottom, ref hitb);
				if (hitb)
				{
					if ((bm.y < m_VerticesOrig[0].y) || (bm.y > m_VerticesOrig[3].y))
					{
						hitb = false;
					}
				}
			}
			else
			{
				bm = BookHelper.LineIntersection(m_VerticesOrig[1], m_VerticesOrig[2], m_BisectorTop, m_BisectorBottom, ref hitb);
				if (hitb)
				{
					if ((bm.y < m_VerticesOrig[1].y) || (bm.y > m_VerticesOrig[2].y))
					{
						hitb = false;
					}
				}
			}
			
			Vector3 dirTopBottom = m_BisectorTop - m_BisectorBottom;
			Vector3 lineDir = dirTopBottom.normalized;
			
			bool left = (0.0f < transform.localPosition.x) ? true : false;
			for (int i = 0, l = m_Vertices.Length; i < l; i++)
			{
				bool hit = false;
				
				Vector3 pw = m_VerticesOrig[i];
				float odl = BookHelper.PointDistanceToLine(pw, m_BisectorBottom, lineDir);
				
				//cut page on outlines
				if (E_PageCut.E_PC_Right == m_EPageCut)
				{
					// Vertices on the positive side move along their own row onto the line. If
					// that point lies past half the page width, local x is positive and the edge
					// was hit, the vertex goes to the edge crossing instead.
					if (0.0f < odl)
					{
						pw = BookHelper.LineIntersection(pw, new Vector3(m_PageWidth, pw.y),
															m_BisectorBottom, m_BisectorTop, ref hit);
						if (hitb)
						{
							if (pw.x > m_PageWidthHalf)
							{
								if (left)
								{
									pw = bm;
								}
							}
						}
					}
				}
				else
				{
					if (0.0f > odl)
					{
						pw = BookHelper.LineIntersection(pw, new Vector3(-m_PageWidth, pw.y),
															m_BisectorBottom, m_BisectorTop, ref hit);
						if (hitb)
						{
							if ((-m_PageWidthHalf > pw.x) && (!left))
							{
								pw = bm;
							}
						}
					}
				}
				
				m_Vertices[i] = pw;
			}
			
			if (hitb)
			{
				FindAndSnapNearestVerticeOnUpEdge(lineDir, bm);
			}
			
			UpdatePageUVCoodrinates(m_Vertices);
			m_Mesh.vertices = m_Vertices;
			m_Mesh.RecalculateBounds();
			UpdateNormals(lineDir);
			
			Vector3 b1 = BookHelper.LineIntersection(m_VerticesOrig[0], m_VerticesOrig[1], m_BisectorTop, m_BisectorBottom, ref hitb);
			Vector3 b2 = BookHelper.LineIntersection(m_VerticesOrig[2], m_VerticesOrig[3], m_BisectorTop, m_BisectorBottom, ref hitb);
			
			Vector3 dirCutLine = b2 - b1;
			Vector3 lineDirCut = dirCutLine.normalized;
			
			// Turns the crossing with the 0–1 edge into a fraction: with vertex 0 at x -1 and
			// vertex 1 at x 1, a crossing at x 0 gives 0.5.
			b1.x = b1.x + m_VerticesOrig[1].x;
			b1.x = b1.x / (m_VerticesOrig[1].x - m_VerticesOrig[0].x);
			
			// The y base is zero for a square page and -0.25 for a page 1.5 times as tall as it is
			// wide.
			m_CutLineBase = new Vector2(b1.x, (m_PageHeight / m_PageWidth - 1.0f) * -0.5f);
			m_CutLineDir = new Vector2(-lineDirCut.y, lineDirCut.x);
			
			if (0.0f > transform.localPosition.x)
			{
				m_CutLineBaseCenter = new Vector2(1.0f, 0.0f);
			}
			else
			{
				m_CutLineBaseCenter = new Vector2(0.0f, 0.0f);
			}
					
			m_CutLineDirCenter = new Vector2(-1.0f, 0.0f);

			m_ShadowParams = new Vector4(Mathf.Min(1.0f, m_ShadowIntensity + m_NormalFactor), m_ShadowIntensityCenter, m_ShadowGradientLenghtFactor, m_ShadowGradientLenghtFactor);
		}
	}
}
