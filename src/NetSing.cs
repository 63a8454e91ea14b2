/*
 * A persistent singleton that brings up the network, patch, admin-data and link services one stage
 * per state, across frames. Each Update looks at the current stage's flag in stateReady. If the
 * flag is set, it clears subState and moves on. If not, it calls that stage's method, which uses
 * subState 0 to find or create a component and start it, and subState 1 to poll it until it is
 * ready. The admin and link stages read zNetwork, so they depend on the network stage finishing
 * first. After READY, isReady turns true; Reset starts the sequence over.
 */
using UnityEngine;

public class NetSing : MonoBehaviour {

	/// <summary>
	/// Update walks these values in declared order with ++state, so the order here is the startup
	/// order. MAX sizes stateReady, and it is also where the machine stops, because no case handles
	/// it.
	/// </summary>
	private enum eNetSing_STATE{
		INIT = 0,
		NETWORK,
		PATCH,
		ADMIN,
		LINK,
		READY,

		MAX
	};

	//==================================================================
	// public Thing
	//==================================================================
	public bool	isReady;

	//==================================================================
	// Component
	//==================================================================
	public ZNetwork 			zNetwork;
	public FileUpdater 			fileUpdater;
	public AdminDataManager		adminDataManager;
	public MyLinkInfo			myLinkInfo;
	
	//==================================================================
	// private Transform
	//==================================================================
	private Transform _thisTransform;
	/// <summary>
	/// A lazily cached transform, used as the parent for every child component the stages create.
	/// </summary>
	public Transform thisTransform{
		get{
			if ( _thisTransform == null)
			{
				_thisTransform = gameObject.transform;
			}

			return _thisTransform;
		}
	}

	//==================================================================
	// private Thing
	//==================================================================
	private bool[] stateReady = new bool[(int)eNetSing_STATE.MAX];
	/// <summary>
	/// As an enum field it starts at INIT (0).
	/// </summary>
	private eNetSing_STATE state;
	/// <summary>
	/// Meaning of subState: 0 starts the current stage's component, 1 polls it, and 2 means done,
	/// which no case matches. It is reset to 0 each time state advances.
	/// </summary>
	private int subState = 0;
	/// <summary>
	/// Counts network server errors. Reset does not clear it, so the count carries across restarts.
	/// </summary>
	private int tryCount = 0;

	//==================================================================
	// private Thing
	//==================================================================
	// Update is called once per frame
	void Update () {

		switch ( state )
		{
		case eNetSing_STATE.INIT:
			if ( stateReady[(int)state] )
			{
				subState = 0;
				++state;
			}
			else
			{
				// INIT only sets its own flag, so it takes two frames to reach NETWORK: one frame
				// to mark ready, the next to advance.
				Initialize();
			}
			break;

		case eNetSing_STATE.NETWORK:
			if ( stateReady[(int)state] )
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_Network();
			}
			break;

		case eNetSing_STATE.PATCH:
			if ( stateReady[(int)state] )
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_Patch();
			}
			break;

		case eNetSing_STATE.ADMIN:
			if ( stateReady[(int)state] )
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_Admin();
			}
			break;

		case eNetSing_STATE.LINK:
			if ( stateReady[(int)state] )
			{
				subState = 0;
				++state;
			}
			else
			{
				Initialize_Link();
			}
			break;

		case eNetSing_STATE.READY:
			// state becomes MAX, which no case matches, so Update does nothing more until Reset is
			// called.
			isReady = true;
			++state;
			break;
		}
	}

	/// <summary>
	/// Created components stay in their fields, so after a Reset each stage skips the lookup and
	/// calls Initialize on the same instance again.
	/// </summary>
	public void Reset()
	{
		isReady = false;
		subState = 0;
		state = eNetSing_STATE.INIT;

		for ( int i = 0; i < stateReady.Length; ++i)
		{
			stateReady[i] = false;
		}
	}

	void Initialize()
	{
		stateReady[(int)eNetSing_STATE.INIT] = true;
	}

	void Initialize_Network() {

		switch ( subState )
		{
		case 0:
			// An object named ZNetwork that already exists in the scene is reused. Otherwise a new
			// one is made under this singleton and survives scene loads with it.
			if ( zNetwork == null )
			{
				GameObject go = GameObject.Find("ZNetwork");
				if (go == null)
				{
					go = new GameObject("ZNetwork");
					go.transform.parent = thisTransform;
					zNetwork = go.AddComponent<ZNetwork>();
				}
				else
				{
					zNetwork = go.GetComponent<ZNetwork>();
				}
			}
			zNetwork.Initialize();
			++subState;
			break;

		case 1:
			if ( zNetwork.isReady )
			{
				stateReady[(int)eNetSing_STATE.NETWORK] = true;
				++subState;
			}
			else if ( zNetwork.isServerError )
			{
				// Example: the first three server errors push tryCount to 1, 2 and 3, and each
				// sets subState to 0, so zNetwork is initialized again. The fourth error makes
				// tryCount 4, which is more than 3. That sets subState to 2 and reports
				// NetDataError. The NETWORK flag stays false, so the machine stays at NETWORK.
				++tryCount;
				if ( tryCount > 3 )
				{
					++subState;
					ZCV.NetDataError();
				}
				else
				{
					subState = 0;
				}
			}
			break;
		}
	}

	public void Initialize_Patch()
	{
		switch ( subState)
		{
		case 0:
			if ( fileUpdater == null )
			{
				GameObject go = GameObject.Find("FileUpdater");
				if (go == null)
				{
					go = new GameObject("FileUpdater");
					go.transform.parent = thisTransform;
					fileUpdater = go.AddComponent<FileUpdater>();
				}
				else
				{
					fileUpdater = go.GetComponent<FileUpdater>();
				}
			}
			fileUpdater.Initialize();
			++subState;
			break;

		case 1:
			if ( fileUpdater.isReady )
			{
				// Reloads the selected language before the patch stage is marked done.
				Localization.ReloadLanguage(Localization.GetSelectedLanguage());
				stateReady[(int)eNetSing_STATE.PATCH] = true;
				++subState;
			}
			break;
		}
	}

	public void Initialize_Admin()
	{
		switch ( subState )
		{
		case 0:
			if ( adminDataManager == null )
			{
				GameObject go = GameObject.Find("AdminDataManager");
				if (go == null)
				{
					go = new GameObject("AdminDataManager");
					go.transform.parent = thisTransform;
					adminDataManager = go.AddComponent<AdminDataManager>();
				}
				else
				{
					adminDataManager = go.GetComponent<AdminDataManager>();
				}
			}
			// zAdmin comes from the zNetwork set up in the NETWORK stage.
			adminDataManager.Initialize(zNetwork.zAdmin);
			++subState;
			break;

		case 1:
			if ( adminDataManager.isReady )
			{
				stateReady[(int)eNetSing_STATE.ADMIN] = true;
				++subState;
			}
			break;
		}
	}

	public void Initialize_Link()
	{
		switch ( subState )
		{
		case 0:
			// Unlike the other stages, there is no scene lookup here: a new child object is always
			// created while the field is null.
			if ( myLinkInfo == null )
			{
				GameObject go = new GameObject("MyLinkInfo");
				go.transform.parent = thisTransform;
				myLinkInfo = go.AddComponent<MyLinkInfo>();
			}
			myLinkInfo.Initialize(zNetwork.zNetData);
			++subState;
			break;
			
		case 1:
			if ( myLinkInfo.isReady )
			{
				stateReady[(int)eNetSing_STATE.LINK] = true;
				++subState;
			}
			break;
		}
	}

	static NetSing	_m;

	/// <summary>
	/// When there is no instance yet, one is created on a new GameObject. AddComponent runs Awake
	/// straight away, and Awake sets _m and DontDestroyOnLoad before the assignment below sets it
	/// again.
	/// </summary>
	public static NetSing m {
		get {
			// If _m hasn't been set yet, a new one is created.
			// This will only happen the first time this reference is used.
			if (_m == null) {
				string name = "NetSing";	
				Debug.LogWarning (name + ": No singleton exists! Creating new one.");
				GameObject singleton = new GameObject (name);
				_m = singleton.AddComponent<NetSing> ();
			}
			return _m;
		}
	}
	
	void Awake () {
		// If I am the first instance, make me the Singleton
		if (_m == null) {
			_m = this;
			DontDestroyOnLoad(gameObject);
		} else {
			// If a Singleton already exists and you find
			// another reference in scene, destroy it!
			if (this != _m) {
				Debug.LogWarning ("A singleton already exists! Destroying new one.");
				// Only this component is removed; its GameObject stays in the scene.
				Destroy(this);
			}
		}
	}
}
