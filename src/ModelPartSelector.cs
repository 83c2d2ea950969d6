using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the part of the model under a screen point: the placed, visible parts whose renderers the
/// view ray meets, nearest to the camera first. It also runs the shine and paint-preview effects
/// on materials.
/// </summary>
public class ModelPartSelector : MonoBehaviour
{
	/// <summary>
	/// A box around a transform whose on-screen visibility is measured (tap points).
	/// </summary>
	public class AdditionalBound
	{
		public	Transform	m_Transform;
		public	Vector3		m_Size;
		public	int			m_VisiblePixels;
	}

	const float	SHINE_DURATION	= 1.0f;

	class Shine
	{
		public	Material	m_Material;
		public	float		m_EndTime;
	}

	class Preview
	{
		public	Material	m_Target;
		public	Material	m_Backup;
	}

	List<Shine>			m_Shines		= new List<Shine>();
	List<Preview>		m_Previews		= new List<Preview>();

	/// <summary>
	/// In VR the ray comes from the centre camera of the stereo rig, which is Camera.main.
	/// </summary>
	public	bool	CardboardMode	{ get; set; }

	Model	model	{ get { return Game.Instance.Model; } }

	Camera	scanCamera
	{
		get
		{
			if (CardboardMode || GameCamera.Instance == null)
			{
				return Camera.main;
			}
			return GameCamera.Instance.WorldCamera;
		}
	}

	void Update()
	{
		for (int i = m_Shines.Count - 1; i >= 0; --i)
		{
			Shine shine = m_Shines[i];
			if (shine.m_Material == null || Time.time >= shine.m_EndTime)
			{
				if (shine.m_Material != null)
				{
					shine.m_Material.SetFloat("_Shine", 0.0f);
				}
				m_Shines.RemoveAt(i);
				continue;
			}
			float left = (shine.m_EndTime - Time.time) / SHINE_DURATION;
			shine.m_Material.SetFloat("_Shine", Mathf.Sin(left * Mathf.PI));
		}
	}

	#region Scan

	/// <summary>
	/// The parts are looked up when a pick is asked for, whatever the stage, so nothing has to be
	/// rendered ahead.
	/// </summary>
	public void PrepareRenderTextureForAreaScan(E_AreaScanStages stage)
	{
	}

	/// <summary>
	/// Picks follow the parts as they are now, so there is nothing to capture.
	/// </summary>
	public void PrepareMonzoModelCurrentVisibility(Group group)
	{
	}

	public Part GetClosestPart(Vector3 screenPos, out SubPart subPart, out int materialIndex)
	{
		Vector3 worldPos;
		return GetClosestPartAndWorldPos(screenPos, out subPart, out materialIndex, out worldPos);
	}

	/// <summary>
	/// The placed, visible part nearest to the camera along the ray through the screen point; the
	/// world position is where the ray meets that part's bounds. The material index is the first
	/// slot of the part or subpart that was met.
	/// </summary>
	public Part GetClosestPartAndWorldPos(Vector2 screenPos, out SubPart subPart, out int materialIndex, out Vector3 worldPos)
	{
		subPart			= null;
		materialIndex	= -1;
		worldPos		= Vector3.zero;

		Camera camera = scanCamera;
		if (camera == null || model == null || model.WorkGroup == null)
		{
			return null;
		}

		Ray		ray			= camera.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0.0f));
		Part	closest		= null;
		float	closestDist	= float.MaxValue;
		List<Part> parts	= model.WorkGroup.parts;
		for (int i = 0; i < parts.Count; ++i)
		{
			Part part = parts[i];
			float dist;
			if (HitsRenderer(part.renderer, ray, out dist) && dist < closestDist)
			{
				closest		= part;
				closestDist	= dist;
				subPart		= null;
			}
			for (int j = 0; j < part.SubParts.Count; ++j)
			{
				if (HitsRenderer(part.SubParts[j] != null ? part.SubParts[j].renderer : null, ray, out dist) && dist < closestDist)
				{
					closest		= part;
					closestDist	= dist;
					subPart		= part.SubParts[j];
				}
			}
		}

		if (closest != null)
		{
			materialIndex	= 0;
			worldPos		= ray.origin + ray.direction * closestDist;
		}
		return closest;
	}

	/// <summary>
	/// True when a placed part lies under the point or under a corner of the w x h box around it.
	/// </summary>
	public bool CheckModelHit(Vector2 pos, int w, int h)
	{
		SubPart	subPart;
		int		materialIndex;
		Vector2[] points =
		{
			pos,
			pos + new Vector2(-w * 0.5f, -h * 0.5f),
			pos + new Vector2(w * 0.5f, -h * 0.5f),
			pos + new Vector2(-w * 0.5f, h * 0.5f),
			pos + new Vector2(w * 0.5f, h * 0.5f),
		};
		for (int i = 0; i < points.Length; ++i)
		{
			if (GetClosestPart(points[i], out subPart, out materialIndex) != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts, for each bound, the samples of its on-screen square (a grid of 8 x 8) that no placed
	/// part nearer to the camera covers.
	/// </summary>
	public IEnumerator CheckAdditionalPartsVisibility(List<AdditionalBound> bounds)
	{
		Camera camera = scanCamera;
		for (int i = 0; i < bounds.Count; ++i)
		{
			AdditionalBound ab = bounds[i];
			ab.m_VisiblePixels = 0;
			if (camera == null || ab.m_Transform == null)
			{
				continue;
			}

			Vector3 center	= ab.m_Transform.position;
			Vector3 screen	= camera.WorldToScreenPoint(center);
			if (screen.z <= 0.0f)
			{
				continue;
			}
			Vector3 edge	= camera.WorldToScreenPoint(center + camera.transform.right * ab.m_Size.magnitude * 0.5f);
			float	radius	= Mathf.Max(1.0f, Vector3.Distance(new Vector3(screen.x, screen.y), new Vector3(edge.x, edge.y)));
			int		visible	= 0;
			for (int y = 0; y < 8; ++y)
			{
				for (int x = 0; x < 8; ++x)
				{
					Vector2 sample = new Vector2(screen.x + ((x + 0.5f) / 8.0f * 2.0f - 1.0f) * radius, screen.y + ((y + 0.5f) / 8.0f * 2.0f - 1.0f) * radius);
					SubPart	subPart;
					int		materialIndex;
					Vector3	hit;
					Part	part	= GetClosestPartAndWorldPos(sample, out subPart, out materialIndex, out hit);
					if (part == null || Vector3.Distance(camera.transform.position, hit) >= screen.z)
					{
						++visible;
					}
				}
			}
			ab.m_VisiblePixels = visible;
		}
		yield break;
	}

	static bool HitsRenderer(Renderer renderer, Ray ray, out float distance)
	{
		distance = 0.0f;
		if (renderer == null || !renderer.enabled || !renderer.gameObject.activeInHierarchy)
		{
			return false;
		}
		Bounds bounds = renderer.bounds;
		if (!bounds.IntersectRay(ray))
		{
			return false;
		}
		distance = Vector3.Distance(ray.origin, bounds.center);
		return true;
	}

	#endregion

	#region Effects

	/// <summary>
	/// Lets the material glow once, to show that the part can be tapped.
	/// </summary>
	public void ShineOnMaterial(Material material)
	{
		if (material == null)
		{
			return;
		}
		Shine shine = m_Shines.Find(s => s.m_Material == material);
		if (shine == null)
		{
			shine = new Shine();
			shine.m_Material = material;
			m_Shines.Add(shine);
		}
		shine.m_EndTime = Time.time + SHINE_DURATION;
	}

	/// <summary>
	/// Shows the material with the look of another one (a paint) until StopAllEffects.
	/// </summary>
	public void ShineOnMaterial(Material target, Material look)
	{
		if (target == null || look == null)
		{
			return;
		}
		if (!m_Previews.Exists(p => p.m_Target == target))
		{
			Preview preview = new Preview();
			preview.m_Target = target;
			preview.m_Backup = new Material(target);
			m_Previews.Add(preview);
		}
		TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(look, target);
	}

	public void StopAllEffects()
	{
		for (int i = 0; i < m_Previews.Count; ++i)
		{
			TelrotroUtils.CopyMaterialParams_TelrotroLit_LM_env_opt(m_Previews[i].m_Backup, m_Previews[i].m_Target);
			Destroy(m_Previews[i].m_Backup);
		}
		m_Previews.Clear();

		for (int i = 0; i < m_Shines.Count; ++i)
		{
			if (m_Shines[i].m_Material != null)
			{
				m_Shines[i].m_Material.SetFloat("_Shine", 0.0f);
			}
		}
		m_Shines.Clear();
	}

	#endregion
}
