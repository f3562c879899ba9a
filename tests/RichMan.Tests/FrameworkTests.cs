/*
 * Drives the menu views through the engine's taps and frames after Scene.Start: an enabled button
 * changes the game state, an image drawn with no button ignores taps, and a dialog takes focus
 * from the menu until exitView closes it.
 */
using UnityEngine;
using Xunit;

// The view framework as the first commit's views use it: create(...), Button, focus, dialogs, exitView.
public class FrameworkTests {
	[Fact]
	public void AViewsButtonTappedThroughTheEngineDoesItsWork() {
		Scene.Start();
		MenuSelectView.create();
		Engine.Frame();
		Scene.Press("menu_play");
		Assert.Equal(STATE_ID.SELECT, RootViewController.shareDelegate.nowState);
		Assert.True(SelectView.delegates().enabled);
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void ADisabledButtonIgnoresTaps() {
		Scene.Start();
		Scene.Press("menu_btn_play");
		Drawn resume = Scene.Find("image", "menu_resume");
		Assert.NotNull(resume);
		// The resume image has no button here, so tapping it leaves the state at SELECTLOAD.
		Assert.Null(Scene.Find("button", "menu_resume"));
		Engine.Tap(resume.Rect.center.x, resume.Rect.center.y);
		Engine.Run(0.5f);
		Assert.Equal(STATE_ID.SELECTLOAD, RootViewController.shareDelegate.nowState);
	}

	[Fact]
	public void ADialogOnTopTakesTheTapsUntilItCloses() {
		Scene.Start();
		BasicView.showDialog("hello");
		Engine.Frame();
		// With the dialog up, the play image has no button, so the tap below leaves the state at
		// MENU.
		Assert.False(MenuView.delegates().isFocused);
		Assert.Null(Scene.Find("button", "menu_btn_play"));
		Drawn play = Scene.Find("image", "menu_btn_play");
		Engine.Tap(play.Rect.center.x, play.Rect.center.y);
		Engine.Run(0.5f);
		Assert.Equal(STATE_ID.MENU, RootViewController.shareDelegate.nowState);
		SystemMsgView.delegates().exitView();
		Engine.Frame();
		Assert.True(MenuView.delegates().isFocused);
		Scene.Press("menu_btn_play");
		Assert.Equal(STATE_ID.SELECTLOAD, RootViewController.shareDelegate.nowState);
	}
}
