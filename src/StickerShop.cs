using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sticker catalogue (the Sticker components of the loaded sticker sets register here) and the
/// workbench that edits the stickers of the current model.
/// </summary>
public static class StickerShop
{
	/// <summary>
	/// The stickers of the current model. Its records are Model.Stickers, in layer order (the last
	/// is on top); a sticker id is its index there. One sticker at a time is edited: it is
	/// modified as the gizmo moves and applied when the editing stops.
	/// </summary>
	public sealed class ModelWorkbench
	{
		private readonly Model m_Model;
		private int m_ActiveStickerId = -1;

		public ModelWorkbench(Model model)
		{
			m_Model = model;
		}

		internal Model model
		{
			get { return m_Model; }
		}

		public int Count
		{
			get { return m_Model.Stickers.Count; }
		}

		public Model.StickerRecord this[int id]
		{
			get { return m_Model.Stickers[id]; }
		}

		/// <summary>
		/// The id of the sticker being edited, or -1.
		/// </summary>
		public int ActiveStickerId
		{
			get { return m_ActiveStickerId; }
		}

		public bool IsEditing
		{
			get { return m_ActiveStickerId != -1; }
		}

		/// <summary>
		/// Puts a new sticker on top of the others and returns its id; it is not edited yet.
		/// </summary>
		public int Add(Sticker sticker, Paint paint)
		{
			Model.StickerRecord record = new Model.StickerRecord();
			record.StickerName = sticker.name;
			record.Sticker = sticker;
			record.PaintName = (paint != null) ? paint.name : null;
			record.Paint = paint;
			record.Projector = new Model.StickerRecord.ProjectorInfo(Vector3.zero, Quaternion.identity, 1f);
			record.Camera = new Model.StickerRecord.CameraInfo(0f, E_CameraAlign.Custom);
			m_Model.Stickers.Add(record);
			return m_Model.Stickers.Count - 1;
		}

		/// <summary>
		/// Swaps the picture of the sticker being edited.
		/// </summary>
		public void Modify(Sticker sticker)
		{
			if (!IsEditing)
			{
				return;
			}

			Model.StickerRecord record = this[m_ActiveStickerId];
			record.StickerName = sticker.name;
			record.Sticker = sticker;
			Store(record);
		}

		/// <summary>
		/// Takes the projector pose, the camera align and distance, the paint and the options of
		/// the sticker being edited. The thickness is the depth of the decal, which only its
		/// drawing uses.
		/// </summary>
		public void Modify(Vector3 position, Quaternion rotation, float size, float thickness, E_CameraAlign align, Paint paint, bool passThrough, bool twins, bool mirror)
		{
			if (!IsEditing)
			{
				return;
			}

			Model.StickerRecord record = this[m_ActiveStickerId];
			record.Projector = new Model.StickerRecord.ProjectorInfo(position, rotation, size);
			// The camera is brought back to this distance in front of the sticker when it is
			// picked again.
			float distance = Vector3.Distance(GameCamera.Instance.WorldCamera.transform.position, position);
			record.Camera = new Model.StickerRecord.CameraInfo(distance, align);
			record.PaintName = (paint != null) ? paint.name : null;
			record.Paint = paint;
			record.PassThrough = passThrough;
			record.Twins = twins;
			record.Mirror = mirror;
			Store(record);
		}

		/// <summary>
		/// The decals are drawn by the engine's renderer straight from the records, so no render of
		/// the other stickers is baked here, at once or deferred.
		/// </summary>
		public void StartEditing(int id, bool deferStaticRender)
		{
			m_ActiveStickerId = id;
		}

		/// <summary>
		/// Ends the editing and applies the sticker to the model.
		/// </summary>
		public void StopEditing()
		{
			if (!IsEditing)
			{
				return;
			}

			Model.StickerRecord record = this[m_ActiveStickerId];
			m_ActiveStickerId = -1;

			if (m_Model.ApplySticker != null)
			{
				m_Model.ApplySticker(record);
			}
		}

		/// <summary>
		/// Nothing was deferred (see StartEditing).
		/// </summary>
		public void ProcessDelayedRenderTexture()
		{
		}

		/// <summary>
		/// Removes the sticker being edited.
		/// </summary>
		public void Delete()
		{
			if (!IsEditing)
			{
				return;
			}

			Model.StickerRecord record = this[m_ActiveStickerId];
			m_Model.Stickers.RemoveAt(m_ActiveStickerId);
			m_ActiveStickerId = -1;

			if (m_Model.DeleteSticker != null)
			{
				m_Model.DeleteSticker(record);
			}
		}

		public void DeleteAll()
		{
			List<Model.StickerRecord> records = new List<Model.StickerRecord>(m_Model.Stickers);
			m_Model.Stickers.Clear();
			m_ActiveStickerId = -1;

			for (int i = 0; i < records.Count; i++)
			{
				if (m_Model.DeleteSticker != null)
				{
					m_Model.DeleteSticker(records[i]);
				}
			}
		}

		/// <summary>
		/// Moves the sticker being edited one layer up, over the next one.
		/// </summary>
		public void MoveUp()
		{
			if (!IsEditing || m_ActiveStickerId >= Count - 1)
			{
				return;
			}

			Swap(m_ActiveStickerId, m_ActiveStickerId + 1);
			m_ActiveStickerId++;
		}

		public void MoveDown()
		{
			if (!IsEditing || m_ActiveStickerId <= 0)
			{
				return;
			}

			Swap(m_ActiveStickerId, m_ActiveStickerId - 1);
			m_ActiveStickerId--;
		}

		/// <summary>
		/// The topmost sticker covering the model at the screen point, or -1.
		/// </summary>
		public int Find(Vector3 screenPoint)
		{
			Vector3 point;
			if (!Intersection(screenPoint, out point))
			{
				return -1;
			}

			for (int id = Count - 1; id >= 0; id--)
			{
				if (Covers(this[id].Projector, point))
				{
					return id;
				}
			}
			return -1;
		}

		/// <summary>
		/// The point of the built model under the screen point.
		/// </summary>
		public bool Intersection(Vector2 screenPoint, out Vector3 worldPoint)
		{
			Ray ray = GameCamera.Instance.WorldCamera.ScreenPointToRay(screenPoint);
			return Raycast(ray, out worldPoint);
		}

		/// <summary>
		/// Whether a sticker of the given size, centred on the ray, lands on the model: the ray or
		/// a ray through the inner half of the sticker meets it.
		/// </summary>
		public bool Intersect(Ray ray, float size)
		{
			Vector3 point;
			if (Raycast(ray, out point))
			{
				return true;
			}

			Transform cameraTransform = GameCamera.Instance.WorldCamera.transform;
			float half = size * 0.5f;
			Vector3[] offsets = new Vector3[]
			{
				cameraTransform.right * half,
				-cameraTransform.right * half,
				cameraTransform.up * half,
				-cameraTransform.up * half,
			};
			for (int i = 0; i < offsets.Length; i++)
			{
				if (Raycast(new Ray(ray.origin + offsets[i], ray.direction), out point))
				{
					return true;
				}
			}
			return false;
		}

		private void Store(Model.StickerRecord record)
		{
			// Only a real change is reported, since the gizmo sends the pose on every camera move.
			if (record.Equals(this[m_ActiveStickerId]))
			{
				return;
			}

			m_Model.Stickers[m_ActiveStickerId] = record;
			if (m_Model.ModifySticker != null)
			{
				m_Model.ModifySticker(record);
			}
		}

		private void Swap(int id1, int id2)
		{
			Model.StickerRecord record = m_Model.Stickers[id1];
			m_Model.Stickers[id1] = m_Model.Stickers[id2];
			m_Model.Stickers[id2] = record;
		}

		private bool Raycast(Ray ray, out Vector3 point)
		{
			point = Vector3.zero;
			bool found = false;
			float nearest = float.MaxValue;
			// Only the built model takes stickers, not the parts still waiting in the inventory.
			List<Part> parts = m_Model.WorkGroup.parts;
			for (int p = 0; p < parts.Count; p++)
			{
				Collider[] colliders = parts[p].GetComponentsInChildren<Collider>();
				for (int i = 0; i < colliders.Length; i++)
				{
					RaycastHit hit;
					if (colliders[i].Raycast(ray, out hit, nearest))
					{
						nearest = hit.distance;
						point = hit.point;
						found = true;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// The projector is orthographic and square: it covers what lies in front of it within its
		/// size on either side.
		/// </summary>
		private static bool Covers(Model.StickerRecord.ProjectorInfo projector, Vector3 point)
		{
			Vector3 local = Quaternion.Inverse(projector.Rotation) * (point - projector.Position);
			return local.z >= 0f && Mathf.Abs(local.x) <= projector.Size && Mathf.Abs(local.y) <= projector.Size;
		}
	}

	private static readonly List<Sticker> s_Stickers = new List<Sticker>();
	private static ModelWorkbench s_Workbench;

	/// <summary>
	/// Raised when a sticker joins the catalogue.
	/// </summary>
	public static event Action StickersLoaded;

	public static List<Sticker> stickers
	{
		get { return s_Stickers; }
	}

	/// <summary>
	/// The workbench of the current model, or null while there is no model.
	/// </summary>
	public static ModelWorkbench Workbench
	{
		get
		{
			Model model = (Game.Instance != null) ? Game.Instance.Model : null;
			if (model == null)
			{
				s_Workbench = null;
			}
			else if (s_Workbench == null || s_Workbench.model != model)
			{
				s_Workbench = new ModelWorkbench(model);
			}
			return s_Workbench;
		}
	}

	/// <summary>
	/// The categories holding at least one sticker, in a new array each time.
	/// </summary>
	public static Category[] NonEmptyCategories
	{
		get
		{
			List<Category> categories = new List<Category>();
			for (int i = 0; i < s_Stickers.Count; i++)
			{
				Category category = s_Stickers[i].category;
				if (category != null && !categories.Contains(category))
				{
					categories.Add(category);
				}
			}
			return categories.ToArray();
		}
	}

	public static Sticker FindSticker(string name)
	{
		return s_Stickers.Find(s => s.name == name);
	}

	/// <summary>
	/// Drops the editing state along with the model's stickers.
	/// </summary>
	public static void Clear()
	{
		s_Workbench = null;
	}

	/// <summary>
	/// After the model's stickers were replaced (a job was loaded): drops the editing state and
	/// finds the pictures of records whose sticker set was not loaded when they were read.
	/// </summary>
	public static void RefreshStickers()
	{
		s_Workbench = null;

		if (Game.Instance == null || Game.Instance.Model == null)
		{
			return;
		}

		List<Model.StickerRecord> records = Game.Instance.Model.Stickers;
		for (int i = 0; i < records.Count; i++)
		{
			Model.StickerRecord record = records[i];
			if (record.Sticker == null)
			{
				record.Sticker = FindSticker(record.StickerName);
				records[i] = record;
			}
		}
	}

	internal static void RegisterSticker(Sticker sticker)
	{
		if (s_Stickers.Contains(sticker))
		{
			return;
		}

		s_Stickers.Add(sticker);
		if (StickersLoaded != null)
		{
			StickersLoaded();
		}
	}

	internal static void UnregisterSticker(Sticker sticker)
	{
		s_Stickers.Remove(sticker);
	}
}
