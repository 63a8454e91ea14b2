// The start, part two: the root objects of each scene with their inspector values (what the scene files held), and
// what the commands read of the game's objects (buttons, inputs, the top layer, the popups, the labels).
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

public static partial class Program
{
	static void Title()
	{
		MainCamera();
		PopupManager popups = Root<PopupManager>("PopupManager");
		TitleLayer title = Root<TitleLayer>("TitleLayer");
		title.btn_Title = Child(title.gameObject, "btn_Title").AddComponent<UIButton>();
		title.heroObjects = new GameObject[0];
		title.enemyObjects = new GameObject[0];
		Engine.Wire(popups.gameObject, "popupLoading");
		Engine.Wire(title.gameObject, "btnGooglePlay", "spriteGooglePlay");
		popups.gameObject.SetActive(true);
		title.gameObject.SetActive(true);
	}

	static void Menu()
	{
		MainCamera();
		Engine.Spawn("prefab_menu/Layer_GoldRubyRun");
		Engine.Spawn("scene_menu/DialogManager");
		Engine.Spawn("scene_menu/TutorialManager");
		Engine.Spawn("scene_menu/Popup_Toast");
		PopupManager popups = Root<PopupManager>("PopupManager");
		popups.popupLoading = LoadingScreen(popups.gameObject);
		LayerController layers = Root<LayerController>("LayerController");
		layers.baseLayer = eLAYER.MAIN;
		MenuController menu = Root<MenuController>("MenuController");
		MSing sing = Root<MSing>("MSing");
		GameObject scenery = Engine.Spawn("scene_menu/MSingScenery");
		scenery.transform.parent = sing.transform;
		// The camp's patrol is the battle camp's scenery: hidden with it, gone with MSing.
		Engine.Spawn("scene_menu/PatrolUnit").transform.parent = scenery.transform.Find("battleCampObject");
		Engine.Wire(popups.gameObject);
		Engine.Wire(layers.gameObject, "hudLayer", "passiveLevelUpLayer", "mainLayer", "worldmapLayer", "towerLayer", "inboxLayer");
		// MSing's other fields are filled at run time: the layers and controllers register themselves.
		Engine.Wire(sing.gameObject, "menuController", "popupManager", "battleReadyLayer", "mySquadContoller", "myHeroController",
			"myTowerPrisonerController", "myTowerHeroController", "myManageSquadController", "shopLayer", "stageMapLayer",
			"squadStoreLayer", "inventoryLayer", "herozoneLayer", "friendsLayer", "pvpLayer", "popup_Toast", "clickSquadItem", "squadObjects");
		foreach (Component root in new Component[] { popups, layers, menu, sing }) root.gameObject.SetActive(true);
	}

	static void Loading()
	{
		MainCamera();
		LoadingTemp loading = Root<LoadingTemp>("LoadingTemp");
		loading.popup_Loading = LoadingScreen(loading.gameObject);
		loading.gameObject.SetActive(true);
	}

	/// <summary>The orthographic main camera (the world map moves it).</summary>
	static void MainCamera()
	{
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.AddComponent<Camera>().orthographic = true;
	}

	/// <summary>An inactive scene root carrying the component: wire it, then activate it.</summary>
	static T Root<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>The loading screen held by a scene object, hidden until the game shows it.</summary>
	static Popup_loading LoadingScreen(GameObject holder)
	{
		GameObject screen = Engine.Spawn("prefab_menu/popup_loading");
		screen.transform.parent = holder.transform;
		return screen.GetComponent<Popup_loading>();
	}

	/// <summary>The n-th active object of that name in hierarchy order (a path "a/b" from a root finds its one object), or null.</summary>
	static GameObject Find(string name, int n)
	{
		if (name.Contains('/')) return n == 1 ? GameObject.Find(name) : null;
		return Named().TryGetValue(name, out List<GameObject> all) && n <= all.Count ? all[n - 1] : null;
	}

	/// <summary>The active objects of each name, in hierarchy order.</summary>
	static Dictionary<string, List<GameObject>> Named()
	{
		var named = new Dictionary<string, List<GameObject>>();
		foreach (GameObject root in Engine.Roots()) Named(root.transform, named);
		return named;
	}

	static void Named(Transform t, Dictionary<string, List<GameObject>> named)
	{
		if (!t.gameObject.activeInHierarchy) return;
		if (!named.TryGetValue(t.name, out List<GameObject> all)) named[t.name] = all = new List<GameObject>();
		all.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++) Named(t.GetChild(i), named);
	}

	/// <summary>Why a tap on the object does nothing (its button is disabled, or a cover takes the touch), else null.</summary>
	static string Refusal(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return go.name + " is disabled";
		GameObject cover = Cover(go);
		return cover != null ? go.name + " is covered by " + cover.name : null;
	}

	/// <summary>The active object with a collider, outside the object's own tree, that lies over its place and is drawn
	/// above it (its widget is deeper than the object's), or null: on a device that object takes the touch.</summary>
	static GameObject Cover(GameObject go)
	{
		UIWidget own = go.GetComponent<UIWidget>();
		foreach (Collider2D c in Collider2D.all)
		{
			UIWidget widget = c.GetComponent<UIWidget>();
			if (c.InWorld && widget != null && widget.depth > (own != null ? own.depth : 0) && !Within(c.transform, go.transform)
				&& c.OverlapsCircle(go.transform.position, 0)) return c.gameObject;
		}
		return null;
	}

	static bool Within(Transform t, Transform tree)
	{
		for (; t != null; t = t.parent) if (t == tree) return true;
		return false;
	}

	/// <summary>Types into the object's input field and submits it; says why not if it has none.</summary>
	static string Type(GameObject go, string text)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) return go.name + " takes no text";
		input.value = text;
		input.Submit();
		return null;
	}

	/// <summary>The top layer, the open popups, the visible labels, inputs and buttons.</summary>
	static void Show(StringBuilder output)
	{
		LayerController layers = Object.FindObjectOfType<LayerController>();
		if (layers != null && layers.GetTopLayer() != null) output.AppendLine("layer: " + layers.GetTopLayer_eLAYER());
		PopupManager popups = Object.FindObjectOfType<PopupManager>();
		var open = popups == null ? null : (List<GameObject>)typeof(PopupManager).GetField("popupList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popups);
		if (open != null)
			foreach (GameObject popup in open) output.AppendLine("popup: " + popup.name);
		Dictionary<string, List<GameObject>> named = Named();
		foreach (GameObject root in Engine.Roots()) Labels(root.transform, output, named);
		TutorialManager tutorial = Object.FindObjectOfType<TutorialManager>();
		if (tutorial != null && tutorial.btn_ClickObject != null && tutorial.btn_ClickObject.activeInHierarchy)
			output.AppendLine("pointer: " + (tutorial.sprite_TutorialArrow_L.activeInHierarchy ? "swipe the field to the left  [drag 1000 360 200 360]"
				: tutorial.sprite_TutorialArrow_R.activeInHierarchy ? "swipe the field to the right  [drag 200 360 1000 360]"
				: PointedAt(tutorial.btn_ClickObject.transform) + "  " + Tap(tutorial.btn_Click, named)));
	}

	/// <summary>The object outside the pointer's tree that lies under the tutorial's pointer, at its place or 0.25 above
	/// it (where it points at a battle start button): the last such button, else the first such object; an active one
	/// before a hidden one. Objects left at the origin are not told apart.</summary>
	static string PointedAt(Transform pointer)
	{
		Vector2 at = pointer.position;
		GS game = Object.FindObjectOfType<GS>();
		foreach (bool hidden in new[] { false, true })
		{
			Transform found = null;
			foreach (GameObject root in Engine.Roots())
				foreach (Transform t in root.GetComponentsInChildren<Transform>(hidden))
				{
					Vector2 p = t.position;
					// In battle the pointer also finds a squad on the field: its place seen by the main camera, on the UI.
					Vector2 seen = game == null || t.GetComponent<Squad>() == null ? p : (Vector2)game.uiCamera.ViewportToWorldPoint(game.mainCamera.WorldToViewportPoint(t.position));
					if (t.root != pointer.root && p != Vector2.zero && ((p - at).magnitude < 0.01f || (seen - at).magnitude < 0.01f || (p - at - new Vector2(0, 0.25f)).magnitude < 0.01f)
						&& (found == null || t.GetComponent<UIButton>() != null)) found = t;
				}
			if (found != null) return found.name + (found.gameObject.activeInHierarchy ? "" : " (hidden)");
		}
		return "nothing at " + at;
	}

	/// <summary>The visible labels and inputs under t, in hierarchy order, with the button each label sits on, and
	/// the buttons that have no label.</summary>
	static void Labels(Transform t, StringBuilder output, Dictionary<string, List<GameObject>> named)
	{
		if (!t.gameObject.activeInHierarchy) return;
		int before = output.Length;
		UIInput input = t.GetComponent<UIInput>();
		UILabel label = t.GetComponent<UILabel>();
		if (input != null) output.AppendLine("  " + t.name + ": " + input.value + "  [type " + t.name + " TEXT]");
		else if (label != null && !string.IsNullOrEmpty(label.text))
		{
			UIButton button = t.GetComponentInParent<UIButton>();
			output.AppendLine("  " + t.name + ": " + label.text.Replace("\n", " ") + (button != null ? "  " + Tap(button, named) : ""));
		}
		for (int i = 0; i < t.childCount; i++) Labels(t.GetChild(i), output, named);
		UIButton own = t.GetComponent<UIButton>();
		if (own != null && output.Length == before) output.AppendLine("  " + Tap(own, named));
	}

	/// <summary>The tap command for the button, with its number among the active objects of its name after the first.</summary>
	static string Tap(UIButton button, Dictionary<string, List<GameObject>> named)
	{
		int n = named.TryGetValue(button.name, out List<GameObject> all) ? all.IndexOf(button.gameObject) + 1 : 0;
		return "[tap " + button.name + (n > 1 ? " " + n : "") + (!button.isEnabled ? ", disabled]" : Cover(button.gameObject) != null ? ", covered]" : "]");
	}
}
