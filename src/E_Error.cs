/// <summary>
/// Errors that GuiFrontendTelrotro.ShowError puts into a popup.
/// </summary>
public enum E_Error
{
	None,
	BundleNotCompatible,
	BuyIapFailed,
	HostNotResovled,
	ShopNotInitializedYet,
	FileNotFound,
	BuyOrDownloadNotAllowed,
	MissingPackagesOrMigration,
	FileNotFound404,
	GatewayTimeout504,
}
