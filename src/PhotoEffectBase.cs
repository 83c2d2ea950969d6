/*
 * Defines one selectable photo effect with an id, label, price and a 168x100 preview texture. It
 * registers with the photo editor's effect manager on Awake and unregisters on OnDestroy. Applying
 * the effect runs each enabled PhotoEffectProcedureBase on the same object, in component order.
 */
using UnityEngine;

public class PhotoEffectBase : MonoBehaviour
{
	[SerializeField]
	private int m_Id;

	[SerializeField]
	private LocalizedText m_LabelId;

	[SerializeField]
	private float m_Price;

	private RenderTexture m_TextureRender;

	private PhotoEffectProcedureBase[] m_EffectProcedures;

	public int id
	{
		get
		{
			return this.m_Id;
		}
	}

	public int labelId
	{
		get
		{
			return (int)this.m_LabelId;
		}
	}

	public Texture textureRender
	{
		get
		{
			return this.m_TextureRender;
		}
	}

	public float price
	{
		get
		{
			return this.m_Price;
		}
	}

	private void Awake()
	{
		this.m_TextureRender = new RenderTexture(168, 100, 0, RenderTextureFormat.ARGB32);
		this.m_TextureRender.name = "PhotoEffect_" + this.m_Id;
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.photoEffectManager.RegisterPhotoEffect(this);
		}
		this.RefreshEffectProcedures();
	}

	private void OnDestroy()
	{
		if (null != PhotoEditor.Instance)
		{
			PhotoEditor.Instance.photoEffectManager.UnregisterPhotoEffect(this);
		}
	}

	/// <summary>
	/// Reads PhotoEditor.Instance without a null check. In realtime mode the procedure list is
	/// fetched again on every call. The effect id is recorded on the item only for non-thumbnail
	/// calls with an item.
	/// </summary>
	public void ProcessEffect(ItemPhoto item, bool thumbnail)
	{
		if (PhotoEditor.Instance.photoRenderManager.m_RealtimeRender)
		{
			this.RefreshEffectProcedures();
		}
		if (this.m_EffectProcedures != null)
		{
			int i = 0;
			int size = this.m_EffectProcedures.Length;
			while (i < size)
			{
				if (this.m_EffectProcedures[i].enabled)
				{
					this.m_EffectProcedures[i].ProcessEffect();
				}
				i++;
			}
			if (item != null && !thumbnail)
			{
				item.SetDesiredEffect(this.id);
			}
		}
	}

	private void RefreshEffectProcedures()
	{
		this.m_EffectProcedures = base.GetComponents<PhotoEffectProcedureBase>();
	}
}
