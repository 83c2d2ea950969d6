/*
 * Places copies of a hidden template mesh at this part's tap-point transforms once the required
 * parts are in the model's work group. availableTapPoints holds only the points not yet placed.
 * Place instantiates the mesh at a point and removes that point from the list, so every later
 * index shifts down. visibleTapPointsIndex holds camera-dependent indices into that list;
 * UpdateVisibleTapPoints rebuilds it and Place(int) patches it. Points are placed all at once on a
 * model change, one by one with delays after a drop, or from saved data that lists the names of
 * placed points.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TapPart : MonoBehaviour
{
    /// <summary>
    /// Separator in the string save format, written before each placed point name.
    /// </summary>
    const string kwdPointAtTapPart = "@";

    public class TapPoint
    {
        /// <summary>
        /// TapPointA is the configured transform. TapPointB is its first child, or null, and offers
        /// a second facing that the visibility test can pick.
        /// </summary>
        public Transform TapPointA;
        public Transform TapPointB;
        /// <summary>
        /// Set by OnCrossSectionChanged when the active cross section hides an object with
        /// TapPointA's name.
        /// </summary>
        public bool Transparent = false;
    }

    public MeshRenderer Mesh = null;
    public AudioClip          TapSound = null;
    public List<Part>       RequiredParts = null;
    public List<Transform>  TapPoints = null;
    
    Model model = null;

    public List<TapPoint> availableTapPoints { get; private set; }
    public int visibleTapPointCount { get { return visibleTapPointsIndex == null ? 0 : visibleTapPointsIndex.Count; } }

    /// <summary>
    /// Entries index into availableTapPoints. The list is null until the first
    /// UpdateVisibleTapPoints call, and null again whenever nothing can be shown.
    /// </summary>
    List<VisibleTapPoint> visibleTapPointsIndex { get; set; }

    bool startCalled = false;

    // UI
    GUIStyle btnStyle = null;

    #region Unity_Functions

    void Awake()
    {
        // Every callback uses the model found here; TapSound falls back to the model's own sound
        // when none is assigned.
        model = gameObject.GetFirstComponentUpward<Model>();

        if (TapSound == null)
            TapSound = model.TapSound;

        if (Game.Instance != null)
        {
            Game.Instance.ModelPreChange += OnModelPreChange; 
            Game.Instance.ModelPostChange += OnModelPostChange;
        }

        // Hides the template mesh, then builds the full list of unplaced points from TapPoints.
        InitMesh();
        InitTapPoints();
    }

    void Start()
    {
        startCalled = true;

        GameCamera.Instance.CameraTransformUpdate += OnCameraUpdate;
        GameCamera.Instance.OnCameraUpdateFinished += OnCameraUpdateFinished;

        model.WorkGroupChanged += OnWorkGroupChanged;

        model.CrossSectionChanged += OnCrossSectionChanged;
    }

    void OnEnable()
    {
        if (!startCalled)
            return; // if OnEnable() is called from Awake() before Start(), do nothing.

        GameCamera.Instance.CameraTransformUpdate += OnCameraUpdate;
        GameCamera.Instance.OnCameraUpdateFinished += OnCameraUpdateFinished;

        model.WorkGroupChanged += OnWorkGroupChanged;

        model.CrossSectionChanged += OnCrossSectionChanged;
    }

    void OnDisable()
    {
        if (GameCamera.Instance != null)
        {
            GameCamera.Instance.CameraTransformUpdate -= OnCameraUpdate;
            GameCamera.Instance.OnCameraUpdateFinished -= OnCameraUpdateFinished;
        }

        model.WorkGroupChanged -= OnWorkGroupChanged;

        model.CrossSectionChanged -= OnCrossSectionChanged;
    }

    void OnDestroy()
    {
        // Removing a handler that is not subscribed has no effect on a delegate, so this is
        // harmless after OnDisable already ran.
        if (GameCamera.Instance != null)
        {
            GameCamera.Instance.CameraTransformUpdate -= OnCameraUpdate;
            GameCamera.Instance.OnCameraUpdateFinished -= OnCameraUpdateFinished;
        }
        if (Game.Instance != null)
        {
            Game.Instance.ModelPreChange -= OnModelPreChange;
            Game.Instance.ModelPostChange -= OnModelPostChange;
        }

        DestroyMeshInstances();
    }

    #endregion

    #region Callbacks
    private void OnModelPreChange(Model oldModel, Model newModel)
    {
        
    }

    void OnModelPostChange(Model newModel)
    {
        // On a model change, every remaining point is placed at once without sound, provided the
        // required parts are present.
        if (CheckRequiredParts())
            PlaceAll();
            
    }

    void OnWorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
    {
        // Only drops trigger placement. Points are scheduled from the end backwards with delays of
        // (i+1)*0.2 s, so with three points index 0 goes at 0.2 s, index 1 at 0.4 s and index 2 at
        // 0.6 s.
        if (reason != E_ChangeWG_Reason.Drop)
            return;

        if (CheckRequiredParts())
        {
            for (int i = availableTapPoints.Count - 1; i >= 0; --i)
            {
                StartCoroutine(_PlaceDelayed(availableTapPoints[i], true, (i+1)*0.2f));
            }
        }
    }

    System.Collections.IEnumerator _PlaceDelayed(TapPoint tapPoint, bool playSound, float delaySecs)
    {
        yield return new WaitForSeconds(delaySecs);
        // The point may already have been placed and removed during the wait, for example by
        // PlaceAll, and this check stops a second mesh being created.
        if (availableTapPoints.Contains(tapPoint))
            Place(tapPoint, playSound);
    }

    void OnCrossSectionChanged(CrossSection active)
    {
        // search tap points in active
        for (int i = 0; i < availableTapPoints.Count; ++i)       
        {
            // A point is transparent when the active cross section hides an object with
            // TapPointA's name; a null section clears every flag.
            int idx = (active == null ? -1 : active.ObjectsToHide.FindIndex(tp => availableTapPoints[i].TapPointA.name == tp.name));
            if (idx != -1)
            {
                availableTapPoints[i].Transparent = true;
            }
            else
            {
                availableTapPoints[i].Transparent = false;
            }
        }
    }
    #endregion
    #region GeneralFunctions

    void ShowMesh(MeshRenderer mesh, bool show)
    {
        mesh.enabled = show;
        mesh.gameObject.SetActive(show);
    }

    void InitTapPoints()
    {
        availableTapPoints = new List<TapPoint>();
        // Rebuilding makes every configured point available again; it does not touch meshes that
        // were already placed.
        availableTapPoints.Capacity = TapPoints.Count;

        for (int i = 0; i < TapPoints.Count; ++i)
        {
            TapPoint tp = new TapPoint();
            tp.TapPointA = TapPoints[i];
            tp.TapPointB = tp.TapPointA.childCount > 0 ? tp.TapPointA.GetChild(0) : null;

            availableTapPoints.Add(tp);
        }
    }

    void InitMesh()
    {
        ShowMesh(Mesh, false);
    }

    void DestroyMeshInstances()
    {
    }

    public bool CheckRequiredParts()
    {
        if (model.WorkGroup == null)
            return false;

        // Without a work group, no point can be placed or shown.
        return TelrotroUtils.CheckRequiredParts(RequiredParts, model.WorkGroup);
    }

    public struct VisibleTapPoint
    {
        /// <summary>
        /// index refers into availableTapPoints, and pointA chooses TapPointA over TapPointB.
        /// </summary>
        public int index;
        public bool pointA;

        public VisibleTapPoint(int _index, bool _pointA)
        {
            index = _index;
            pointA = _pointA;
        }
    }

    #endregion

	#region PublicFunctions
	
	public Transform GetVisibleTapPoint(int visibleIndex)
	{
        VisibleTapPoint vtp = visibleTapPointsIndex[visibleIndex];
        // visibleIndex must be within visibleTapPointsIndex, and that list must already have been
        // built.
        return vtp.pointA ? availableTapPoints[visibleTapPointsIndex[visibleIndex].index].TapPointA 
                       : availableTapPoints[visibleTapPointsIndex[visibleIndex].index].TapPointB;
    }

    public string GetVisibleTapPointName(int visibleIndex)
    {
        int availableIndex = visibleTapPointsIndex[visibleIndex].index;
        return availableTapPoints[availableIndex].TapPointA.name;
    }

	public Transform GetVisibleTapPoint(string tapPointName)
	{
        // The named point must be unplaced and currently visible; otherwise a FindIndex returns -1
        // and the list indexer throws.
        int availableIndex = availableTapPoints.FindIndex(tp => tp.TapPointA.name == tapPointName);
		int visibleIndex = visibleTapPointsIndex.FindIndex(vtp => vtp.index == availableIndex);
		VisibleTapPoint vtp = visibleTapPointsIndex[visibleIndex];
		return vtp.pointA ? availableTapPoints[visibleTapPointsIndex[visibleIndex].index].TapPointA 
                      : availableTapPoints[visibleTapPointsIndex[visibleIndex].index].TapPointB;
	}

    public bool IsTransparent(int visibleIndex)
    {
        return availableTapPoints[visibleTapPointsIndex[visibleIndex].index].Transparent;
    }

    private bool IsFacingCamera(Transform point, Camera camera)
    {
        // The point counts as facing when its right axis has a positive component along the
        // camera's view direction.
        float result = Vector3.Dot(point.right, camera.transform.forward);
        return (result > 0f);
    }

    List<VisibleTapPoint> GetVisibleTapPoints()
    {
        // Returns null rather than an empty list when nothing is available or the required parts
        // are missing; visibleTapPointCount then reads 0.
        if (availableTapPoints == null || availableTapPoints.Count == 0 || !CheckRequiredParts())
            return null;

        var ret = new List<VisibleTapPoint>();

        var camPos = GameCamera.Instance.Transform.position; 

        for (int i = 0; i < availableTapPoints.Count; ++i)
        {
            // Each side scores the dot product of its right axis with the unit direction from the
            // camera to the point; a missing TapPointB scores -1.
            var dotA = Vector3.Dot(availableTapPoints[i].TapPointA.right, (availableTapPoints[i].TapPointA.position - camPos).normalized);
            var dotB = availableTapPoints[i].TapPointB == null ? -1f : Vector3.Dot(availableTapPoints[i].TapPointB.right, (availableTapPoints[i].TapPointB.position - camPos).normalized);
            
            // A side is visible when its score exceeds 0.5 (under 60 degrees) and beats the other
            // side. For example, A 0.8 and B 0.3 picks A, while A 0.4 and B 0.4 adds nothing.
            if (dotA > 0.5f && dotA > dotB)
            {      
                ret.Add(new VisibleTapPoint( i, true));
            }
            else if (dotB > 0.5f && dotB > dotA)
            {
                ret.Add(new VisibleTapPoint( i, false));
            }
        }

        return ret;
    }

    public void Reset()
    {
        // Unity also calls a method named Reset when the component is reset in the editor.
        InitTapPoints();       
    }

    public string GetSaveData()
    {
        // Placed points are exactly those no longer in availableTapPoints. The output is the part
        // name followed by '@' and each placed name, such as 'Part@P1@P3', or an empty string when
        // nothing is placed.
        string data = name;

        int emptySlots = 0;

        for (int i = 0; i < TapPoints.Count; ++i)
        {
            // find tap point
            int availableIndex = availableTapPoints.FindIndex(tp => TapPoints[i].name == tp.TapPointA.name);
            if (availableIndex < 0)
            {
                emptySlots++;
                data = data + kwdPointAtTapPart + TapPoints[i].name;
            }
        }
        
        return (emptySlots > 0 ? data : string.Empty);
    }

    public class Save_TapPart
    {
        public string m_TapPartName;
        public List<string> m_TapPointNames;

        public Save_TapPart()
        {
            
        }

        /// <summary>
        /// Records the same placed point names as GetSaveData, as a list, together with the part
        /// name.
        /// </summary>
        public Save_TapPart(TapPart tapPart)
        {
            int emptySlots = 0;

            m_TapPartName = tapPart.name;
            m_TapPointNames = new List<string>();

            for (int i = 0; i < tapPart.TapPoints.Count; ++i)
            {
                // find tap point
                int availableIndex = tapPart.availableTapPoints.FindIndex(tp => tapPart.TapPoints[i].name == tp.TapPointA.name);
                if (availableIndex < 0)
                {
                    emptySlots++;
                    m_TapPointNames.Add(tapPart.TapPoints[i].name);
                }
            }
        }
    }

    public Save_TapPart GetSaveData_Json()
    {
        Save_TapPart save_TapPart = new Save_TapPart(this);

        return save_TapPart;
    }

    public bool Load(string data)
    {
        if (string.IsNullOrEmpty(data))
            return false;

        InitTapPoints();

        char[] sep = { kwdPointAtTapPart[0] };

        string[] names = data.Split(sep, System.StringSplitOptions.RemoveEmptyEntries);

        // Index 0 is the part name and is skipped without being checked. Every later name must
        // match an unplaced point, because Place dereferences the entry that Find returns.
        for (int i = 1; i < names.Length; i++)
        {
            TapPoint tp = availableTapPoints.Find(entry => entry.TapPointA.name == names[i]);

            Place(tp, false);
        }

        // The visible list is refreshed because the placements removed entries that the old list
        // indexed.
        UpdateVisibleTapPoints();

        return true;
    }

    public bool Load_Json(Save_TapPart saveTapPart)
    {
        // Unlike Load, this requires the saved part name to match this part's name.
        if (saveTapPart == null || saveTapPart.m_TapPartName != name)
            return false;

        InitTapPoints();

        for (int i = 0; i < saveTapPart.m_TapPointNames.Count; i++)
        {
            TapPoint tp = availableTapPoints.Find(entry => entry.TapPointA.name == saveTapPart.m_TapPointNames[i]);

            Place(tp, false);
        }

        UpdateVisibleTapPoints();

        return true;
    }

    public bool Place(int visibleIndex, bool playSound = true)
    {
        int availableIndex = visibleTapPointsIndex[visibleIndex].index;

        if (availableIndex < 0 || availableIndex >= availableTapPoints.Count)
            return false;

        TapPoint tapPoint = availableTapPoints[availableIndex];

        bool ret = Place(tapPoint, playSound);

		// Place removed the point from availableTapPoints, so entries past it shift down by one:
		// removing index 2 turns a stored 4 into 3.
		visibleTapPointsIndex.RemoveAt(visibleIndex);
        for (int i = 0; i < visibleTapPointsIndex.Count; ++i)
        {
            if (visibleTapPointsIndex[i].index > availableIndex)
                visibleTapPointsIndex[i] = new VisibleTapPoint(visibleTapPointsIndex[i].index - 1, visibleTapPointsIndex[i].pointA);
        }
        
        return ret;
    }

    public bool Place(TapPoint tapPoint, bool playSound = true)
    {
        // The copy always takes TapPointA's position and rotation, even when TapPointB was the
        // visible side.
        MeshRenderer meshInst = (MeshRenderer)Instantiate(Mesh, tapPoint.TapPointA.position, tapPoint.TapPointA.rotation);
        GameObject subPartGO = meshInst.gameObject;

        subPartGO.layer = LayerMask.NameToLayer(Model.nameWorkGroup);

        ShowMesh(meshInst, true);
        // RequiredParts must have at least one entry, and the copy is attached to the first one.
        RequiredParts[0].AddSubPart(subPartGO);

		if (model.CrossSectionMgr)
		{
            // The copy is registered with the cross-section manager alongside the tap point's own
            // object.
            model.CrossSectionMgr.InjectObjectToHide(tapPoint.TapPointA.gameObject, subPartGO);
		}

        availableTapPoints.Remove(tapPoint);

        if (playSound)
        {
            Player.Instance.PlayUniqueSound(TapSound);
        }

        // Listeners are notified only when the delegate is non-null.
        if (model.TapPointPlaced != null)
        {
            model.TapPointPlaced(this, tapPoint);
        }

        return true;
    }

    public void PlaceAll()
    {
        // Iterates backwards because Place removes each point from this list.
        for (int i = availableTapPoints.Count - 1; i >= 0;--i)
        {
            Place(availableTapPoints[i], false);

        }
    }

    public bool UpdateVisibleTapPoints()
    {
        visibleTapPointsIndex = GetVisibleTapPoints();

        return (visibleTapPointsIndex != null);
    }


	#endregion

	#region Callbacks

    void OnCameraUpdate(Camera camera)
    {}

    void OnCameraUpdateFinished(Camera camera)
    {}

    #endregion
}
