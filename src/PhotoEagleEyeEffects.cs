/*
 * Holders pairing a photo border or a photo effect with a Material field that callers fill in;
 * each has a Destroy method with an empty body.
 */
using UnityEngine;


public class ItemPhotoBorder
{
    public ItemPhotoBorder( PhotoBorderBase inPhotoBorder )
    {
        photoBorder = inPhotoBorder;
    }

    public PhotoBorderBase photoBorder
    {
        get;
        set;
    }

    public void Destroy()
    {
    }

    public Material m_Material;
}

public class ItemPhotoEffect
{
    public ItemPhotoEffect( PhotoEffectBase inPhotoEffect )
    {
        photoEffect = inPhotoEffect;
    }

    public PhotoEffectBase photoEffect
    {
        get;
        set;
    }

    public void Destroy()
    {
    }

    public Material m_Material;
}
