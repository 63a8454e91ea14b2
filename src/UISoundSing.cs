/*
 * Provides one persistent UISoundSing object that owns the UISoundManager. The m property creates
 * the object on first access, and Awake keeps the first instance across scene loads and destroys
 * the component of any later one.
 */
using UnityEngine;

public class UISoundSing : MonoBehaviour {

	GameObject go;
	private static UISoundSing _m;
	public static UISoundSing m
	{
		get
		{
			if(_m == null)
			{
				string upperObjectName = "UISoundSing";
				var singletonObject = new GameObject ();
				singletonObject.name = upperObjectName;
				Debug.LogWarning(upperObjectName + ": No singleton exists! Creating new one.");
				// AddComponent runs Awake at once, which registers _m, marks the object
				// DontDestroyOnLoad and creates the UISoundManager child.
				_m = singletonObject.AddComponent<UISoundSing> ();
			}
			
			return _m;
		}
	}
	
	public UISoundManager uiSoundManager;

	void Start () 
	{

	}

	public void Initialize()
	{
		go = new GameObject("UISoundManager");
		go.transform.parent = transform;
		uiSoundManager = go.AddComponent<UISoundManager>();
	}	
	
	void Awake()
	{
		if( _m == null )
		{
			_m = this;
			DontDestroyOnLoad(this.gameObject);
			Initialize();
		}
		else if( _m != this )
		{
			Debug.LogWarning("A singleton already exists! Destroying new one.");
			// Removes only this component; its GameObject stays.
			Destroy(this);
		}
	}
}
