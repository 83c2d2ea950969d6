using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alternative light maps for some of the model's renderers, kept at "&lt;model&gt;/_LightMaps/&lt;name&gt;".
/// The default map lights the model as built; an active map lights it where a group of parts is
/// placed; the animation maps are switched by animation events.
/// </summary>
public class LightMapSet : MonoBehaviour
{
	const string lightMapProperty = "_LightMap";

	public	List<Renderer>	Renderers		= new List<Renderer>();
	public	Texture			DefaultLightMap;
	public	Texture			ActiveLightMap;
	public	List<Texture>	AnimLightMaps	= new List<Texture>();

	Texture	m_Current;
	Texture	m_BeforeAnimation;

	public void SetDefaultLightMap()
	{
		Apply(Renderers, DefaultLightMap);
		m_Current = DefaultLightMap;
	}

	/// <summary>
	/// The renderers of the group's parts get the active map, or the default one again.
	/// </summary>
	public void SetActiveLightMap(Group group, bool active)
	{
		if (group == null)
		{
			return;
		}
		List<Renderer> renderers = Renderers.FindAll(r => r != null && group.parts.Contains(r.gameObject.GetFirstComponentUpward<Part>()));
		Apply(renderers, active ? ActiveLightMap : DefaultLightMap);
	}

	public void SetAnimLightMap(int index)
	{
		if (index < 0 || index >= AnimLightMaps.Count)
		{
			return;
		}
		if (m_BeforeAnimation == null)
		{
			m_BeforeAnimation = m_Current != null ? m_Current : DefaultLightMap;
		}
		Apply(Renderers, AnimLightMaps[index]);
		m_Current = AnimLightMaps[index];
	}

	public void ResetAnimationLightMap()
	{
		if (m_BeforeAnimation == null)
		{
			return;
		}
		Apply(Renderers, m_BeforeAnimation);
		m_Current = m_BeforeAnimation;
		m_BeforeAnimation = null;
	}

	static void Apply(List<Renderer> renderers, Texture lightMap)
	{
		for (int i = 0; i < renderers.Count; ++i)
		{
			if (renderers[i] == null)
			{
				continue;
			}
			Material[] materials = renderers[i].sharedMaterials;
			for (int j = 0; j < materials.Length; ++j)
			{
				if (materials[j] != null)
				{
					materials[j].SetTexture(lightMapProperty, lightMap);
				}
			}
		}
	}
}
