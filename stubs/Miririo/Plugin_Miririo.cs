// Stand-in for the Miririo billing plugin (Plugin_Miririo): every purchase answers "not paid" and nothing is granted.
using System;
using UnityEngine;

public class Plugin_Miririo
{
	static readonly Plugin_Miririo m_Instance = new Plugin_Miririo();

	/// <summary>
	/// The store's answer to Buy. Null (the default) is "not paid": nothing comes back. Only a test may set it, to play
	/// a store that takes the money: it is handed the unlock key (the product name when there is none).
	/// </summary>
	public static Action<string> PaidAnswer;

	public static Plugin_Miririo Instance
	{
		get { return m_Instance; }
	}

	/// <summary>
	/// info is the game's ProductInfo (or null); the stand-in doesn't read it.
	/// </summary>
	public void Buy(string productName, object info, string unlockKey, string kindLabel, bool flag)
	{
		if (PaidAnswer == null)
		{
			Debug.Log("Plugin_Miririo: " + productName + " not paid");
			return;
		}
		PaidAnswer(unlockKey ?? productName);
	}
}
