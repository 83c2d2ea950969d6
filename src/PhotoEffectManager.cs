using System.Collections.Generic;

/// <summary>
/// The photo effects and borders of the editor, each list kept in id order: the editor locks
/// entries by their position, so the order must not depend on which component woke first. The
/// lists stay the same objects for the manager's life.
/// </summary>
public class PhotoEffectManager
{
	private readonly List<ItemPhotoEffect> m_PhotoEffects = new List<ItemPhotoEffect>();
	private readonly List<ItemPhotoBorder> m_PhotoBorders = new List<ItemPhotoBorder>();

	public List<ItemPhotoEffect> photoEffects
	{
		get { return m_PhotoEffects; }
	}

	public List<ItemPhotoBorder> photoBorders
	{
		get { return m_PhotoBorders; }
	}

	public void RegisterPhotoEffect(PhotoEffectBase photoEffect)
	{
		if (m_PhotoEffects.Exists(item => item.photoEffect == photoEffect))
		{
			return;
		}

		m_PhotoEffects.Add(new ItemPhotoEffect(photoEffect));
		m_PhotoEffects.Sort((item1, item2) => item1.photoEffect.id.CompareTo(item2.photoEffect.id));
	}

	public void UnregisterPhotoEffect(PhotoEffectBase photoEffect)
	{
		int index = m_PhotoEffects.FindIndex(item => item.photoEffect == photoEffect);
		if (index != -1)
		{
			m_PhotoEffects[index].Destroy();
			m_PhotoEffects.RemoveAt(index);
		}
	}

	public void RegisterPhotoBorder(PhotoBorderBase photoBorder)
	{
		if (m_PhotoBorders.Exists(item => item.photoBorder == photoBorder))
		{
			return;
		}

		m_PhotoBorders.Add(new ItemPhotoBorder(photoBorder));
		m_PhotoBorders.Sort((item1, item2) => item1.photoBorder.id.CompareTo(item2.photoBorder.id));
	}

	public void UnregisterPhotoBorder(PhotoBorderBase photoBorder)
	{
		int index = m_PhotoBorders.FindIndex(item => item.photoBorder == photoBorder);
		if (index != -1)
		{
			m_PhotoBorders[index].Destroy();
			m_PhotoBorders.RemoveAt(index);
		}
	}

	/// <summary>
	/// The effect with the id, or null.
	/// </summary>
	public ItemPhotoEffect FindPhotoEffect(int id)
	{
		return m_PhotoEffects.Find(item => item.photoEffect.id == id);
	}

	public ItemPhotoBorder FindPhotoBorder(int id)
	{
		return m_PhotoBorders.Find(item => item.photoBorder.id == id);
	}
}
