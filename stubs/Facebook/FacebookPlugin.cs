// Stand-in for the Facebook plugin (FacebookPlugin): never signed in, so sign-in fails and nothing is posted.
using System;
using System.Collections;

public class FacebookPlugin : SocialPlugin
{
	static readonly FacebookPlugin m_Instance = new FacebookPlugin();

	const string NOT_SIGNED_IN = "not signed in";

	public static FacebookPlugin Instance
	{
		get { return m_Instance; }
	}

	public bool IsLoggedIn
	{
		get { return false; }
	}

	public State PluginState
	{
		get { return State.FAILED; }
	}

	public string LastError
	{
		get { return NOT_SIGNED_IN; }
	}

	public bool HasPermission(string permission)
	{
		return false;
	}

	public IEnumerator Init(Action done)
	{
		if (done != null)
		{
			done();
		}
		yield break;
	}

	public IEnumerator Login(string scopes, Action done)
	{
		if (done != null)
		{
			done();
		}
		yield break;
	}

	public IEnumerator PostImage(string text, byte[] image, string target, Action<State, string> done)
	{
		done(State.FAILED, NOT_SIGNED_IN);
		yield break;
	}
}
