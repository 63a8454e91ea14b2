// The start, the game scene: its root objects with their inspector values (what the scene file held): the cameras,
// GS and the battle's managers, the in-battle layer, the result and rebirth popups and the pathfinding grid.
using UnityEngine;

public static class GameScene
{
	/// <summary>Builds the roots inactive, wires them and activates them, GS first (the others reach it through GS.m).</summary>
	public static void SetUp()
	{
		GameObject cameraObject = Root("Main Camera");
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(-7.64f, 0f, -10f);
		Camera mainCamera = cameraObject.AddComponent<Camera>();
		mainCamera.orthographicSize = 3.6f;
		cameraObject.AddComponent<Animation>();
		ZCamera zCamera = cameraObject.AddComponent<ZCamera>();
		// The collider a touch on the field hits to pan the camera (TouchControl scales it to the view); it lies behind
		// the field, so a touch on a squad's minimap dot finds the dot first.
		GameObject cameraCollider = Child(cameraObject, "mainCameraCollider");
		cameraCollider.transform.localPosition = new Vector3(0f, 0f, 20f);
		cameraCollider.transform.localScale = new Vector3(12.8f, 7.2f, 1f);
		cameraCollider.AddComponent<BoxCollider2D>().isTrigger = true;

		GameObject uiRoot = Root("UI Root");
		Camera uiCamera = Child(uiRoot, "Camera").AddComponent<Camera>();
		uiCamera.orthographicSize = 1f;

		GS gs = Root("GS").AddComponent<GS>();
		GameManager gameManager = Root("GameManager").AddComponent<GameManager>();
		GameObject gameLayer = Spawn("scene_game/GameLayer", uiRoot);
		gameLayer.SetActive(true);
		GameObject result = Spawn("scene_game/Popup_battleResult", uiRoot);
		GameObject rebirth = Spawn("scene_game/Popup_Rebirth", uiRoot);
		var popupManager = Root("PopupManager").AddComponent<PopupManager>();
		// The loading screen stays up, with the loading scene's tip, until the battle is set up.
		GameObject loading = Child(popupManager.gameObject, "popupLoading");
		loading.SetActive(false);
		popupManager.popupLoading = loading.AddComponent<Popup_loading>();
		var astar = Root("A*").AddComponent<AstarPath>();
		astar.mask = 1 << LayerMask.NameToLayer(GameManager.STR_TAG_OBSTACLES);

		gs.mainCamera = mainCamera;
		gs.uiCamera = uiCamera;
		gs.guiRoot = uiRoot;
		gs.gameManager = gameManager;
		gs.gameLayer = gameLayer.GetComponent<GameLayer>();
		gs.gameLayer.touchControl.mainCameraCollider = cameraCollider.transform;
		gs.zCamera = zCamera;
		gs.popupManager = popupManager;
		gs.popup_battleResult = result.GetComponent<Popup_battleResult>();
		// The tutorial waits for, and presses, the button inside the event button's frame.
		gs.popup_battleResult.btn_Event = gs.popup_battleResult.resultButton[(int)Popup_battleResult.eRESULTBUTTON.EVENT_STAGE].transform.GetChild(0).gameObject;
		gs.popup_Rebirth = rebirth.GetComponent<Popup_Rebirth>();
		// The story dialog and the tutorial are the menu scene's objects, here as in the menu.
		gs.dialogManager = Engine.Spawn("scene_menu/DialogManager").GetComponent<DialogManager>();
		gs.tutorialManager = Engine.Spawn("scene_menu/TutorialManager").GetComponent<TutorialManager>();
		gs.soundManager = Root("SoundManager").AddComponent<SoundManager>();
		gs.conditionResource = Root("ConditionResource").AddComponent<ConditionResource>();
		gs.inputManager = Root("ZInputManager").AddComponent<ZInputManager>();
		gs.background = Root("Background").AddComponent<Background>();
		gs.background.tutorialLamp = new GameObject[7];
		for (int i = 0; i < gs.background.tutorialLamp.Length; i++)
			gs.background.tutorialLamp[i] = Child(gs.background.gameObject, "tutorialLamp" + i);
		gs.fxManager = Root("FxManager").AddComponent<FxManager>();

		// The managers, labels and effects that the battle makes for itself, and those that fall back to Resources.
		Engine.Wire(gs.gameObject, "uiFXCamera", "healFXManager", "labelManager", "levelLabelManger", "inbattleClassIcon",
			"rangeCover", "dashAnimationObject", "ghostAnimationObject", "fxUnitTransform", "fxTempObject", "bossCartRhinoAnim", "bossCarriage");
		Engine.Wire(gameManager.gameObject, "stageInfoParser");
		Engine.Wire(popupManager.gameObject);
		Engine.Wire(gs.background.gameObject);

		foreach (GameObject root in new[] { gs.gameObject, cameraObject, uiRoot, gameManager.gameObject, popupManager.gameObject, astar.gameObject,
			gs.soundManager.gameObject, gs.conditionResource.gameObject,
			gs.inputManager.gameObject, gs.background.gameObject, gs.fxManager.gameObject })
			root.SetActive(true);
	}

	static GameObject Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>A view's object under the UI root; the view's root is inactive, so nothing in it wakes before the scene is wired.</summary>
	static GameObject Spawn(string view, GameObject parent)
	{
		GameObject go = Engine.Spawn(view);
		go.transform.parent = parent.transform;
		return go;
	}
}
