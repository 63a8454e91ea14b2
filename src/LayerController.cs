/*
 * Creates, tracks and switches the menu's UI layers. layerref keeps the latest instance of each
 * eLAYER, loaded from Resources by the prefab name in STR_LAYER. PushLayer makes a new top layer,
 * records the caller's type on layerStack unless going backward, and destroys the caller unless
 * told not to. PopLayer replays the last recorded type as a backward push. Co-layers such as the
 * HUD sit beside the top layer; AddCoLayer reuses or loads them and RemoveCoLayer hides or
 * destroys them.
 */
using UnityEngine;

using System;
using System.Text;

using System.Collections;
using System.Collections.Generic;
using LitJson;

public class LayerController : ZBase
{
    public GoldRubyRunLayer goldRubyRunLayer;  // setting at editor 
	public DialogManager 	dialogManager;     // setting at editor 
	public TutorialManager	tutorialManager;   // setting at editor 

	/// <summary>
	/// Filled in by HudLayer.Initialize.
	/// </summary>
	public HudLayer 		hudLayer;

	public PassiveLevelUpLayer 	passiveLevelUpLayer;
    public MainLayer		mainLayer;
	public WorldMapLayer	worldmapLayer;

    public TowerLayer towerLayer;

	/// <summary>
	/// Filled in by InboxLayer.Initialize.
	/// </summary>
	public InboxLayer inboxLayer;

    public int chapterIndex;
	/// <summary>
	/// The layer most recently made top by PushLayer, and its type below. Both are read through
	/// GetTopLayer and GetTopLayer_eLAYER.
	/// </summary>
	private ZLayer topLayer ;  
	private eLAYER topLayer_eLAYER;

	public  eLAYER baseLayer;
    public  eITEM shopLayerStartTab = eITEM.MAX;

	#region ::::: LayerController ::::

	/// <summary>
	/// Types of the layers to return to, most recent on top. Entries are added by forward pushes
	/// and by Initialize.
	/// </summary>
	private Stack<eLAYER> layerStack = new Stack<eLAYER>();
	/// <summary>
	/// One slot per eLAYER, indexed by its int value. AddLayer overwrites the slot with each new
	/// instance.
	/// </summary>
	private ZLayer[] layerref = new ZLayer[ (int)eLAYER.MAX ];

	/// <summary>
	/// Indexed by (int)eLAYER in AddLayer, so the entries must stay in the enum's order. Index 0
	/// has no prefab name.
	/// </summary>
	public  static string[] STR_LAYER = 
	{
		string.Empty,						// 0 null
		"Layer_MAIN",						// 1 MAIN
		"Layer_GoldRubyRun",				// 2 GOLD & RUBY & COUNTDOWN
		"Layer_WORLDMAP",					// 3 WORLDmap
		"Layer_STAGEMAP",					// 4 STAGEMAP

		"Layer_BATTLE_READY",				// 5 BATTLE_READY
		"Layer_INDUCTION_CENTER",			// 6 INDUCTION_CENTER
		"Layer_SHOP",						// 7 SHOP	
		"Layer_HEROZONE",					// 8 HEROZONE (Lobby)
		"Layer_MYHERO",						// 9 
		
		"Layer_HUD",						//10 HUD
		"Layer_MY_SQUAD_LIST",				//11 MY_SQUAD_LIST
		"Layer_MY_HERO_LIST",				//12 MY_HERO_LIST

		"Layer_MY_SQUAD",					//13 MY_SQUAD
		
		"Layer_SQUAD_STORE",				//14 Squad_STORE

		"Layer_MANAGE_MY_SQUAD",			//15 MANAGE_MY_SQUAD 
		"Layer_INVENTORY_LIST",				//16 INVENTORY_LIST
		"Layer_MANAGE_SQUAD_LIST",			//17 MANAGE_SQUAD_LIST

		"Layer_PASSIVE_LEVEL_UP",			//18 PASSIVE_LEVEL_UP
		"Layer_PRISON",						//19 PRISON
		
		"Layer_PRISONER_LIST",				//20 PRISONER_LIST
		"Layer_MISSION",					// 21 MISSION
        "Layer_PVP",						// 22 PVP
        "Layer_PVP_MATCH",					// 23 PVP_MATCH
		"Layer_TOWER",						// 24 TOWER
        "Layer_CHART",						// 25 RANKING
        "Layer_Olympic",					// 26 OLYMPIC
        "Layer_Inbox",				        // 27 Inbox

		"Layer_FRIENDS",						// 28 Friend list
	};
	/// <summary>
	/// Names each instance by its enum name. For example, eLAYER.SHOP becomes "Layer_SHOP".
	/// </summary>
	public static readonly string STR_LAYER_TAG 		= "Layer_{0}";

	public ZLayer GetLayerRef(eLAYER whatLayer)
	{
		return layerref[ (int) whatLayer];
	}

	/// <summary>
	/// Reuses a stored instance by reactivating it and re-running its Initialize. Otherwise it
	/// loads a new one. A destroyed layer's slot compares equal to null under Unity's object
	/// equality, so such a layer is loaded again.
	/// </summary>
	public ZLayer AddCoLayer(eLAYER coLayer)
	{
		ZLayer layer = null;

		if ( layerref[ (int) coLayer] != null)
		{
			layer = layerref[ (int) coLayer];
			layerref[ (int) coLayer].gameObject.SetActive(true);
			layerref[ (int) coLayer].Initialize();
		}
		else
		{
			layer = AddLayer( coLayer );
		}

        return layer;
	}

    #region ::::: Remove Layer :::::    
	public void RemoveCoLayer(eLAYER coLayer)
	{
		if ( layerref[ (int) coLayer] != null )
		{
			switch ( coLayer )
			{
				// These list layers are destroyed, so the next AddCoLayer loads them fresh. Every
				// other layer is only deactivated and kept for reuse.
				case eLAYER.INVENTORY_LIST	:
				case eLAYER.MANAGE_SQUAD_LIST	:
				case eLAYER.PRISONER_LIST	:
                case eLAYER.MY_SQUAD_LIST :
				    DestroyImmediate( layerref[ (int) coLayer].gameObject );
					break;
                default:
			    	layerref[ (int) coLayer].gameObject.SetActive( false );
                    break;
			}
		}
	}
	#endregion ========::::
	

    #region ::::: Create Layer :::::    

	/// <summary>
	/// Loads the prefab named by STR_LAYER from the menu prefab folder, instantiates it, and
	/// registers it in layerref. It does not check whether an instance already exists.
	/// </summary>
	public ZLayer AddLayer(eLAYER addLayer) 
	{
		var path = new StringBuilder();
		path.Length = 0;
		path.Append(ZCV.STR_BASE_LOCATION_PREFAB_MENU);
		path.Append(STR_LAYER[ (int) addLayer]);

		
		Debug.LogWarning(path);
        
		var loadLayerFromResource = (GameObject) Resources.Load(path.ToString(), typeof(GameObject));
		var instantiatobject =  (GameObject) GameObject.Instantiate( loadLayerFromResource, Vector3.zero, Quaternion.identity);


		instantiatobject.name = string.Format( STR_LAYER_TAG, addLayer );

		var instanstiateTransform = instantiatobject.transform;
		// The parent is set first so that the scale and position that follow are local to the
		// controller.
		instanstiateTransform.parent=thisTransform;
		instanstiateTransform.localScale=new Vector3(1f,1f,1f);
		instanstiateTransform.localPosition=new Vector3(0f, 0f, 0f);

		var layer = instantiatobject.GetComponent<ZLayer>();
		// Recording the type lets PushLayer later put this layer on the back stack when it is the
		// caller.
		layer.layerType = addLayer;
		instantiatobject.SetActive(true);

        layerref[ (int) addLayer] = layer;

		return layer;
	}
	#endregion ========::::

	public void PushLayer(eLAYER nextLayer, ZLayer caller, bool isGoingBackward = false, bool dontDestroy = false)
	{
		// The title is the localized enum name. The second argument is false only for MAIN.
		goldRubyRunLayer.SetLayerTitle( Localization.Get(nextLayer.ToString()), nextLayer != eLAYER.MAIN );

        if (Application.loadedLevelName.Contains("menu"))
        {
            // In the menu scene, the FRIENDS and PVP layers are scene objects reached through
            // MSing. They are reactivated instead of being loaded from a prefab.
            if (nextLayer == eLAYER.FRIENDS && MSing.m.friendsLayer != null)
            {
                MSing.m.friendsLayer.gameObject.SetActive(true);
                topLayer = MSing.m.friendsLayer;
                topLayer_eLAYER = eLAYER.FRIENDS;
            }
            else if (nextLayer == eLAYER.PVP && MSing.m.pvpLayer != null)
            {
                MSing.m.pvpLayer.gameObject.SetActive(true);
                topLayer = MSing.m.pvpLayer;
                topLayer_eLAYER = eLAYER.PVP;
            }
            else
            {
                topLayer = AddLayer(nextLayer);
                topLayer_eLAYER = nextLayer;
            }
        }
        else
        {
            topLayer = AddLayer(nextLayer);
            topLayer_eLAYER = nextLayer;
        }

		// With a null caller, as in Initialize, nothing is pushed or destroyed.
		if( caller != null)
		{
			if( isGoingBackward == false )
			{
				layerStack.Push(caller.layerType);
			}
			if(dontDestroy == false)
			{
				// Destroy takes effect at the end of the frame. Code later in this frame can still
				// use the caller.
				Destroy ( caller.gameObject );
			}
		}
	}

    #region ::::: POP  :::::
	/// <summary>
	/// With an empty stack nothing is pushed, so the caller stays. The battle camp object is
	/// reactivated either way.
	/// </summary>
	public void PopLayer(ZLayer caller)
	{
	    if (layerStack.Count > 0)
	    {
            eLAYER pop = layerStack.Pop();
			// A backward push does not push the popped type back onto the stack, but it still
			// destroys the caller.
			PushLayer(pop, caller, true);
	    }

		if ( MSing.m.battleCampObject.activeInHierarchy == false )
		{
			MSing.m.battleCampObject.SetActive(true);
		}
    }
	#endregion ========::::
	
	public eLAYER GetTopLayer_eLAYER()
	{
		return topLayer_eLAYER;
	}

	public ZLayer GetTopLayer()
	{
		return topLayer;
	}
	#endregion ======================================

	void Start()
	{
		// Registers the editor-assigned layer so AddCoLayer and GetLayerRef find it without
		// loading a prefab.
		layerref[ (int) eLAYER.GOLD_RUBY_RUN ] = goldRubyRunLayer;
	}
	
	public void Initialize(eLAYER startLayer)
	{
		// MAX means no start layer: show baseLayer if it lies strictly between NONE and MAX.
		if( startLayer == eLAYER.MAX )
		{
			if( baseLayer > eLAYER.NONE && (int)baseLayer < (int)eLAYER.MAX )
			{
				PushLayer( baseLayer, null );
			}
		}
		else
		{
			// Putting baseLayer underneath lets PopLayer return to it. For example, baseLayer MAIN
			// with startLayer SHOP shows SHOP and leaves MAIN on the stack.
			if( baseLayer > eLAYER.NONE && (int)baseLayer < (int)eLAYER.MAX )
			{
				layerStack.Push(baseLayer);
			}
			PushLayer( startLayer, null );
		}

		// Loading stays enabled when starting in BATTLE_READY.
		if( startLayer != eLAYER.BATTLE_READY )
		{
			MSing.m.popupManager.SetLoadingEnable( false );
		}
	}

    public void DisableSkillInfoPopup()
    {
        // Nothing is done when that slot holds no MyManageSquadController.
        MyManageSquadController mmsController = GetLayerRef(eLAYER.MANAGE_SQUAD_LIST) as MyManageSquadController;
        if (mmsController != null)
        {
            mmsController.DisableSkillInfoPopup();
        }
    }

    public void SetHeroListReload()
    {
        MyHeroListLayer mhLayer = GetLayerRef(eLAYER.MY_HERO_LIST) as MyHeroListLayer;
        if (mhLayer != null && mhLayer.myHeroController != null)
        {
            // Only sets the flag; the reload itself happens elsewhere.
            mhLayer.myHeroController.needReload = true;
        }
    }
}
