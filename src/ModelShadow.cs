using UnityEngine;

/// <summary>
/// The shadow a ShadowCaster throws: what it is cast from, how far it reaches and how light it is.
/// Drawing the shadow is the renderer's job.
/// </summary>
public class ModelShadow : MonoBehaviour
{
	/// <summary>
	/// 1 draws the shadow at full strength, 0 makes it vanish.
	/// </summary>
	public	float	lightnessMod	= 1.0f;

	Model	m_Model;
	Group	m_Group;
	float	m_CastingDistance;

	/// <summary>
	/// (null, null) clears the target.
	/// </summary>
	public void SetTarget(Model model, Group group)
	{
		m_Model	= model;
		m_Group	= group;
	}

	public void SetCastingDistance(float distance)
	{
		m_CastingDistance = distance;
	}
}
