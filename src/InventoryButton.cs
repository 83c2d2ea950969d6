/*
 * Holds one inventory slot: a set of part groups and the thumbnail shown for it. The constructor
 * sets the flags, adds the first group and renders the icon at once, so the default group exists
 * before RenderIcon reads it. RenderIcon either takes a single part's override thumbnail or
 * renders the default group into a new render texture. Destroy releases that texture and empties
 * the group set.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryButton
{
	private Vector2 m_Size;
	private Rect m_Rect;
	private bool m_Invalidate;

	public InventoryButton(Group group, Vector2 size, bool defaultView, bool bag, bool orthoProjection = false, bool disableCrossSection = true, Shader customShader = null)
	{
		m_Size = size;

		multiGroup = new MultiGroup();
		isBag = bag;
		material = null;
		invalidate = true;
		renderItem = false;
		CanBeDragged = false;

		AddItem(group);
		RenderIcon(defaultView, orthoProjection, disableCrossSection, customShader);
	}

	public Texture texture
	{
		get; private set;
	}

	public Material material
	{
		get; set;
	}

	public MultiGroup multiGroup
	{
		get; private set;
	}
	
	public Group defaultGroup
	{
		get { return multiGroup.defaultGroup; }
	}
	
	public List<Group> groups
	{
		get { return multiGroup.groups; }
	}
	
	public int multiCount
	{
		get { return multiGroup.groups.Count; }
	}
	
	public bool isSingle
	{
		get { return multiGroup.single; }
	}
	
	public bool isBag
	{
		get; private set;
	}
	
	public bool invalidate
	{
		get
		{
			return m_Invalidate;
		}
		set
		{
			m_Invalidate = value;
		}
	}
	
	public bool renderItem
	{
		get;
		set;
	}
	
	public Rect TrueScreenRect {
		get;
		set;
	}
	
	public bool CanBeDragged {
		get;
		set;
	}

	public void RenderIcon(bool defaultView, bool orthoProjection = false, bool disableCrossSection = true, Shader customShader = null)
	{
		// The override is used only when the default group is a single part; the early return
		// leaves texture as that non-render texture.
		if(defaultGroup.single && defaultGroup.basePart.ThumbnailOverride != null)
		{
			texture = defaultGroup.basePart.ThumbnailOverride;
			return;
		}

		// The previous render texture is released before it is replaced; an override texture casts
		// to null, so nothing is released for it.
		RenderTexture target = texture as RenderTexture;
		if(target != null && target.IsCreated())
		{
			target.Release();
		}
		
		// The size is truncated to whole pixels, so 64.7 becomes 64, and the texture gets a 24-bit
		// depth buffer.
		target = new RenderTexture((int)m_Size.x, (int)m_Size.y, 24, RenderTextureFormat.ARGB32);
		target.name = "InventoryButton: " + defaultGroup.name;

		texture = target;

		bool xSectionActive = false;

		// The cross-section is hidden for the render and then set back to its earlier visibility,
		// so the icon shows the whole part and the scene is left as it was.
		if (disableCrossSection && Game.Instance.Model.CrossSectionMgr)
		{
			xSectionActive = Game.Instance.Model.CrossSectionMgr.isShown;
			Game.Instance.Model.CrossSectionMgr.ShowCrossSection(false);
		}

		GameCamera.Instance.RenderToTexture(target, defaultGroup, defaultView, orthoProjection, customShader);

		if (disableCrossSection && Game.Instance.Model.CrossSectionMgr)
		{
			Game.Instance.Model.CrossSectionMgr.ShowCrossSection(xSectionActive);
		}
	}

	public bool AddItem(Group group)
	{
		return multiGroup.AddItem(group);
	}

	public bool RemoveItem(Group group)
	{
		return multiGroup.RemoveItem(group);
	}

	public void SortItems()
	{
		multiGroup.Sort();
	}

	public void Destroy()
	{
		if (texture is RenderTexture)
		{
			(texture as RenderTexture).Release();
		}

		texture = null;

		multiGroup.Clear();
	}
}
