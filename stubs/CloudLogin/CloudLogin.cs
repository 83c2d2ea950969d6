// Stand-in for the cloud sign-in service (CloudLogin): every Connect answers "not signed in".
using System;

public class CloudLogin
{
	static readonly CloudLogin m_Instance = new CloudLogin();

	/// <summary>
	/// True for the first screen of a session; the game clears it once it has shown its start-up offers.
	/// </summary>
	public bool isStart = true;

	public static CloudLogin Instance
	{
		get { return m_Instance; }
	}

	public void Connect(Action<bool> done)
	{
		done(false);
	}
}
