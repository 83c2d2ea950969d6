/*
 * Drags a copy of a part group under the pointer and decides whether releasing it places the
 * original group. BeginDrag hides the original group and builds two copies of it: a "[drag]" copy
 * that follows the pointer and an "[occl]" copy drawn with the occlusion readback shader. Each
 * UpdateDrag moves the drag copy and may swap to a closer group of the same multi-group. It then
 * snaps or shows the original as a transparent ghost, based on screen distance and on how much of
 * the target is visible. EndDrag adds the original to the work group or restores its layer, then
 * destroys both copies, so UpdateDrag must not run again until the next BeginDrag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------

public class DragGroup
{
	/// <summary>
	/// Both copies start null. OcclusionGroup must exist before the first visibility query, and
	/// BeginDrag creates it.
	/// </summary>
	public DragGroup()
	{
		DraggedGroup   = null;
		OcclusionGroup = null;
		
		IsSnapped      = false;
		IsWhiteGhost   = false;
		
		PrevScreenPos = Vector3.zero;

		float maxDim = Screen.width <= Screen.height ? Screen.height : Screen.width;
		float minDim = Screen.width >= Screen.height ? Screen.height : Screen.width;
		float coef   = 0.2f;
		
		// FingerShift moves the drag point up and left so the copy is not hidden under a finger;
		// in the editor it is zero. For example, on a 1920x1080 screen it is (-1920*0.2/4,
		// 1080*0.2/2) = (-96, 108) pixels.
		FingerShift = !Application.isEditor ? new Vector3 (-maxDim * coef/4, minDim * coef/2, 0) : Vector3.zero;
		
		// Scratch buffer for the eight corners of the occlusion copy's bounds, reused by
		// GetVisibility on each call.
		AABBVertices = new Vector3[8];
	}
	
	/// <summary>
	/// OriginalGroup is replaced by Swap during a drag, so it always refers to the group currently
	/// being placed, not necessarily the one passed to BeginDrag.
	/// </summary>
	public Group DraggedGroup { get; private set; }
	public Group OriginalGroup { get; private set; }
	
	private Model Model { get { return Game.Instance.Model; } }
	public  bool IsSnapped { get; private set; }
		
	/// <summary>
	/// Layer the group had before the drag; Swap and a failed EndDrag put it back.
	/// </summary>
	private int OriginalLayer;
	
	private Vector3 FingerShift;
	
	private Group   OcclusionGroup;
	/// <summary>
	/// -1 marks "not yet measured". The measured ratio lies in 0..1, so the marker cannot clash
	/// with a real value. It is reset only when the occlusion copy is rebuilt.
	/// </summary>
	private float   CachedVisibility  = -1;
	/// <summary>
	/// True when the last UpdateDrag was inside ghost range, the target was visible and the group
	/// could be placed. EndDrag counts this as success just like a snap.
	/// </summary>
	private bool    IsWhiteGhost;
		
	/// <summary>
	/// Screen position from the previous UpdateDrag, used to measure how far the pointer jumped
	/// between updates.
	/// </summary>
	Vector3 PrevScreenPos;
	
	private Vector3[] AABBVertices;
	
	//----------------------------------------------------------
	
	private Group CreateInstance(Group originalGroup, Shader shader, string suffix, bool waitForEndOfFrame = true)
	{
		// if in cross-section mode, we need to exit it for a moment
		if(Model.CrossSectionMgr && Model.CrossSectionMgr.isShown)
		{
			// The cross-section view is switched off when it would hide this group, so the copies
			// and visibility test see the whole group. It is not switched back on here.
			if(Model.CrossSectionMgr.activeCrossSection.ShouldBeHidden(originalGroup))
				Model.CrossSectionMgr.ShowCrossSection(false);
		}

		// save layer for later
		OriginalLayer = originalGroup.gameObject.layer;
		
		// make an empty group with proper name 
		Group newGroup = new Group (originalGroup.name + suffix, false);
		
		// parts may have hierarchy, so first only hook up the root parts (e.g. parent == null)
		var rootPartsIndices = new List<int>();
		// A part counts as a root when its transform's parent is not the transform of any other
		// part in the group. This scan is quadratic in the part count.
		for(var i = 0; i < originalGroup.parts.Count; i += 1)
		{
			var part = originalGroup.parts[i];
			var isRootPart = true;
			for(var j = 0; j < originalGroup.parts.Count; j += 1)
			{
				if(part.transform.parent == originalGroup.parts[j].transform)
				{
					isRootPart = false;
					break;
				}
			}
			if(isRootPart)
				rootPartsIndices.Add(i);
		}

		// Each root is cloned at its offset from the group position. FillGroup then walks the
		// clone's hierarchy, keeping parts that exist in OriginalGroup and repositioning them.
		for(var i = 0; i < rootPartsIndices.Count; i += 1) 
		{
			var pos = originalGroup.parts[rootPartsIndices[i]].transform.position - originalGroup.position;
			var rootPartCopy = CreateInstance1(originalGroup.parts[rootPartsIndices[i]], newGroup, pos);
			FillGroup(rootPartCopy, newGroup, shader, waitForEndOfFrame, originalGroup.position);
		}
		
		// recalculate bbox (and "body center")
		newGroup.RecalculateBounds();
		// Bounds are recalculated, but the new group's position is left for the caller to set.
		return newGroup;
	}
	
	private Group CreateInstance(Group originalGroup, Vector3 screenPos, Shader shader, string suffix)
	{
		// Places the new copy so that the original group's bounds centre lands under screenPos, at
		// the camera depth of the original.
		var newGroup = CreateInstance(originalGroup, shader, suffix, true);
		
		// set group position
		newGroup.position = GetPosition(screenPos, originalGroup);
		return newGroup;
	}
	
	private void FillGroup(Part part, Group group, Shader shader, bool wait, Vector3 origGroupPos)
	{
		// The clone's name is matched against OriginalGroup.parts, the field and not a parameter,
		// so OriginalGroup must already point to the source group. Unity appends "(Clone)" to
		// instantiated roots; this code strips the last 7 characters when the name contains that
		// text.
		var cloneName = part.name;
		if(cloneName.Contains("(Clone)"))
			cloneName = part.name.Substring(0, part.name.Length - "(Clone)".Length);
		var originalPart = OriginalGroup.parts.Find(p => p.name == cloneName);
		if(null != originalPart)
		{
			group.AddPart(part);

			var trans = part.gameObject.transform;
			// The world position is rebuilt as the new group position plus the part's original
			// offset from the source group position.
			trans.position = group.position + (originalPart.transform.position - origGroupPos);

			// Direct children that are Parts get the shader and are recursed into. Other children
			// are searched for Parts deeper down, including inactive ones.
			for(var i = 0; i < trans.childCount; i++)
			{
				var child = trans.GetChild(i);
				var childPart = child.GetComponent<Part>();
				if(null != childPart)
				{
					SetShader(childPart, shader, wait);
					FillGroup(childPart, group, shader, wait, origGroupPos);
				}
				else
				{
					// yay for trees in trees in... look, there might even be trees without any
					// parts that still have child parts. Resolve this case by recursing on child's children
					var childPartsInChildren = child.GetComponentsInChildren<Part>(true);
					// GetComponentsInChildren returns Parts at every depth, so nested Parts found
					// here are processed as well.
					for(var j = childPartsInChildren.Length - 1; j >= 0; j -= 1)
					{
						if(childPartsInChildren[j] != null) {
							SetShader(childPartsInChildren[j], shader, wait);
							FillGroup(childPartsInChildren[j], group, shader, wait, origGroupPos);
						}
					}
				}
			}
		}
		else
		{
			// nuke all parts and their hierarchy
			TelrotroUtils.DestroyOtherPartsInHierarchy(part);
			// A part with no counterpart in OriginalGroup is removed together with its hierarchy.
			Object.Destroy(part.gameObject);
		}
	}

	private Part CreateInstance1(Part originalPart, Group parent, Vector3 pos)
	{
		// The clone uses the part's InitRotation and takes the source's world (lossy) scale as its
		// local scale. It is then parented to the new group.
		Part instance = Object.Instantiate(originalPart, pos, originalPart.InitRotation) as Part;
		GameObject newGameObject = instance.gameObject;
		Transform newTransform = newGameObject.transform;
		newTransform.localScale = originalPart.gameObject.transform.lossyScale;
		
		newTransform.parent = parent.gameObject.transform;
		
		return instance;
	}
	
	private Part CreateInstance(Part originalPart, Group parent, Vector3 pos)
	{
		// Same as CreateInstance1, except TelrotroUtils.DestroyOtherPartsInHierarchy runs on the
		// instance before it is parented.
		Part instance = Object.Instantiate(originalPart, pos, originalPart.InitRotation) as Part;
		GameObject newGameObject = instance.gameObject;
		Transform newTransform = newGameObject.transform;
		newTransform.localScale = originalPart.gameObject.transform.lossyScale;
		
		// remove all parts, their children, and colliders (we don't need them, we are ghosts)
		TelrotroUtils.DestroyOtherPartsInHierarchy(instance);
		newTransform.parent = parent.gameObject.transform;
		
		return instance;
	}
	
	private void CreateOcclusionGroup(Group originalGroup)
	{
		// Rebuilding the occlusion copy invalidates the cached visibility, because the next query
		// must render the new copy.
		ResetCachedVisibility();
		if(OcclusionGroup != null)
		{
			OcclusionGroup.SetLayer("Drag");
			OcclusionGroup.Destroy(true);
		}
		// CreateInstance overwrites OriginalLayer with the source's current layer, which is
		// already "Drag" at this point. Saving and restoring keeps the pre-drag layer.
		int savedLayer = OriginalLayer;
		OcclusionGroup = CreateInstance(originalGroup, GameCamera.Instance.OcclusionReadbackShader, " [occl]");
		OriginalLayer = savedLayer;
		OcclusionGroup.SetLayer("Occlusion");
		// The occlusion copy sits at the original group's real position, not under the pointer, so
		// visibility is measured where the group would be placed.
		OcclusionGroup.position = originalGroup.position;
		OcclusionGroup.Show(E_ShowStyle.Normal, true);
	}
	
	//----------------------------------------------------------

	public bool BeginDrag(Group originalGroup, Vector3 screenPos)
	{
		// Flags are cleared so that state from a previous drag cannot count as success.
		IsSnapped    = false;
		IsWhiteGhost = false;
			
		screenPos += FingerShift;
		
		OriginalGroup = originalGroup;
		if(OriginalGroup.showStyle != E_ShowStyle.Hide)
			OriginalGroup.Show(E_ShowStyle.Hide, true);
			
		// On failure the original group stays hidden and no occlusion copy is created.
		DraggedGroup = CreateInstance(originalGroup, screenPos, null, " [drag]");	
		if(DraggedGroup == null)
			return false;	// error creating a group instance
		DraggedGroup.SetLayer("Drag");
		// Both the copy and the original move to the "Drag" layer while the drag lasts; EndDrag or
		// Swap restores the original's layer.
		OriginalGroup.SetLayer("Drag");
		
		CreateOcclusionGroup(originalGroup);
		
		// With a non-empty work group, the drag may start on a better-fitting group of the same
		// multi-group right away.
		Group nearestGroup = (Model.WorkGroup.empty) ? null : GetNearestGroup (originalGroup.multiGroup, screenPos);
		if(nearestGroup != null && nearestGroup != OriginalGroup) {
			Swap (nearestGroup, screenPos, false);
		}
		else {
			// The copy is shown at the end of the frame. Swap instead shows its new copy
			// immediately.
			DelayedShow (DraggedGroup, E_ShowStyle.Normal, false);
		}

		// With an empty work group, its position is taken from the first dragged group.
		if(Model.WorkGroup.empty)
			Model.WorkGroup.position = OriginalGroup.position;

		if(Player.Instance.DragBegins != null)
			Player.Instance.DragBegins(OriginalGroup, DraggedGroup);
		
		return true;
	}
	
	//----------------------------------------------------------
	
	public void UpdateDrag(Vector3 screenPos)
	{
		screenPos += FingerShift;
		// A jump larger than 20% of the screen width between updates is treated as a swipe; see
		// below.
		float screenDelta = Vector3.Distance(screenPos, PrevScreenPos);
		PrevScreenPos = screenPos;
				
		// move DraggedGroup + keep the same distance (with respect to camera)
		Vector3 worldPos = GetPosition(screenPos, OriginalGroup);
		DraggedGroup.position = worldPos;
		
		bool matchTutorial = SingletonMonoBehaviourPersistent<Tutorial>.Instance.progress == Tutorial.E_Progress.DragPart;
		// A single group with an empty work group outside the DragPart tutorial step only follows
		// the pointer. No swapping, snapping or ghosting happens.
		if(!OriginalGroup.isMulti && Model.WorkGroup.empty && !matchTutorial)
			return;
			
		// check if other group suits better
		Group betterGroup = GetNearestGroup (OriginalGroup.multiGroup, screenPos);
		if(betterGroup != null && betterGroup != OriginalGroup) {
			Swap (betterGroup, screenPos, true);
		}
	
		// Snapping compares the screen-space distance between the original's position and the
		// copy's position.
		Vector3 orgGroupPosScreen = GameCamera.Instance.WorldCamera.WorldToScreenPoint (OriginalGroup.position);
		Vector3 dragGroupPosScreen   = GameCamera.Instance.WorldCamera.WorldToScreenPoint (DraggedGroup.position);
		float distance = Vector3.Distance(orgGroupPosScreen, dragGroupPosScreen);
		
		// fit/unfit dist
		float fitDistance, unfitDistance, ghostDist;
		bool screenSwap = false;
		GetDragDistances(out fitDistance, out unfitDistance, out ghostDist);
		
		// is this a screen swap on such a fast speed?
		if(screenDelta > Screen.width * 0.2f) {
			screenSwap  = true;
			fitDistance = 0;
		}

		Snap(distance, fitDistance, unfitDistance);
		IsWhiteGhost = false;
		
		// The ghost is shown only when not snapped, and either within ghostDist or during the
		// tutorial step.
		if(!IsSnapped && (distance < ghostDist || matchTutorial))
		{
			if(!screenSwap && IsTargetVisible())
			{
				// Opacity grows as the copy nears the target. With ghostDist 96 and distance 24, a
				// = 0.75. In the tutorial the distance can exceed ghostDist, which makes a
				// negative, so it is raised to at least 0.2.
				float a = 1 - distance / ghostDist;
				if(matchTutorial) a = Mathf.Max(a, 0.2f);
				if(CanBePlaced(false))
				{
					IsWhiteGhost = true;
					if(Options.Instance.ShowWhiteGhosts)
					{
						if(OriginalGroup.showStyle != E_ShowStyle.Ghost)
							OriginalGroup.Show(E_ShowStyle.Ghost, true);
						OriginalGroup.SetTransparency(a, false);
					}
				}
				else if(Options.Instance.ShowRedGhosts)
				{
					if(OriginalGroup.showStyle != E_ShowStyle.Ghost)
						OriginalGroup.Show(E_ShowStyle.Ghost, true);
					OriginalGroup.SetTransparency(a, true);
				}
			}
        }
        else
        {
			// Leaving ghost range, or snapping, hides a visible ghost again.
			if(OriginalGroup.showStyle == E_ShowStyle.Ghost)
				OriginalGroup.Show(E_ShowStyle.Hide, true);
        }
	}
	
	//----------------------------------------------------------
	
	private void Snap(float distance, float fitDistance, float unfitDistance)
	{
		// Hysteresis: snapping needs distance < fitDistance, unsnapping needs distance >
		// unfitDistance (six times larger), and in between the state holds. It snaps only if the
		// group can be placed and at least 5% of it is visible.
		if(distance < fitDistance)
		{
			if(!IsSnapped && CanBePlaced(false) && IsTargetVisible()) {
				IsSnapped = true;
				Player.Instance.PlayUniqueSound (OriginalGroup.basePart.SnapSound);
				// On snap the real group is shown in place and the copy is hidden, both at the end
				// of the frame.
				DelayedShow (OriginalGroup, E_ShowStyle.Normal, true);
				DelayedShow (DraggedGroup, E_ShowStyle.Hide, false);
			}
		}
		else if(IsSnapped && distance > unfitDistance)
		{
			IsSnapped = false;
			Player.Instance.PlayUniqueSound (OriginalGroup.basePart.UnSnapSound);
			DelayedShow (OriginalGroup, E_ShowStyle.Hide, true);
			DelayedShow (DraggedGroup, E_ShowStyle.Normal, false);
		}
	}
	
	//----------------------------------------------------------
	
	public void EndDrag(bool placeAnywhere)
	{
		// placeAnywhere forces success; otherwise a snap or a white ghost from the last update is
		// required.
		bool success = (placeAnywhere) ? true : (IsSnapped || IsWhiteGhost);
		if(Player.Instance.DragEnds != null)
			Player.Instance.DragEnds(OriginalGroup, DraggedGroup, success);
			
		if(success)
		{
			// When snapped, the snap sound already played in Snap, so it plays here only for ghost
			// or forced placement, or for the first group in the work group.
			if(Model.WorkGroup.empty || !IsSnapped)
				Player.Instance.PlayUniqueSound (OriginalGroup.basePart.SnapSound);
				
			OriginalGroup.Show (E_ShowStyle.Normal, true);
			Model.AddToWorkGroup (OriginalGroup, E_ChangeWG_Reason.Drag);
		}
		else
		{
			if(OriginalGroup.showStyle != E_ShowStyle.Hide)		
				OriginalGroup.Show(E_ShowStyle.Hide, true);
			// On failure the original stays hidden and returns to the layer it had before the
			// drag.
			OriginalGroup.SetLayer(OriginalLayer);
		}
		
		// Both copies are destroyed and cleared; DraggedGroup and OcclusionGroup are null until
		// the next BeginDrag.
		DraggedGroup.Destroy (true);
		DraggedGroup = null;
		OcclusionGroup.Destroy(true);
		OcclusionGroup = null;
	}
	
	//----------------------------------------------------------
	
	private void GetDragDistances(out float fitDist, out float unfitDist, out float ghostDist)
	{
		// Thresholds scale with screen width and shrink as the FOV widens. Screen.width/80 is
		// integer division: at 1920 wide and default FOV, fit = 24, unfit = 144, ghost = 96
		// pixels; at 1000 wide, fit = 12.
		float coef = GameCamera.Instance.CurrentFov / GameCamera.Instance.DefaultFov;
		fitDist = Screen.width/80 / coef;
		unfitDist = fitDist * 6;
		ghostDist = Screen.width/20 / coef;
	}
	
	//----------------------------------------------------------
	
	private bool IsWithinFitDist()
	{
		Vector3 orgGroupPosScreen = GameCamera.Instance.WorldCamera.WorldToScreenPoint (OriginalGroup.position);
		Vector3 dragGroupPosScreen = GameCamera.Instance.WorldCamera.WorldToScreenPoint (DraggedGroup.position);
		float distance = Vector3.Distance(orgGroupPosScreen, dragGroupPosScreen);
		
		// fit/unfit dist
		float fitDistance, unfitDistance, ghostDist;
		GetDragDistances(out fitDistance, out unfitDistance, out ghostDist);

		// Tested against the wider unfit threshold, not the fit threshold.
		return distance < unfitDistance;
	}
	
	//----------------------------------------------------------
	
	private Group GetNearestGroup(MultiGroup multiGroup, Vector3 screenPos)
	{
		// Without a multi-group, or with only one member, the current group is kept.
		if(multiGroup == null || multiGroup.groups.Count == 1)
			return OriginalGroup;
			
		// The baseline is the current world distance between the copy and the original, so a
		// candidate must beat where the drag already is.
		float minDistance = Vector3.Distance(DraggedGroup.position, OriginalGroup.position);
		bool canBePlaced  = CanBePlaced(false);
		
		Group minGroup = null;
		for(int i=0; i<multiGroup.groups.Count; i++)
		{
			Vector3 pos = GetPosition (screenPos, multiGroup.groups[i]);
			// Candidate distances are inflated by 15%, which favours keeping the current group.
			// For example, a raw 0.9 becomes 1.035 and loses to a current 1.0.
			float distance = Vector3.Distance (pos, multiGroup.groups[i].position) * 1.15f;
			
			// While no placeable choice has been found, any placeable candidate is taken
			// regardless of distance; after that, only closer ones. Returns null when nothing
			// qualified.
			if( distance < minDistance || !canBePlaced)
			{
				bool cbp = multiGroup.groups[i].CanBePlaced(false);
				if(cbp)
				{
					minDistance = distance;
					minGroup = multiGroup.groups[i];
					canBePlaced = cbp;
				}
			}	
		}
		return minGroup;
	}
	
	//----------------------------------------------------------

	public bool CanBePlaced(bool checkRequiredParts)
	{
		// Both branches return OriginalGroup.CanBePlaced(checkRequiredParts) unchanged.
		bool result = OriginalGroup.CanBePlaced(checkRequiredParts);
		if(!checkRequiredParts)
			return result;
			
		return result;
	}

	//----------------------------------------------------------
	
	void Swap(Group newOriginalGroup, Vector3 screenPos, bool playSound)
	{
		// The previous group is hidden, its copy destroyed and its pre-drag layer restored before
		// OriginalGroup is replaced.
		if(OriginalGroup.showStyle != E_ShowStyle.Hide)
			OriginalGroup.Show(E_ShowStyle.Hide, true);
		DraggedGroup.Destroy(true);
		IsSnapped = false;
		
		OriginalGroup.SetLayer(OriginalLayer);
		
		Group oldGroup = OriginalGroup;
		
		OriginalGroup = newOriginalGroup;
		// OriginalGroup is assigned before CreateInstance, which FillGroup relies on to match part
		// names.
		DraggedGroup  = CreateInstance(newOriginalGroup, screenPos, null, " [drag]");	
		DraggedGroup.SetLayer("Drag");
		OriginalGroup.SetLayer("Drag");
		
		CreateOcclusionGroup(newOriginalGroup);
		
		if(playSound) 		
			Player.Instance.PlayUniqueSound (newOriginalGroup.basePart.RotateSound);
			
		// Shown immediately, unlike BeginDrag's delayed show.
		DraggedGroup.Show (E_ShowStyle.Normal, true);
		
		if(Player.Instance.DragSwaps != null)
			Player.Instance.DragSwaps(oldGroup, DraggedGroup, newOriginalGroup);
	}
	
	//----------------------------------------------------------
	
	bool IsTargetVisible()
	{
		// At least 5% of the classified occlusion pixels must be green.
		return GetCachedVisibility() >= 0.05f;
	}
	
	//----------------------------------------------------------
	
	float GetCachedVisibility()
	{
		// Visibility is rendered once per occlusion copy; later calls reuse the value until
		// CreateOcclusionGroup resets it.
		if(CachedVisibility == -1)
			CachedVisibility = GetVisibility();
		return CachedVisibility;
	}
	
	//----------------------------------------------------------
	
	void ResetCachedVisibility()
	{
		CachedVisibility = -1;
	}
	
	//----------------------------------------------------------
	
	float GetVisibility()
	{
		// With no wait, the shader coroutine runs its body right away, so the readback shader is
		// set before rendering below.
		SetShader(OcclusionGroup, GameCamera.Instance.OcclusionReadbackShader, false);
		var cam = GameCamera.Instance.CurrentCamera;
		
		Vector3 viewVector = OcclusionGroup.bounds.center - cam.transform.position;
		// Depth of the bounds centre along the camera's forward axis, used to place the observing
		// camera.
		float distToCenter = Vector3.Dot(viewVector, cam.transform.forward);
		
		// The eight bounds corners are projected to the screen, and their vertical and horizontal
		// extremes give the top, bottom, left and right points.
		CameraUtils.GetBoundingVertices (OcclusionGroup.bounds, ref AABBVertices);
		CameraUtils.ProjectBoundsIntoScreenCoords(ref AABBVertices, cam);

		Vector3 topScreen, bottomScreen, leftScreen, rightScreen;
		CameraUtils.FindMinAndMaxFromScreenAABBsVertical (AABBVertices, out topScreen, out bottomScreen);
		CameraUtils.FindMinAndMaxFromScreenAABBsHorizontal (AABBVertices, out leftScreen, out rightScreen);

		Vector3 top 	= cam.ScreenToWorldPoint(topScreen);
		Vector3 bottom 	= cam.ScreenToWorldPoint(bottomScreen);
		Vector3 left 	= cam.ScreenToWorldPoint(leftScreen);
		Vector3 right 	= cam.ScreenToWorldPoint(rightScreen);
		
		Vector3 topDirection		= (top - cam.transform.position).normalized;
		Vector3 bottomDirection 	= (bottom - cam.transform.position).normalized;
		Vector3 leftDirection 		= (left - cam.transform.position).normalized;
		Vector3 rightDirection 		= (right - cam.transform.position).normalized;

		// Now find a point that represents the center of the screen and is located almost
		// as far away as the furthermost vertex. This will become the reference point needed to
		// correctly align the corners via dot product.
		Vector3 furthermostPoint	= CameraUtils.FindFurthermostPoint (AABBVertices);	// in world space
		// The reference point sits at screen centre at 95% of the furthest corner's depth.
		Vector3 center 				= cam.ScreenToWorldPoint(new Vector3(Screen.width/2f, Screen.height/2f, furthermostPoint.z * 0.95f));

		// First move all corners forward/backward to match the reference point's distance to the camera
		// exactly.
		var topDist   = Vector3.Dot ( top   - center, cam.transform.forward );
		var topMult   = Vector3.Dot ( cam.transform.forward * topDist,   topDirection );
		
		var bottomDist   = Vector3.Dot ( bottom   - center, cam.transform.forward );
		var bottomMult   = Vector3.Dot ( cam.transform.forward * bottomDist,   bottomDirection );
		
		var leftDist = Vector3.Dot ( left - center, cam.transform.forward );
		var leftMult = Vector3.Dot ( cam.transform.forward * leftDist, leftDirection );
		
		var rightDist = Vector3.Dot ( right - center, cam.transform.forward );
		var rightMult = Vector3.Dot ( cam.transform.forward * rightDist, rightDirection );
		
		top		+= topDirection * -topMult;
		bottom 	+= bottomDirection * -bottomMult;
		right	+= rightDirection * -rightMult;
		left	+= leftDirection * -leftMult;
		
		// Then move all corners left/right/up/down to be perfectly aligned with the reference point
		// on the axis of the screen's plane.
		var topRightDist   = Vector3.Dot ( top   - center, cam.transform.right );
		top   	+= cam.transform.right * -topRightDist;
		
		var bottomRightDist   = Vector3.Dot ( bottom   - center, cam.transform.right );
		bottom   	+= cam.transform.right * -bottomRightDist;
		
		var leftUpDist   = Vector3.Dot ( left   - center, cam.transform.up );
		left   	+= cam.transform.up * -leftUpDist;
		
		var rightUpDist   = Vector3.Dot ( right   - center, cam.transform.up );
		right   	+= cam.transform.up * -rightUpDist;
		
		// Now select the larger (taller or wider) of the two distances and use it to calculate the
		// FOV that observes the entire quad.
		var heightVec = top - bottom;
		var height = heightVec.magnitude;
		var widthVec = right - left;
		var width = widthVec.magnitude;
		
		// The longer side of the aligned quad decides the FOV, so the whole object fits in the
		// square render.
		var longestSideSize = height < width ? width : height;	// in world space
		
		// Move the camera straight to the point where the quad will be viewed at
		// and calculate the FOV to draw with
		Vector3 observingPosition   = OcclusionGroup.bounds.center - (cam.transform.position + cam.transform.forward * distToCenter);
		float fovToObserveWholeQuad = CameraUtils.GetFOVtoObserve (OcclusionGroup.bounds.center, longestSideSize * 1.0f, distToCenter);

		// A 32x32 target gives 1024 pixels to classify.
		var requiredPixelCount	  = 32;	// For performance reasons, we can get away with rendering a smaller thumbnail

		// Render the occluders at a lower resolution
		RenderTexture occlTempTex = 
			RenderTexture.GetTemporary 
			(
				requiredPixelCount,
				requiredPixelCount,
				24,
				RenderTextureFormat.ARGB32
			);
		
		GameCamera.Instance.RenderWithOcclReadbackShader
		(
			occlTempTex,
			fovToObserveWholeQuad,
			cam.transform.position + observingPosition,
			cam.transform.rotation
		);
		
		// When the eraser material exists and stencil is supported, masked areas are recoloured
		// red by a blit.
		if (GameCamera.Instance.PixelEraserMat != null 
			&& RenderTexture.SupportsStencil(null)	// null actually means us the default framebuffer
		)
		{
			// put rejected screen territory to illegal color (red) via stencil buffer
			Graphics.Blit(occlTempTex, occlTempTex, GameCamera.Instance.PixelEraserMat);
		}
		
		int greenPixels, redPixels;
		CountPixels(occlTempTex, out greenPixels, out redPixels);
		RenderTexture.ReleaseTemporary(occlTempTex);
		
		int totalPixels = greenPixels + redPixels;
		// Green share of the classified pixels, for example 300 green and 100 red gives 0.75. If
		// no pixel is green or red, the group counts as fully visible (1).
		return totalPixels <= 0 ? 1 : greenPixels/(float)totalPixels;
	}
	
	//----------------------------------------------------------
	
	void CountPixels(RenderTexture texture, out int greenPixels, out int redPixels, Vector2 min, Vector2 max)
	{
		// Region variant: reads a w x h block starting at min and, unlike the whole-texture
		// variant, requires a channel of exactly 1.0.
		greenPixels = redPixels = 0;
		
		int xmin = (int) min.x;
		int ymin = (int) min.y;
		int xmax = (int) max.x;
		int ymax = (int) max.y;
		
		int w = xmax - xmin;
		int h = ymax - ymin;
		
		// An empty or inverted region returns zero counts without reading pixels.
		if(w <= 0 || h <= 0)
			return;
			
		int y = ymin;
		Color[] readPixels = RenderUtils.GetPixels(texture, xmin, y, w, h, false);
	
		for(int i = 0; i < w; i += 1)
		{
			for(var j = 0; j < h; j += 1)
			{
				// Pixels are stored row by row, so (i, j) is at i + j*w.
				var pixel = readPixels[i + j * w];
				if(pixel.g == 1.0f && pixel.r < 0.05f && pixel.b < 0.05f)
				{
					greenPixels += 1;
				}
				else if(pixel.r == 1.0f && pixel.g < 0.05f && pixel.b < 0.05f)
				{
					redPixels += 1;
				}
			}
		}
	}
	
	//----------------------------------------------------------
	
	void CountPixels(RenderTexture texture, out int greenPixels, out int redPixels)
	{
		greenPixels = redPixels = 0;
		
		int width = texture.width;
		int height = texture.height;

		// The whole texture is read and each pixel is classified with a 0.9/0.1 tolerance. Pixels
		// that are neither green nor red, such as the background, are not counted.
		var readPixels = RenderUtils.GetPixels(texture, 0, 0, width, height, false);
		for(int j = 0; j < width; j += 1)
		{
			for(int i = 0; i < height; i += 1)
			{
				var pixel = readPixels[j + i * width];
				if(pixel.g > 0.9f && pixel.r < 0.1f && pixel.b < 0.1f)
				{
					greenPixels += 1;
				}
				else if(pixel.r > 0.9f && pixel.g < 0.1f && pixel.b < 0.1f)
				{
					redPixels += 1;
				}
			}
		}
	}
	
	//----------------------------------------------------------
	
	// There is a difference between render textures and the actual display resolution.
	// This function converts screen space "bounds" to texture space bounds.
	void ConvertScreenToTextureSpace(int texWidth, int texHeight, Vector2 inMin, Vector2 inMax, out Vector2 min, out Vector2 max)
	{
		// Scales each coordinate by the texture-to-screen ratio and truncates. For example, x =
		// 960 on a 1920-wide screen maps to 16 in a 32-wide texture.
		min.x = (int)(inMin.x * ((float) texWidth  / (float) Screen.width));
		max.x = (int)(inMax.x * ((float) texWidth  / (float) Screen.width));
		min.y = (int)(inMin.y * ((float) texHeight / (float) Screen.height));
		max.y = (int)(inMax.y * ((float) texHeight / (float) Screen.height));
		
		// Clamped to 0..size-1, so both corners stay inside the texture.
		min.x = Mathf.Clamp(min.x, 0, texWidth-1);
		max.x = Mathf.Clamp(max.x, 0, texWidth-1);
		min.y = Mathf.Clamp(min.y, 0, texHeight-1);
		max.y = Mathf.Clamp(max.y, 0, texHeight-1);
	}
	
	//----------------------------------------------------------
	
	private void DelayedShow(Group group, E_ShowStyle style, bool setMaterials) {
		// The coroutine runs on Model, so the change is applied after the current frame has
		// rendered.
		Model.StartCoroutine(_DelayedShow(group, style, setMaterials));
	}
	
	//----------------------------------------------------------
	
	IEnumerator _DelayedShow(Group group, E_ShowStyle style, bool setMaterials)
	{
		yield return new WaitForEndOfFrame();
		group.Show (style, setMaterials);
	}

	//----------------------------------------------------------
	
	public void SetShader(Group group, Shader shader, bool waitForEndOfFrame = true)
	{
		// Each part's shader change runs as its own coroutine.
		for(int i=0; i<group.parts.Count; i++)
			SetShader (group.parts[i], shader, waitForEndOfFrame);
	}

	//----------------------------------------------------------
	
	// set shader for part + sub parts
	void SetShader(Part part, Shader shader, bool waitForEndOfFrame = true)
	{
		if(part == null) return;
		// Player hosts these coroutines.
		Player.Instance.StartCoroutine(_SetShader(part, shader, waitForEndOfFrame));
	}
	
	//----------------------------------------------------------
	
	IEnumerator _SetShader(Part part, Shader shader, bool waitForEndOfFrame)
	{
		if(waitForEndOfFrame)
			yield return new WaitForEndOfFrame();

		// Checked after the wait because the part may have been destroyed during the frame.
		if(part != null)
		{
			Renderer[] renderers = part.GetComponentsInChildren<Renderer>(false);
			for(int i=0; i<renderers.Length; i++)
				SetShader (renderers[i], shader);
		}
		yield break;
	}
	
	//----------------------------------------------------------
	
	void SetShader(Renderer renderer, Shader shader)
	{
		// Renderer.materials returns per-renderer instances; they are written back through
		// sharedMaterials only when a shader changed.
		Material[] materials = renderer.materials;
		int  num = materials.Length;
		bool changed = false;
		for(int i=0; i<num; i++)
		{
			// With a null shader, the shader comes from Model.GetDragShader for the material's
			// current shader. The first non-null result is then reused for the remaining
			// materials.
			if(shader == null)
				shader = Model.GetDragShader(materials[i].shader);
				
			if(shader == null)			
				continue;
				
			if(materials[i].shader != shader)
			{
				materials[i].shader = shader;
				changed = true;
			}
		}		
		if(changed)
			renderer.sharedMaterials = materials; 
	}
	
	//----------------------------------------------------------
	
	Vector3 GetPosition(Vector3 screenPos, Group originalGroup)
	{
		// Offset from the group's pivot to its bounds centre. The centre is placed under the
		// pointer, then the offset is subtracted to get the pivot position.
		Vector3 dir = originalGroup.bounds.center - originalGroup.position;
		Vector3 pos = ScreenPosToWorld (screenPos, dir, originalGroup);
		return pos - dir;
	}
	
	//----------------------------------------------------------
	
	Vector3 ScreenPosToWorld(Vector3 screenPos, Vector3 ofs, Group originalGroup)
	{
		Transform camTrans = GameCamera.Instance.WorldCamera.transform;
		// The closest point on the camera's forward ray to the bounds centre gives the depth at
		// which to unproject. This keeps the copy at the same depth as the original while it
		// follows the pointer.
		Vector3 newPos = ClosestPoint.PointRay (originalGroup.position + ofs, camTrans.position, camTrans.forward);
		screenPos.z = (newPos - GameCamera.Instance.WorldCamera.transform.position).magnitude;
		Vector3 worldPos = GameCamera.Instance.WorldCamera.ScreenToWorldPoint (screenPos);
		return worldPos;
	}
}
