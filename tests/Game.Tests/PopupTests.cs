/*
 * Builds a scene holding only a PopupManager, then checks that an OK popup shows its text and
 * closes through its button.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Sharing the Engine collection keeps xUnit from running these tests in parallel with other tests
/// that use the engine.
/// </summary>
[Collection("Engine")]
public class PopupTests
{
	[Fact]
	public void AnOkPopupOpensFromItsViewAndItsButtonClosesIt()
	{
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Engine.Reset();
		PopupManager manager = null;
		Engine.RegisterScene("t", () =>
		{
			GameObject root = new GameObject("PopupManager");
			// The object stays inactive until the field is wired, so the manager's start-up code
			// runs with that field already set.
			root.SetActive(false);
			manager = root.AddComponent<PopupManager>();
			Engine.Wire(root, "popupLoading");
			root.SetActive(true);
		});
		Engine.LoadScene("t");
		int closedWith = -1;

		manager.AddPopupOK("Saved.", (go, data) => closedWith = data);
		Engine.Step();

		Popup_1 popup = Object.FindObjectOfType<Popup_1>();
		Assert.Equal("Saved.", popup.lblDesc.text);
		Assert.Equal(1, manager.GetPopupCount());
		// The OK button hands 1 to the close callback and destroys the popup, which afterwards
		// compares equal to null.
		GameObject.Find("btn0").SendMessage("OnClick");
		Engine.Step();
		Assert.Equal(1, closedWith);
		Assert.Equal(0, manager.GetPopupCount());
		Assert.True(popup == null);
	}
}
