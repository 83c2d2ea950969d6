/*
 * Sets up the app from Unity's Awake: it turns on three log groups if they are off. Then, when the
 * device model and graphics names pass the tablet checks, it switches to the highest-index quality
 * level named for that tablet.
 */
using UnityEngine;
using System;
using System.Linq;

public class MonzoBase : MonoBehaviour {

	public static bool VRMode;

	protected void Awake() {

		if (!Log.IsGroupEnabled(LogGroup.Monzo)) {
			Log.EnableGroup(LogGroup.Monzo);
		}
		if (!Log.IsGroupEnabled(LogGroup.TextDatabase)) {
			Log.EnableGroup(LogGroup.TextDatabase);
		}
		if (!Log.IsGroupEnabled( LogGroup.AnimEvents )) {
			Log.EnableGroup(LogGroup.AnimEvents);
		}

		// Use the dedicated quality level on the Nvidia Shield Tablet
		bool isAlwaysOnUltra = false;
		if (SystemInfo.deviceModel.Contains("SHIELD Tablet") && SystemInfo.graphicsDeviceName.Contains("Tegra")) {
			isAlwaysOnUltra = true;
		}

		if (isAlwaysOnUltra) {
			string[] qualityNames = QualitySettings.names;
			int currentQuality = QualitySettings.GetQualityLevel ();
			int numQualityLevels = qualityNames.Length;
			// Scans from the last index down. If no name matches, currentQuality keeps the active
			// level, and the check below leaves the setting alone.
			while (--numQualityLevels >= 0) {
				if (qualityNames[numQualityLevels].Contains("Monzo Shield Tablet")) {
					currentQuality = numQualityLevels;
					break;
				}
			}
			if (currentQuality != QualitySettings.GetQualityLevel ()) {
				QualitySettings.SetQualityLevel (currentQuality, false);
			}
		}
	}
}
