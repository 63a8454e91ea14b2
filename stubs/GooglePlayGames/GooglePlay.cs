// Stands in for the game's GooglePlay wrapper over the Google Play Games sign-in plug-in.
// It never signs in: Authenticate answers failed at once, and nobody is ever authenticated.
public class GooglePlay
{
	private static GooglePlay instance;

	public static GooglePlay Instance
	{
		get
		{
			if (instance == null) {
				instance = new GooglePlay();
			}
			return instance;
		}
	}

	public bool Authenticated
	{
		get { return false; }
	}

	public bool Authenticating
	{
		get { return false; }
	}

	public void Authenticate(OnNetCompleteDelegate onComplete)
	{
		if (onComplete != null) {
			onComplete(eNETCODE.FAIL);
		}
	}

	public void SignOut()
	{
	}
}
