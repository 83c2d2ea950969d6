using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide helpers: products and the tutorial model, parts of a work group, materials.
/// </summary>
public static class TelrotroUtils
{
	private const string COLOR = "_Color";
	private const string MAIN_TEXTURE = "_MainTex";

	#region Products

	public static bool IsTutorialModel(ProductInfo info)
	{
		return info != null && info.PackageName == SingletonMonoBehaviourPersistent<Tutorial>.Instance.startModel;
	}

	/// <summary>
	/// Shipped with the game: the product has no downloadable package.
	/// </summary>
	public static bool IsBuiltInProduct(ProductInfo info)
	{
		return info != null && !info.IsDownloadable;
	}

	/// <summary>
	/// The tutorial's model as it ships in Resources under the tutorial's start model name.
	/// </summary>
	public static Model LoadTutorialModel()
	{
		GameObject prefab = Resources.Load<GameObject>(SingletonMonoBehaviourPersistent<Tutorial>.Instance.startModel);
		return prefab != null ? prefab.GetComponent<Model>() : null;
	}

	/// <summary>
	/// The products (models, downloadable packages) found below root, inactive ones included.
	/// </summary>
	public static List<ProductBase> GetAvailableModels(Transform root)
	{
		return new List<ProductBase>(root.GetComponentsInChildren<ProductBase>(true));
	}

	public static E_ModelNature GetModelNature(ProductBase product)
	{
		if (product is Model)
			return E_ModelNature.CookedIn;

		if (product is ProductDlc)
			return E_ModelNature.Downloadable;

		return E_ModelNature.None;
	}

	/// <summary>
	/// There is no store review dialog on this platform.
	/// </summary>
	public static void AskForReview()
	{
	}

	public static void ShowWeb(string url)
	{
		Application.OpenURL(url);
	}

	#endregion

	#region Parts

	/// <summary>
	/// Whether every required part is in the work group; true for no requirements.
	/// </summary>
	public static bool CheckRequiredParts(List<Part> requiredParts, Group workGroup)
	{
		return requiredParts == null || requiredParts.TrueForAll(part => IsInGroup(part, workGroup));
	}

	/// <summary>
	/// Whether each required multi-part is in the work group: with any one of its places filled,
	/// or, when any is false, with all of them.
	/// </summary>
	public static bool CheckRequiredMultiParts(List<MultiPart> requiredMultiParts, Group workGroup, bool any)
	{
		return requiredMultiParts == null || requiredMultiParts.TrueForAll(multiPart =>
			any ? multiPart.parts.Exists(part => IsInGroup(part, workGroup)) : multiPart.parts.TrueForAll(part => IsInGroup(part, workGroup)));
	}

	/// <summary>
	/// Whether any banned part is in the work group.
	/// </summary>
	public static bool CheckBannedParts(List<Part> bannedParts, Group workGroup)
	{
		return bannedParts != null && bannedParts.Exists(part => IsInGroup(part, workGroup));
	}

	/// <summary>
	/// Whether any place of a banned multi-part is filled in the work group.
	/// </summary>
	public static bool CheckBannedMultiParts(List<MultiPart> bannedMultiParts, Group workGroup)
	{
		return bannedMultiParts != null && bannedMultiParts.Exists(multiPart => multiPart.parts.Exists(part => IsInGroup(part, workGroup)));
	}

	public static void DestroyOtherPartsInHierarchy(Part part)
	{
		part.DestroyOtherPartsInHierarchy();
	}

	private static bool IsInGroup(Part part, Group workGroup)
	{
		return part != null && workGroup != null && workGroup.parts.Contains(part);
	}

	#endregion

	#region Materials

	public static Material GetMaterial(Part part, SubPart subPart, int index)
	{
		return part.GetMaterial(subPart, index);
	}

	/// <summary>
	/// An own copy of the material, under the same name.
	/// </summary>
	public static Material InstantiateMaterial(Material material)
	{
		return new Material(material);
	}

	/// <summary>
	/// Gives target the paintable parameters of source (both with the TelrotroLit_LM_env_opt
	/// shader): its colour and, with copyTexture, its main texture.
	/// </summary>
	public static void CopyMaterialParams_TelrotroLit_LM_env_opt(Material source, Material target, bool copyTexture = true)
	{
		target.SetColor(COLOR, source.GetColor(COLOR));
		if (copyTexture)
		{
			target.SetTexture(MAIN_TEXTURE, source.GetTexture(MAIN_TEXTURE));
		}
	}

	/// <summary>
	/// Grows bounds to hold other; a bounds of no size counts as empty.
	/// </summary>
	public static void ExtendBounds(ref Bounds bounds, Bounds other)
	{
		if (other.size == Vector3.zero)
			return;

		if (bounds.size == Vector3.zero)
			bounds = other;
		else
			bounds.Encapsulate(other);
	}

	/// <summary>
	/// Lets the renderers below root share one material per material name, except the excluded
	/// materials.
	/// </summary>
	public static void OptimizeMaterials(GameObject root, List<Material> excludedMaterials)
	{
		Dictionary<string, Material> shared = new Dictionary<string, Material>();
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>(true);
		for (int iRenderer = 0; iRenderer < renderers.Length; ++iRenderer)
		{
			Material[] materials = renderers[iRenderer].sharedMaterials;
			for (int iMaterial = 0; iMaterial < materials.Length; ++iMaterial)
			{
				Material material = materials[iMaterial];
				if (material == null || (excludedMaterials != null && excludedMaterials.Contains(material)))
					continue;

				Material first;
				if (shared.TryGetValue(material.name, out first))
					materials[iMaterial] = first;
				else
					shared.Add(material.name, material);
			}
			renderers[iRenderer].sharedMaterials = materials;
		}
	}

	#endregion

	#region Camera

	/// <summary>
	/// Moves the value toward zero by the fraction t and snaps it to zero once it is within
	/// epsilon.
	/// </summary>
	public static float LerpToZero(this float value, float t, float epsilon = 0.001f)
	{
		float result = Mathf.Lerp(value, 0.0f, t);
		return Mathf.Abs(result) < epsilon ? 0.0f : result;
	}

	/// <summary>
	/// The distance at which something of the given size fills a vertical field of view of fov
	/// degrees.
	/// </summary>
	public static float GetDistanceToFit(float fov, float size)
	{
		return size * 0.5f / Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
	}

	/// <summary>
	/// The distance at which something of the given width fills the view horizontally, for a
	/// vertical field of view of fov degrees and the given aspect ratio.
	/// </summary>
	public static float PrespectiveDistanceToFitX(float fov, float aspect, float width)
	{
		return width * 0.5f / (Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad) * aspect);
	}

	/// <summary>
	/// The half width (x) and half height (y) of the view at the given distance (z).
	/// </summary>
	public static Vector3 PerspectiveCornerAtDistance(float fov, float aspect, float distance)
	{
		float halfHeight = distance * Mathf.Tan(fov * 0.5f * Mathf.Deg2Rad);
		return new Vector3(halfHeight * aspect, halfHeight, distance);
	}

	#endregion
}
