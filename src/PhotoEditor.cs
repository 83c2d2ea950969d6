/*
 * Runs a single photo editor that applies a chosen effect and border to an ItemPhoto and renders
 * the result through the PhotoEditorRenderManager on the same GameObject. RenderPhoto is the one
 * render path: the select methods, the icon renderers and UpdateFilterAndBorderOnItem all call it
 * with different targets. Changing the selected photo raises two flags, and RenderBorderIcons and
 * RenderEffectIcons check them so preview icons are redrawn once per photo change. Items get their
 * render material and texture from two static slots that are handed out in turn, so two photos can
 * hold separate render targets at once.
 */
using System;
using static tishi;
using UnityEngine;

public class PhotoEditor : MonoBehaviour
{
	/// <summary>
	/// Signature of the callback raised at the end of Show, with the same show flag, the current
	/// modelNameId and the package name.
	/// </summary>
	public delegate void ShowPhotoEditorDelegate(bool show, int modelNameId, string packageName);

	[SerializeField]
	private Material m_FilteringMaterial;

	public PhotoEditor.ShowPhotoEditorDelegate ShowPhotoEditor;

	/// <summary>
	/// Set by the selectedItemPhoto setter and cleared by RenderEffectIcons, so effect icons are
	/// redrawn only after the photo changes.
	/// </summary>
	private bool m_NeedRerenderEffects;

	private bool m_NeedRerenderBorders;

	private ItemPhoto m_SelectedItemPhoto;

	private PhotoEditorRenderManager m_PhotoRenderManager;

	/// <summary>
	/// Index (0 or 1) of the static slot that SetUsableRenderTexture hands out next; the
	/// materialRender and textureRender properties read and write this slot.
	/// </summary>
	private static int m_CurrentRenderId = 0;

	private static Material[] m_MaterialRender = new Material[2];

	private static RenderTexture[] m_TextureRender = new RenderTexture[2];

	public static PhotoEditor Instance
	{
		get;
		private set;
	}

	public Material customFilterMaterial
	{
		get
		{
			return this.m_FilteringMaterial;
		}
	}

	public bool isShown
	{
		get
		{
			return base.gameObject.activeSelf;
		}
	}

	public ItemPhotoBorder selectedPhotoBorder
	{
		get;
		set;
	}

	public ItemPhotoEffect selectedPhotoEffect
	{
		get;
		set;
	}

	public ItemPhoto selectedItemPhoto
	{
		get
		{
			return this.m_SelectedItemPhoto;
		}
		set
		{
			// ItemPhoto has no == operator, so this compares references. Icons are flagged for
			// re-rendering only when the photo actually changes.
			if (this.m_SelectedItemPhoto != value)
			{
				this.m_NeedRerenderBorders = true;
				this.m_NeedRerenderEffects = true;
			}
			this.m_SelectedItemPhoto = value;
		}
	}

	public PhotoEffectManager photoEffectManager
	{
		get;
		private set;
	}

	public PhotoEditorRenderManager photoRenderManager
	{
		get
		{
			return this.m_PhotoRenderManager;
		}
	}

	public int modelNameId
	{
		get;
		set;
	}

	public int selectedPhotoBorderId
	{
		// Returns -1 when the selected border wraps no photoBorder, otherwise that border's id.
		get
		{
			return (!(this.selectedPhotoBorder.photoBorder != null)) ? -1 : this.selectedPhotoBorder.photoBorder.id;
		}
		set
		{
			// The setter stores whatever FindPhotoBorder returns for the id.
			this.selectedPhotoBorder = this.photoEffectManager.FindPhotoBorder(value);
		}
	}

	public int selectedPhotoEffectId
	{
		get
		{
			return (!(this.selectedPhotoEffect.photoEffect != null)) ? -1 : this.selectedPhotoEffect.photoEffect.id;
		}
		set
		{
			this.selectedPhotoEffect = this.photoEffectManager.FindPhotoEffect(value);
		}
	}

	private Material materialRender
	{
		get
		{
			return PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId];
		}
		set
		{
			// Assigning null destroys the material in the current slot after clearing its
			// mainTexture; assigning a non-null value just stores it in the slot.
			if (null == value)
			{
				if (null != PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId])
				{
					PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId].mainTexture = null;
					UnityEngine.Object.Destroy(PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId]);
					PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId] = null;
				}
			}
			else
			{
				PhotoEditor.m_MaterialRender[PhotoEditor.m_CurrentRenderId] = value;
			}
		}
	}

	private static RenderTexture textureRender
	{
		get
		{
			// Created lazily at photo size with ARGB32 and point filtering, named
			// "ItemPhoto-static1" or "ItemPhoto-static2" after the slot.
			if (null == PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId])
			{
				PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId] = new RenderTexture(ItemPhoto.photoSizeX, ItemPhoto.photoSizeY, 0, RenderTextureFormat.ARGB32);
				PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId].name = "ItemPhoto-static" + (PhotoEditor.m_CurrentRenderId + 1);
				PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId].filterMode = FilterMode.Point;
			}
			return PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId];
		}
		set
		{
			// Only null is handled: it destroys the current slot's texture so the next get creates
			// a new one. Non-null values are ignored.
			if (null == value)
			{
				UnityEngine.Object.Destroy(PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId]);
				PhotoEditor.m_TextureRender[PhotoEditor.m_CurrentRenderId] = null;
			}
		}
	}

	private void Awake()
	{
		// Keeps one instance: a later copy destroys its own GameObject before it can replace
		// Instance or build a manager.
		if (PhotoEditor.Instance)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		PhotoEditor.Instance = this;
		this.selectedPhotoBorder = null;
		this.selectedPhotoEffect = null;
		this.photoEffectManager = new PhotoEffectManager();
		this.m_PhotoRenderManager = base.gameObject.GetComponent<PhotoEditorRenderManager>();
	}

	private void Start()
	{
		// The editor starts hidden; Show turns it on.
		base.gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		if (PhotoEditor.Instance == this)
		{
			PhotoEditor.Instance = null;
		}
		this.selectedPhotoEffect = null;
		this.photoEffectManager = null;
		this.selectedPhotoBorder = null;
	}

	public void RenderPhoto(bool renderLogo = true, ItemPhoto sourceItemPhoto = null, ItemPhotoEffect photoEffect = null, ItemPhotoBorder photoBorder = null, Texture targetTexture = null)
	{
		// When no photo is passed, the selected photo is used; with neither, or when the photo has
		// no render texture, nothing is rendered.
		if (sourceItemPhoto == null)
		{
			sourceItemPhoto = this.selectedItemPhoto;
			if (sourceItemPhoto == null)
			{
				return;
			}
		}
		if (sourceItemPhoto.textureRender == null)
		{
			return;
		}
		// A missing effect or border falls back to the one named by the photo's own effectId or
		// borderId.
		if (photoEffect == null)
		{
			photoEffect = this.photoEffectManager.FindPhotoEffect(sourceItemPhoto.effectId);
		}
		if (photoBorder == null)
		{
			photoBorder = this.photoEffectManager.FindPhotoBorder(sourceItemPhoto.borderId);
		}
		if (targetTexture == null)
		{
			targetTexture = sourceItemPhoto.textureRender;
		}
		// Input and output are set before the effect and border are processed, and
		// ExecuteRenderBatch runs last with the same renderLogo flag the processors received
		// inverted.
		this.photoRenderManager.SetInputTexture(sourceItemPhoto.textureFull);
		this.photoRenderManager.SetOutputTexture(targetTexture);
		if (photoEffect != null)
		{
			photoEffect.photoEffect.ProcessEffect(sourceItemPhoto, !renderLogo);
		}
		if (photoBorder != null)
		{
			photoBorder.photoBorder.ProcessBorder(sourceItemPhoto, !renderLogo);
		}
		else
		{
			// With no border found, the photo's desired border is set to id 0.
			sourceItemPhoto.SetDesiredBorder(0);
		}
		this.photoRenderManager.ExecuteRenderBatch(renderLogo);
	}

	public void Show(bool show, GuiFrontend frontend, int mNameId, string packageName)
	{
		// Showing resets the model id, package texture name and all three selections; setting
		// selectedItemPhoto to null marks icons for re-rendering if a photo was selected. Hiding
		// clears only the effect and refreshes PhotoStudio's photo count when PhotoStudio exists.
		base.gameObject.SetActive(show);
		if (show)
		{
			this.modelNameId = mNameId;
			PhotoEditor.Instance.photoRenderManager.modelNameTextureName = packageName;
			this.selectedPhotoBorder = null;
			this.selectedPhotoEffect = null;
			this.selectedItemPhoto = null;
		}
		else
		{
			this.selectedPhotoEffect = null;
			if (null != PhotoStudio.Instance)
			{
				PhotoStudio.Instance.UpdatePhotosCountByModel();
			}
		}
		if (this.ShowPhotoEditor != null)
		{
			this.ShowPhotoEditor(show, this.modelNameId, packageName);
		}
	}

	public void SelectPhotoBorder(int index)
	{
        // For indices 1 to 7 the matching PlayerPrefs key is read, and GetInt returns 0 for a
        // missing key. At 0 the method calls ti.tishi1 with "border" and that key, then returns
        // without changing the selection.
        if ((index) == 1 && PlayerPrefs.GetInt("choosejiangli8") == 0)
        {
            ti.tishi1("border", "choosejiangli8");
			Debug.Log(1);
			return;
            
        }
        else if ((index) == 2 && PlayerPrefs.GetInt("choosejiangli9") == 0)
        {
            ti.tishi1("border", "choosejiangli9");
			Debug.Log(2);
			return;
            
        }
        else if ((index) == 3 && PlayerPrefs.GetInt("choosejiangli10") == 0)
        {
            ti.tishi1("border", "choosejiangli10");
			Debug.Log(3);
			return;
            
        }
        else if ((index) == 4 && PlayerPrefs.GetInt("choosejiangli11") == 0)
        {
            ti.tishi1("border", "choosejiangli11");
			Debug.Log(4);
			return;
            
        }
        else if ((index) == 5 && PlayerPrefs.GetInt("choosejiangli12") == 0)
        {
            ti.tishi1("border", "choosejiangli12");
			Debug.Log(5);
			return;
            
        }
        else if ((index) == 6 && PlayerPrefs.GetInt("choosejiangli13") == 0)
        {
            ti.tishi1("border", "choosejiangli13");
			Debug.Log(6);
			return;
            
        }
        else if ((index) == 7 && PlayerPrefs.GetInt("choosejiangli14") == 0)
        {
            ti.tishi1("border", "choosejiangli14");
			Debug.Log(7);
			return;
            
        }

        else
        {
            // Any other index, including 0 and anything above 7, selects the border directly and
            // re-renders the selected photo with the current effect.
            ti.tishi2();
        this.selectedPhotoBorder = this.photoEffectManager.photoBorders[index];
		this.RenderPhoto(true, this.selectedItemPhoto, this.selectedPhotoEffect, this.selectedPhotoBorder, null);
    }
       
	}

	public void RenderBorderIcons()
	{
		// Each border's icon is the selected photo drawn with that border, without the logo. The
		// effect is passed as null, so RenderPhoto uses the photo's own effectId. The flag is
		// cleared even when no photo is selected.
		if (this.m_NeedRerenderBorders)
		{
			int i = 0;
			int count = this.photoEffectManager.photoBorders.Count;
			while (i < count)
			{
				if (this.selectedItemPhoto != null)
				{
					this.RenderPhoto(false, this.selectedItemPhoto, null, this.photoEffectManager.photoBorders[i], this.photoEffectManager.photoBorders[i].photoBorder.textureRender);
				}
				i++;
			}
			this.m_NeedRerenderBorders = false;
		}
	}

	public void SelectPhotoEffect(int index)
	{
        // Same gating as SelectPhotoBorder, but with "effect" and the keys for effects 1 to 7.
        if ((index) == 1 && PlayerPrefs.GetInt("choosejiangli1") == 0)
        {
            ti.tishi1("effect", "choosejiangli1"); 
            return;
        }
        else if ((index) == 2 && PlayerPrefs.GetInt("choosejiangli2") == 0)
        {
            ti.tishi1("effect", "choosejiangli2");
            return;
        }
        else if ((index) == 3 && PlayerPrefs.GetInt("choosejiangli3") == 0)
        {
            ti.tishi1("effect", "choosejiangli3");
            return;
        }
        else if ((index) == 4 && PlayerPrefs.GetInt("choosejiangli4") == 0)
        {
            ti.tishi1("effect", "choosejiangli4");
            return;
        }
        else if ((index) == 5 && PlayerPrefs.GetInt("choosejiangli5") == 0)
        {
            ti.tishi1("effect", "choosejiangli5");
            return;
        }
        else if ((index) == 6 && PlayerPrefs.GetInt("choosejiangli6") == 0)
        {
            ti.tishi1("effect", "choosejiangli6");
            return;
        }
        else if ((index) == 7 && PlayerPrefs.GetInt("choosejiangli7") == 0)
        {
            ti.tishi1("effect", "choosejiangli7");
            return;
        }
        else
        {
            ti.tishi2();
        this.selectedPhotoEffect = this.photoEffectManager.photoEffects[index];
		// The source is passed as null, so RenderPhoto falls back to selectedItemPhoto.
		this.RenderPhoto(true, null, this.selectedPhotoEffect, this.selectedPhotoBorder, null);
    }

	}

	public void RenderEffectIcons()
	{
		// Each effect's icon is the selected photo drawn with that effect and, since the border is
		// null, the photo's own border, written into the effect's render texture.
		if (this.m_NeedRerenderEffects)
		{
			Debug.Log(this.photoEffectManager.photoEffects.Count + string.Empty);
			int i = 0;
			int count = this.photoEffectManager.photoEffects.Count;
			while (i < count)
			{
				if (this.selectedItemPhoto != null)
				{
					this.RenderPhoto(false, this.selectedItemPhoto, this.photoEffectManager.photoEffects[i], null, this.photoEffectManager.photoEffects[i].photoEffect.textureRender);
				}
				i++;
			}
			this.m_NeedRerenderEffects = false;
		}
	}

	public void LoadFullTextureOnItem(ItemPhoto item)
	{
		// A full material is built only once: it copies the thumbnail material when there is one,
		// otherwise uses the named shader, and in both cases shows textureFull.
		if (null == item.materialFull)
		{
			if (item.materialThumbnail != null)
			{
				item.materialFull = new Material(item.materialThumbnail);
			}
			else
			{
				item.materialFull = new Material(Shader.Find("MADFINGER/Particles/Alpha Blended"));
			}
			item.materialFull.mainTexture = item.textureFull;
		}
	}

	public void UpdateFilterAndBorderOnItem(ItemPhoto item)
	{
		// A different item sharing the selected photo's render texture loses it here, so
		// SetUsableRenderTexture gives it another slot and rendering it does not overwrite the
		// selected photo's image.
		if (item != this.selectedItemPhoto && this.selectedItemPhoto != null && item.textureRender == this.selectedItemPhoto.textureRender)
		{
			item.textureRender = null;
		}
		this.LoadFullTextureOnItem(item);
		this.SetUsableRenderTexture(item);
		ItemPhotoBorder itemPhotoBorder = this.photoEffectManager.FindPhotoBorder(item.borderId);
		// An unknown border or effect id is replaced by the first entry in the list, and that id
		// is written back to the item. With an empty effect list no render happens.
		if (itemPhotoBorder == null && 0 < this.photoEffectManager.photoBorders.Count)
		{
			itemPhotoBorder = this.photoEffectManager.photoBorders[0];
			item.SetDesiredBorder(itemPhotoBorder.photoBorder.id);
		}
		ItemPhotoEffect itemPhotoEffect = this.photoEffectManager.FindPhotoEffect(item.effectId);
		if (itemPhotoEffect == null && 0 < this.photoEffectManager.photoEffects.Count)
		{
			itemPhotoEffect = this.photoEffectManager.photoEffects[0];
			item.SetDesiredEffect(itemPhotoEffect.photoEffect.id);
		}
		if (itemPhotoEffect != null)
		{
			PhotoEditor.Instance.RenderPhoto(true, item, itemPhotoEffect, itemPhotoBorder, item.textureRender);
		}
	}

	private void SetUsableRenderTexture(ItemPhoto item)
	{
		// Only items lacking a render material or texture take a slot. Example: with the slot at
		// 0, the first item gets slot 0 and the slot becomes 1. The second gets slot 1 and the
		// slot becomes 0, and a third shares slot 0 with the first.
		if (item.materialRender == null || item.textureRender == null)
		{
			if (this.materialRender == null)
			{
				this.materialRender = new Material(item.materialFull);
			}
			this.materialRender.mainTexture = PhotoEditor.textureRender;
			item.materialRender = this.materialRender;
			item.textureRender = PhotoEditor.textureRender;
			PhotoEditor.m_CurrentRenderId = (PhotoEditor.m_CurrentRenderId + 1) % 2;
		}
	}
}
