// The start's part of a GUI that takes taps through OnMouseDown/OnMouseUp: the engine sends those to the collider under
// the finger as the main camera sees it, and the GUI is drawn over whatever that camera shows, so the colliders of a GUI
// that no camera carries keep their cells in front of the main camera as the player turns it.
using System.Collections.Generic;
using UnityEngine;

public class TapCells : MonoBehaviour
{
	readonly List<Transform> m_Objects = new List<Transform>();
	readonly List<Vector3> m_Cells = new List<Vector3>();

	/// <summary>
	/// Keeps the object at the cell, a point in the main camera's space; parents are added before their children.
	/// </summary>
	public void Add(Transform go, Vector3 cell)
	{
		m_Objects.Add(go);
		m_Cells.Add(cell);
		LateUpdate();
	}

	void LateUpdate()
	{
		Camera camera = Camera.main;
		for (int i = 0; camera != null && i < m_Objects.Count; i++)
		{
			m_Objects[i].position = camera.transform.TransformPoint(m_Cells[i]);
		}
	}
}
