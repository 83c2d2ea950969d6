/// <summary>
/// Tells handlers why parts changed their working placement, so each cause can be treated
/// differently.
/// </summary>
public enum E_ChangeWG_Reason
{
	Drag = 0,					// The part being dragged to a new location.
	Clean = 1,					// The screen is being cleaned. Parts are being evenly distributed.
	InitPart = 2,				// The initial part inVentory's selected to base the design off of is being initialized.
	Load = 3,					// A save_ file is being loaded.
	AssembleAll = 4,			// Assemble the entire model.
	AssemblePage = 5,			// Assemble the currently selected assembly page.
	SetCurrentBag = 6,			// Used to clean and reset the project when.
	AddedPart = Drag,			// A dropped part joins the work group; the drop that is raised is Drag.
	Drop = Drag,				// The same drop, as TapPart names it.
	DropInWorkGroup = Drag,		// The same drop, as the workbench names it.
	PartCreate = Drag,			// The same drop, as the tutorial names it.
}
