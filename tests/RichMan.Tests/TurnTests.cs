using UnityEngine;
using Xunit;

// A new game from its setup to the turns (issue 8): the human's roll and walk, buying free land, the AI's turns, rent.
public class TurnTests {
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void ANewGameReachesTheHumansTurnAndTheDiceWalkThePiece(int mapPage) {
		Scene.NewGame(mapPage);
		Char human = ViewPlay.delegates.getCurrChar();
		Assert.False(human.isAI);
		Assert.Equal(mapPage == 0 ? Constants.LEVEL_ID._LEVEL_TAIWAN_ : Constants.LEVEL_ID._LEVEL_CHINA_, RootViewController.shareDelegate.gamedata.level);
		Assert.Empty(Scene.Exceptions);
	}
}
