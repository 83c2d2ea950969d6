using UnityEngine;

/// <summary>
/// A component that stands for one product of the shop: a model in the scene, a sticker set or a
/// downloadable package.
/// </summary>
public abstract class ProductBase : MonoBehaviour
{
	public abstract ProductInfo ProductInfo { get; }
}
