/*
 * Moves this shadow caster above either the model's work group or the group being dragged, and
 * places and scales a receiver object underneath. In WorkGroup mode it repositions on model and
 * work-group change events; in Drag mode it repositions every frame while a drag is active. In
 * both modes Update sets the shadow's lightness from the camera's elevation. The ModelShadow on
 * the same object is driven through SetTarget, SetCastingDistance and lightnessMod.
 */
using UnityEngine;

[RequireComponent(typeof(ModelShadow))]
public class ShadowCaster : MonoBehaviour
{
    const float blurExtensionMod = 1.3f;

	[System.Serializable]
	public enum E_TrackTarget
	{
		WorkGroup,
		Drag,
	}

	public E_TrackTarget TrackedTarget = E_TrackTarget.WorkGroup;

	public GameObject ShadowReceiver;

	Transform	Transform;
	ModelShadow	Shadow;

	bool wasSnapped = false;

	Model model { get { return Game.Instance.Model; } }

	void Awake()
	{
		Transform	= transform;

		// The mode is read only here and in Start, so changing TrackedTarget afterwards leaves the
		// subscriptions of the old mode in place.
		switch (TrackedTarget)
		{
		case E_TrackTarget.WorkGroup:
			Game.Instance.ModelPreChange += ModelPreChange;
			Game.Instance.ModelPostChange += ModelPostChange;
			break;
		}

		Shadow = GetComponent<ModelShadow>();
	}

	void Start()
    {
		switch (TrackedTarget)
		{
		case E_TrackTarget.Drag:
			Player.Instance.DragBegins += DragBegins;
			Player.Instance.DragEnds += DragEnds;
			Player.Instance.DragSwaps += DragSwaps;
			break;
		}
	}
	
	void Update()
    {
		switch (TrackedTarget)
		{
		case E_TrackTarget.Drag:
			UpdateDrag();
			UpdateWorkGroupLight();
			break;
		case E_TrackTarget.WorkGroup:
			UpdateWorkGroupLight();
			break;
		}
	}

	void OnDestroy()
	{
		switch (TrackedTarget)
		{
		case E_TrackTarget.WorkGroup:
			// Unity's object bool check skips unsubscribing when the Game or Player instance is
			// already gone.
			if (!Game.Instance)
				break;
			Game.Instance.ModelPreChange -= ModelPreChange;
			Game.Instance.ModelPostChange -= ModelPostChange;
			if (model)
				model.WorkGroupChanged -= WorkGroupChanged;
			break;
		case E_TrackTarget.Drag:
			if (!Player.Instance)
				break;
			Player.Instance.DragBegins -= DragBegins;
			Player.Instance.DragEnds -= DragEnds;
			Player.Instance.DragSwaps -= DragSwaps;
			break;
		}
	}

	void UpdatePosition()
	{
		if (!model || model.WorkGroup == null)
			return;

		switch (TrackedTarget)
		{
		case E_TrackTarget.Drag:
			UpdateDrag();
			break;
		case E_TrackTarget.WorkGroup:
			UpdateWorkGroup();
			break;
		}
	}

	void UpdateShadowReceiver(bool dragEnds = false)
	{
		if (!ShadowReceiver)
			return;

		// calculates the bounding box
		Bounds wgb;
        // dragEnds forces the work-group branch even if the player still reports dragging. While
        // dragging over a non-empty work group, the box is widened by a flat slab at the work
        // group's centre height that covers the dragged group's footprint scaled by 1.3.
        if (Player.Instance.IsDragging && !dragEnds)
        {
            if (!model.WorkGroup.empty)
            {
                wgb = new Bounds(model.WorkGroup.bounds.center, model.WorkGroup.bounds.size);

                Bounds dragBound = Player.Instance.BlackBoard.DragGroup.DraggedGroup.bounds;

                var center = dragBound.center;
                var extension = dragBound.size * blurExtensionMod;

                center.y = model.WorkGroup.bounds.center.y;
                extension.y = 0.01f;

                Bounds shadowBound = new Bounds(center, extension);

                wgb.Encapsulate(shadowBound); 

             }
            else
            {
                wgb = Player.Instance.BlackBoard.DragGroup.DraggedGroup.bounds;
            }
        }
        else
        {
            wgb = new Bounds(model.WorkGroup.bounds.center, model.WorkGroup.bounds.size); 
        }
		var extents = wgb.extents;

        var ext = extents.y;

        var newPoint = new Vector3(0,ext,0);

        // The receiver sits at the bottom face of the box: a centre y of 1 with a y extent of 0.5
        // puts it at y 0.5.
        ShadowReceiver.transform.position = wgb.center - newPoint;
 
		float castDist = Mathf.Abs(Transform.position.y - ShadowReceiver.transform.position.y);
        
		Shadow.SetCastingDistance(castDist * 1.2f);

		// The receiver scale follows the box size: a width of 2 gives (2 + 0.02) / 10 * 1.3 =
		// 0.2626.
		float xs = (wgb.size.x + 0.02f) / 10f * blurExtensionMod;
		float zs = (wgb.size.z + 0.02f) / 10f * blurExtensionMod;
		ShadowReceiver.transform.localScale = new Vector3(xs, 1f, zs);
	}
	
	void UpdateDrag()
	{
		if (!Player.Instance.IsDragging)
			return;
		
		DragGroup	dg	= Player.Instance.BlackBoard.DragGroup;
		// When the drag is snapped, the shadow follows the original group rather than the dragged
		// copy.
		Group		g	= dg.IsSnapped ? dg.OriginalGroup : dg.DraggedGroup;

		// Offsetting the centre by a full group height puts the caster half a height plus 0.02
		// above the group's top.
		Vector3		pos	= new Vector3(0,g.bounds.size.y + 0.02f,0);
		
		Transform.position = g.bounds.center + pos;

		UpdateShadowReceiver();

        // The shadow is retargeted only when the snap state flips; DragBegins resets wasSnapped so
        // each drag starts as unsnapped.
        if (wasSnapped != dg.IsSnapped)
		{
			wasSnapped = dg.IsSnapped;
			Shadow.SetTarget(model, g);
		}
	}

	void UpdateWorkGroup()
	{
		if (model.WorkGroup.empty)
			return;

		Group g = model.WorkGroup;
		float yext = g.bounds.extents.y;
		// This places the caster 0.2 above the work group's top face.
		Vector3 pos = new Vector3(0,yext + 0.2f,0);
		Transform.position = model.WorkGroup.bounds.center + pos;

		UpdateShadowReceiver();
	}

	void UpdateWorkGroupLight()
	{
		if (!model || model.WorkGroup == null)
			return;

		if (!ShadowReceiver)
			return;

		Vector3 camPos = GameCamera.Instance.WorldCamera.transform.position;
		Vector3 wgPos = model.WorkGroup.bounds.center;

		// A camera below the receiver plane gets the full value of 1.
		if (camPos.y < ShadowReceiver.transform.position.y)
		{
			Shadow.lightnessMod = 1f;
		}
		else
		{
			camPos.y = ShadowReceiver.transform.position.y;
			wgPos.y = camPos.y;

			Vector3 distCamera = GameCamera.Instance.WorldCamera.transform.position - wgPos;
			Vector3 projCamera = camPos - wgPos;
			
			// The angle is the camera's elevation as seen from the work-group centre on the
			// receiver plane. lightnessMod falls linearly from 1 at 0 degrees to 0 at 20 degrees
			// or more; for example, 10 degrees gives 0.5.
			float angle = Vector3.Angle(distCamera, projCamera);

			Shadow.lightnessMod = 1 - Mathf.Clamp(angle / 20, 0, 1);
		}
	}

	void ModelPreChange(Model oldModel, Model newModel)
	{
		if (oldModel)
			oldModel.WorkGroupChanged -= WorkGroupChanged;
	}

	void ModelPostChange(Model newModel)
	{
		// When the new model has a skybox, disabling the component stops Update and skips
		// subscribing to that model.
		enabled = !newModel || !newModel.hasSkybox;

		if (!enabled)
			return;

		if (newModel)
		{
			Shadow.SetTarget(newModel, newModel.WorkGroup);
			newModel.WorkGroupChanged += WorkGroupChanged;
			UpdateShadowReceiver();
		}
		
		UpdatePosition();
	}

	void WorkGroupChanged(Group workGroup, Group addedGroup, E_ChangeWG_Reason reason)
	{
		UpdatePosition();
	}

	public void DragBegins(Group originalGroup, Group draggedGroup)
	{
		wasSnapped = false;
		Shadow.SetTarget(model, draggedGroup);
	}

	public void DragEnds(Group originalGroup, Group draggedGroup, bool successfullyPlaced)
	{
		Shadow.SetTarget(null, null);
		UpdateShadowReceiver(true);
	}

	public void DragSwaps(Group prevOriginalGroup, Group newDraggedGroup, Group newOriginalGroup)
	{
		Shadow.SetTarget(model, newDraggedGroup);
	}
}
