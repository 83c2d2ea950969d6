/*
 * Returns device-identity strings from Unity's SystemInfo and .NET network interface queries.
 */
using System.Net.NetworkInformation;

using UnityEngine;


public class SysUtils
{

	public static string GetUniqueDeviceID()
	{
		// Returns Unity's device identifier passed through CryptoUtils.CalcSHA1Hash, not the raw
		// value.
		return (CryptoUtils.CalcSHA1Hash(SystemInfo.deviceUniqueIdentifier));
	}

	public static string GetMacAddress()
	{
		NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
		// i holds the interface count and e is the index; a null array gives a count of 0, so
		// string.Empty is returned.
		for (int i = ((networkInterfaces == null) ? 0 : networkInterfaces.Length), e = 0; e < i; e++)
		{
			NetworkInterface network = networkInterfaces[e];

			PhysicalAddress physicalAddress = network.GetPhysicalAddress();
			// Returns the first interface, in GetAllNetworkInterfaces order, whose address string
			// is non-empty.
			if (physicalAddress.ToString() != string.Empty)
			{
				return (physicalAddress.ToString());
			}
		}

		return (string.Empty);
	}
}
