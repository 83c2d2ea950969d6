// Stand-in for the social plugins' common base (SocialPlugin): the outcome states of a sign-in or post.
public class SocialPlugin
{
	public enum State
	{
		SUCCESS,
		USER_CANCELED,
		FAILED,
	}
}
