/*
 * Checks how each channel starts. Each test calls Scene.Start for a fresh prefs file and seed 1,
 * then either runs simulated time or presses a button. It then checks the controller's state,
 * which screens exist or are enabled, what the last frame drew, and that no exception was logged.
 */
using System;
using UnityEngine;
using Xunit;

// The start chain: RootViewController.Awake, ViewPlay.Awake/Start, the channel's first screen, and the main menu.
public class StartTests {
	[Fact]
	public void DefaultChannelTakesThePlainStartToTheMainMenu() {
		Scene.Start();
		// Five simulated seconds give the plain start time to reach the menu.
		Engine.Run(5);
		Assert.False(MySettings.IS_LOGIN());
		Assert.False(MySettings.IS_ASSETBUNDLE_MODE());
		Assert.Equal(STATE_ID.MENU, RootViewController.shareDelegate.nowState);
		Assert.True(MenuView.delegates().enabled);
		Assert.Null(LoadingView.delegates());
		Assert.NotNull(Scene.Find("button", "menu_btn_play"));
		Assert.Null(Scene.Find("button", "menu_btn_record"));
		Assert.Empty(Scene.Exceptions);
	}

	[Fact]
	public void SplashChannelShowsTheLogoThenTheMenu() {
		Scene.Start(MySettings.SALE_MODE._ELONGAME);
		// Right after the first frame, the splash exists and no menu has been built yet.
		Assert.NotNull(SplashView.delegates());
		Assert.Null(MenuView.delegates());
		Engine.Run(6);
		Assert.Equal(STATE_ID.MENU, RootViewController.shareDelegate.nowState);
		Assert.Empty(Scene.Exceptions);
	}

	[Theory]
	[InlineData("menu_btn_play", typeof(MenuSelectView))]
	[InlineData("menu_btn_game", typeof(LittleGameView))]
	[InlineData("menu_btn_option", typeof(SettingView))]
	[InlineData("menu_btn_help", typeof(HelpView))]
	[InlineData("menu_btn_collect", typeof(CollectionBookView))]
	[InlineData("menu_btn_achieve", typeof(AchievementView))]
	[InlineData("menu_btn_cs", typeof(CServiceView))]
	public void EachMenuButtonOpensItsScreen(string button, Type view) {
		Scene.Start();
		Scene.Press(button);
		// Casting a missing component gives null, so the assertion below fails with the view's
		// name.
		BasicView opened = (BasicView)ViewPlay.delegates.GetComponent(view);
		Assert.True(opened != null && opened.enabled, view.Name + " is not open");
		Assert.Empty(Scene.Exceptions);
	}

	// The back key closes a screen opened from the menu (and only that), then on the menu leaves the program.
	[Fact]
	public void BackKeyOnTheMenuLeavesTheProgram() {
		Scene.Start();
		Scene.Press("menu_btn_option");
		// The first Escape only closes the options screen, so no quit is requested yet.
		Engine.Key(KeyCode.Escape);
		Engine.Run(0.5f);
		Assert.False(Engine.QuitRequested);
		Assert.NotNull(Scene.Find("button", "menu_btn_play"));
		Engine.Key(KeyCode.Escape);
		Assert.True(Engine.QuitRequested);
	}
}
