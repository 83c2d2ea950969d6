/*
 * Bends a page mesh along the line between m_BisectorTop and m_BisectorBottom and places the page
 * so a chosen corner sits at a given point. SetControlCorner picks the corner, and
 * SetPageParameters moves and rotates the transform around it. UpdatePage then folds the vertices
 * lying past the bisector onto it, rebuilds UVs, mesh and normals, and fills the cut-line and
 * shadow values. All of this runs only while m_Reset is false.
 */
using UnityEngine;

public class ActivePage : PageBase
{
    public enum E_ControlCorner
    {
        E_CC_TL = 0,
        E_CC_TR = 1,
        E_CC_BL = 2,
        E_CC_BR = 3,
    }

    /// <summary>
    /// Selects the mesh vertex that SetPageParameters pins: TL uses vertex 2, TR vertex 3, BL
    /// vertex 1 and BR vertex 0.
    /// </summary>
    private E_ControlCorner m_EControlCorner = E_ControlCorner.E_CC_TR;
    private Vector3 m_ZBufferFix = new Vector3(0.0f, 0.0f, -0.0002f);

    public void SetControlCorner(E_ControlCorner inEControlCorner)
    {
        // Switching corners restores the unfolded vertices, so the new corner's vertex is read
        // from the flat page and not from the previous fold.
        if (m_EControlCorner != inEControlCorner)
        {
            m_Mesh.vertices = m_VerticesOrig;
            m_Mesh.RecalculateBounds();
        }

        m_EControlCorner = inEControlCorner;
    }

    public void SetZBufferFix(Vector3 inZBufferFix)
    {
        m_ZBufferFix = inZBufferFix;
    }

    public void SetPageParameters(Vector3 inCornerPos, float inCornerAngle)
    {
        // The corner-to-vertex mapping here must match the vertex layout of m_VerticesOrig.
        switch (m_EControlCorner)
        {
            case E_ControlCorner.E_CC_TL:
                TransformProcess(2, inCornerPos, inCornerAngle);
                break;
            case E_ControlCorner.E_CC_TR:
                TransformProcess(3, inCornerPos, inCornerAngle);
                break;
            case E_ControlCorner.E_CC_BL:
                TransformProcess(1, inCornerPos, inCornerAngle);
                break;
            case E_ControlCorner.E_CC_BR:
                TransformProcess(0, inCornerPos, inCornerAngle);
                break;
        }
    }

    private void TransformProcess(int inVeticeIndex, Vector3 inCornerPos, float inCornerAngle)
    {
        // Clearing local rotation first stops the previous call's RotateAround from adding to this
        // one.
        transform.localEulerAngles = Vector3.zero;
        
        Vector3 normal = transform.parent.TransformDirection(Vector3.forward);
        Vector3 vCorner = transform.TransformDirection(m_Mesh.vertices[inVeticeIndex]);
        // Takes the corner vertex offset into the parent's local axes. Dropping its depth keeps
        // the page on its layer.
        vCorner = transform.parent.InverseTransformDirection(vCorner);

        vCorner.z = 0.0f;

        // Moves the page so the corner vertex lands on inCornerPos. For example, a corner offset
        // of (1,0.5,0) and a target of (3,2,0) give position (2,1.5,-0.0002) with the default fix.
        transform.localPosition = inCornerPos - vCorner + m_ZBufferFix;
        // Turns about the parent's forward axis through the pinned corner, so the corner stays
        // fixed. The angle is given in radians.
        transform.RotateAround(transform.TransformPoint(m_Mesh.vertices[inVeticeIndex]), normal, inCornerAngle * Mathf.Rad2Deg);
    }

    public void UpdatePage()
    {
        if (!m_Reset)
        {
            bool intersection = false;
            Vector3 intersectionDownPoint = Vector3.zero;
            // Picks the side edge to test by which side of the parent the page is on: edge 0–3
            // when x is positive, edge 1–2 otherwise.
            if (0 < transform.localPosition.x)
            {
                intersectionDownPoint = BookHelper.LineIntersection(m_VerticesOrig[0], m_VerticesOrig[3], m_BisectorTop, m_BisectorBottom, ref intersection);

                if (intersection)
                {
                    // The hit only counts if it lies between the edge's end vertices in y.
                    if (intersectionDownPoint.y < m_VerticesOrig[0].y || intersectionDownPoint.y > m_VerticesOrig[3].y) 
                    {
                        intersection = false;
                    }
                }
            }
            else
            {
                intersectionDownPoint = BookHelper.LineIntersection(m_VerticesOrig[1], m_VerticesOrig[2], m_BisectorTop, m_BisectorBottom, ref intersection);

                if (intersection)
                {
                    if (intersectionDownPoint.y < m_VerticesOrig[1].y || intersectionDownPoint.y > m_VerticesOrig[2].y)
                    {
                        intersection = false;
                    }
                }
            }

            Vector3 lineDir = (m_BisectorTop - m_BisectorBottom).normalized;

            for (int i = 0, count = m_Vertices.Length; i < count; i++)
            {
                bool intersectionPointFound = false;
                Vector3 verticePoint = m_VerticesOrig[i];
                // The sign of this distance tells which side of the bisector a flat vertex lies
                // on. Only one side gets folded.
                float distance = BookHelper.PointDistanceToLine(verticePoint, m_BisectorBottom, lineDir);

                if ((int)m_EPageCut == (int)E_PageCut.E_PC_Right)
                {
                    if (0.0f < distance)
                    {
                        // Slides the vertex horizontally onto the bisector. If the side-edge hit
                        // exists and the result passes half the width, the vertex clamps to that
                        // hit.
                        verticePoint = BookHelper.LineIntersection(verticePoint, new Vector3(m_PageWidth, verticePoint.y), m_BisectorBottom, 
                                                                        m_BisectorTop, ref intersectionPointFound);

                        if ((intersection) && (verticePoint.x > m_PageWidthHalf))
                        {
                            verticePoint = intersectionDownPoint;
                        }
                    }
                }
                else
                {
                    if (0.0f > distance)
                    {
                        verticePoint = BookHelper.LineIntersection(verticePoint, new Vector3(-m_PageWidth, verticePoint.y), m_BisectorBottom, 
                                                                        m_BisectorTop, ref intersectionPointFound);

                        if ((intersection) && (verticePoint.x < -m_PageWidthHalf))
                        {
                            verticePoint = intersectionDownPoint;
                        }
                    }
                }

                // Vertices on the other side keep their flat positions.
                m_Vertices[i] = verticePoint;
            }
            
            if (intersection)
            {
                FindAndSnapNearestVerticeOnUpEdge(lineDir, intersectionDownPoint);
            }

            UpdatePageUVCoodrinates(m_Vertices);

            m_Mesh.vertices = m_Vertices;
            m_Mesh.RecalculateBounds();

            UpdateNormalsActivePage(lineDir);

            // This reuses intersection, overwriting the earlier edge test, which is no longer
            // needed at this point.
            Vector3 bottomLeft = BookHelper.LineIntersection(m_VerticesOrig[0], m_VerticesOrig[1], m_BisectorTop, m_BisectorBottom, ref intersection);
            Vector3 bottomRight = BookHelper.LineIntersection(m_VerticesOrig[2], m_VerticesOrig[3], m_BisectorTop, m_BisectorBottom, ref intersection);

            Vector3 cutLineDir = (bottomRight - bottomLeft).normalized;

            bottomLeft.x += m_VerticesOrig[1].x;
            // Turns x into a fraction of the bottom edge. For example, with vertex 1 at x=2,
            // vertex 0 at x=0 and a hit at x=-1, the result is (-1+2)/2 = 0.5.
            bottomLeft.x /= (m_VerticesOrig[1].x - m_VerticesOrig[0].x);

            // With a height of 1.5 and a width of 1, this y is (1.5-1)*-0.5 = -0.25.
            m_CutLineBase = new Vector2(bottomLeft.x, (m_PageHeight / m_PageWidth - 1.0f) * -0.5f);
            // Stores the perpendicular (-y, x) of the cut direction.
            m_CutLineDir = new Vector2(-cutLineDir.y, cutLineDir.x);

            m_ShadowParams = new Vector4(Mathf.Min(1.0f, m_ShadowIntensity + m_NormalFactor), m_ShadowIntensityCenter, 
                        m_ShadowGradientLenghtFactor, m_ShadowGradientLenghtFactor);

            // The centre shadow factor becomes 1 when the page lies on the same side as its
            // control corner: left corners with x<0, right corners with x>0.
            switch (m_EControlCorner)
            {
                case E_ControlCorner.E_CC_TL:
                    if (0.0f > transform.localPosition.x)
                    {
                        m_ShadowParams.y = 1.0f;
                    }
                    break;
                case E_ControlCorner.E_CC_TR:
                    if (0.0f < transform.localPosition.x)
                    {
                        m_ShadowParams.y = 1.0f;
                    }
                    break;
                case E_ControlCorner.E_CC_BL:
                    if (0.0f > transform.localPosition.x)
                    {
                        m_ShadowParams.y = 1.0f;
                    }
                    break;
                case E_ControlCorner.E_CC_BR:
                    if (0.0f < transform.localPosition.x)
                    {
                        m_ShadowParams.y = 1.0f;
                    }
                    break;
            }

            if (0.0f > transform.localPosition.x)
            {
                m_CutLineBaseCenter = new Vector2(1.0f, 0.0f);
            }
            else
            {
                m_CutLineBaseCenter = new Vector2(0.0f, 0.0f);
            }
            
            m_CutLineDirCenter = new Vector2(-1.0f, 0.0f);
        }
    }

    private void UpdateNormalsActivePage(Vector3 inLineDir)
    {
        // Normals are rewritten only when the tessellation factor is above 3. Otherwise the mesh
        // keeps its current normals.
        if (3.0f < m_PageTessellationFactor)
        {
            Vector3 bottomNormal = new Vector3(0.0f, 0.0f, -1.0f);
            // The top normal blends from -X toward -Z by the shadow intensity. An intensity of 0
            // gives fully sideways, and 1 gives flat.
            Vector3 topNormal = Vector3.Slerp(new Vector3(-1.0f, 0.0f, 0.0f), bottomNormal, m_ShadowIntensity);
            // The sign is flipped for right cuts, so the blended side is the one opposite the
            // folded vertices.
            float normalDir = (int)m_EPageCut == (int)E_PageCut.E_PC_Right ? -1.0f : 1.0f;
            float gradientLength = m_PageWidth * m_ShadowGradientLenghtFactor;

            for (int i = 0, count = m_Vertices.Length; i < count; i++)
            {
                float distance = normalDir * BookHelper.PointDistanceToLine(m_Vertices[i], m_BisectorBottom, inLineDir);

                // Vertices with negative signed distance keep whatever m_Normals already holds.
                // For example, with a width of 2 and a factor of 0.25 the gradient spans 0.5, and
                // a distance of 0.25 blends halfway.
                if (0.0f <= distance)
                {
                    if (gradientLength > distance)
                    {
                        m_Normals[i] = Vector3.Slerp(topNormal, bottomNormal, distance / gradientLength).normalized;
                    }
                    else
                    {
                        m_Normals[i] = bottomNormal;           
                    }
                }
            }

            m_Mesh.normals = m_Normals;
        }
    }

    public override void Reset()
    {
        base.Reset();
        
        // Shadow parameters are reset only when the base reset leaves m_Reset false.
        if (false == m_Reset)
        {
            m_ShadowParams = new Vector4(1.0f, 1.0f, m_ShadowGradientLenghtFactor, m_ShadowGradientLenghtFactor);
        }
    }
}
