using UnityEngine;
public class ZSingleton : MonoBehaviour {
	
		private static ZSingleton _m;
		public static ZSingleton m
		{
				get
				{
						if(_m==null)
								{
										string gName="ZSingleton";
									
										Debug.LogWarning (gName+": No singleton exists! Creating new one.");                                        
										
										var g = new GameObject(gName);
										_m = g.AddComponent<ZSingleton>();
							  }
						return _m;
				}
		}

		void Awake()
		{
				if(_m==null)
				{
						#if !UNITY_EDITOR
								DontDestroyOnLoad(gameObject);
						#endif
						_m=this;
			   }
				else if(_m!=this)
				{
						Debug.LogWarning ("A singleton already exists! Destroying new one.");
						Destroy(this);
				}
		}
			 

}
