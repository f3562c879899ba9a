using System.Collections;
using System.Collections.Generic;

// The other half of LoadView: what the board of slot i (save slot i + 1) shows, read from GameData.loadGameInfo.
public partial class LoadView
{
	private void loadSavedDataImage(int i)
	{
		while (playerId.Count <= i)
		{
			playerId.Add(new List<int>());
			isAI.Add(new List<bool>());
		}
		playerId[i].Clear();
		isAI[i].Clear();

		// [ver, uniqueGameId, date, gmode, level, aiCharId, playTurnIds, openMapWay, playSuits]
		ArrayList info = RootViewController.shareDelegate.gamedata.loadGameInfo(i + 1);
		existData[i] = info != null;
		if (info == null)
		{
			gamedate[i] = string.Empty;
			mapId[i] = -1;
			dataRewardable[i] = true;
			return;
		}
		gamedate[i] = string.Empty + info[2];
		mapId[i] = int.Parse(string.Empty + info[4]);
		dataRewardable[i] = RootViewController.shareDelegate.gamedata.isRewardableGameID(int.Parse(string.Empty + info[1]));
		List<int> ai = PlayerPrefsJ.ConvertIntArray((ArrayList)info[5]);
		playerId[i].AddRange(PlayerPrefsJ.ConvertIntArray((ArrayList)info[6]));
		foreach (int id in playerId[i])
		{
			isAI[i].Add(ai.Contains(id));
		}
	}
}
