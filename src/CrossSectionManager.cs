using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the model's cross section (the first CrossSection below it). Showing it
/// deactivates the objects the cut takes away, together with the meshes injected beside them
/// (placed tap points).
/// </summary>
public class CrossSectionManager : MonoBehaviour
{
	CrossSection					m_Active;
	Dictionary<GameObject, List<GameObject>>
									m_Injected	= new Dictionary<GameObject, List<GameObject>>();

	public	bool			isShown				{ get; private set; }
	public	bool			isAvailable			{ get { return m_Active != null; } }
	public	CrossSection	activeCrossSection	{ get { return m_Active; } }

	void Awake()
	{
		m_Active = GetComponentInChildren<CrossSection>();
	}

	public void ShowCrossSection(bool show)
	{
		if (m_Active == null)
		{
			return;
		}
		isShown = show;
		for (int i = 0; i < m_Active.ObjectsToHide.Count; ++i)
		{
			GameObject hidden = m_Active.ObjectsToHide[i];
			if (hidden == null)
			{
				continue;
			}
			hidden.SetActive(!show);
			List<GameObject> extras;
			if (m_Injected.TryGetValue(hidden, out extras))
			{
				for (int j = 0; j < extras.Count; ++j)
				{
					if (extras[j] != null)
					{
						extras[j].SetActive(!show);
					}
				}
			}
		}

		Model model = Game.Instance.Model;
		if (model != null && model.CrossSectionChanged != null)
		{
			model.CrossSectionChanged(show ? m_Active : null);
		}
	}

	/// <summary>
	/// The materials of everything the cut takes away; they must stay separate materials.
	/// </summary>
	public List<Material> GetMaterialsToHide()
	{
		List<Material> materials = new List<Material>();
		if (m_Active == null)
		{
			return materials;
		}
		for (int i = 0; i < m_Active.ObjectsToHide.Count; ++i)
		{
			if (m_Active.ObjectsToHide[i] == null)
			{
				continue;
			}
			Renderer[] renderers = m_Active.ObjectsToHide[i].GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < renderers.Length; ++j)
			{
				Material[] shared = renderers[j].sharedMaterials;
				for (int k = 0; k < shared.Length; ++k)
				{
					if (shared[k] != null && !materials.Contains(shared[k]))
					{
						materials.Add(shared[k]);
					}
				}
			}
		}
		return materials;
	}

	/// <summary>
	/// From now on the extra object is hidden wherever the existing one is.
	/// </summary>
	public void InjectObjectToHide(GameObject existing, GameObject extra)
	{
		List<GameObject> extras;
		if (!m_Injected.TryGetValue(existing, out extras))
		{
			extras = new List<GameObject>();
			m_Injected.Add(existing, extras);
		}
		extras.Add(extra);
		if (isShown && m_Active.ObjectsToHide.Contains(existing))
		{
			extra.SetActive(false);
		}
	}

	public void ResetInjection()
	{
		m_Injected.Clear();
	}
}
