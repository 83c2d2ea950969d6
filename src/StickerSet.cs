/*
 * Exposes a sticker product's info, rebuilt on editor Reset from the GameObject's name and the
 * Category found on it or its children.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class StickerSet : ProductBase
{
    [SerializeField]
    private StickerInfo m_StickerInfo;

    public override ProductInfo ProductInfo
    {
        get { return m_StickerInfo; }
    }

    private void Reset()
    {
        Category cat = GetComponentInChildren<Category>();

        m_StickerInfo = new StickerInfo(name, cat.NameId);
    }
}
