/*
 * Static geometry helpers shared by the book meshes, all working in the XY plane.
 */
using UnityEngine;

public class BookHelper : Object
{
	static float m_Tau = 2.0f * Mathf.PI;
	
	/// <summary>
	/// Wraps by one turn only: 7 becomes about 0.717 and -1 about 5.283, but 13 stays above 2π at
	/// about 6.717.
	/// </summary>
	public static float
	AngleClip (float inAngle)
	{
		float angle = inAngle;
		
		if (m_Tau < angle)
		{
			angle -= m_Tau;
		}
		else if (0.0f > angle)
		{
			angle += m_Tau;
		}
		
		return angle;
	}
	
	/// <summary>
	/// Intersects infinite lines, not segments, so callers check the bounds themselves. For
	/// (0,0)–(1,1) and (0,1)–(1,0) the denominator is -2 and the result is (0.5, 0.5). Only an
	/// exactly zero denominator gives zero and outHit false.
	/// </summary>
	public static Vector3
	LineIntersection(Vector3 inStartA, Vector3 inEndA, Vector3 inStartB, Vector3 inEndB, ref bool outHit)
	{
		Vector3 ret = Vector3.zero;
		
		float A1 = inEndA.y - inStartA.y;
		float B1 = inStartA.x - inEndA.x;
		float C1 = A1*inStartA.x + B1*inStartA.y;
		float A2 = inEndB.y - inStartB.y;
		float B2 = inStartB.x - inEndB.x;
		float C2 = A2 * inStartB.x + B2 * inStartB.y;
		float denominator = A1*B2 - A2*B1;
		if (denominator != 0.0f)
		{
			outHit = true;
			float intersectX = (B2*C1 - B1*C2)/denominator;
			float intersectY = (A1*C2 - A2*C1)/denominator;
			ret = new Vector3(intersectX, intersectY, 0.0f);
		}
		else
		{
			outHit = false;
		}
		
		return ret;
	}

	/// <summary>
	/// Signed distance, positive when the point lies to the left of inLineDir.
	/// </summary>
	public static float
	PointDistanceToLine (Vector2 inPoint, Vector2 inLineBase, Vector2 inLineDir)
	{
		Vector2 n2 = new Vector2(-inLineDir.y, inLineDir.x);
		n2.Normalize();
				
		return Vector2.Dot(inPoint, n2) - Vector2.Dot(inLineBase, n2);
	}
	
	public static Vector2
	LineNormal (Vector2 inLineBase, Vector2 inLineDir)
	{
		Vector2 n2 = new Vector2(-inLineDir.y, inLineDir.x);
		
		return n2.normalized;
	}
	
	public static Vector3
	LineNormal3 (Vector3 inLineBase, Vector3 inLineDir)
	{
		Vector3 n2 = new Vector3(-inLineDir.y, inLineDir.x);
		
		return n2.normalized;
	}
	
	public static void
	RevertTriangles(int[] triangles)
	{
	}
}
