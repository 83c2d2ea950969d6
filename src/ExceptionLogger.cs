/*
 * Sends exceptions from the AppDomain's unhandled-exception event to the Unity log; Register and
 * Unregister subscribe and remove one handler, tracked by a static flag.
 */
using System;
using UnityEngine;

/// <summary>
/// Writes exceptions that nothing caught to the log.
/// </summary>
public static class ExceptionLogger
{
	private static bool m_Registered;

	public static void Register()
	{
		// Repeat calls stop here, so the handler is subscribed only once.
		if (m_Registered)
			return;

		m_Registered = true;
		AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
	}

	public static void Unregister()
	{
		if (!m_Registered)
			return;

		m_Registered = false;
		AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
	}

	private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs args)
	{
		Debug.Log("Unhandled exception: " + args.ExceptionObject);
	}
}
